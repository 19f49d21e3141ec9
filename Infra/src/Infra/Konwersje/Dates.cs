/*
 * Formats a cell value as text and shows empty dates as blank.
 */
using System;
using System.Windows.Forms;

namespace Infra.Konwersje
{
    public static class Dates
    {
        /// <summary>Pusta data (DateTime.MinValue, DateTimePicker.MinDate, DBNull) jako pusty tekst.</summary>
        public static string ConvertNullDates(object wartosc)
        {
            if (!(wartosc is DateTime))
            {
                return Convert.ToString(wartosc);
            }
            DateTime data = (DateTime)wartosc;
            // DateTime.MinValue is at or below MinimumDateTime, so it gives an empty string.
            // Values that are not dates go through Convert.ToString, which also gives an empty
            // string for DBNull and null.
            return data <= DateTimePicker.MinimumDateTime ? "" : data.ToShortDateString();
        }
    }
}

/*
 * Turns a connection string into a DostepBd. The string must parse as SQL Server connection
 * settings and must name a server; every string that passes yields a SqlServSQL, and anything else
 * raises NieRozpoznanoBazyException.
 */
using System;
using System.Data.SqlClient;

namespace Infra.Bazy
{
    /// <summary>Tworzy DostepBd dla rodzaju bazy wskazanego przez connection string.</summary>
    public static class FabrykaDostepu
    {
        public static DostepBd DajDostepBd(string connectionString)
        {
            SqlConnectionStringBuilder budowniczy;
            try
            {
                budowniczy = new SqlConnectionStringBuilder(connectionString);
            }
            catch (Exception ex)
            {
                // Parse errors, such as an unknown keyword, are wrapped here, and the original
                // exception is kept as the inner one.
                throw new NieRozpoznanoBazyException("Nie rozpoznano rodzaju bazy danych: " + ex.Message, ex);
            }
            if (string.IsNullOrEmpty(budowniczy.DataSource))
            {
                throw new NieRozpoznanoBazyException("Nie rozpoznano rodzaju bazy danych: brak serwera.");
            }
            return new SqlServSQL(connectionString);
        }
    }

    public class NieRozpoznanoBazyException : Exception
    {
        public NieRozpoznanoBazyException(string message) : base(message)
        {
        }

        public NieRozpoznanoBazyException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}

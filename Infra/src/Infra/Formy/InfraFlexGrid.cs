/*
 * Saves and restores a data-bound grid's position across a reload. _DajPozycjeSiatki records the
 * scroll offset and the key values of the cursor row, and _PrzywrocPozycjeSiatki scrolls back and
 * moves the cursor to the row whose keys match.
 */
using System;
using System.Data;
using System.Linq;

namespace Infra.Formy
{
    /// <summary>Pozycja siatki zapamiętana przed przeładowaniem: wartości kolumn klucza bieżącego wiersza.</summary>
    public class PozycjaSiatki
    {
        internal string[] KolumnyKlucza;
        internal object[] Klucz;
        internal int PierwszyWidoczny;
    }

    public class InfraFlexGrid : C1.Win.C1FlexGrid.C1FlexGrid
    {
        public string OriginalFilter { get; set; } = "";

        public PozycjaSiatki _DajPozycjeSiatki(string[] kolumnyKlucza)
        {
            PozycjaSiatki pozycja = new PozycjaSiatki { KolumnyKlucza = kolumnyKlucza, PierwszyWidoczny = Math.Max(this.FirstDisplayedScrollingRowIndex, 0) };
            // If the cursor is in the fixed rows or on a row not bound to a DataRowView, Klucz
            // stays null and only the scroll position is restored.
            DataRowView wiersz = this.Row >= this.Rows.Fixed ? this.Rows[this.Row].DataSource as DataRowView : null;
            if (wiersz != null)
            {
                pozycja.Klucz = kolumnyKlucza.Select(k => wiersz[k]).ToArray();
            }
            return pozycja;
        }

        public void _PrzywrocPozycjeSiatki(PozycjaSiatki pozycja)
        {
            // Scrolling is restored only while the index is below Rows.Count - Rows.Fixed; for
            // example, 12 rows with 1 fixed accept 0 to 10.
            if (pozycja.PierwszyWidoczny < this.Rows.Count - this.Rows.Fixed)
            {
                this.FirstDisplayedScrollingRowIndex = pozycja.PierwszyWidoczny;
            }
            if (pozycja.Klucz == null)
            {
                return;
            }
            for (int i = this.Rows.Fixed; i < this.Rows.Count; i++)
            {
                DataRowView wiersz = this.Rows[i].DataSource as DataRowView;
                // Keys are compared element by element with Equals, so a boxed 7 matches a boxed
                // 7. The first match wins, and no match leaves the cursor where it is.
                if (wiersz != null && pozycja.KolumnyKlucza.Select(k => wiersz[k]).SequenceEqual(pozycja.Klucz))
                {
                    this.Row = i;
                    return;
                }
            }
        }
    }
}

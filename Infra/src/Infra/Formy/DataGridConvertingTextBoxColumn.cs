/*
 * Lets a DataGrid text column show each cell through a string converter, while the bound value
 * itself stays unchanged.
 */
using System.Windows.Forms;

namespace Infra.Formy
{
    /// <summary>Kolumna DataGrid pokazująca wartość przekształconą przez DelegatDekodujacy.</summary>
    public class DataGridConvertingTextBoxColumn : DataGridTextBoxColumn
    {
        public delegate string Dekoduj(object wartosc);

        public Dekoduj DelegatDekodujacy { get; set; }

        protected override object GetColumnValueAtRow(CurrencyManager source, int rowNum)
        {
            object wartosc = base.GetColumnValueAtRow(source, rowNum);
            // With no converter set, the raw value is shown.
            return this.DelegatDekodujacy == null ? wartosc : this.DelegatDekodujacy(wartosc);
        }
    }
}

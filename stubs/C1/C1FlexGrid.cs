// Stand-in for the ComponentOne C1FlexGrid control (commercial, not served): only the members this project
// calls, built on the standard DataGridView. Row indices count the Rows.Fixed header rows first, as in C1.
using System.Collections;
using System.Windows.Forms;

namespace C1.Win.C1FlexGrid
{
    public enum SelectionModeEnum { Default, Cell, CellRange, Row, RowRange, Column, ColumnRange, ListBox }

    public enum HitTestTypeEnum { None, Cell, ColumnHeader, RowHeader }

    public class HitTestInfo
    {
        public HitTestTypeEnum Type { get; internal set; }
        public int Row { get; internal set; }
        public int Column { get; internal set; }
    }

    public class CellRange
    {
        public int TopRow { get; internal set; }
        public int BottomRow { get; internal set; }
    }

    public class Row
    {
        internal Row(object dataSource) { this.DataSource = dataSource; }
        public object DataSource { get; private set; }
    }

    public class RowCollection
    {
        private readonly C1FlexGrid siatka;
        internal RowCollection(C1FlexGrid siatka) { this.siatka = siatka; }

        public int Fixed { get; set; } = 1;

        /// <summary>Header rows plus data rows; a bound grid takes its count from the data.</summary>
        public int Count
        {
            get { return this.Fixed + this.siatka.Wiersze.Count; }
            // Assigning Count does nothing here, whereas C1 adds or removes rows when the grid is
            // unbound.
            set { }
        }

        public int DefaultSize
        {
            get { return this.siatka.RowTemplate.Height; }
            set { this.siatka.RowTemplate.Height = value; }
        }

        public int MinSize { get; set; }

        public Row this[int indeks]
        {
            get { return new Row(indeks < this.Fixed ? null : this.siatka.Wiersze[indeks - this.Fixed].DataBoundItem); }
        }
    }

    public class Column
    {
        internal Column(DataGridViewColumn kolumna) { this.Kolumna = kolumna; }
        internal DataGridViewColumn Kolumna { get; private set; }
        public bool ImageAndText { get; set; } = true;
        /// <summary>
        /// ImageAndText and ImageMap are only stored, so no cell ever shows an image, unlike C1,
        /// which maps cell values to images.
        /// </summary>
        public IDictionary ImageMap { get; set; }
    }

    public class ColumnCollection
    {
        private readonly C1FlexGrid siatka;
        internal ColumnCollection(C1FlexGrid siatka) { this.siatka = siatka; }

        public int Fixed { get; set; }

        public Column this[string nazwa]
        {
            get
            {
                foreach (DataGridViewColumn k in this.siatka.Columns)
                {
                    if (k.DataPropertyName == nazwa || k.Name == nazwa)
                    {
                        if (!this.siatka.Kolumny.ContainsKey(k))
                        {
                            this.siatka.Kolumny[k] = new Column(k);
                        }
                        return this.siatka.Kolumny[k];
                    }
                }
                return null;
            }
        }
    }

    public class CellStyle
    {
        private readonly DataGridViewCellStyle styl;
        internal CellStyle(DataGridViewCellStyle styl) { this.styl = styl; }

        public bool WordWrap
        {
            get { return this.styl.WrapMode == DataGridViewTriState.True; }
            set { this.styl.WrapMode = value ? DataGridViewTriState.True : DataGridViewTriState.False; }
        }
    }

    public class CellStyleCollection
    {
        internal CellStyleCollection(C1FlexGrid siatka) { this.Normal = new CellStyle(siatka.DefaultCellStyle); }
        public CellStyle Normal { get; private set; }
    }

    public class C1FlexGrid : DataGridView
    {
        internal readonly System.Collections.Generic.Dictionary<DataGridViewColumn, Column> Kolumny = new System.Collections.Generic.Dictionary<DataGridViewColumn, Column>();
        private SelectionModeEnum trybZaznaczania;

        public C1FlexGrid()
        {
            this.Rows = new RowCollection(this);
            this.Cols = new ColumnCollection(this);
            this.Styles = new CellStyleCollection(this);
            // The grid starts read-only, while a C1 grid allows editing by default.
            this.ReadOnly = true;
            this.AllowUserToAddRows = false;
        }

        internal DataGridViewRowCollection Wiersze { get { return base.Rows; } }

        public new RowCollection Rows { get; private set; }
        public ColumnCollection Cols { get; private set; }
        public CellStyleCollection Styles { get; private set; }
        /// <summary>
        /// These settings are only stored: setting Redraw to false does not stop painting, and
        /// ColumnInfo and StyleInfo are never applied, as they are in C1.
        /// </summary>
        public bool AutoClipboard { get; set; }
        public double AutoSearchDelay { get; set; }
        public string ColumnInfo { get; set; }
        public string StyleInfo { get; set; }
        public bool ShowCellLabels { get; set; }
        public bool Redraw { get; set; } = true;

        public new SelectionModeEnum SelectionMode
        {
            get { return this.trybZaznaczania; }
            set
            {
                this.trybZaznaczania = value;
                // Column and ColumnRange fall back to cell selection instead of selecting whole
                // columns as C1 does.
                base.SelectionMode = value == SelectionModeEnum.Row || value == SelectionModeEnum.RowRange || value == SelectionModeEnum.ListBox
                    ? DataGridViewSelectionMode.FullRowSelect : DataGridViewSelectionMode.CellSelect;
            }
        }

        public CellRange Selection
        {
            get
            {
                CellRange zakres = new CellRange { TopRow = this.Row, BottomRow = this.Row };
                foreach (DataGridViewCell komorka in this.SelectedCells)
                {
                    int wiersz = komorka.RowIndex + this.Rows.Fixed;
                    if (zakres.TopRow < this.Rows.Fixed || wiersz < zakres.TopRow) zakres.TopRow = wiersz;
                    if (wiersz > zakres.BottomRow) zakres.BottomRow = wiersz;
                }
                return zakres;
            }
        }

        public int Row
        {
            get { return this.CurrentCell == null ? -1 : this.CurrentCell.RowIndex + this.Rows.Fixed; }
            set { this.CurrentCell = base.Rows[value - this.Rows.Fixed].Cells[this.CurrentCell == null ? 0 : this.CurrentCell.ColumnIndex]; }
        }

        public int Col
        {
            get { return this.CurrentCell == null ? -1 : this.CurrentCell.ColumnIndex; }
            set { this.CurrentCell = base.Rows[this.CurrentCell == null ? 0 : this.CurrentCell.RowIndex].Cells[value]; }
        }

        public void AutoSizeRows()
        {
            this.AutoResizeRows();
        }

        public C1.Win.C1FlexGrid.HitTestInfo HitTest()
        {
            System.Drawing.Point punkt = this.PointToClient(Cursor.Position);
            DataGridView.HitTestInfo trafienie = base.HitTest(punkt.X, punkt.Y);
            // Header hits come back as None, never as ColumnHeader or RowHeader the way C1 reports
            // them.
            return new C1.Win.C1FlexGrid.HitTestInfo
            {
                Type = trafienie.Type == DataGridViewHitTestType.Cell ? HitTestTypeEnum.Cell : HitTestTypeEnum.None,
                Row = trafienie.RowIndex + this.Rows.Fixed,
                Column = trafienie.ColumnIndex
            };
        }
    }
}

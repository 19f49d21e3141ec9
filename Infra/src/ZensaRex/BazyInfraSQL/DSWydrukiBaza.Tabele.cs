using System;
using System.CodeDom.Compiler;
using System.Data;
using System.Diagnostics;

namespace ZensaRex.BazyInfraSQL
{
    /// <summary>
    /// Tabele definicji wydruków z pakietu aktualizacji. Ich kolumny przychodzą z pliku wydruków
    /// (Wydruki.WczytajDaneOWydrukach), więc tabele powstają bez kolumn.
    /// </summary>
    [Serializable()]
    [System.ComponentModel.DesignerCategory("code")]
    public partial class DSWydrukiBaza
    {
        public static readonly string[] NazwyTabel = { "XJezykiTeksty", "XWydrukiWersje", "XWydrukiPar", "XWydrukiParOpcje", "XWydrukiWykJez", "XWydrukiJezykiTeksty" };

        [DebuggerNonUserCode()]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        public DSWydrukiBaza()
        {
            this.DataSetName = "DSWydrukiBaza";
            foreach (string nazwa in NazwyTabel)
            {
                base.Tables.Add(nazwa);
            }
        }

        public partial class XWydrukiJezykiTekstyRow : DataRow
        {
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
            internal XWydrukiJezykiTekstyRow(DataRowBuilder rb) : base(rb)
            {
            }
        }

        public partial class XWydrukiJezykiTekstyRowChangeEvent : EventArgs
        {
            private XWydrukiJezykiTekstyRow eventRow;
            private DataRowAction eventAction;
        }

        public class XWydrukiWykJezRowChangeEvent : DataRowChangeEventArgs
        {
            public XWydrukiWykJezRowChangeEvent(DataRow row, DataRowAction action) : base(row, action)
            {
            }
        }

        public class XWydrukiParOpcjeRowChangeEvent : DataRowChangeEventArgs
        {
            public XWydrukiParOpcjeRowChangeEvent(DataRow row, DataRowAction action) : base(row, action)
            {
            }
        }

        public class XWydrukiParRowChangeEvent : DataRowChangeEventArgs
        {
            public XWydrukiParRowChangeEvent(DataRow row, DataRowAction action) : base(row, action)
            {
            }
        }

        public class XWydrukiWersjeRowChangeEvent : DataRowChangeEventArgs
        {
            public XWydrukiWersjeRowChangeEvent(DataRow row, DataRowAction action) : base(row, action)
            {
            }
        }

        public class XJezykiTekstyRowChangeEvent : DataRowChangeEventArgs
        {
            public XJezykiTekstyRowChangeEvent(DataRow row, DataRowAction action) : base(row, action)
            {
            }
        }
    }
}

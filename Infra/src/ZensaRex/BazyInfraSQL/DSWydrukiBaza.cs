using System;
using System.CodeDom.Compiler;
using System.Data;
using System.Diagnostics;

namespace ZensaRex.BazyInfraSQL
{
    public partial class DSWydrukiBaza : global::System.Data.DataSet
    {
        public partial class XWydrukiJezykiTekstyRowChangeEvent : EventArgs
        {
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
            public XWydrukiJezykiTekstyRowChangeEvent(XWydrukiJezykiTekstyRow row, DataRowAction action)
            {
                this.eventRow = row;
                this.eventAction = action;
            }

            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
            public XWydrukiJezykiTekstyRow Row
            {
                get
                {
                    return this.eventRow;
                }
            }

            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
            public DataRowAction Action
            {
                get
                {
                    return this.eventAction;
                }
            }
        }

        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        public delegate void XWydrukiJezykiTekstyRowChangeEventHandler(object sender, XWydrukiJezykiTekstyRowChangeEvent e);

        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        public delegate void XWydrukiWykJezRowChangeEventHandler(object sender, XWydrukiWykJezRowChangeEvent e);

        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        public delegate void XWydrukiParOpcjeRowChangeEventHandler(object sender, XWydrukiParOpcjeRowChangeEvent e);

        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        public delegate void XWydrukiParRowChangeEventHandler(object sender, XWydrukiParRowChangeEvent e);

        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        public delegate void XWydrukiWersjeRowChangeEventHandler(object sender, XWydrukiWersjeRowChangeEvent e);

        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        public delegate void XJezykiTekstyRowChangeEventHandler(object sender, XJezykiTekstyRowChangeEvent e);
    }
}

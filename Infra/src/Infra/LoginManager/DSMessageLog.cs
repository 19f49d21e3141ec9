using System;
using System.CodeDom.Compiler;
using System.Data;
using System.Diagnostics;

namespace Infra.LoginManager
{
    [Serializable()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.ComponentModel.ToolboxItem(true)]
    public partial class DSMessageLog : global::System.Data.DataSet
    {
        private MessageLogDataTable tableMessageLog;

        [DebuggerNonUserCode()]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        public DSMessageLog()
        {
            this.DataSetName = "DSMessageLog";
            this.tableMessageLog = new MessageLogDataTable();
            base.Tables.Add(this.tableMessageLog);
        }

        [DebuggerNonUserCode()]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        public MessageLogDataTable MessageLog
        {
            get
            {
                return this.tableMessageLog;
            }
        }

        [DebuggerNonUserCode()]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
        public override DataSet Clone()
        {
            DSMessageLog cln = (DSMessageLog)base.Clone();
            cln.tableMessageLog = (MessageLogDataTable)cln.Tables["MessageLog"];
            return cln;
        }

        [Serializable()]
        public partial class MessageLogDataTable : TypedTableBase<MessageLogRow>
        {
            private DataColumn columnId;
            private DataColumn columnGroup;
            private DataColumn columnMessage;
            private DataColumn columnType;
            private DataColumn columnDateTime;

            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
            public MessageLogDataTable()
            {
                this.TableName = "MessageLog";
                this.columnId = new DataColumn("Id", typeof(int), null, MappingType.Element);
                this.columnGroup = new DataColumn("Group", typeof(string), null, MappingType.Element);
                this.columnMessage = new DataColumn("Message", typeof(string), null, MappingType.Element);
                this.columnType = new DataColumn("Type", typeof(int), null, MappingType.Element);
                this.columnDateTime = new DataColumn("DateTime", typeof(DateTime), null, MappingType.Element);
                base.Columns.Add(this.columnId);
                base.Columns.Add(this.columnGroup);
                base.Columns.Add(this.columnMessage);
                base.Columns.Add(this.columnType);
                base.Columns.Add(this.columnDateTime);
                this.Constraints.Add(new UniqueConstraint("Constraint1", new DataColumn[] { this.columnId }, true));
                this.columnId.AllowDBNull = false;
                this.columnId.Unique = true;
            }

            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
            public DataColumn IdColumn
            {
                get
                {
                    return this.columnId;
                }
            }

            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
            public DataColumn TypeColumn
            {
                get
                {
                    return this.columnType;
                }
            }

            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
            public MessageLogRow AddMessageLogRow(int Id, string Group, string Message, int Type, DateTime DateTime)
            {
                MessageLogRow rowMessageLogRow = (MessageLogRow)this.NewRow();
                rowMessageLogRow.ItemArray = new object[] { Id, Group, Message, Type, DateTime };
                this.Rows.Add(rowMessageLogRow);
                return rowMessageLogRow;
            }

            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
            public override DataTable Clone()
            {
                return base.Clone();
            }

            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
            protected override DataTable CreateInstance()
            {
                return new MessageLogDataTable();
            }

            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new MessageLogRow(builder);
            }

            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
            protected override Type GetRowType()
            {
                return typeof(MessageLogRow);
            }
        }

        public partial class MessageLogRow : DataRow
        {
            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
            internal MessageLogRow(DataRowBuilder rb) : base(rb)
            {
            }

            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
            public int Id
            {
                get { return (int)this["Id"]; }
                set { this["Id"] = value; }
            }

            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
            public string Group
            {
                get { return (string)this["Group"]; }
                set { this["Group"] = value; }
            }

            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
            public string Message
            {
                get { return (string)this["Message"]; }
                set { this["Message"] = value; }
            }

            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
            public int Type
            {
                get { return (int)this["Type"]; }
                set { this["Type"] = value; }
            }

            [DebuggerNonUserCode()]
            [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "18.0.0.0")]
            public DateTime DateTime
            {
                get { return (DateTime)this["DateTime"]; }
                set { this["DateTime"] = value; }
            }
        }
    }
}

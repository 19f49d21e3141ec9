// Stand-in for the ComponentOne C1DateEdit control (commercial, not served): only the members this project
// calls, built on the standard DateTimePicker. With EmptyAsNull the check box clears the value (DBNull).
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.C1Input
{
    public enum FormatTypeEnum { DefaultFormat, ShortDate, LongDate, ShortTime, LongTime }

    public class DropDownButtonImages
    {
        public Image DropImage { get; set; }
        public Image ModalImage { get; set; }
    }

    public class UIStrings
    {
        public string[] Content { get; set; }
    }

    public class DateEditCalendar
    {
        public UIStrings UIStrings { get; } = new UIStrings();
    }

    public class C1DateEdit : DateTimePicker, ISupportInitialize
    {
        private FormatTypeEnum formatType;

        /// <summary>
        /// Images set here are only stored and never drawn, unlike C1, which shows them on its
        /// drop-down button.
        /// </summary>
        public DropDownButtonImages ButtonImages { get; } = new DropDownButtonImages();

        public DateEditCalendar Calendar { get; } = new DateEditCalendar();

        public bool EmptyAsNull
        {
            get { return this.ShowCheckBox; }
            set { this.ShowCheckBox = value; }
        }

        public FormatTypeEnum FormatType
        {
            get { return this.formatType; }
            set
            {
                this.formatType = value;
                // ShortTime and LongTime both map to Time, which uses the long time pattern,
                // whereas C1 shows the short pattern for ShortTime.
                this.Format = value == FormatTypeEnum.LongDate ? DateTimePickerFormat.Long
                    : value == FormatTypeEnum.ShortTime || value == FormatTypeEnum.LongTime ? DateTimePickerFormat.Time : DateTimePickerFormat.Short;
            }
        }

        public bool ValueIsDbNull
        {
            get { return this.ShowCheckBox && !this.Checked; }
        }

        /// <summary>The value, or DBNull.Value when empty; DBNull or null clears it.</summary>
        public new object Value
        {
            get { return this.ValueIsDbNull ? (object)DBNull.Value : base.Value; }
            set
            {
                if (value == null || value is DBNull)
                {
                    this.Checked = false;
                }
                else
                {
                    base.Value = (DateTime)value;
                    this.Checked = true;
                }
            }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}

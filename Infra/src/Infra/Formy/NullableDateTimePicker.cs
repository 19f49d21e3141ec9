/*
 * Shows a DateTimePicker as blank when it holds no date: a single-space custom format hides the
 * date. The previous CustomFormat is kept in the format field until a real date arrives.
 */
using System;
using System.Windows.Forms;

namespace Infra.Formy
{
    /// <summary>
    /// DateTimePicker, w którym MinDate oznacza brak daty i jest pokazywany jako puste pole; także
    /// data wcześniejsza niż MinDate (np. new DateTime(1,1,1)) oznacza brak daty.
    /// </summary>
    public class NullableDateTimePicker : DateTimePicker
    {
        /// <summary>
        /// This is non-null only while the control is shown blank, and it holds the CustomFormat to
        /// put back.
        /// </summary>
        private string format = null;

        public new DateTime Value
        {
            get
            {
                return base.Value;
            }
            set
            {
                bool brak = value <= this.MinDate;
                base.Value = brak ? this.MinDate : value;
                if (brak && this.format == null)
                {
                    // A null CustomFormat is saved as empty text, so the field stays non-null and
                    // still marks the blank state.
                    this.format = this.CustomFormat ?? "";
                    this.Format = DateTimePickerFormat.Custom;
                    this.CustomFormat = " ";
                }
                else if (!brak)
                {
                    this.PokazDate();
                }
            }
        }

        private void PokazDate()
        {
            if (this.format != null)
            {
                this.CustomFormat = this.format;
                this.Format = DateTimePickerFormat.Short;
                this.format = null;
            }
        }

        protected override void OnValueChanged(EventArgs eventargs)
        {
            // A date picked in the control itself also ends the blank display.
            if (base.Value > this.MinDate)
            {
                this.PokazDate();
            }
            base.OnValueChanged(eventargs);
        }
    }
}

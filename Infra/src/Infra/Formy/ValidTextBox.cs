using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Infra.Formy
{
    /// <summary>
    /// Pole tekstowe ze sprawdzaniem: wymagane (Required) i zgodne z wyrażeniem ValidText (puste =
    /// dowolny tekst). IsOk oznacza błędne pole ikoną błędu.
    /// </summary>
    public class ValidTextBox : TextBox
    {
        private readonly ErrorProvider bledy = new ErrorProvider();

        public string FieldReference { get; set; } = "";

        public bool Required { get; set; }

        public string ValidText { get; set; } = "";

        public bool IsOk()
        {
            string blad = null;
            if (this.Required && this.Text.Length == 0)
            {
                blad = "Pole jest wymagane";
            }
            else if (!string.IsNullOrEmpty(this.ValidText) && this.Text.Length > 0 && !Regex.IsMatch(this.Text, "^(?:" + this.ValidText + ")$"))
            {
                blad = "Niepoprawna wartość pola";
            }
            this.bledy.SetError(this, blad ?? "");
            return blad == null;
        }

        public void ClearErrors()
        {
            this.bledy.SetError(this, "");
        }
    }
}

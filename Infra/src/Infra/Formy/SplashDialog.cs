/*
 * A fixed, centred progress window with no control box or taskbar entry, whose message can be
 * replaced while the work runs.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Infra.Formy
{
    /// <summary>Niemodalne okno postępu z tytułem i zmienianym tekstem.</summary>
    public class SplashDialog : Form
    {
        private readonly Label lblTekst;

        public SplashDialog(string tytul, string tekst)
        {
            this.Text = tytul;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.ControlBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Size = new Size(360, 110);
            this.lblTekst = new Label { Text = tekst, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
            this.Controls.Add(this.lblTekst);
        }

        public void ChangeText(string tekst)
        {
            this.lblTekst.Text = tekst;
            // Refresh repaints the label at once, so the new text shows even while the UI thread
            // is busy and not processing messages.
            this.lblTekst.Refresh();
        }
    }
}

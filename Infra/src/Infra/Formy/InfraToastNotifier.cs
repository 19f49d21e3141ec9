/*
 * Shows a small borderless topmost window with a message in the bottom-right corner of the primary
 * screen's working area and closes it after three seconds. The window is tinted pink for errors
 * and green for success.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Infra.Formy
{
    /// <summary>Krótkie powiadomienia, które same znikają i nie blokują okna.</summary>
    public static class InfraToastNotifier
    {
        public static void Blad(string tresc)
        {
            Pokaz(tresc, Color.MistyRose);
        }

        public static void Sukces(string tresc)
        {
            Pokaz(tresc, Color.Honeydew);
        }

        private static void Pokaz(string tresc, Color tlo)
        {
            Form okno = new Form
            {
                FormBorderStyle = FormBorderStyle.None,
                ShowInTaskbar = false,
                TopMost = true,
                StartPosition = FormStartPosition.Manual,
                BackColor = tlo,
                Size = new Size(320, 60)
            };
            okno.Controls.Add(new Label { Text = tresc, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
            Rectangle ekran = Screen.PrimaryScreen.WorkingArea;
            okno.Location = new Point(ekran.Right - okno.Width - 10, ekran.Bottom - okno.Height - 10);
            Timer zegar = new Timer { Interval = 3000 };
            // The timer is disposed in its first tick, so it fires only once; closing a form that
            // was opened with Show also disposes the form.
            zegar.Tick += (s, e) =>
            {
                zegar.Dispose();
                okno.Close();
            };
            okno.Show();
            zegar.Start();
        }
    }
}

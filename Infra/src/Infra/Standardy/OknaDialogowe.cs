/*
 * Thin wrappers over MessageBox.Show that fix the buttons and icon for error, information and
 * yes/no messages. The yes/no variants return the button the user pressed.
 */
using System;
using System.Windows.Forms;

namespace Infra.Standardy
{
    /// <summary>Szablony standardowych okien komunikatów.</summary>
    public static class OknaDialogowe
    {
        public static void ErrorSzablon(string tresc, string tytul)
        {
            MessageBox.Show(tresc, tytul, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static void ErrorSzablon(string tresc, string tytul, Exception ex)
        {
            // Passing a null owner shows the box without a parent window.
            ErrorSzablon(tresc, tytul, null, ex);
        }

        public static void ErrorSzablon(string tresc, string tytul, IWin32Window wlasciciel, Exception ex)
        {
            // The exception message follows the text after one blank line; ex must not be null,
            // because its Message is read.
            MessageBox.Show(wlasciciel, tresc + Environment.NewLine + Environment.NewLine + ex.Message, tytul, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static void ErrorSzablon(IWin32Window wlasciciel, Exception ex)
        {
            MessageBox.Show(wlasciciel, ex.Message, "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static void AsteriskSzablon(string tresc, string tytul)
        {
            MessageBox.Show(tresc, tytul, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Same as QuestionSzablon, but with the title fixed to "Pytanie".
        /// </summary>
        public static DialogResult TakNie(string pytanie)
        {
            return MessageBox.Show(pytanie, "Pytanie", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }

        public static DialogResult QuestionSzablon(string pytanie, string tytul)
        {
            return MessageBox.Show(pytanie, tytul, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }
    }
}

/*
 * Holds one shared controller for the groups window. The first DajSlownik call builds it with its
 * form and database handle, and every later call returns that same object. PokazSlownik fills the
 * form with all groups and shows it over the calling window, which is remembered so HideDictionary
 * can bring it back. The form reads all user logins and a group's members through this class, and
 * ModyfikujGrupe writes a changed member table for one group in a single transaction.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace Infra.LoginManager
{
    public class ZarzGrupami
    {
        private FrmZarzGrupami frmMain;
        static private ZarzGrupami zarzGrupami;
        /// <summary>
        /// Never cleared in this class, so the baza and menu from the first DajSlownik call stay in
        /// use for every later caller.
        /// </summary>
        static bool istnieje;
        Bazy.DostepBd baza;
        Form wywolujaca;
        public void ApplyPermissions(Bezpieczenstwo.Uprawnienia upr, MainMenu menu)
        {
            frmMain.Upr(upr, menu);
        }
        //Konstruktor prywatny
        private ZarzGrupami(Bazy.DostepBd baza, MainMenu menu)
        {
            frmMain = new FrmZarzGrupami(this, menu);
            istnieje = true;
            zarzGrupami = this;
            this.baza = baza;
        }

        public static ZarzGrupami DajSlownik(Bazy.DostepBd baza, MainMenu menu)
        {
            if (istnieje)
            {
                return zarzGrupami;
            }
            else
            {
                return new ZarzGrupami(baza, menu);
            }
        }

        #region [*** Public ***]
        public void PokazSlownik(Form wywolujaca)
        {
            this.wywolujaca = wywolujaca;
            frmMain.UstawDane(OdswiezDane());
            frmMain.Show(wywolujaca);

        }
        internal DataTable OdswiezDane()
        {
            return Grupa.DajGrupaWszystkie(baza);

        }
        internal DataTable GetAllUsers()
        {
            return Uzytkownik.DajUzytkownikWszyscyLogin(baza);
        }
        internal DataTable DajUzytkownikowGrupy(string grupa)
        {
            return Grupa.DajUzytkownikowGrupy(grupa, baza);
        }

        /// <summary>
        /// Connection and transaction are opened before the try, so a failure there reaches the
        /// caller as an exception. A failure while writing members rolls back, closes the
        /// connection, shows an error and returns false; success commits and shows a confirmation.
        /// </summary>
        internal bool ModyfikujGrupe(DataTable dt, string grupa)
        {
            baza.OtworzPolaczenie();
            baza.OtworzTransakcje();
            try
            {
                LoginManager.Grupa.ModyfikujUzytkownikowGrupy(dt, grupa, baza);
                baza.ZamknijTransakcje(true);
                baza.ZamknijPolaczenie();
                MessageBox.Show("Aktualizacja grupy zakończona pomyślnie", "Uwaga!", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return true;
            }
            catch (Exception ex)
            {
                baza.ZamknijTransakcje(false);
                baza.ZamknijPolaczenie();
                MessageBox.Show("Aktualizacja grupy nie powiodła się", "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Console.WriteLine(ex.ToString());
                return false;
            }
        }

        #endregion
        public bool IsVisible()
        {
            return frmMain.Visible;
        }

        /// <summary>
        /// The caller recorded by PokazSlownik is shown and focused again; if none was given, only
        /// the form is hidden.
        /// </summary>
        public void HideDictionary()
        {
            frmMain.Hide();
            if (wywolujaca != null)
            {
                wywolujaca.Show();
                wywolujaca.Select();
            }
        }
    }
}

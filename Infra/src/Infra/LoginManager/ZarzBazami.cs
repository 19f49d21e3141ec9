/*
 * Keeps one shared controller for a window that lists database users and lets their access to
 * databases be changed. DajSlownik builds it once and hands back the same object afterwards.
 * PokazSlownik loads the user table and shows the main window over the caller, and HideDictionary
 * hides it and brings the caller back. ModifyAccess passes a chosen database and login to the
 * second window, and ZmienDostep saves one access change in its own connection and transaction.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace Infra.LoginManager
{
    public sealed class ZarzBazami
    {
        private FrmZarzBazami frmMain;
        private FrmZarzBazamiDM frmDM;
        static private ZarzBazami zarzBazami;
        /// <summary>
        /// Set only by the private constructor, so after the first DajSlownik call every later call
        /// returns the stored instance and ignores the baza and menu it is given.
        /// </summary>
        static bool istnieje;
        Bazy.DostepBd baza;
        Form wywolujaca;
       
        //Konstruktor prywatny
        private ZarzBazami(Bazy.DostepBd baza, MainMenu menu)
        {
            frmMain = new FrmZarzBazami(this, menu);
            frmDM = new FrmZarzBazamiDM(this);
            istnieje = true;
            zarzBazami = this;
            this.baza = baza;
        }

        public void ApplyPermissions(Bezpieczenstwo.Uprawnienia upr, MainMenu menu)
        {
            frmMain.Upr(upr, menu);
        }

        public static ZarzBazami DajSlownik(Bazy.DostepBd baza, MainMenu menu)
        {
            if (istnieje)
            {
                return zarzBazami;
            }
            else
            {
                return new ZarzBazami(baza, menu);
            }
        }

        #region [*** Public ***]
        /// <summary>
        /// The user table is fetched again on each call, so a window shown a second time gets
        /// current data rather than what it held before.
        /// </summary>
        public void PokazSlownik(Form wywolujaca)
        {
            this.wywolujaca = wywolujaca;
            frmMain.UstawDane(OdswiezDane());
            frmMain.Show(wywolujaca);

        }
        internal DataTable OdswiezDane()
        {
            return Uzytkownik.DajUzytkownikBazy(baza);

        }
        public bool IsVisible()
        {
            return frmMain.Visible;
        }

        /// <summary>
        /// The remembered caller is shown and focused again; with no caller recorded, only this
        /// window is hidden.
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

        internal DataTable DajBazy()
        {
            return Baza.DajBazaWszystkieId(baza);
        }

        /// <summary>
        /// Returns false instead of throwing: on failure the transaction is rolled back, the
        /// connection closed, an error box shown and the exception written to the console.
        /// </summary>
        internal bool ZmienDostep(string db, string login)
        {
            try
            {
                baza.OtworzPolaczenie();
                baza.OtworzTransakcje();
                Uzytkownik.ZmienDostep(baza, db, login);
                baza.ZamknijTransakcje(true);
                baza.ZamknijPolaczenie();
                return true;
            }
            catch (Exception ex)
            {
                baza.ZamknijTransakcje(false);
                baza.ZamknijPolaczenie();
                MessageBox.Show("Modyfikacja nie powiodła się", "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Console.WriteLine(ex.ToString());
                return false;
            }
        }

        internal void ModifyAccess(string db, string login)
        {
            frmDM.Modyfikuj(db, login);
        }

        #endregion

    }
}

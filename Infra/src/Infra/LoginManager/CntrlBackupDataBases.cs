/*
 * Controller for the backup database list: it owns one list form and one edit dialog, and routes
 * their actions to BackupDataBases through a single DostepBd. Only one instance is kept, in static
 * fields, and DajSlownik returns it. Each write opens the connection and a transaction and runs
 * one BackupDataBases call. It then commits and closes, or on an exception rolls back, closes,
 * shows an error box and returns false. The list form is hidden rather than closed, so the same
 * forms are reused each time PokazSlownik runs.
 */
using System;
using System.Windows.Forms;
using Infra.Bazy;
using System.Data;
using Infra.Bezpieczenstwo;

namespace Infra.LoginManager
{
    public class CntrlBackupDataBases
    {

        FrmBackupDataBases frmMain;
        FrmBackupDataBasesDM frmDM;
        /// <summary>
        /// Shared singleton state: the constructor sets it and nothing in this class clears it, so
        /// once set, every DajSlownik call returns the first instance.
        /// </summary>
        private static CntrlBackupDataBases slBaz;
        private static Boolean istnieje;
        private DostepBd baza;
        private Form wywolujaca;
        internal BackupDataBases znaleziony;

        public void Upr(Uprawnienia upr, MainMenu menu)
        {
            frmMain.Upr(upr, menu);
        }

        private CntrlBackupDataBases(DostepBd baza, MainMenu menu)
        {
            frmMain = new FrmBackupDataBases(this,menu);
            frmDM = new FrmBackupDataBasesDM(this);
            istnieje = true;
            CntrlBackupDataBases.slBaz = this;
            this.baza = baza;
        }

        /// <summary>
        /// Later calls ignore both arguments and return the instance built with the first baza and
        /// menu.
        /// </summary>
        public static CntrlBackupDataBases DajSlownik(DostepBd baza, MainMenu menu)
        {
            if (istnieje)
                return slBaz;
            else
                return new CntrlBackupDataBases(baza,  menu);
        }

        /// <summary>
        /// The caller is remembered so UkryjSlownik can bring it back, and the data is reloaded
        /// before every showing.
        /// </summary>
        public void PokazSlownik(Form wywolujaca)
        {
            this.wywolujaca = wywolujaca;
            frmMain.UstawDane(OdswiezDane());
            frmMain.Show(wywolujaca);
        }

        internal DataTable OdswiezDane()
        {
            return BackupDataBases.DajBazaWszystkie(baza);
        }

        public Boolean DodajBaza(BackupDataBases bazaDanych)
        {
            // The connection and transaction are opened outside the try, so a failure to open
            // escapes to the caller instead of producing the error box.
            baza.OtworzPolaczenie();
            baza.OtworzTransakcje();
            try
            {
                  bazaDanych.DopiszBaza(baza);                 
                  baza.ZamknijTransakcje(true);
                  baza.ZamknijPolaczenie();
                  return true;
            }
            catch (Exception ex)
            {
                baza.ZamknijTransakcje(false);
                baza.ZamknijPolaczenie();
                MessageBox.Show("Dopisywanie nie powiodło się", "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Console.WriteLine(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Despite the parameter name, the value is looked up as an Id; the form passes the Id from
        /// its bound text box. The lookup connection is closed before delegating, because the other
        /// overload opens its own. If nothing is found, the null goes to the other overload, whose
        /// catch shows the error and returns false.
        /// </summary>
        public Boolean UsunBaza(String connectionString)
        {
            baza.OtworzPolaczenie();        
            try
            {
                BackupDataBases bd = BackupDataBases.SzukajBaza(connectionString, baza);
                baza.ZamknijPolaczenie();
                return UsunBaza(bd);
            }
            catch
            {
                baza.ZamknijPolaczenie();
                MessageBox.Show("Usuwanie nie powiodło się", "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        public Boolean UsunBaza(BackupDataBases bazaDanych)
        {
            baza.OtworzPolaczenie();
            baza.OtworzTransakcje();
            try
            {
                bazaDanych.UsunBaza( baza);
                baza.ZamknijTransakcje(true);
                baza.ZamknijPolaczenie();                
                return true;
            }
            catch
            {
                baza.ZamknijTransakcje(false);                
                baza.ZamknijPolaczenie();
                MessageBox.Show("Usuwanie nie powiodło się", "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        public BackupDataBases ZnajdzBaza(String id            )
        {
            return BackupDataBases.SzukajBaza(id, baza);
        }
        public DataTable ZnajdzBazaId(
            String id)
        {
            return BackupDataBases.DajBazaId(id, baza); 
        }


        /// <summary>
        /// DopiszBaza prepares the dialog for a new entry. ShowDialog blocks until the dialog is
        /// closed, and the loop then polls every 100 ms while the dialog still reports itself
        /// visible.
        /// </summary>
        public void DodajBaza()
        {
            frmDM.DopiszBaza(  );
                frmDM.ShowDialog();
            while (frmDM.Visible)
                System.Threading.Thread.Sleep(100);
        }

        public void ModyfikujBaza(   String id)
        {
            // Loads the stored entry by Id and hands it to the dialog for editing.
            BackupDataBases bdToMod = BackupDataBases.SzukajBaza(id, baza);

                frmDM.ModyfikujBaza( bdToMod );
                frmDM.ShowDialog();
                while (frmDM.Visible)
                    System.Threading.Thread.Sleep(100);

        }

        /// <summary>
        /// Same commit-or-rollback pattern as DodajBaza, wrapped around the encrypted update.
        /// </summary>
        public Boolean ModyfikujBaza(BackupDataBases bazaDanych)
        {
            baza.OtworzPolaczenie();
            baza.OtworzTransakcje();
            try
            {
                bazaDanych.ModyfikujBaza( baza  );
                baza.ZamknijTransakcje(true);
                baza.ZamknijPolaczenie();                
                return true;
            }
            catch(Exception ex)
            {
                baza.ZamknijTransakcje(false);
                baza.ZamknijPolaczenie();
                MessageBox.Show("Modyfikowanie nie powiodło się", "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Console.WriteLine(ex.ToString());
                return false;
            }
        }

        public Boolean CzyWidoczny()
        {
            return frmMain.Visible;
        }

        /// <summary>
        /// Hides instead of closing so the singleton's form stays usable; the calling form, if any,
        /// is shown and focused again.
        /// </summary>
        public void UkryjSlownik()
        {
            frmMain.Hide();
            if (wywolujaca != null)
            {
                wywolujaca.Show();
                wywolujaca.Select();
            }
        }

        /// <summary>
        /// Checks a connection string by opening and closing a separate connection from
        /// FabrykaDostepu; any exception gives false. The local baza shadows the field, so the
        /// stored connection is not touched.
        /// </summary>
        internal bool TestujConStr(string connectionString)
        {
            Boolean ret = false;
            try
            {
                DostepBd baza = FabrykaDostepu.DajDostepBd(connectionString);
                baza.OtworzPolaczenie();
                baza.ZamknijPolaczenie();
                ret = true;
            }
            catch
            {
            }
            return ret;
        }
    }
}

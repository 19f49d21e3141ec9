// Example host: does the part of the administration program that opens the Infra dialogs, and no more.
// Usage: InfraAdmin.exe "<connection string>" [operator login]
using System;
using System.Windows.Forms;
using Infra.Bazy;
using Infra.Bezpieczenstwo;
using Infra.LoginManager;

namespace InfraAdmin
{
    public static class Program
    {
        /// <summary>
        /// Runs on a single-threaded apartment thread, which Windows Forms needs for its dialogs
        /// such as the OpenFileDialog used for import.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            // Without a connection string nothing can be opened, so the usage line is printed and
            // the process ends with exit code 2 before any database work.
            if (args.Length < 1)
            {
                Console.Error.WriteLine("InfraAdmin.exe \"<connection string>\" [login]");
                Environment.Exit(2);
            }
            DostepBd baza;
            // The factory is tried first; only when it throws NieRozpoznanoBazyException does the
            // code fall back to SqlServSQL on the same connection string, and any other exception
            // is not caught.
            try
            {
                baza = FabrykaDostepu.DajDostepBd(args[0]);
            }
            catch (NieRozpoznanoBazyException)
            {
                baza = new SqlServSQL(args[0]);
            }
            Initializer init = new Initializer(baza);
            // A database that fails the schema check gets RestoreDB and then RestoreData; in every
            // case the update to the newest version runs afterwards, so it always starts from a
            // restored or existing schema.
            if (!init.CzyBazaZawieraSchematWersji1LubNowszej())
            {
                init.RestoreDB();
                init.RestoreData();
            }
            init.AktualizujBazeDoNajnowszejWersji();
            // Must be set before OknoGlowne is built, because its constructor reads
            // CryptoInit.Permissions.Login for the title; with no second argument the login is
            // "ADMIN".
            CryptoInit.Permissions = new Uprawnienia(args.Length > 1 ? args[1] : "ADMIN");
            Application.Run(new OknoGlowne(baza));
        }
    }

    public class OknoGlowne : Form
    {
        private readonly DostepBd baza;
        private readonly MainMenu menu = new MainMenu();

        public OknoGlowne(DostepBd baza)
        {
            this.baza = baza;
            this.Text = "Administracja - " + CryptoInit.Permissions.Login;
            this.Width = 640;
            this.Height = 200;
            MenuItem slowniki = this.menu.MenuItems.Add("Słowniki");
            // Each menu item builds its dictionary only when clicked, on the shared connection and
            // the form's menu; this entry also hands the user dictionary ready-made ZarzBazami and
            // ZarzUprawnieniami dictionaries.
            slowniki.MenuItems.Add("Użytkownicy", (s, e) => UserLookup.DajSlownik(baza, this.menu, ZarzBazami.DajSlownik(baza, this.menu), ZarzUprawnieniami.DajSlownik(baza, this.menu)).PokazSlownik(this));
            slowniki.MenuItems.Add("Grupy", (s, e) => SlGrup.DajSlownik(baza, this.menu).PokazSlownik(this));
            slowniki.MenuItems.Add("Użytkownicy grup", (s, e) => ZarzGrupami.DajSlownik(baza, this.menu).PokazSlownik(this));
            slowniki.MenuItems.Add("Uprawnienia", (s, e) => SlUprawnien.DajSlownik(baza, this.menu).PokazSlownik(this));
            slowniki.MenuItems.Add("Typy uprawnień", (s, e) => SlTypowUpr.DajSlownik(baza, this.menu).PokazSlownik(this));
            slowniki.MenuItems.Add("Zarządzanie uprawnieniami", (s, e) => ZarzUprawnieniami.DajSlownik(baza, this.menu).PokazSlownik(this));
            slowniki.MenuItems.Add("Import uprawnień...", (s, e) => this.ImportujUprawnienia());
            slowniki.MenuItems.Add("Bazy danych", (s, e) => DatabaseDictionary.DajSlownik(baza, this.menu).PokazSlownik(this, null));
            slowniki.MenuItems.Add("Dostęp do baz", (s, e) => ZarzBazami.DajSlownik(baza, this.menu).PokazSlownik(this));
            slowniki.MenuItems.Add("Bazy do kopii", (s, e) => CntrlBackupDataBases.DajSlownik(baza, this.menu).PokazSlownik(this));
            MenuItem system = this.menu.MenuItems.Add("System");
            system.MenuItems.Add("Dziennik zdarzeń", (s, e) => new CntrlMessageLog(baza).PokazSlownik(false, this));
            system.MenuItems.Add("Opcje", (s, e) => CntrlOptions.DajSlownik(baza).PokazSlownik(false, false, false, null, null, this));
            this.Menu = this.menu;
        }

        private void ImportujUprawnienia()
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                // Import runs only when the user confirms a file; if the dialog is cancelled
                // nothing happens, and the using block disposes the dialog either way.
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    ZarzUprawnieniami.DajSlownik(this.baza, this.menu).ImportUprawnien(dlg.FileName);
                }
            }
        }
    }
}

/*
 * Options dialog that fills its controls from CntrlOptions on Load and writes them back through
 * the same controller on OK. The caller sets the licence and tariff properties before the form is
 * shown, because Load reads them to enable the schedule, cloud backup and web server tabs. OK
 * saves backup and update options always, and the three licensed groups only when their tab is
 * enabled. Schedules are text "{HH:mm}|d|d...", turned into a time picker plus seven day
 * checkboxes by UstawHarmonogram and back by DajHarmonogram. Cloud backup options live in a field
 * shared by Load, the folder dialog and OK.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Infra.LoginManager;

namespace ZensaRex.Options
{
    /// <summary>
    /// Opcje systemu: kopie, harmonogram kopii, aktualizacje, kopia w chmurze i serwer WWW. Strona,
    /// na którą nie ma licencji, jest wyłączona i nie jest zapisywana.
    /// </summary>
    public partial class FrmOptions : Form
    {
        /// <summary>
        /// Index i is day number i + 1 in schedule text, so this array fixes seven day checkboxes,
        /// Monday first.
        /// </summary>
        private static readonly string[] NazwyDni = { "pon", "wt", "śr", "czw", "pt", "sob", "nie" };

        private readonly CntrlOptions cntrl;
        /// <summary>
        /// Read on Load, changed by the folder dialog, saved on OK. Fields the form never edits are
        /// written back exactly as read.
        /// </summary>
        private Infra.LoginManager.OpcjeCloudBackup opcjeCloudBackup;

        private TabControl tabOpcje;
        private TabPage tpKopie, tpHarmonogram, tpAktualizacje, tpCloudBackup, tpWebServer;
        private CheckBox chkKopieWlaczone, chkKopiaBazZeSlownika, chkKopiaInfraSecurity, chkDolaczSystem;
        private NumericUpDown numIleDni;
        private DateTimePicker dtpGodzinaKopii;
        private CheckBox[] chkDniKopii;
        private CheckBox chkPobieraj, chkKopiaPrzedAktualizacja, chkInstalujAutomatycznie;
        private NumericUpDown numIleWersji;
        private DateTimePicker dtpGodzinaInstalacji;
        private CheckBox[] chkDniInstalacji;
        private CheckBox chkCloudBackupWlaczone;
        private Label lblDodatkowyFolder, lblTaryfa;
        private Button btnDodatkowyFolder, btnPrzegladarkaKopii;
        private CheckBox chkSHWSWlaczone;
        private TextBox txtSHWSIP, txtSHWSPort;
        private Button btnOK, btnAnuluj;

        public FrmOptions(CntrlOptions cntrl)
        {
            this.cntrl = cntrl;
            this.InitializeComponent();
        }

        /// <summary>
        /// False disables the schedule tab on Load, and OK then skips saving the copy schedule.
        /// </summary>
        public bool CzyLicencjaNaKopieZHarmonogramu { get; set; }

        public bool CzyLicencjaNaCloudBackup { get; set; }

        public bool CzyLicencjaNaWebServices { get; set; }

        /// <summary>
        /// Passed to the backup browser dialog.
        /// </summary>
        public string IdLicencji { get; set; }

        /// <summary>
        /// This and the next four tariff values only feed the tariff label and the folder button on
        /// Load.
        /// </summary>
        public int CloudBackupMaxLiczbaKopiiZwyklych { get; set; }

        public int CloudBackupMaxLiczbaKopiiSpecjalnych { get; set; }

        public int CloudBackupMaxRozmiarKopiiGB { get; set; }

        public bool CloudBackupCzyMoznaDodatkowyFolder { get; set; }

        public string CloudBackupOpisTaryfy { get; set; }

        /// <summary>
        /// Adds a checkbox at x = 12 on the given row.
        /// </summary>
        private static CheckBox Pole(Control rodzic, string tekst, int y)
        {
            CheckBox chk = new CheckBox { Text = tekst, Location = new Point(12, y), Size = new Size(400, 20) };
            rodzic.Controls.Add(chk);
            return chk;
        }

        /// <summary>
        /// The label sits 3 px lower than the control to line up with its text. The control goes to
        /// x = 220 and is returned so a caller can assign the field in one expression.
        /// </summary>
        private static T Dodaj<T>(Control rodzic, T kontrolka, string etykieta, int y) where T : Control
        {
            rodzic.Controls.Add(new Label { Text = etykieta, Location = new Point(12, y + 3), Size = new Size(200, 16) });
            kontrolka.Location = new Point(220, y);
            rodzic.Controls.Add(kontrolka);
            return kontrolka;
        }

        /// <summary>Godzina i dni tygodnia harmonogramu w formacie "{H:M}|d|d..." (1 = poniedziałek).</summary>
        private static DateTimePicker Harmonogram(Control rodzic, int y, out CheckBox[] dni)
        {
            DateTimePicker godzina = Dodaj(rodzic, new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = "HH:mm", ShowUpDown = true, Width = 80 }, "Godzina", y);
            // Day boxes go 56 px apart one row below the time, e.g. "nie" (i = 6) lands at x = 12
            // + 336 = 348.
            dni = NazwyDni.Select((n, i) => new CheckBox { Text = n, Location = new Point(12 + i * 56, y + 28), Size = new Size(54, 20) }).ToArray();
            rodzic.Controls.AddRange(dni);
            return godzina;
        }

        private static void UstawHarmonogram(string wartosc, DateTimePicker godzina, CheckBox[] dni)
        {
            // Null becomes "", giving a single part: the time does not parse, so the picker keeps
            // its value, and all days are cleared.
            string[] czesci = (wartosc ?? "").Split('|');
            // "{07:30}|1|5" gives czesci ["{07:30}", "1", "5"] and czas ["07", "30"].
            string[] czas = czesci[0].Trim('{', '}').Split(':');
            int h, m;
            // Only two numeric parts change the picker. AddHours does not wrap, so 25 moves to
            // 01:00 on the next day.
            if (czas.Length == 2 && int.TryParse(czas[0], out h) && int.TryParse(czas[1], out m))
            {
                godzina.Value = DateTime.Today.AddHours(h).AddMinutes(m);
            }
            for (int i = 0; i < dni.Length; i++)
            {
                // Day i is checked if any part after the time equals i + 1; "{07:30}|1|5" checks
                // pon and pt. Parts are not trimmed, so " 1" matches nothing, and unknown numbers
                // are ignored.
                dni[i].Checked = czesci.Skip(1).Contains((i + 1).ToString(CultureInfo.InvariantCulture));
            }
        }

        private static string DajHarmonogram(DateTimePicker godzina, CheckBox[] dni)
        {
            // Doubled braces give literal braces, so 7:05 with pon and śr checked gives
            // "{07:05}|1|3", the form UstawHarmonogram reads.
            return string.Format(CultureInfo.InvariantCulture, "{{{0:00}:{1:00}}}", godzina.Value.Hour, godzina.Value.Minute) +
                string.Concat(dni.Select((d, i) => d.Checked ? "|" + (i + 1).ToString(CultureInfo.InvariantCulture) : ""));
        }

        private void InitializeComponent()
        {
            this.tabOpcje = new TabControl { Dock = DockStyle.Top, Height = 250 };
            this.tpKopie = new TabPage("Kopie");
            this.tpHarmonogram = new TabPage("Harmonogram kopii");
            this.tpAktualizacje = new TabPage("Aktualizacje");
            this.tpCloudBackup = new TabPage("Kopia w chmurze");
            this.tpWebServer = new TabPage("Serwer WWW");
            this.tabOpcje.TabPages.AddRange(new[] { this.tpKopie, this.tpHarmonogram, this.tpAktualizacje, this.tpCloudBackup, this.tpWebServer });

            this.chkKopieWlaczone = Pole(this.tpKopie, "Kopie włączone", 12);
            this.chkKopiaBazZeSlownika = Pole(this.tpKopie, "Kopia baz ze słownika", 36);
            this.chkKopiaInfraSecurity = Pole(this.tpKopie, "Kopia bazy uprawnień", 60);
            this.chkDolaczSystem = Pole(this.tpKopie, "Dołączaj system do kopii", 84);
            this.numIleDni = Dodaj(this.tpKopie, new NumericUpDown { Maximum = 100000, Width = 80 }, "Ile dni przechowywać kopie", 112);

            this.dtpGodzinaKopii = Harmonogram(this.tpHarmonogram, 12, out this.chkDniKopii);

            this.chkPobieraj = Pole(this.tpAktualizacje, "Pobieraj aktualizacje", 12);
            this.chkKopiaPrzedAktualizacja = Pole(this.tpAktualizacje, "Kopia przed aktualizacją", 36);
            this.numIleWersji = Dodaj(this.tpAktualizacje, new NumericUpDown { Maximum = 1000, Width = 80 }, "Ile wersji w archiwum", 62);
            this.chkInstalujAutomatycznie = Pole(this.tpAktualizacje, "Instaluj automatycznie", 90);
            this.dtpGodzinaInstalacji = Harmonogram(this.tpAktualizacje, 116, out this.chkDniInstalacji);

            this.chkCloudBackupWlaczone = Pole(this.tpCloudBackup, "Kopia w chmurze włączona", 12);
            this.lblDodatkowyFolder = Dodaj(this.tpCloudBackup, new Label { Size = new Size(260, 16) }, "Dodatkowy folder", 40);
            this.btnDodatkowyFolder = new Button { Text = "Dodatkowy folder...", Location = new Point(12, 66), Size = new Size(160, 24) };
            this.btnPrzegladarkaKopii = new Button { Text = "Przeglądarka kopii", Location = new Point(180, 66), Size = new Size(160, 24) };
            this.lblTaryfa = new Label { Location = new Point(12, 100), Size = new Size(460, 60) };
            this.tpCloudBackup.Controls.AddRange(new Control[] { this.btnDodatkowyFolder, this.btnPrzegladarkaKopii, this.lblTaryfa });
            this.btnDodatkowyFolder.Click += new EventHandler(this.btnDodatkowyFolder_Click);
            this.btnPrzegladarkaKopii.Click += new EventHandler(this.btnPrzegladarkaKopii_Click);

            this.chkSHWSWlaczone = Pole(this.tpWebServer, "Serwer WWW włączony", 12);
            this.txtSHWSIP = Dodaj(this.tpWebServer, new TextBox { Width = 160 }, "Adres IP", 40);
            this.txtSHWSPort = Dodaj(this.tpWebServer, new TextBox { Width = 80 }, "Port", 68);

            this.btnOK = new Button { Text = "OK", Location = new Point(296, 258), Size = new Size(90, 24) };
            this.btnAnuluj = new Button { Text = "Anuluj", Location = new Point(392, 258), Size = new Size(90, 24), DialogResult = DialogResult.Cancel };
            this.btnOK.Click += new EventHandler(this.btnOK_Click);

            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnAnuluj;
            this.ClientSize = new Size(490, 290);
            this.Controls.Add(this.tabOpcje);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnAnuluj);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmOptions";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Opcje";
            this.Load += new EventHandler(this.FrmOptions_Load);
        }

        private void FrmOptions_Load(object sender, EventArgs e)
        {
            Infra.LoginManager.OpcjeKopii kopii = this.cntrl.DajOpcjeKopii();
            this.chkKopieWlaczone.Checked = kopii.CzyKopieWlaczone;
            this.chkKopiaBazZeSlownika.Checked = kopii.CzyKopiaBazZeSlownika;
            this.chkKopiaInfraSecurity.Checked = kopii.CzyKopiaInfraSecurity;
            this.chkDolaczSystem.Checked = kopii.CzyDolaczacSystemDoKopii;
            this.numIleDni.Value = kopii.IleDniPrzechowywacKopieZwykle;

            // The copy schedule is shown even when its tab ends up disabled.
            UstawHarmonogram(this.cntrl.DajOpcjeHarmonogramu().HarmonogramKopiiCzestotliwosc, this.dtpGodzinaKopii, this.chkDniKopii);

            Infra.LoginManager.OpcjeAktualizacji aktualizacji = this.cntrl.DajOpcjeAktualizacji();
            this.chkPobieraj.Checked = aktualizacji.CzyPobieracAktualizacje;
            this.chkKopiaPrzedAktualizacja.Checked = aktualizacji.CzyKopia;
            this.numIleWersji.Value = aktualizacji.MaksymalnaIloscWersjiArchiwalnych;
            this.chkInstalujAutomatycznie.Checked = aktualizacji.CzyInstalowacAutomatycznie;
            UstawHarmonogram(aktualizacji.HarmonogramAutoInstalacjiCzestotliwosc, this.dtpGodzinaInstalacji, this.chkDniInstalacji);

            this.opcjeCloudBackup = this.cntrl.DajOpcjeCloudBackup();
            this.chkCloudBackupWlaczone.Checked = this.opcjeCloudBackup.CzyCloudBackupWlaczone;
            this.lblDodatkowyFolder.Text = this.opcjeCloudBackup.DodatkowyFolder;
            // The folder button follows the tariff flag. It stays unreachable anyway while the
            // whole cloud tab is disabled below.
            this.btnDodatkowyFolder.Enabled = this.CloudBackupCzyMoznaDodatkowyFolder;
            this.lblTaryfa.Text = string.Format("Taryfa: {0}\nKopii zwykłych: {1}, specjalnych: {2}, rozmiar kopii do {3} GB",
                this.CloudBackupOpisTaryfy, this.CloudBackupMaxLiczbaKopiiZwyklych, this.CloudBackupMaxLiczbaKopiiSpecjalnych, this.CloudBackupMaxRozmiarKopiiGB);

            this.chkSHWSWlaczone.Checked = this.cntrl.CzySHWSWlaczone();
            this.txtSHWSIP.Text = this.cntrl.DajSHWSIP();
            this.txtSHWSPort.Text = this.cntrl.DajSHWSPort();

            // Tabs are disabled after being filled, so unlicensed features still show their stored
            // values.
            this.tpHarmonogram.Enabled = this.CzyLicencjaNaKopieZHarmonogramu;
            this.tpCloudBackup.Enabled = this.CzyLicencjaNaCloudBackup;
            this.tpWebServer.Enabled = this.CzyLicencjaNaWebServices;
        }

        private void btnDodatkowyFolder_Click(object sender, EventArgs e)
        {
            using (FrmDodatkowyFolderCloudBackup frm = new FrmDodatkowyFolderCloudBackup())
            {
                frm.DaneWprowadzoneFolder = this.opcjeCloudBackup.DodatkowyFolder;
                if (frm.ShowDialog(this) == DialogResult.OK)
                {
                    // A null from the dialog becomes "", so the label and the options object get
                    // empty text from here. The change stays in memory until OK saves it.
                    this.opcjeCloudBackup.DodatkowyFolder = frm.DaneWprowadzoneFolder ?? string.Empty;
                    this.lblDodatkowyFolder.Text = this.opcjeCloudBackup.DodatkowyFolder;
                }
            }
        }

        private void btnPrzegladarkaKopii_Click(object sender, EventArgs e)
        {
            // The browser gets the licence id and the controller's database access.
            using (FrmPrzegladarkaKopii frm = new FrmPrzegladarkaKopii(this.IdLicencji, this.cntrl.baza))
            {
                frm.ShowDialog(this);
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Backup and update options are saved on every OK, with or without licences. The
            // update options carry the auto-install schedule.
            this.cntrl.ZapiszOpcjeKopii(new Infra.LoginManager.OpcjeKopii
            {
                CzyKopieWlaczone = this.chkKopieWlaczone.Checked,
                CzyKopiaBazZeSlownika = this.chkKopiaBazZeSlownika.Checked,
                CzyKopiaInfraSecurity = this.chkKopiaInfraSecurity.Checked,
                CzyDolaczacSystemDoKopii = this.chkDolaczSystem.Checked,
                IleDniPrzechowywacKopieZwykle = (int)this.numIleDni.Value
            });
            this.cntrl.ZapiszOpcjeAktualizacji(new Infra.LoginManager.OpcjeAktualizacji
            {
                CzyPobieracAktualizacje = this.chkPobieraj.Checked,
                CzyKopia = this.chkKopiaPrzedAktualizacja.Checked,
                MaksymalnaIloscWersjiArchiwalnych = (int)this.numIleWersji.Value,
                CzyInstalowacAutomatycznie = this.chkInstalujAutomatycznie.Checked,
                HarmonogramAutoInstalacjiCzestotliwosc = DajHarmonogram(this.dtpGodzinaInstalacji, this.chkDniInstalacji)
            });
            // Disabled tabs are skipped, so stored values for unlicensed features are left
            // untouched.
            if (this.tpHarmonogram.Enabled)
            {
                this.cntrl.ZapiszOpcjeHarmonogramu(new Infra.LoginManager.OpcjeHarmonogramu { HarmonogramKopiiCzestotliwosc = DajHarmonogram(this.dtpGodzinaKopii, this.chkDniKopii) });
            }
            if (this.tpCloudBackup.Enabled)
            {
                // Only the enable flag comes from the checkbox. The folder was already set in the
                // folder handler, and the rest is as read on Load.
                this.opcjeCloudBackup.CzyCloudBackupWlaczone = this.chkCloudBackupWlaczone.Checked;
                this.cntrl.ZapiszOpcjeCloudBackup(this.opcjeCloudBackup);
            }
            if (this.tpWebServer.Enabled)
            {
                this.cntrl.ZapiszCzySHWSWlaczone(this.chkSHWSWlaczone.Checked);
                this.cntrl.ZapiszSHWSIP(this.txtSHWSIP.Text);
                this.cntrl.ZapiszSHWSPort(this.txtSHWSPort.Text);
            }
            // DialogResult closes the modal form. If a save above throws, this line is not reached
            // and the form stays open. Anuluj closes with Cancel and saves nothing.
            this.DialogResult = DialogResult.OK;
        }
    }
}

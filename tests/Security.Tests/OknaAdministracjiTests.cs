/*
 * Opens the library's administration dictionaries and dialogs on screen and drives them as a user
 * would. Every test shares the fixture's one administration database. Before each click that opens
 * a modal dialog, a step is queued with Okna.PoKolei; it runs from the idle loop while the dialog
 * waits, fills the fields and presses buttons. Results are then checked both in the grids and in
 * the database rows. Forms are only hidden, and the fixture disposes them at the end.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Infra.Bazy;
using Infra.LoginManager;
using Xunit;

namespace Security.Tests {
    /// <summary>The library's dialogs under Xvfb, opened through the public entry points as the example host opens them.</summary>
    [Collection("sql")]
    public class OknaAdministracjiTests {
        /// <summary>
        /// Used for connection strings of real databases that dialogs can test successfully
        /// (master).
        /// </summary>
        private readonly SerwerSql serwer;
        /// <summary>
        /// Not a fresh database: the same seeded rows are seen by every test here, including
        /// changes made by earlier tests.
        /// </summary>
        private readonly DostepBd baza;

        public OknaAdministracjiTests(SerwerSql serwer) {
            this.serwer = serwer;
            // Built and seeded on first use by the fixture.
            baza = serwer.BazaAdministracji;
        }

        /// <summary>
        /// Each row gives a menu entry text, the type name of the form it opens, the grid field on
        /// that form, and a value that one cell must equal exactly.
        /// </summary>
        [Theory]
        [InlineData("Użytkownicy", "FrmSlUzytkownikow", "dgUzytkownicy", "JAN")]
        [InlineData("Grupy", "FrmSlGrup", "dgGrupy", "Księgowość")]
        [InlineData("Użytkownicy grup", "FrmZarzGrupami", "dgGrupy", "Księgowość")]
        [InlineData("Uprawnienia", "FrmSlUprawnien", "dgUprawnienia", "KSIEGI")]
        [InlineData("Typy uprawnień", "FrmSlTypowUpr", "dgTypy", "Ogólny")]
        [InlineData("Zarządzanie uprawnieniami", "FrmZarzUprawnieniami", "dgUzytkownicy", "JAN")]
        [InlineData("Bazy danych", "DatabaseDictionaryForm", "dgBazy", "BazaB")]
        [InlineData("Dostęp do baz", "FrmZarzBazami", "dgUzytkownicy", "JAN")]
        [InlineData("Bazy do kopii", "FrmBackupDataBases", "dgBazy", "Magazyn")]
        [InlineData("Dziennik zdarzeń", "FrmMessageLog", "dgDziennik", "Kopia wykonana")]
        public void SlownikZMenuPrzykladuPokazujeWierszeBazy(string pozycjaMenu, string okno, string siatka, string wartosc) {
            // Opens the window the same way a host's menu click does.
            InfraAdmin.OknoGlowne glowne = OtworzZMenuPrzykladu(pozycjaMenu);

            Form forma = Okna.Otwarte(okno);
            Assert.NotNull(forma);
            // Polled with message pumping for up to ten seconds rather than checked once. Rows are
            // split on "|", so the value must match a whole cell, not a substring.
            Assert.True(Okna.Czekaj(() => Okna.Wiersze(Okna.Pole<Control>(forma, siatka)).Any(w => w.Split('|').Contains(wartosc))));
            // Hidden, not closed, because the dictionary controllers keep their forms for later
            // tests.
            forma.Hide();
            glowne.Hide();
        }

        private InfraAdmin.OknoGlowne OtworzZMenuPrzykladu(string pozycjaMenu) {
            InfraAdmin.OknoGlowne glowne = new InfraAdmin.OknoGlowne(baza);
            glowne.Show();
            // Only second-level items, children of the top menus, are searched. Single throws if
            // no item or several items carry the text.
            glowne.Menu.MenuItems.Cast<MenuItem>().SelectMany(m => m.MenuItems.Cast<MenuItem>()).Single(m => m.Text == pozycjaMenu).PerformClick();
            return glowne;
        }

        /// <summary>Each add ends its dialog by closing it; under Mono a dialog that only hid left every other form disabled.</summary>
        [Fact]
        public void DwieBazyDodaneKolejnoZostawiajaOknaAktywne() {
            // Both adds go through the same dictionary form, so a dialog left behind after the
            // first add would show up in the second pass.
            InfraAdmin.OknoGlowne glowne = OtworzZMenuPrzykladu("Bazy danych");
            Form slownik = Okna.Otwarte("DatabaseDictionaryForm");
            foreach(string id in new[] { "BazaC", "BazaD" }) {
                // Queued before the click that opens the modal add dialog. It fills the dialog,
                // presses the connection test and then accept, using master so that the test
                // succeeds.
                Okna.PoKolei(WypelnijDialogBazy("DatabaseEditForm", id, serwer.ConnectionString("master"), "Baza " + id, "btnTest", "button1"));
                Okna.Kliknij(slownik, "btnDodaj");

                // The first column of a row is the identifier, so the new entry is found by its
                // prefix.
                Assert.Contains(Okna.Wiersze(Okna.Pole<DataGrid>(slownik, "dgBazy")), w => w.StartsWith(id + "|"));
                // Both windows must be usable again once the dialog is gone.
                Assert.True(slownik.Enabled);
                Assert.True(glowne.Enabled);
            }
            slownik.Hide();
            glowne.Hide();
        }

        /// <summary>Applying the operator's rights leaves ADMIN undeletable, and a user changing their own password must give the current one.</summary>
        [Fact]
        public void SlownikUzytkownikowChroniKontoAdminIHasloWlasne() {
            // Run as JAN. The finally block restores ADMIN, the operator the fixture set, so later
            // tests keep full rights.
            CryptoInit.Permissions = new Infra.Bezpieczenstwo.Uprawnienia("JAN");
            try {
                InfraAdmin.OknoGlowne glowne = OtworzZMenuPrzykladu("Użytkownicy");
                Form slownik = Okna.Otwarte("FrmSlUzytkownikow");
                DataGrid siatka = Okna.Pole<DataGrid>(slownik, "dgUzytkownicy");
                // The ADMIN row is selected first, so that applying rights decides the delete
                // button for that row.
                siatka.CurrentRowIndex = Okna.Wiersze(siatka).FindIndex(w => w.StartsWith("ADMIN|"));
                // The controller returned here is the one already showing the form, so its buttons
                // are the ones checked.
                UserLookup.DajSlownik(baza, null, null, null).ApplyPermissions(CryptoInit.Permissions, new MainMenu());
                Assert.False(Okna.Pole<Button>(slownik, "btnUsun").Enabled);

                // JAN's own row is selected, so the change dialog edits the operator's own
                // account.
                siatka.CurrentRowIndex = Okna.Wiersze(siatka).FindIndex(w => w.StartsWith("JAN|"));
                Okna.PoKolei(() => {
                    Form dm = Okna.Otwarte("FrmSlUzytkownikowDM");
                    if(dm == null) return false;
                    // New password and its repetition agree, so only the wrong current password
                    // can stop the change.
                    Okna.Pole<TextBox>(dm, "txtPassword").Text = Okna.Pole<TextBox>(dm, "txtPasswordAgain").Text = "nowe";
                    Okna.Pole<TextBox>(dm, "txtPrevPassword").Text = "zle";
                    Okna.Kliknij(dm, "button1");
                    return true;
                });
                // Opens the change dialog; the queued step runs inside its modal loop.
                Okna.Kliknij(slownik, "btnModyfikuj");

                // The stored password is still "jan", so the change with the wrong current
                // password was refused.
                Assert.True(Uzytkownik.SzukajUzytkownik("JAN", baza).SprawdzHaslo("jan"));
                slownik.Hide();
                glowne.Hide();
            }
            finally {
                CryptoInit.Permissions = new Infra.Bezpieczenstwo.Uprawnienia("ADMIN");
            }
        }

        /// <summary>Deleting an entry that is not there reports the failure, in each dictionary that deletes by its key.</summary>
        [Fact]
        public void UsuniecieNieistniejacegoWpisuZwracaFalse() {
            // Three dictionaries that delete by key, each asked to delete a key that is not there.
            foreach(Func<bool> usun in new Func<bool>[] {
                () => DatabaseDictionary.DajSlownik(baza, new MainMenu()).UsunBaza("Brak"),
                () => SlTypowUpr.DajSlownik(baza, new MainMenu()).UsunTypUpr("Brak"),
                () => SlUprawnien.DajSlownik(baza, new MainMenu()).UsunUprawnienie("Brak") }) {
                // No steps: the idle handler only closes message boxes, so any box shown by the
                // failed delete cannot block the call.
                Okna.PoKolei();
                Assert.False(usun());
            }
        }

        [Fact]
        public void DostepUzytkownikaZmienionyWFrmZarzBazamiDM() {
            // Opened through its controller rather than the example menu.
            ZarzBazami zarz = ZarzBazami.DajSlownik(baza, new MainMenu());
            zarz.PokazSlownik(null);
            Form lista = Okna.Otwarte("FrmZarzBazami");
            DataGrid siatka = Okna.Pole<DataGrid>(lista, "dgUzytkownicy");
            // The user rows start with the login, so JAN's row is found by its prefix.
            siatka.CurrentRowIndex = Okna.Wiersze(siatka).FindIndex(w => w.StartsWith("JAN|"));

            Okna.PoKolei(() => {
                Form dm = Okna.Otwarte("FrmZarzBazamiDM");
                if(dm == null) return false;
                // Chosen by value, the key BazaB seeded by the fixture.
                Okna.Pole<ComboBox>(dm, "cmbBazy").SelectedValue = "BazaB";
                Okna.Kliknij(dm, "btnOk");
                return true;
            });
            Okna.Kliknij(lista, "btnModyfikuj");

            // Checked in the stored user and again in the grid, which shows login and database as
            // its first two cells.
            Assert.Equal("BazaB", Uzytkownik.SzukajUzytkownik("JAN", baza).dataBase);
            Assert.Contains("JAN|BazaB", Okna.Wiersze(siatka));
            lista.Hide();
        }

        [Fact]
        public void CzlonekDodanyDoGrupyWFrmZarzGrupami() {
            ZarzGrupami.DajSlownik(baza, new MainMenu()).PokazSlownik(null);
            Form forma = Okna.Otwarte("FrmZarzGrupami");
            DataGrid uzytkownicy = Okna.Pole<DataGrid>(forma, "dgUzytkownicy");
            // The user grid shows only the login, so JAN's row joins to exactly "JAN".
            uzytkownicy.CurrentRowIndex = Okna.Wiersze(uzytkownicy).IndexOf("JAN");

            Okna.Kliknij(forma, "btnDodaj");
            // Queued after the add and before the update, to close and keep the message box the
            // update shows.
            var komunikaty = Okna.PoKolei();
            Okna.Kliknij(forma, "btnAktualizuj");
            // Waits until that box has appeared, so the update has finished before the database is
            // read.
            Okna.Czekaj(() => komunikaty.Count > 0);

            // Księgowość must have exactly one member, JAN.
            Assert.Equal(new[] { "JAN" }, Grupa.DajUzytkownikowGrupy("Księgowość", baza).Rows.Cast<DataRow>().Select(r => (string)r["Login"]));
            forma.Hide();
        }

        /// <summary>A step that fills the add or change dialog of a database (null leaves a field as it is) and presses the buttons.</summary>
        private static Func<bool> WypelnijDialogBazy(string okno, string id, string polaczenie, string opis, params string[] przyciski) {
            return () => {
                Form dm = Okna.Otwarte(okno);
                if(dm == null) return false;
                // Setting id and connection string only when given lets the change dialog keep the
                // values it loaded.
                if(id != null) Okna.Pole<TextBox>(dm, "txtId").Text = id;
                if(polaczenie != null) Okna.Pole<TextBox>(dm, "txtConStr").Text = polaczenie;
                Okna.Pole<TextBox>(dm, "txtDescription").Text = opis;
                // Buttons are pressed in the order given, for example a connection test before
                // accept.
                foreach(string p in przyciski) Okna.Kliknij(dm, p);
                return true;
            };
        }

        [Fact]
        public void BazaKopiiDodanaIZmienionaWFrmBackupDataBasesDM() {
            CntrlBackupDataBases cntrl = CntrlBackupDataBases.DajSlownik(baza, new MainMenu());
            // Adds Archiwum, then checks both its description and its connection string in the
            // stored row.
            Okna.PoKolei(WypelnijDialogBazy("FrmBackupDataBasesDM", "Archiwum", serwer.ConnectionString("master"), "Archiwum firmy", "btnTest", "button1"));
            cntrl.DodajBaza();
            Assert.Equal("Archiwum firmy", BackupDataBases.SzukajBaza("Archiwum", baza).description);
            Assert.Equal(serwer.ConnectionString("master"), BackupDataBases.SzukajBaza("Archiwum", baza).connectionString);

            // Null id and connection string leave the loaded values alone. Only the description
            // changes, and accept is pressed without a connection test.
            Okna.PoKolei(WypelnijDialogBazy("FrmBackupDataBasesDM", null, null, "Archiwum 2", "button1"));
            cntrl.ModyfikujBaza("Archiwum");
            Assert.Equal("Archiwum 2", BackupDataBases.SzukajBaza("Archiwum", baza).description);
        }

        [Fact]
        public void PustyIdentyfikatorWFrmBackupDataBasesDMOdrzucony() {
            CntrlBackupDataBases cntrl = CntrlBackupDataBases.DajSlownik(baza, new MainMenu());
            // The number of rows before the add; it must be the same afterwards.
            int przed = BackupDataBases.DajBazaWszystkie(baza).Rows.Count;
            // The first step tries to accept an empty identifier, and the box that reports it is
            // kept. The second step finds the dialog still open and leaves it with button2.
            var komunikaty = Okna.PoKolei(WypelnijDialogBazy("FrmBackupDataBasesDM", "", serwer.ConnectionString("master"), "Bez identyfikatora", "btnTest", "button1"),
                WypelnijDialogBazy("FrmBackupDataBasesDM", null, null, "", "button2"));

            cntrl.DodajBaza();

            // Only part of the box text is matched.
            Assert.Contains(komunikaty, k => k.Contains("Identyfikator jest wymagane"));
            Assert.Equal(przed, BackupDataBases.DajBazaWszystkie(baza).Rows.Count);
        }

        [Fact]
        public void OpcjeZapisaneWFrmOptionsBezStronyBezLicencji() {
            CntrlOptions cntrl = CntrlOptions.DajSlownik(baza);
            // Schedule options are saved first, so the test can check that saving the options form
            // keeps them.
            cntrl.ZapiszOpcjeHarmonogramu(new OpcjeHarmonogramu { HarmonogramKopiiCzestotliwosc = "{01:00}|1" });
            Okna.PoKolei(() => {
                Form frm = Okna.Otwarte("FrmOptions");
                if(frm == null) return false;
                Okna.Pole<NumericUpDown>(frm, "numIleDni").Value = 30;
                // The seventh check box in the array.
                Okna.Pole<CheckBox[]>(frm, "chkDniKopii")[6].Checked = true;
                Okna.Pole<CheckBox>(frm, "chkSHWSWlaczone").Checked = true;
                Okna.Pole<TextBox>(frm, "txtSHWSIP").Text = "127.0.0.1";
                Okna.Pole<TextBox>(frm, "txtSHWSPort").Text = "18080";
                Okna.Kliknij(frm, "btnOK");
                return true;
            });

            // Shows the options form; the queued step fills it and presses OK, and the call
            // returns true.
            Assert.True(cntrl.PokazSlownik(false, false, true, null, null, null));

            Assert.Equal(30, cntrl.DajOpcjeKopii().IleDniPrzechowywacKopieZwykle);
            Assert.True(cntrl.CzySHWSWlaczone());
            Assert.Equal("127.0.0.1", cntrl.DajSHWSIP());
            Assert.Equal("18080", cntrl.DajSHWSPort());
            // The value saved before the dialog must come back unchanged.
            Assert.Equal("{01:00}|1", cntrl.DajOpcjeHarmonogramu().HarmonogramKopiiCzestotliwosc);
        }
    
        [Fact]
        public void WyszukanaBazaZaznaczonaWSlownikuBaz() {
            // Added only when absent, because the shared database keeps it across tests.
            if(Baza.SzukajBaza("Alfa", baza) == null) {
                new Baza("Alfa", "Data Source=127.0.0.1;Initial Catalog=Alfa", "Dopisana po innych").DopiszBaza(baza);
            }
            DatabaseDictionary.DajSlownik(baza, new MainMenu()).PokazSlownik(null, null);
            Form slownik = Okna.Otwarte("DatabaseDictionaryForm");
            Okna.PoKolei(() => {
                Form szukaj = Okna.Otwarte("DatabaseSearchForm");
                if(szukaj == null) return false;
                Okna.Pole<TextBox>(szukaj, "txtId").Text = "BazaB";
                Okna.Kliknij(szukaj, "btnOk");
                return true;
            });

            // Opens the search dialog; the step searches for BazaB and confirms.
            Okna.Kliknij(slownik, "btnSzukaj");

            DataGrid siatka = Okna.Pole<DataGrid>(slownik, "dgBazy");
            // The current row after the search must be BazaB's.
            Assert.StartsWith("BazaB|", Okna.Wiersze(siatka)[siatka.CurrentRowIndex]);
            slownik.Hide();
        }
    }
}

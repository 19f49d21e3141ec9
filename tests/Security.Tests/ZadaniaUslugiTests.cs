/*
 * Integration tests that run each background job of the service directly through
 * Usluga.WykonajZadanie, or call its remote interfaces, and check the effects in the database, the
 * file system, the message log and the Quartz triggers. Each test gets its own service, started in
 * the constructor and stopped in Dispose, because xUnit creates a new instance for every test.
 * Helpers seed users and a permission, read log messages back by group, and make backups with a
 * backdated metadata date so retention can be tested. External servers are a stub process started
 * with mono or a local HttpListener.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using Infra.Bazy;
using Infra.Bezpieczenstwo;
using Infra.LoginManager;
using InfraLauncherContracts;
using Quartz;
using Xunit;

namespace Security.Tests {
    /// <summary>The service's jobs, each from its start, on a service started for the test on a fresh database.</summary>
    [Collection("sql")]
    public class ZadaniaUslugiTests : IDisposable {
        private readonly SerwerSql serwer;
        private readonly LoginManagerService.LoginManagerService usluga;
        private readonly DostepBd baza;
        /// <summary>
        /// Shared password bytes, UTF-16 encoded through Encoding.Unicode, the same encoding the
        /// tests use for user names and wrong passwords in the remote calls.
        /// </summary>
        private static readonly byte[] Haslo = Encoding.Unicode.GetBytes("haslo-testowe");

        /// <summary>
        /// Runs once per test: it starts a service on the fixture's server and opens its own access
        /// to the Usluga database.
        /// </summary>
        public ZadaniaUslugiTests(SerwerSql serwer) {
            this.serwer = serwer;
            usluga = Usluga.Uruchom(serwer);
            baza = new SqlServSQL(serwer.ConnectionString("Usluga"));
        }

        /// <summary>
        /// Stops the service after each test, so the next test's constructor starts from a stopped
        /// service.
        /// </summary>
        public void Dispose() {
            Usluga.Zatrzymaj(usluga);
        }

        /// <summary>
        /// Returns the message texts of one log group, asking CntrlMessageLog for at most 1000 rows
        /// with the three other filters left null; the tests search these texts for the entries a
        /// job writes.
        /// </summary>
        private string[] Dziennik(string grupa) {
            DSMessageLog ds = new DSMessageLog();
            new CntrlMessageLog(baza).DajDane(grupa, null, null, null, 1000, ds);
            return ds.MessageLog.Select(r => r.Message).ToArray();
        }

        /// <summary>
        /// Seeds JAN and EWA on BazaA, creates the type Ogólny and the permission
        /// XX-ADMIN-AKTUALIZACJE, and grants it only to JAN. JAN with tajne is therefore the
        /// permitted case, and EWA with inne is the refused one.
        /// </summary>
        private void DodajUzytkownikowJanZUprawnieniemAktualizacjiIEwa() {
            BazaUprawnienTests.DodajUzytkownika(baza, "JAN", "tajne", "BazaA");
            BazaUprawnienTests.DodajUzytkownika(baza, "EWA", "inne", "BazaA");
            new TypUpr("Ogólny").DopiszTypUpr(baza);
            new Uprawnienie("XX-ADMIN-AKTUALIZACJE", "Aktualizacje", "False", "Ogólny", new DateTime(1, 1, 1)).DopiszUprawnienie(baza);
            Uprawnienie.ModyfikujUprawnieniaUzytkownika("XX-ADMIN-AKTUALIZACJE", true, "JAN", baza);
        }

        [Fact]
        public void ZdalneZarzadzanieLogowaniem() {
            ILoginInterface2 lm = Usluga.Zdalny<ILoginInterface2>("RemoteLoginManager");
            // The same remote object is cast to ILoginInterface, which carries UpdateRemote and
            // CalkowicieZablokujLogowanie.
            ILoginInterface lista = (ILoginInterface)lm;
            // AutoryzacjaDostepu gives a non-zero result for the right password and 0 for a wrong
            // one.
            Assert.NotEqual(0, lm.AutoryzacjaDostepu(Haslo, "Test"));
            Assert.Equal(0, lm.AutoryzacjaDostepu(Encoding.Unicode.GetBytes("zle"), "Test"));

            lm.Loguj(Haslo, Encoding.Unicode.GetBytes("JAN"), "Test");
            // UpdateRemote returns logged-in clients as Klient objects; after one login only JAN
            // is listed, and after his logout the list is empty.
            Assert.Equal(new[] { "JAN" }, lista.UpdateRemote().Cast<Klient>().Select(k => k.user));
            lm.Wyloguj(Haslo, Encoding.Unicode.GetBytes("JAN"), "Test");
            Assert.Empty(lista.UpdateRemote());

            // Each call returns the new block state, true while blocked and false after lifting
            // it; while the block is on, a login throws InvalidOperationException.
            Assert.True(lista.CalkowicieZablokujLogowanie(true));
            Assert.True(lm.CzyBlokadaLogowania());
            Assert.Throws<InvalidOperationException>(() => lm.Loguj(Haslo, Encoding.Unicode.GetBytes("EWA"), "Test"));
            Assert.False(lista.CalkowicieZablokujLogowanie(false));

            DodajUzytkownikowJanZUprawnieniemAktualizacjiIEwa();
            // The check needs both the right password and the grant: JAN fails with a wrong
            // password, and EWA fails without the grant.
            Assert.True(lm.SprawdzUprawnienie("JAN", "tajne", "XX-ADMIN-AKTUALIZACJE"));
            Assert.False(lm.SprawdzUprawnienie("JAN", "zle", "XX-ADMIN-AKTUALIZACJE"));
            Assert.False(lm.SprawdzUprawnienie("EWA", "inne", "XX-ADMIN-AKTUALIZACJE"));
        }
    
        [Fact]
        public void KopiaNaZadanieZapisujeBazyIMetadane() {
            // Backups of the dictionary databases are switched off, so the expected file list
            // below holds only the Usluga database and the one registered next.
            OpcjeKopii.ZapiszOpcjeDoBazy(new OpcjeKopii { CzyKopiaBazZeSlownika = false }, baza);
            string dodatkowa = serwer.NowaBaza();
            new BackupDataBases("Magazyn", dodatkowa, "Magazyn").DopiszBaza(baza);
            string kopie = Path.Combine(Usluga.Katalog, "Kopie");
            // The directories that exist now are recorded, so the new backup directory can be
            // found as the single one added.
            string[] przed = Directory.GetDirectories(kopie);
            ILoginInterface2 lm = Usluga.Zdalny<ILoginInterface2>("RemoteLoginManager");

            // A wrong password is refused with UnauthorizedAccessException; if it had left a
            // directory, Single below would see two new ones and fail.
            Assert.Throws<UnauthorizedAccessException>(() => lm.KopiaWykonajKopieBazDanych(Encoding.Unicode.GetBytes("zle"), 'U', "Kopia"));
            lm.KopiaWykonajKopieBazDanych(Haslo, 'U', "Kopia testowa");

            string katalog = Directory.GetDirectories(kopie).Except(przed).Single();
            Assert.StartsWith("k", Path.GetFileName(katalog));
            // Expected files are the metadata, Usluga.bak, and a .bak named after the extra
            // database's InitialCatalog; both sides are sorted, so the order on disk does not
            // matter.
            Assert.Equal(new[] { "metadane.xml", "Usluga.bak", new System.Data.SqlClient.SqlConnectionStringBuilder(dodatkowa).InitialCatalog + ".bak" }.OrderBy(n => n),
                Directory.GetFiles(katalog).Select(Path.GetFileName).OrderBy(n => n));
            System.Xml.XmlDocument metadane = new System.Xml.XmlDocument();
            metadane.Load(Path.Combine(katalog, "metadane.xml"));
            // The schema comes from an embedded resource of the service assembly; Validate with a
            // null handler throws on the first schema error, so reaching the next line means the
            // metadata is valid.
            metadane.Schemas.Add(System.Xml.Schema.XmlSchema.Read(typeof(LoginManagerService.LoginManagerService).Assembly.GetManifestResourceStream("LoginManagerService.XML.XSD.MetadaneKopii_1-0.xsd"), null));
            metadane.Validate(null);
            Assert.Contains("Pomyślnie utworzono kopie baz danych", Dziennik("Kopia"));
        }
    
        [Fact]
        public void KopiaZHarmonogramuBezLicencjiUKOOdmowiona() {
            // The test expects null from WykonajZadanie even though the backup is refused; the
            // refusal shows only in the Konserwacja log.
            Assert.Null(Usluga.WykonajZadanie("KopiaBazDanych"));
            Assert.Contains("Wykonanie kopii baz danych z harmonogramu wymaga posiadania aktywnej Umowy o Konserwacje Oprogramowania", Dziennik("Konserwacja"));
        }

        /// <summary>
        /// Makes a backup of kind rodzaj through the remote interface and finds its directory as
        /// the single new one. It then rewrites the first Data element of the metadata to now minus
        /// dniTemu days and returns the directory, so retention treats the backup as that old.
        /// </summary>
        private string Kopia(char rodzaj, int dniTemu) {
            string kopie = Path.Combine(Usluga.Katalog, "Kopie");
            string[] przed = Directory.GetDirectories(kopie);
            Usluga.Zdalny<ILoginInterface2>("RemoteLoginManager").KopiaWykonajKopieBazDanych(Haslo, rodzaj, "Kopia");
            string katalog = Directory.GetDirectories(kopie).Except(przed).Single();
            System.Xml.XmlDocument metadane = new System.Xml.XmlDocument();
            metadane.Load(Path.Combine(katalog, "metadane.xml"));
            System.Xml.XmlElement data = (System.Xml.XmlElement)metadane.GetElementsByTagName("Data")[0];
            // For dniTemu 10 this writes DateTime.Now.AddDays(-10) in round-trip form, which keeps
            // the local offset.
            data.InnerText = System.Xml.XmlConvert.ToString(DateTime.Now.AddDays(-dniTemu), System.Xml.XmlDateTimeSerializationMode.RoundtripKind);
            metadane.Save(Path.Combine(katalog, "metadane.xml"));
            return katalog;
        }

        [Fact]
        public void KonserwacjaUsuwaTylkoStarszeKopieZwykle() {
            // Ordinary backups are kept for 5 days. The U backup dated 10 days back is deleted and
            // the U backup from 4 days back is kept; the S backup from 10 days back also survives,
            // so this limit does not remove it.
            OpcjeKopii.ZapiszOpcjeDoBazy(new OpcjeKopii { CzyKopiaBazZeSlownika = false, IleDniPrzechowywacKopieZwykle = 5 }, baza);
            string stara = Kopia('U', 10), specjalna = Kopia('S', 10), nowa = Kopia('U', 4);

            Assert.Null(Usluga.WykonajZadanie("CzyszczenieKopii"));

            Assert.False(Directory.Exists(stara));
            Assert.True(Directory.Exists(specjalna));
            Assert.True(Directory.Exists(nowa));
        }

        [Fact]
        public void KonserwacjaWersjiBezPodpisuZatrzymujeListe() {
            string wersje = Path.Combine(Usluga.Katalog, "Wersje");
            // A directory named inny is left in place, and the job returns null.
            Directory.CreateDirectory(Path.Combine(wersje, "inny"));
            Assert.Null(Usluga.WykonajZadanie("CzyszczenieWersji"));
            Assert.True(Directory.Exists(Path.Combine(wersje, "inny")));

            // This directory has the prefix a and a version number, and its metadata carries no
            // valid signature. After it is added, the job returns a non-null result, keeps the
            // directory and logs the bad signature.
            string archiwalna = Path.Combine(wersje, "a12.4.0.0");
            Directory.CreateDirectory(archiwalna);
            File.WriteAllText(Path.Combine(archiwalna, "Metadane.xml"), "<Aktualizacja xmlns=\"http://vendor.example/Vendor/LoginManager/MetadaneAktualizacji_1-0\" RodzajDokumentu=\"MetadaneAktualizacji_1-0\"><DataWersji>2026-03-02</DataWersji><WersjaSystemu>12.4.0.0</WersjaSystemu></Aktualizacja>");

            Assert.NotNull(Usluga.WykonajZadanie("CzyszczenieWersji"));

            Assert.True(Directory.Exists(archiwalna));
            Assert.Contains(Dziennik("Konserwacja"), w => w.Contains("Plik metadanych aktualizacji ma błedny podpis cyfrowy"));
        }

        [Fact]
        public void HarmonogramKopiiZOpcjiOdstawianyINaBrakBazyPonawiany() {
            // The frequency {3:30}|1|7 becomes the cron expression 0 30 3 ? * 2,1: second 0,
            // minute 30, hour 3, and option days 1 and 7 become Quartz days 2 and 1, since Quartz
            // counts Sunday as 1.
            OpcjeHarmonogramu.ZapiszOpcjeDoBazy(new OpcjeHarmonogramu { HarmonogramKopiiCzestotliwosc = "{3:30}|1|7" }, baza);
            Assert.Null(Usluga.WykonajZadanie("KonfiguracjaHarmonogramu"));
            ICronTrigger trigger = (ICronTrigger)Usluga.Harmonogram.GetTrigger(new TriggerKey("triggerKopiaBazDanych")).GetAwaiter().GetResult();
            Assert.Equal("0 30 3 ? * 2,1", trigger.CronExpressionString);

            // With codziennie the trigger is kept but parked, with its next fire time more than 50
            // years ahead.
            OpcjeHarmonogramu.ZapiszOpcjeDoBazy(new OpcjeHarmonogramu { HarmonogramKopiiCzestotliwosc = "codziennie" }, baza);
            Assert.Null(Usluga.WykonajZadanie("KonfiguracjaHarmonogramu"));
            ITrigger odstawiony = Usluga.Harmonogram.GetTrigger(new TriggerKey("triggerKopiaBazDanych")).GetAwaiter().GetResult();
            Assert.True(odstawiony.GetNextFireTimeUtc() > DateTimeOffset.UtcNow.AddYears(50));

            // Pooled connections keep sessions open on the database, which makes DROP DATABASE
            // fail, so all pools are cleared first.
            System.Data.SqlClient.SqlConnection.ClearAllPools();
            new SqlServSQL(serwer.ConnectionString("master")).PolBezW("DROP DATABASE [Usluga]");
            // With the database gone, the job still returns null but reschedules its own trigger
            // for a later time, recording attempt number 2 in the trigger's JobDataMap.
            Assert.Null(Usluga.WykonajZadanie("KonfiguracjaHarmonogramu"));
            ITrigger ponowienie = Usluga.Harmonogram.GetTrigger(new TriggerKey("triggerKonfiguracjaHarmonogramu")).GetAwaiter().GetResult();
            Assert.True(ponowienie.GetNextFireTimeUtc() > DateTimeOffset.UtcNow);
            Assert.Equal(2, ponowienie.JobDataMap.GetIntValue("NumerProbyKonfiguracji"));
        }

        [Fact]
        public void SerwerWWWZFolderuSHWSWedlugOpcji() {
            // The plugin DLL is copied into the service's SHWS folder, where the start job looks
            // for it.
            File.Copy(Path.Combine(Pomocnicy.FolderZWtyczkaSHWS(), "SelfHostedWebServer.dll"), Path.Combine(Usluga.Katalog, "SHWS", "SelfHostedWebServer.dll"));
            int port = Pomocnicy.WolnyPort();
            CntrlOptions opcje = CntrlOptions.DajSlownik(baza);
            opcje.ZapiszSHWSIP("127.0.0.1");
            opcje.ZapiszSHWSPort(port.ToString());

            Assert.Null(Usluga.WykonajZadanie("UruchomienieSHWS"));
            // With the IP and port set but the enabled option not yet saved, the job runs and does
            // not start the server.
            Assert.False(LoginManagerService.SelfHostedWebServer.MenedzerSHWebServer.Instancja.CzyUruchomionoSHWS);

            opcje.ZapiszCzySHWSWlaczone(true);
            Assert.Null(Usluga.WykonajZadanie("UruchomienieSHWS"));
            using(System.Net.WebClient klient = new System.Net.WebClient()) {
                Assert.Contains("SelfHostedWebServer", klient.DownloadString("http://127.0.0.1:" + port + "/"));
            }
        }

        [Fact]
        public void SprawdzenieAktualizacjiPytaEUslugiINiePobieraBezLicencji() {
            string eUslugi = Path.Combine(Pomocnicy.KatalogRepozytorium(), "stubs", "EUslugi", "bin", "Debug", "net48");
            // Starts the EUslugi stub under mono with the arguments 14342 and wersje.txt; it is
            // killed in finally so it does not outlive the test.
            using(System.Diagnostics.Process proces = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("mono", "EUslugi.exe 14342 wersje.txt") { WorkingDirectory = eUslugi, UseShellExecute = false })) {
                try {
                    LoginManagerService.Aktualizacje.MenedzerWersji menedzer = LoginManagerService.Aktualizacje.MenedzerWersji.Instancja;
                    // Okna.Czekaj repeats the lambda, running the update job each time, until the
                    // newest server version is known, because the stub may not answer on the first
                    // try.
                    Assert.True(Okna.Czekaj(() => {
                        Usluga.WykonajZadanie("AktualizacjeSystemu");
                        return menedzer.DajDaneNajnowszejWersjiNaSerwerze() != null;
                    }));
                    Assert.Equal("12.5.0.0", menedzer.DajDaneNajnowszejWersjiNaSerwerze().Wersja);
                    // No version is available under the licence, so nothing is downloaded: the
                    // status stays Nic and the Wersje directory stays empty.
                    Assert.Null(menedzer.DajDaneNajnowszejDostepnejWgLicencjiWersjiNaSerwerze());
                    Assert.Equal(StatusPobierania.Nic, menedzer.DajStanPobieraniaWersji().Status);
                    Assert.Empty(Directory.GetDirectories(Path.Combine(Usluga.Katalog, "Wersje")));
                }
                finally {
                    proces.Kill();
                }
            }
        }

        [Fact]
        public void OdswiezenieLicencjiBezLicencjiNieWolaSerwera() {
            // A local HttpListener on port 14343 takes any request the licence refresh would send;
            // such a request would complete the pending BeginGetContext.
            System.Net.HttpListener serwerLicencji = new System.Net.HttpListener();
            serwerLicencji.Prefixes.Add("http://127.0.0.1:14343/");
            serwerLicencji.Start();
            try {
                IAsyncResult zadanie = serwerLicencji.BeginGetContext(null, null);

                Assert.Null(Usluga.WykonajZadanie("OdswiezenieLicencji"));

                // WaitOne returning false shows that no request arrived within 500 ms after the
                // job returned.
                Assert.False(zadanie.AsyncWaitHandle.WaitOne(500));
            }
            finally {
                serwerLicencji.Close();
            }
        }

        [Fact]
        public void ApiLauncheraBezZainstalowanejWersji() {
            DodajUzytkownikowJanZUprawnieniemAktualizacjiIEwa();
            IInfraLauncher launcher = Usluga.Zdalny<IInfraLauncher>("InfraLauncher");

            // With no installed version, both version numbers are 0.0 and neither the installer
            // nor the program files are returned.
            Assert.Equal(new Version(0, 0), launcher.LauncherDajNumerWersji());
            Assert.Equal(new Version(0, 0), launcher.ProgramDajNumerWersji());
            Assert.Null(launcher.LauncherDajInstalator());
            Assert.Null(launcher.ProgramPobierzPlikiProgramu());
            Assert.False(launcher.AktualizacjaCzyOczekujeInstalacji());
            Assert.True(launcher.AktualizacjaCzyUprawniony("JAN", "tajne"));
            Assert.False(launcher.AktualizacjaCzyUprawniony("EWA", "inne"));
            // For a permitted user the answer is a not-found message, and for EWA it is the
            // missing-permission message, so the permission is checked before any version is
            // looked up.
            Assert.Equal("Aktualizacja nie została odnaleziona", launcher.AktualizacjaCzyMozeBycZainstalowana("JAN", "tajne"));
            Assert.Equal("Nie masz uprawnień do wykonania tej akcji", launcher.AktualizacjaCzyMozeBycZainstalowana("EWA", "inne"));

            // Installing as EWA throws InvalidOperationException and logs the refusal reason in
            // the Aktualizacja group; no update is left in progress afterwards.
            Assert.Throws<InvalidOperationException>(() => launcher.AktualizacjaZainstaluj("EWA", "inne"));
            Assert.Contains("Instalacja nowej wersji niemożliwa z przyczyn: Nie masz uprawnień do wykonania tej akcji", Dziennik("Aktualizacja"));
            Assert.False(launcher.AktualizacjaCzyWToku());
        }
    
        [Fact]
        public void AutoinstalacjaBezPoprawnejWersjiOczekujacejNicNieInstaluje() {
            // With automatic installation on but no pending version, the job logs no failed
            // installation.
            OpcjeAktualizacji.ZapiszOpcjeDoBazy(new OpcjeAktualizacji { CzyInstalowacAutomatycznie = true }, baza);
            Assert.Null(Usluga.WykonajZadanie("AutoInstalacjaWersji"));
            Assert.DoesNotContain(Dziennik("Aktualizacja"), w => w.StartsWith("Nie udało się zainstalować aktualizacji"));

            // This directory has the prefix o and a version number, and its metadata is unsigned.
            // The job tries to install it, logs attempt 1 of 4 with the bad-signature reason, and
            // creates no directory starting with b.
            string oczekujaca = Path.Combine(Usluga.Katalog, "Wersje", "o12.5.0.0");
            Directory.CreateDirectory(oczekujaca);
            File.WriteAllText(Path.Combine(oczekujaca, "Metadane.xml"), "<Aktualizacja xmlns=\"http://vendor.example/Vendor/LoginManager/MetadaneAktualizacji_1-0\" RodzajDokumentu=\"MetadaneAktualizacji_1-0\"><DataWersji>2026-09-14</DataWersji><WersjaSystemu>12.5.0.0</WersjaSystemu></Aktualizacja>");

            Assert.Null(Usluga.WykonajZadanie("AutoInstalacjaWersji"));

            Assert.Contains(Dziennik("Aktualizacja"), w => w.StartsWith("Nie udało się zainstalować aktualizacji (próba 1 z 4)") && w.Contains("błedny podpis cyfrowy"));
            Assert.Empty(Directory.GetDirectories(Path.Combine(Usluga.Katalog, "Wersje"), "b*"));
        }
    }
}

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
using Xunit;

namespace Security.Tests {
    /// <summary>The service's jobs, each from its start, on a service started for the test on a fresh database.</summary>
    [Collection("sql")]
    public class ZadaniaUslugiTests : IDisposable {
        private readonly SerwerSql serwer;
        private readonly LoginManagerService.LoginManagerService usluga;
        private readonly DostepBd baza;
        private static readonly byte[] Haslo = Encoding.Unicode.GetBytes("haslo-testowe");

        public ZadaniaUslugiTests(SerwerSql serwer) {
            this.serwer = serwer;
            usluga = Usluga.Uruchom(serwer);
            baza = new SqlServSQL(serwer.ConnectionString("Usluga"));
        }

        public void Dispose() {
            Usluga.Zatrzymaj(usluga);
        }

        private string[] Dziennik(string grupa) {
            DSMessageLog ds = new DSMessageLog();
            new CntrlMessageLog(baza).DajDane(grupa, null, null, null, 1000, ds);
            return ds.MessageLog.Select(r => r.Message).ToArray();
        }

        [Fact]
        public void ZdalneZarzadzanieLogowaniem() {
            ILoginInterface2 lm = Usluga.Zdalny<ILoginInterface2>("RemoteLoginManager");
            ILoginInterface lista = (ILoginInterface)lm;
            Assert.NotEqual(0, lm.AutoryzacjaDostepu(Haslo, "Test"));
            Assert.Equal(0, lm.AutoryzacjaDostepu(Encoding.Unicode.GetBytes("zle"), "Test"));

            lm.Loguj(Haslo, Encoding.Unicode.GetBytes("JAN"), "Test");
            Assert.Equal(new[] { "JAN" }, lista.UpdateRemote().Cast<Klient>().Select(k => k.user));
            lm.Wyloguj(Haslo, Encoding.Unicode.GetBytes("JAN"), "Test");
            Assert.Empty(lista.UpdateRemote());

            Assert.True(lista.CalkowicieZablokujLogowanie(true));
            Assert.True(lm.CzyBlokadaLogowania());
            Assert.Throws<InvalidOperationException>(() => lm.Loguj(Haslo, Encoding.Unicode.GetBytes("EWA"), "Test"));
            Assert.False(lista.CalkowicieZablokujLogowanie(false));

            BazaUprawnienTests.DodajUzytkownika(baza, "JAN", "tajne", "BazaA");
            BazaUprawnienTests.DodajUzytkownika(baza, "EWA", "inne", "BazaA");
            new TypUpr("Ogólny").DopiszTypUpr(baza);
            new Uprawnienie("XX-ADMIN-AKTUALIZACJE", "Aktualizacje", "False", "Ogólny", new DateTime(1, 1, 1)).DopiszUprawnienie(baza);
            Uprawnienie.ModyfikujUprawnieniaUzytkownika("XX-ADMIN-AKTUALIZACJE", true, "JAN", baza);
            Assert.True(lm.SprawdzUprawnienie("JAN", "tajne", "XX-ADMIN-AKTUALIZACJE"));
            Assert.False(lm.SprawdzUprawnienie("JAN", "zle", "XX-ADMIN-AKTUALIZACJE"));
            Assert.False(lm.SprawdzUprawnienie("EWA", "inne", "XX-ADMIN-AKTUALIZACJE"));
        }
    
        [Fact]
        public void KopiaNaZadanieZapisujeBazyIMetadane() {
            OpcjeKopii.ZapiszOpcjeDoBazy(new OpcjeKopii { CzyKopiaBazZeSlownika = false }, baza);
            string dodatkowa = serwer.NowaBaza();
            new BackupDataBases("Magazyn", dodatkowa, "Magazyn").DopiszBaza(baza);
            string kopie = Path.Combine(Usluga.Katalog, "Kopie");
            string[] przed = Directory.GetDirectories(kopie);
            ILoginInterface2 lm = Usluga.Zdalny<ILoginInterface2>("RemoteLoginManager");

            Assert.Throws<UnauthorizedAccessException>(() => lm.KopiaWykonajKopieBazDanych(Encoding.Unicode.GetBytes("zle"), 'U', "Kopia"));
            lm.KopiaWykonajKopieBazDanych(Haslo, 'U', "Kopia testowa");

            string katalog = Directory.GetDirectories(kopie).Except(przed).Single();
            Assert.StartsWith("k", Path.GetFileName(katalog));
            Assert.Equal(new[] { "metadane.xml", "Usluga.bak", new System.Data.SqlClient.SqlConnectionStringBuilder(dodatkowa).InitialCatalog + ".bak" }.OrderBy(n => n),
                Directory.GetFiles(katalog).Select(Path.GetFileName).OrderBy(n => n));
            System.Xml.XmlDocument metadane = new System.Xml.XmlDocument();
            metadane.Load(Path.Combine(katalog, "metadane.xml"));
            metadane.Schemas.Add(System.Xml.Schema.XmlSchema.Read(typeof(LoginManagerService.LoginManagerService).Assembly.GetManifestResourceStream("LoginManagerService.XML.XSD.MetadaneKopii_1-0.xsd"), null));
            metadane.Validate(null);
            Assert.Contains("Pomyślnie utworzono kopie baz danych", Dziennik("Kopia"));
        }
    }
}

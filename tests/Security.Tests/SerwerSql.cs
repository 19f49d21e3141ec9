using System;
using Infra.Bazy;
using SqlServerStandIn;
using Xunit;

namespace Security.Tests {
    /// <summary>One SQL Server stand-in for all tests, on the port App.config names; each test takes a new database.</summary>
    public class SerwerSql : IDisposable {
        public const int Port = 14340;
        private readonly SerwerTds serwer;

        public SerwerSql() {
            serwer = new SerwerTds(Port, Pomocnicy.NowyFolder());
            serwer.Uruchom();
        }

        public string ConnectionString(string baza) {
            return "Data Source=127.0.0.1," + serwer.Port + ";Initial Catalog=" + baza + ";User ID=sa;Password=sa";
        }

        public string NowaBaza() {
            string nazwa = "Test" + Guid.NewGuid().ToString("N");
            new SqlServSQL(ConnectionString("master")).PolBezW("CREATE DATABASE [" + nazwa + "]");
            return ConnectionString(nazwa);
        }

        /// <summary>A new database holding the empty InfraSecurity schema, as Initializer.RestoreDB leaves it.</summary>
        public DostepBd NowaBazaUprawnien() {
            DostepBd baza = FabrykaDostepu.DajDostepBd(NowaBaza());
            new Infra.LoginManager.Initializer(baza).RestoreDB();
            return baza;
        }

        private DostepBd bazaAdministracji;

        /// <summary>
        /// The one database of the library's dictionaries: their controllers are process-wide
        /// singletons that keep the database of their first call. It holds one row of each kind.
        /// </summary>
        public DostepBd BazaAdministracji {
            get {
                if(bazaAdministracji == null) {
                    DostepBd baza = NowaBazaUprawnien();
                    Infra.LoginManager.CryptoInit.Permissions = new Infra.Bezpieczenstwo.Uprawnienia("ADMIN");
                    BazaUprawnienTests.DodajUzytkownika(baza, "ADMIN", "admin", "BazaA");
                    BazaUprawnienTests.DodajUzytkownika(baza, "JAN", "jan", "BazaA");
                    new Infra.LoginManager.Baza("BazaB", "Data Source=127.0.0.1;Initial Catalog=BazaB", "Druga").DopiszBaza(baza);
                    new Infra.LoginManager.TypUpr("Ogólny").DopiszTypUpr(baza);
                    new Infra.LoginManager.Uprawnienie("KSIEGI", "Księgi", "False", "Ogólny", new DateTime(1, 1, 1)).DopiszUprawnienie(baza);
                    new Infra.LoginManager.Grupa("Księgowość", "Dział").DopiszGrupa(baza);
                    new Infra.LoginManager.BackupDataBases("Magazyn", ConnectionString("master"), "Magazyn").DopiszBaza(baza);
                    Infra.LoginManager.MessageLog.Dopisz("Kopia", "Kopia wykonana", Infra.LoginManager.CntrlMessageLog.TypWpisuInformacja, baza);
                    bazaAdministracji = baza;
                }
                return bazaAdministracji;
            }
        }

        public void Dispose() {
            Okna.ZamknijWszystkie();
            serwer.Zatrzymaj();
        }
    }

    [CollectionDefinition("sql")]
    public class KolekcjaSql : ICollectionFixture<SerwerSql> {
    }
}

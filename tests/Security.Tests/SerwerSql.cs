using System;
using Infra.Bazy;
using SqlServerStandIn;
using Xunit;

namespace Security.Tests {
    /// <summary>One SQL Server stand-in for all tests; each test takes a new database.</summary>
    public class SerwerSql : IDisposable {
        private readonly SerwerTds serwer;

        public SerwerSql() {
            serwer = new SerwerTds(0, Pomocnicy.NowyFolder());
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

        public void Dispose() {
            serwer.Zatrzymaj();
        }
    }

    [CollectionDefinition("sql")]
    public class KolekcjaSql : ICollectionFixture<SerwerSql> {
    }
}

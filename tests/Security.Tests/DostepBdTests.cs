/*
 * Tests the database-access object that the factory returns for a connection string. They cover
 * parameterised writes and reads through a DataTable and a data reader, rollback versus commit, a
 * failing command, and a connection string the factory rejects. xUnit builds a new instance for
 * each test, so every test gets its own fresh database from the shared server fixture, with the
 * Proba table created in the constructor.
 */
using System;
using System.Data;
using Infra.Bazy;
using Xunit;

namespace Security.Tests {
    [Collection("sql")]
    public class DostepBdTests {
        private readonly DostepBd baza;

        public DostepBdTests(SerwerSql serwer) {
            // A new database for each test, so rows written by one test never reach another.
            baza = FabrykaDostepu.DajDostepBd(serwer.NowaBaza());
            baza.PolBezW("CREATE TABLE [dbo].[Proba] ([Tekst] NVARCHAR(100) NULL, [Ansi] VARCHAR(MAX) NULL, [Liczba] INT NULL, [Data] DATETIME NULL, [Pusta] VARCHAR(10) NULL) ON [PRIMARY]");
        }

        [Fact]
        public void WierszZParametramiCzytanyPrzezTabeleICzytnik() {
            DateTime data = new DateTime(2026, 12, 13, 10, 20, 30);
            // Parameters are passed as value, DbType and size triples, bound in order to @0 to @4.
            // DBNull goes into Pusta so that a null round-trips.
            baza.PolBezW("insert into Proba values(@0, @1, @2, @3, @4)",
                "zażółć", DbType.String, 6, "ansi", DbType.AnsiString, 4, 42, DbType.Int32, 4,
                data, DbType.DateTime, 8, DBNull.Value, DbType.AnsiString, 10);

            // The second argument names the returned table; the parameter triples follow.
            DataTable dt = baza.PolDajDT_DA("select * from Proba where Liczba=@0 and Tekst=@1", "Proby", 42, DbType.Int32, 4, "zażółć", DbType.String, 6);
            Assert.Equal("Proby", dt.TableName);
            Assert.Equal(1, dt.Rows.Count);
            // ItemArray follows the column order of CREATE TABLE, and the null column comes back
            // as DBNull.Value.
            Assert.Equal(new object[] { "zażółć", "ansi", 42, data, DBNull.Value }, dt.Rows[0].ItemArray);

            using(IDataReader r = baza.PolDajDataReader("select Liczba, Data, Pusta from Proba where Ansi=@0", "ansi", DbType.AnsiString, 4)) {
                Assert.True(r.Read());
                Assert.Equal(42, r.GetInt32(0));
                Assert.Equal(data, r.GetDateTime(1));
                Assert.True(r.IsDBNull(2));
                // Only one row was inserted, so a second Read must fail.
                Assert.False(r.Read());
            }
        }

        [Fact]
        public void TransakcjaWycofanaNieZostawiaZapisowZatwierdzonaZostawia() {
            // The connection is opened once, so both transactions run on it. The false close rolls
            // back the insert of 1 and the true close commits the insert of 2.
            baza.OtworzPolaczenie();
            baza.OtworzTransakcje();
            baza.PolBezW("insert into Proba (Liczba) values(@0)", 1, DbType.Int32, 4);
            baza.ZamknijTransakcje(false);
            baza.OtworzTransakcje();
            baza.PolBezW("insert into Proba (Liczba) values(@0)", 2, DbType.Int32, 4);
            baza.ZamknijTransakcje(true);
            baza.ZamknijPolaczenie();

            // Reads after the connection is closed; only the committed value 2 must be left.
            DataTable dt = baza.PolDajDT_DA("select Liczba from Proba");
            Assert.Equal(1, dt.Rows.Count);
            Assert.Equal(2, dt.Rows[0][0]);
        }

        [Fact]
        public void PolecenieNaBrakujacejTabeliRzucaWyjatek() {
            // ThrowsAny accepts whatever exception type the provider raises for the missing table.
            Assert.ThrowsAny<Exception>(() => baza.PolBezW("select count(*) from BrakTabeli"));
        }

        [Fact]
        public void NierozpoznanyConnectionStringRzucaWyjatek() {
            // A connection string the factory does not recognise gets its own exception type
            // rather than a provider error.
            Assert.Throws<NieRozpoznanoBazyException>(() => FabrykaDostepu.DajDostepBd("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=x.mdb"));
        }
    }
}

/*
 * Runs the rights-administration data classes against databases handed out by the SerwerSql
 * fixture, which each test receives through the constructor. Each test takes a database from the
 * fixture, drives the library's add, find, modify and delete calls, and reads the results back
 * through the same DostepBd. xUnit runs the tests of the "sql" collection one at a time.
 * DodajUzytkownika seeds a user and its database entry, and other classes of the assembly can call
 * it. ImportUprawnienZZaszyfrowanegoPliku alone uses the fixture's administration database instead
 * of a new one.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using Infra.Bazy;
using Infra.LoginManager;
using Xunit;

namespace Security.Tests {
    /// <summary>The administration library's data API on the SQL Server stand-in.</summary>
    [Collection("sql")]
    public class BazaUprawnienTests {
        /// <summary>
        /// NowaBaza gives an empty database. NowaBazaUprawnien gives one that already holds the
        /// version 2 tables: AktualizacjaZWersji1DodajeTabeleWersji2 drops them and then reads
        /// version 1.
        /// </summary>
        private readonly SerwerSql serwer;

        public BazaUprawnienTests(SerwerSql serwer) {
            this.serwer = serwer;
        }

        private static readonly string[] TabeleV1 = { "DataBases", "Groups", "Group_Perm", "Log_Group", "Log_Perm", "Logins", "PermissionTypes", "Permissions" };
        /// <summary>
        /// These are the tables that version 2 adds. Dropping all three takes a database back to
        /// version 1, and the update must create them again.
        /// </summary>
        private static readonly string[] TabeleV2 = { "Options", "BackupDataBases", "MessageLog" };

        [Fact]
        public void InitializerZakladaSchematNaPustejBazie() {
            DostepBd baza = FabrykaDostepu.DajDostepBd(serwer.NowaBaza());
            Initializer init = new Initializer(baza);
            Assert.False(init.CzyBazaZawieraSchematWersji1LubNowszej());

            // The calls run in this order: schema, then its initial data, then the update to the
            // newest version.
            init.RestoreDB();
            init.RestoreData();
            init.AktualizujBazeDoNajnowszejWersji();

            Assert.True(init.CzyBazaZawieraSchematWersji1LubNowszej());
            Assert.Equal(2, init.DajWersjeBazy());
            foreach(string tabela in TabeleV1.Concat(TabeleV2)) {
                // The loop asserts nothing. The count query serves as the existence check, so a
                // missing table shows only as this call failing.
                baza.PolBezW("select count(*) from " + tabela);
            }
            Assert.Equal(2, baza.PolDajDT_DA("select * from Logins").Rows.Count);
        }

        [Fact]
        public void AktualizacjaZWersji1DodajeTabeleWersji2() {
            DostepBd baza = serwer.NowaBazaUprawnien();
            foreach(string tabela in TabeleV2) {
                baza.PolBezW("drop table " + tabela);
            }
            Initializer init = new Initializer(baza);
            // With the version 2 tables gone, the database reads as version 1, so the update
            // starts from a real older state.
            Assert.Equal(1, init.DajWersjeBazy());

            init.AktualizujBazeDoNajnowszejWersji();

            Assert.Equal(2, init.DajWersjeBazy());
            foreach(string tabela in TabeleV2) {
                baza.PolBezW("select count(*) from " + tabela);
            }
        }

        /// <summary>
        /// Registers the database name in the dictionary only when SzukajBaza cannot find it, so a
        /// second user on the same name adds no duplicate entry. The user gets fixed dates, and the
        /// first of them is read back as lastLogin.
        /// </summary>
        internal static Uzytkownik DodajUzytkownika(DostepBd baza, string login, string haslo, string bazaDanych) {
            if(Baza.SzukajBaza(bazaDanych, baza) == null) {
                new Baza(bazaDanych, "Data Source=127.0.0.1;Initial Catalog=" + bazaDanych, "opis " + bazaDanych).DopiszBaza(baza);
            }
            Uzytkownik u = new Uzytkownik(login, haslo, "Opis " + login, new DateTime(2026, 1, 2, 3, 4, 5), DateTime.MinValue, new DateTime(2030, 1, 1), bazaDanych);
            u.DopiszUzytkownik(baza);
            return u;
        }

        [Fact]
        public void UzytkownikDodanyZnalezionyZmienionyIUsuniety() {
            DostepBd baza = serwer.NowaBazaUprawnien();
            Uzytkownik u = DodajUzytkownika(baza, "JAN", "tajne", "BazaA");

            Uzytkownik znaleziony = Uzytkownik.SzukajUzytkownik("JAN", baza);
            Assert.Equal("Opis JAN", znaleziony.description);
            Assert.Equal(new DateTime(2026, 1, 2, 3, 4, 5), znaleziony.lastLogin);
            Assert.True(znaleziony.SprawdzHaslo("tajne"));
            Assert.False(znaleziony.SprawdzHaslo("inne"));

            znaleziony.description = "Nowy opis";
            znaleziony.ModyfikujUzytkownik(baza);
            DodajUzytkownika(baza, "EWA", "x", "BazaB");
            // BazaB is already in the dictionary because the line before registered it for EWA.
            // JAN is then moved to it.
            Uzytkownik.ZmienDostep(baza, "BazaB", "JAN");
            Uzytkownik poZmianie = Uzytkownik.SzukajUzytkownik("JAN", baza);
            Assert.Equal("Nowy opis", poZmianie.description);
            Assert.Equal("BazaB", poZmianie.dataBase);
            // EWA comes before JAN although EWA was added later, so the listing is ordered by
            // login and not by insertion.
            Assert.Equal(new[] { "EWA", "JAN" }, Uzytkownik.DajUzytkownikWszystkie(baza).Rows.Cast<DataRow>().Select(r => (string)r["Login"]));

            poZmianie.UsunUzytkownik(baza);
            Assert.Null(Uzytkownik.SzukajUzytkownik("JAN", baza));
        }

        [Fact]
        public void UprawnienieGrupyDochodziDoCzlonkaGrupy() {
            DostepBd baza = serwer.NowaBazaUprawnien();
            DodajUzytkownika(baza, "JAN", "x", "BazaA");
            new TypUpr("Ogólny").DopiszTypUpr(baza);
            // KSIEGI-ODCZYT carries the date 1-1-1 and STARE carries yesterday. After both go to
            // the group, only KSIEGI-ODCZYT reaches JAN, so the minimum date does not count as
            // expired while a past date does.
            new Uprawnienie("KSIEGI-ODCZYT", "Odczyt ksiąg", "False", "Ogólny", new DateTime(1, 1, 1)).DopiszUprawnienie(baza);
            new Uprawnienie("STARE", "Przeterminowane", "False", "Ogólny", DateTime.Today.AddDays(-1)).DopiszUprawnienie(baza);
            new Grupa("Księgowość", "Dział").DopiszGrupa(baza);
            Uprawnienie.ModyfikujUprawnieniaGrupy("KSIEGI-ODCZYT", "Księgowość", baza);
            Uprawnienie.ModyfikujUprawnieniaGrupy("STARE", "Księgowość", baza);
            DataTable czlonkowie = Grupa.DajUzytkownikowGrupy("Księgowość", baza);
            // A member is added by appending a login row to the group's member table and saving
            // the whole table back.
            czlonkowie.Rows.Add("JAN");
            Grupa.ModyfikujUzytkownikowGrupy(czlonkowie, "Księgowość", baza);

            DataTable uprawnienia = Uprawnienie.DajUprawnieniaUzytkownika("JAN", baza);

            Assert.Equal(new[] { "KSIEGI-ODCZYT" }, uprawnienia.Rows.Cast<DataRow>().Select(r => (string)r["Permission"]));
            Assert.Equal("Odczyt ksiąg", uprawnienia.Rows[0]["Description"]);

            // The same right marked not granted directly: one row, not granted.
            Uprawnienie.ModyfikujUprawnieniaUzytkownika("KSIEGI-ODCZYT", false, "JAN", baza);
            // Rows.Find throws unless the returned table has a primary key, so this check also
            // needs Permission to be that key. Given is compared as the string "False".
            Assert.Equal(bool.FalseString, Uprawnienie.DajUprawnieniaUzytkownika("JAN", baza).Rows.Find("KSIEGI-ODCZYT")["Given"]);
        }

        [Fact]
        public void UprawnienieITypDodaneIUsuniete() {
            DostepBd baza = serwer.NowaBazaUprawnien();
            TypUpr typ = new TypUpr("Specjalny");
            typ.DopiszTypUpr(baza);
            Uprawnienie upr = new Uprawnienie("RAPORTY", "Raporty", "True", "Specjalny", new DateTime(2030, 5, 6));
            upr.DopiszUprawnienie(baza);
            Assert.Equal("Raporty", Uprawnienie.SzukajUprawnienie("RAPORTY", baza).description);

            // Removal runs in reverse order of creation: first the permission that names the type,
            // then the type.
            upr.UsunUprawnienie(baza);
            typ.UsunTypUpr(baza);

            Assert.Null(Uprawnienie.SzukajUprawnienie("RAPORTY", baza));
            Assert.Null(TypUpr.SzukajTypUpr("Specjalny", baza));
        }

        [Fact]
        public void BazySlownikaIBazyKopiiDodaneZmienioneIUsuniete() {
            DostepBd baza = serwer.NowaBazaUprawnien();
            Baza b = new Baza("Firma", "cs1", "Firma sp.");
            b.DopiszBaza(baza);
            b.connectionString = "cs2";
            b.ModyfikujBaza(baza);
            BackupDataBases k = new BackupDataBases("Magazyn", "cs3", "Magazyn");
            k.DopiszBaza(baza);
            k.description = "Magazyn 2";
            k.ModyfikujBaza(baza);

            Assert.Equal("cs2", Baza.SzukajBaza("Firma", baza).connectionString);
            Assert.Equal("Magazyn 2", BackupDataBases.SzukajBaza("Magazyn", baza).description);
            // Each list holds only its own entry, so dictionary databases and backup databases are
            // kept apart.
            Assert.Equal(new[] { "Firma" }, Baza.DajBazaWszystkie(baza).Rows.Cast<DataRow>().Select(r => (string)r["Id"]));
            Assert.Equal(new[] { "Magazyn" }, BackupDataBases.DajBazaWszystkie(baza).Rows.Cast<DataRow>().Select(r => (string)r["Id"]));

            b.UsunBaza(baza);
            k.UsunBaza(baza);
            Assert.Null(Baza.SzukajBaza("Firma", baza));
            Assert.Null(BackupDataBases.SzukajBaza("Magazyn", baza));
        }

        [Fact]
        public void OpcjeZapisaneIOdczytaneADomyslneGdyBrak() {
            DostepBd baza = serwer.NowaBazaUprawnien();
            OpcjeKopii kopii = OpcjeKopii.OdczytajOpcjeZBazy(baza);
            // With no options saved, the readers return defaults: 180 days for ordinary backups
            // and 10 archived versions.
            Assert.Equal(180, kopii.IleDniPrzechowywacKopieZwykle);
            Assert.Equal(10, OpcjeAktualizacji.OdczytajOpcjeZBazy(baza).MaksymalnaIloscWersjiArchiwalnych);

            kopii.IleDniPrzechowywacKopieZwykle = 7;
            kopii.CzyKopiaInfraSecurity = false;
            OpcjeKopii.ZapiszOpcjeDoBazy(kopii, baza);
            OpcjeAktualizacji.ZapiszOpcjeDoBazy(new OpcjeAktualizacji { MaksymalnaIloscWersjiArchiwalnych = 3, CzyInstalowacAutomatycznie = true }, baza);
            OpcjeHarmonogramu.ZapiszOpcjeDoBazy(new OpcjeHarmonogramu { HarmonogramKopiiCzestotliwosc = "{22:15}|1|5" }, baza);
            OpcjeCloudBackup.ZapiszOpcjeDoBazy(new OpcjeCloudBackup { CzyCloudBackupWlaczone = true, DodatkowyFolder = "/dane" }, baza);

            // Each check reads a new object from the database, so every value proves a round trip.
            // The schedule string comes back exactly as written.
            Assert.Equal(7, OpcjeKopii.OdczytajOpcjeZBazy(baza).IleDniPrzechowywacKopieZwykle);
            Assert.False(OpcjeKopii.OdczytajOpcjeZBazy(baza).CzyKopiaInfraSecurity);
            Assert.Equal(3, OpcjeAktualizacji.OdczytajOpcjeZBazy(baza).MaksymalnaIloscWersjiArchiwalnych);
            Assert.True(OpcjeAktualizacji.OdczytajOpcjeZBazy(baza).CzyInstalowacAutomatycznie);
            Assert.Equal("{22:15}|1|5", OpcjeHarmonogramu.OdczytajOpcjeZBazy(baza).HarmonogramKopiiCzestotliwosc);
            Assert.True(OpcjeCloudBackup.OdczytajOpcjeZBazy(baza).CzyCloudBackupWlaczone);
            Assert.Equal("/dane", OpcjeCloudBackup.OdczytajOpcjeZBazy(baza).DodatkowyFolder);
        }

        [Fact]
        public void DziennikFiltrowanyGrupaTypemDatamiILiczbaWierszy() {
            DostepBd baza = serwer.NowaBazaUprawnien();
            MessageLog.Dopisz("Kopia", "pierwsza", CntrlMessageLog.TypWpisuInformacja, baza);
            MessageLog.Dopisz("Kopia", "druga", CntrlMessageLog.TypWpisuBlad, baza);
            MessageLog.Dopisz("Licencje", "trzecia", CntrlMessageLog.TypWpisuBlad, baza);
            // Entry 1, the first one written ("pierwsza"), gets midnight of 1 January 2020. The
            // other two keep the time they were written today.
            baza.PolBezW("update MessageLog set [DateTime]=@0 where Id=1", new DateTime(2020, 1, 1), DbType.DateTime, 8);
            CntrlMessageLog cntrl = new CntrlMessageLog(baza);
            DSMessageLog ds = new DSMessageLog();

            // The arguments act as group, type, date-from, date-to and row-count filters, and null
            // leaves a filter off. Rows come newest first: druga, then pierwsza.
            cntrl.DajDane("Kopia", null, null, null, null, ds);
            Assert.Equal(new[] { "druga", "pierwsza" }, ds.MessageLog.Select(r => r.Message));
            cntrl.DajDane(null, CntrlMessageLog.TypWpisuBlad, null, null, null, ds);
            Assert.Equal(new[] { "trzecia", "druga" }, ds.MessageLog.Select(r => r.Message));
            // A range from today to today still returns the two entries written today, so the
            // upper bound covers the whole day. The 2020 entry falls outside it.
            cntrl.DajDane(null, null, DateTime.Today, DateTime.Today, null, ds);
            Assert.Equal(new[] { "trzecia", "druga" }, ds.MessageLog.Select(r => r.Message));
            // An upper bound of noon on 1 January 2020 keeps only the moved entry.
            cntrl.DajDane(null, null, null, new DateTime(2020, 1, 1, 12, 0, 0), null, ds);
            Assert.Equal(new[] { "pierwsza" }, ds.MessageLog.Select(r => r.Message));
            // A row count of 1 keeps just the newest entry, trzecia in group Licencje.
            cntrl.DajDane(null, null, null, null, 1, ds);
            Assert.Equal("Licencje", ds.MessageLog.Single().Group);
        }

        [Fact]
        public void ImportUprawnienZZaszyfrowanegoPliku() {
            // Uses the fixture's shared administration database, where the ADMIN login is checked
            // after the import.
            DostepBd baza = serwer.BazaAdministracji;
            string xml = "<NewDataSet><UprawnieniaFirm><Id>FAKTURY</Id><Opis>Faktury</Opis><Specjalne>False</Specjalne>" +
                "<DataWaznosci>2030-01-01</DataWaznosci><Nadane>True</Nadane><gNazwa>Sprzedaż</gNazwa><gOpis>Dział sprzedaży</gOpis></UprawnieniaFirm>" +
                "<UprawnieniaFirm><Id>ZAMOWIENIA</Id><Opis>Zamówienia</Opis><Specjalne>False</Specjalne>" +
                "<DataWaznosci>2030-01-01</DataWaznosci><Nadane>True</Nadane><gNazwa>Sprzedaż</gNazwa><gOpis>Dział sprzedaży</gOpis></UprawnieniaFirm></NewDataSet>";
            string plik = Path.Combine(Pomocnicy.NowyFolder(), "uprawnienia.txt");
            // The import file is the XML as UTF-16 bytes, encrypted with RijndaelCrypto under
            // CryptoInit's key and IV, then written as Base64 text.
            File.WriteAllText(plik, Convert.ToBase64String(new Infra.Kryptografia.RijndaelCrypto(CryptoInit.key, CryptoInit.iv).Cipher(Encoding.Unicode.GetBytes(xml))));

            ZarzUprawnieniami.DajSlownik(baza, new System.Windows.Forms.MainMenu()).ImportUprawnienInt(plik, true, false);

            Assert.Equal("Faktury", Uprawnienie.SzukajUprawnienie("FAKTURY", baza).description);
            Assert.Equal("Dział sprzedaży", Grupa.SzukajGrupa("Sprzedaż", baza).description);
            Assert.Contains("FAKTURY", Uprawnienie.DajUprawnieniaUzytkownika("ADMIN", baza).Rows.Cast<DataRow>().Select(r => (string)r["Permission"]));
            // The group created by the import takes the rights of both its rows.
            DataTable czlonkowie = Grupa.DajUzytkownikowGrupy("Sprzedaż", baza);
            // JAN joins Sprzedaż the same way as in UprawnienieGrupyDochodziDoCzlonkaGrupy.
            // ZAMOWIENIA, from the second XML row, then reaches him.
            czlonkowie.Rows.Add("JAN");
            Grupa.ModyfikujUzytkownikowGrupy(czlonkowie, "Sprzedaż", baza);
            Assert.Contains("ZAMOWIENIA", Uprawnienie.DajUprawnieniaUzytkownika("JAN", baza).Rows.Cast<DataRow>().Select(r => (string)r["Permission"]));
        }
    }
}

/*
 * Checks, rebuilds and upgrades the SQL Server schema that holds logins, permissions, groups and
 * the databases they may reach, all through the one DostepBd object passed to the constructor.
 * TestAndRestore calls Test to look for six required records. If any record is missing or the
 * lookup throws, it calls RestoreDB to drop and recreate every table, then RestoreData to insert a
 * minimal set of rows; the inserts need the new tables, so this order is required. The schema
 * version is stored as text in the Options table under group "System" and key "DbVersion".
 * AktualizujBazeDoNajnowszejWersji reads it through DajWersjeBazy and applies upgrade steps until
 * it reaches BiezacaWersjaBazyInfraSecurity, while CzyBazaZawieraSchematWersji1LubNowszej only
 * probes whether the version 1 tables can be queried.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using Infra.Bazy;
using C1.Win.C1FlexGrid;
using Infra.Standardy;
using System.Globalization;

namespace Infra.LoginManager
{
    /// <summary>
    /// Keeps no state besides the database access object, so every method works directly against
    /// whatever database that object points to.
    /// </summary>
    public class Initializer
    {
        /// <summary>
        /// Shared by every method: all SQL, option reads and writes and record lookups go through
        /// it.
        /// </summary>
        DostepBd baza;
        /// <summary>
        /// The schema version that RestoreDB and the 1→2 upgrade write into Options, and the value
        /// the upgrade loop stops at. Raising it also needs a matching branch in
        /// AktualizujBazeDoNajnowszejWersji, or the loop has no step for the new version.
        /// </summary>
        public const int BiezacaWersjaBazyInfraSecurity = 2;

        /// <summary>
        /// Options group and key (next line) under which the schema version is stored as
        /// invariant-culture text.
        /// </summary>
        private const string OpcjeGrupaSystem = "System";
        private const string OpcjeKluczWersjaBazy = "DbVersion";

        /// <summary>
        /// The access object is stored as given, with no null check, so a null only fails when a
        /// method first uses it.
        /// </summary>
        public Initializer(DostepBd baza)
        { this.baza=baza; }
        /// <summary>
        /// Treats an exception from Test the same as a failed check, so an unreachable database
        /// also leads to the rebuild. Rebuilding discards all existing permission data, which is
        /// why the user is told to contact an administrator afterwards.
        /// </summary>
        public void TestAndRestore()
        {
            bool baz_ok = false;
            try
            {
                baz_ok = Test();
            }
            catch (Exception ex) { ex.ToString(); }
            // Reached both when a required record is missing and when Test threw, because baz_ok
            // keeps its initial false in that case.
            if (!baz_ok)
            {
                OknaDialogowe.ErrorSzablon("Baza danych uprawnień uległa uszkodzeniu. " +
                    "System automatycznie odtworzy podstawową bazę.", "Błąd!");
                try
                {
                    // The schema must exist before RestoreData inserts rows, so these two calls
                    // must stay in this order.
                    this.RestoreDB();
                    this.RestoreData();
                    // Shown only when both RestoreDB and RestoreData finished without throwing.
                    OknaDialogowe.AsteriskSzablon("Została odtworzona podstawowa baza danych. Skontaktuj się z Administratorem w celu odtworzenia pełnej bazy uprawnień", "Uwaga!");
                }
                catch
                {
                    // Any exception from either restore step lands here, possibly after some
                    // tables were already dropped or recreated.
                    OknaDialogowe.ErrorSzablon("Nie udało się odtworzyć bazy podstawowej. Skontaktuj się z pomocą techniczną firmy Softwerk.", "Błąd krytyczny!");
                    // Application.Exit asks the Windows Forms message loops to close and then
                    // returns, so this method still returns normally to its caller.
                    System.Windows.Forms.Application.Exit();
                }
            }
        }
        /// <summary>
        /// Returns true only when all six lookups find a record. A missing record gives false,
        /// while an exception from a lookup propagates to the caller, which TestAndRestore catches.
        /// </summary>
        public bool Test()
        {
            // Each lookup uses a fixed key; which table and column it searches is decided inside
            // the Uzytkownik, Baza and Uprawnienie classes.
            Uzytkownik admin = Uzytkownik.SzukajUzytkownik("ADMIN", this.baza);
            Uzytkownik infra = Uzytkownik.SzukajUzytkownik("INFRA", this.baza);
            Baza bezdostepubazy = Baza.SzukajBaza("Bez dostępu do bazy danych", this.baza);
            Baza infrasql=Baza.SzukajBaza("InfraSQL", this.baza);
            // The two permission keys differ only in the number of "*" segments: three here and
            // four on the next line.
            Uprawnienie grzebaniezaplikacja = Uprawnienie.SzukajUprawnienie("*-*-*", this.baza);
            Uprawnienie grzebaniezaplikacjatozaplikacja = Uprawnienie.SzukajUprawnienie("*-*-*-*", this.baza);

            // All six lookups have already run by this point, even if an earlier one returned
            // null.
            return(admin!=null && infra!=null &&
                bezdostepubazy!=null && infrasql!=null &&
                grzebaniezaplikacja!=null && grzebaniezaplikacjatozaplikacja!=null);
        }

        /// <summary>
        /// Reads the stored version. Any exception thrown while reading or parsing the value is
        /// taken to mean version 1.
        /// </summary>
        public int DajWersjeBazy()
        {
            try
            {
                // Parsing with InvariantCulture matches the way the version is written in
                // AktualizujBazeZWersji1DoWersji2 and RestoreDB, so "2" parses to 2 under any
                // regional settings. int.Parse throws on null, empty or non-numeric text, and the
                // catch below turns that into 1.
                int wersja = int.Parse(Options.DajWartoscOpcji(OpcjeGrupaSystem, OpcjeKluczWersjaBazy, this.baza), CultureInfo.InvariantCulture);
                return wersja;
            }
            catch
            {
                // Version 1 is the schema without Options, BackupDataBases and MessageLog, so this
                // fallback makes the upgrade loop create them.
                return 1;
            }
        }

        /// <summary>
        /// Probes three of the version 1 tables with count queries. The counts are ignored; only
        /// whether each query runs matters.
        /// </summary>
        public bool CzyBazaZawieraSchematWersji1LubNowszej()
        {
            try
            {
                // If a query throws, the remaining queries are skipped and the method goes
                // straight to the catch.
                this.baza.PolBezW("select count(*) from DataBases");
                this.baza.PolBezW("select count(*) from Logins");
                this.baza.PolBezW("select count(*) from Permissions");
                // Reached only if all three queries ran.
                return true;
            }
            catch
            {
                // Any failure, whether a missing table or a broken connection, gives false; the
                // two cases are not told apart.
                return false;
            }
        }

        /// <summary>
        /// Brings the schema up to BiezacaWersjaBazyInfraSecurity one step at a time.
        /// </summary>
        public void AktualizujBazeDoNajnowszejWersji()
        {
            // The version is read again after every step instead of being incremented, so each
            // step must store its new version in Options or the same step runs again. Example:
            // DajWersjeBazy gives 1, the 1→2 step runs and writes "2", the next read gives 2,
            // which is not below 2, so the loop ends. A database already at 2 skips the body
            // entirely.
            for (int wersjaAktualna = this.DajWersjeBazy(); wersjaAktualna < BiezacaWersjaBazyInfraSecurity; wersjaAktualna = this.DajWersjeBazy())
            {
                // Only version 1 has an upgrade step. A later step would be another branch keyed
                // on its starting version.
                if (wersjaAktualna == 1)
                {
                    // On success this call also writes the new version, and that write is what
                    // advances the loop.
                    this.AktualizujBazeZWersji1DoWersji2();
                }
            }
        }

        /// <summary>
        /// Creates the three tables that version 2 adds, gives Options and BackupDataBases primary
        /// keys, and records the new version. It does not check whether the tables already exist,
        /// so on a database that already has them SQL Server rejects the first CREATE TABLE and the
        /// version is not written.
        /// </summary>
        private void AktualizujBazeZWersji1DoWersji2()
        {
            // Tabela z opcjami aplikacji.
            this.baza.PolBezW(@"CREATE TABLE Options
                            (
	                            OptionGroup VARCHAR(240) NOT NULL,
	                            OptionKey VARCHAR(400) NOT NULL,
	                            OptionValue VARCHAR(4000) NOT NULL
                            ) ON [PRIMARY]");

            // Tabela z historią kopii bezpieczeństwa.
            this.baza.PolBezW(@"CREATE TABLE BackupDataBases
                        (
	                        Id VARCHAR(256) NOT NULL,
	                        ConnectionString VARCHAR(2048) NOT NULL,
	                        Description VARCHAR(2048) NOT NULL
                        ) ON [PRIMARY]");

            // Tabela z wiadomościami o błędach działania aplikacji.
            this.baza.PolBezW(@"CREATE TABLE MessageLog
                        (
	                        Id INT IDENTITY(1,1) PRIMARY KEY,
	                        [Group] VARCHAR(320) NOT NULL,
	                        [Message] VARCHAR(MAX) NOT NULL,
	                        [Type] INT NOT NULL,
	                        [DateTime] DATETIME DEFAULT (GETDATE())
                        ) ON [PRIMARY]");

            // Ograniczenia unikalności.
            this.baza.PolBezW(@"ALTER TABLE [dbo].[Options] WITH NOCHECK ADD 
								CONSTRAINT [PK_OPTIONS] PRIMARY KEY  CLUSTERED 
								(
									[OptionGroup],
                                    [OptionKey]
								)  ON [PRIMARY] ");

            // Id is the only key column, so no two backup entries can share an Id.
            this.baza.PolBezW(@"ALTER TABLE [dbo].[BackupDataBases] WITH NOCHECK ADD 
								CONSTRAINT [PK_BACKUPDATABASES] PRIMARY KEY  CLUSTERED 
								(
									[Id]
								)  ON [PRIMARY] ");

            // Written last because it is stored in the Options table created above. Once written,
            // DajWersjeBazy returns it and the upgrade loop stops. Because it writes the constant
            // rather than a literal, it stores whatever BiezacaWersjaBazyInfraSecurity holds.
            Options.ZapiszWartoscOpcji(OpcjeGrupaSystem, OpcjeKluczWersjaBazy, BiezacaWersjaBazyInfraSecurity.ToString(CultureInfo.InvariantCulture), this.baza);
        }

        public void RestoreData()
        {
            // Base64 turns every 3 bytes into 4 characters, padding the last group, so these 16
            // bytes become ceil(16/3) × 4 = 24 characters, and 24 is the length passed below.
            string x_permissionTypeUser = Convert.ToBase64String(new byte[] { 147, 193, 140, 45, 15, 179, 165, 204, 190, 94, 95, 46, 36, 238, 164, 84 });
            // The single column of PermissionTypes; Permissions.Type values must match a row here.
            this.baza.PolBezW("insert into permissiontypes values(@0)", new object[] { x_permissionTypeUser, DbType.String, x_permissionTypeUser.Length });
            // 64 bytes encode to 22 groups of 4, that is 88 characters, which fits DataBases.Id at
            // 256.
            string x_string1 = Convert.ToBase64String (new byte[] { 214, 23, 13, 34, 124, 19, 65, 23, 10, 254, 202, 110, 37, 117, 23, 115, 252, 149, 217, 75, 25, 3, 230, 173, 131, 92, 30, 64, 17, 86, 70, 204, 74, 119, 180, 29, 56, 124, 129, 222, 183, 48, 122, 185, 158, 137, 46, 81, 198, 61, 14, 150, 224, 250, 181, 94, 149, 212, 170, 147, 195, 200, 97, 171 });
            string m_dostepDlaAdministratora = Convert.ToBase64String (new byte[] { 250, 95, 182, 243, 115, 143, 45, 56, 2, 61, 255, 210, 238, 229, 93, 172 });
            // These three variables are reused by the rows that follow, so each must be reassigned
            // before its insert.
            string m_dostepDlaZalogowanegoUzytkownika = Convert.ToBase64String (new byte[] { 89, 118, 181, 28, 254, 228, 176, 192, 108, 156, 60, 74, 55, 119, 32, 69, 16, 186, 195, 161, 90, 133, 147, 234, 135, 1, 57, 5, 1, 125, 37, 129, 106, 29, 104, 95, 1, 123, 35, 151, 132, 62, 253, 97, 103, 221, 202, 173, 204, 153, 58, 70, 32, 30, 147, 122, 23, 104, 218, 103, 194, 196, 25, 151, 120, 16, 161, 178, 186, 21, 152, 169, 165, 173, 86, 78, 47, 137, 105, 111, 233, 63, 23, 123, 241, 6, 151, 8, 118, 198, 138, 80, 19, 60, 154, 110, 253, 135, 164, 67, 116, 110, 169, 210, 34, 58, 220, 8, 131, 159, 98, 17, 158, 212, 247, 129, 107, 119, 225, 43, 223, 12, 1, 137, 176, 129, 88, 14, 80, 89, 61, 205, 2, 240, 170, 245, 129, 17, 39, 48, 56, 80, 93, 121, 45, 48, 2, 4, 171, 82, 87, 24, 29, 188, 128, 101, 250, 175, 46, 66, 84, 210, 141, 105, 22, 202, 87, 249, 1, 205, 242, 72, 158, 235, 45, 240, 207, 28, 255, 145, 72, 13, 165, 150, 191, 109, 113, 77, 35, 34, 192, 232 });
            // The insert names no columns, so the values fill the table's declared order: Id,
            // ConnectionString, Description.
            this.baza.PolBezW("insert into databases values(@0, @1, @2)", new object[] { 
                x_string1, DbType.String, x_string1.Length, 
                m_dostepDlaAdministratora, DbType.String, m_dostepDlaAdministratora.Length, 
                m_dostepDlaZalogowanegoUzytkownika, DbType.String, m_dostepDlaZalogowanegoUzytkownika.Length 
            });
            // Second DataBases row. 32 bytes encode to 44 characters, and this Id is referenced
            // later by both logins.
            x_string1 = Convert.ToBase64String (new byte[] { 215, 187, 199, 134, 119, 191, 115, 132, 85, 85, 122, 155, 98, 107, 168, 44, 250, 95, 182, 243, 115, 143, 45, 56, 2, 61, 255, 210, 238, 229, 93, 172 });
            // Same bytes as the first row's second column, so both rows store the same text there.
            m_dostepDlaAdministratora = Convert.ToBase64String (new byte[] { 250, 95, 182, 243, 115, 143, 45, 56, 2, 61, 255, 210, 238, 229, 93, 172 });
            m_dostepDlaZalogowanegoUzytkownika = Convert.ToBase64String (new byte[] { 218, 188, 183, 255, 155, 191, 44, 146, 206, 22, 187, 252, 228, 139, 186, 197, 56, 20, 114, 136, 88, 16, 80, 53, 125, 252, 13, 134, 136, 93, 204, 168, 37, 101, 173, 78, 62, 98, 18, 43, 75, 181, 85, 106, 226, 250, 15, 139 });
            // The Id differs from the first row's, as PK_DataBases requires.
            this.baza.PolBezW("insert into databases values(@0, @1, @2)", new object[] { 
                x_string1, DbType.String, x_string1.Length, 
                m_dostepDlaAdministratora, DbType.String, m_dostepDlaAdministratora.Length, 
                m_dostepDlaZalogowanegoUzytkownika, DbType.String, m_dostepDlaZalogowanegoUzytkownika.Length 
            });
            // First permission. By position the five values fill Permission, Description,
            // InfraSpecyfic, Type and ExpiryDate, whatever the variable names suggest.
            x_string1 = Convert.ToBase64String (new byte[] { 72, 130, 3, 114, 207, 149, 158, 188, 77, 127, 231, 114, 6, 225, 79, 207 });
            m_dostepDlaAdministratora = Convert.ToBase64String (new byte[] { 88, 26, 78, 173, 96, 0, 38, 45, 8, 232, 232, 86, 119, 246, 5, 164, 231, 154, 1, 59, 172, 90, 102, 143, 65, 115, 75, 130, 212, 144, 80, 130, 223, 213, 60, 163, 5, 182, 8, 250, 94, 191, 130, 28, 82, 171, 52, 113, 8, 71, 27, 171, 48, 3, 229, 51, 241, 197, 168, 209, 55, 179, 195, 240, 185, 42, 93, 35, 190, 205, 49, 141, 44, 22, 34, 185, 40, 159, 219, 149 });
            m_dostepDlaZalogowanegoUzytkownika = Convert.ToBase64String (new byte[] { 156, 212, 130, 102, 187, 19, 35, 187, 211, 36, 107, 230, 29, 211, 132, 143 });
            // Lands in the Type column by position and has the same bytes as the PermissionTypes
            // row inserted first, which FK_Permissions_PermissionTypes requires.
            string m_dostepDlaZarzadcaInfraSecurity = Convert.ToBase64String (new byte[] { 147, 193, 140, 45, 15, 179, 165, 204, 190, 94, 95, 46, 36, 238, 164, 84 });
            string m_typUprawnieniaDostepSystemowy = Convert.ToBase64String (new byte[] { 197, 6, 87, 197, 27, 91, 60, 169, 25, 95, 175, 43, 143, 19, 161, 133, 233, 78, 224, 161, 1, 245, 13, 81, 162, 74, 2, 117, 143, 17, 210, 250 });
            // Must run after the PermissionTypes insert because of the foreign key on Type.
            this.baza.PolBezW("insert into permissions values(@0, @1, @2, @3, @4)", new object[] { 
                x_string1, DbType.String, x_string1.Length, 
                m_dostepDlaAdministratora, DbType.String, m_dostepDlaAdministratora.Length, 
                m_dostepDlaZalogowanegoUzytkownika, DbType.String, m_dostepDlaZalogowanegoUzytkownika.Length,
                m_dostepDlaZarzadcaInfraSecurity, DbType.String, m_dostepDlaZarzadcaInfraSecurity.Length,
                m_typUprawnieniaDostepSystemowy, DbType.String, m_typUprawnieniaDostepSystemowy.Length 
            });
            // Second permission. This Permission key is referenced again in the second Log_Perm
            // row.
            x_string1 = Convert.ToBase64String(new byte[] { 210, 10, 33, 23, 116, 95, 232, 191, 222, 20, 217, 179, 189, 20, 175, 26 });
            m_dostepDlaAdministratora = Convert.ToBase64String(new byte[] { 88, 26, 78, 173, 96, 0, 38, 45, 8, 232, 232, 86, 119, 246, 5, 164, 231, 154, 1, 59, 172, 90, 102, 143, 65, 115, 75, 130, 212, 144, 80, 130, 10, 196, 13, 182, 90, 204, 14, 238, 4, 241, 82, 106, 90, 10, 32, 147, 228, 70, 40, 40, 21, 229, 63, 41, 216, 86, 178, 220, 142, 101, 120, 147 });
            m_dostepDlaZalogowanegoUzytkownika = Convert.ToBase64String(new byte[] { 156, 212, 130, 102, 187, 19, 35, 187, 211, 36, 107, 230, 29, 211, 132, 143 });
            // Same bytes as the first permission's Type value, so it points at the same
            // PermissionTypes row.
            m_dostepDlaZarzadcaInfraSecurity = Convert.ToBase64String(new byte[] { 147, 193, 140, 45, 15, 179, 165, 204, 190, 94, 95, 46, 36, 238, 164, 84 });
            m_typUprawnieniaDostepSystemowy = Convert.ToBase64String(new byte[] { 197, 6, 87, 197, 27, 91, 60, 169, 25, 95, 175, 43, 143, 19, 161, 133, 233, 78, 224, 161, 1, 245, 13, 81, 162, 74, 2, 117, 143, 17, 210, 250 });
            // Its Permission value differs from the first row's, as PK_Permissions requires.
            this.baza.PolBezW("insert into permissions values(@0, @1, @2, @3, @4)", new object[] { 
                x_string1, DbType.String, x_string1.Length, 
                m_dostepDlaAdministratora, DbType.String, m_dostepDlaAdministratora.Length, 
                m_dostepDlaZalogowanegoUzytkownika, DbType.String, m_dostepDlaZalogowanegoUzytkownika.Length,
                m_dostepDlaZarzadcaInfraSecurity, DbType.String, m_dostepDlaZarzadcaInfraSecurity.Length,
                m_typUprawnieniaDostepSystemowy, DbType.String, m_typUprawnieniaDostepSystemowy.Length 
            });
            // First login. By position the seven values fill Login, Password, Description,
            // LastLogin, LastFailedLogin, ExpiryDate and DB, whatever the variable names suggest.
            x_string1 = Convert.ToBase64String(new byte[] { 116, 59, 159, 210, 198, 84, 166, 32, 83, 237, 139, 225, 218, 187, 128, 31 });
            m_dostepDlaAdministratora = Convert.ToBase64String(new byte[] { 142, 235, 88, 170, 70, 188, 32, 169, 71, 72, 33, 46, 148, 216, 20, 101 });
            m_dostepDlaZalogowanegoUzytkownika = Convert.ToBase64String(new byte[] { 57, 193, 171, 176, 145, 139, 32, 193, 84, 22, 253, 139, 52, 20, 95, 75, 131, 158, 170, 202, 83, 73, 100, 8, 139, 159, 229, 37, 139, 169, 60, 149, 47, 53, 223, 227, 181, 90, 74, 212, 68, 219, 148, 233, 177, 28, 22, 244, 93, 150, 148, 187, 92, 44, 178, 242, 7, 213, 35, 176, 247, 168, 253, 148, 243, 39, 115, 114, 176, 209, 75, 91, 198, 234, 161, 228, 50, 127, 237, 173 });
            m_dostepDlaZarzadcaInfraSecurity = Convert.ToBase64String(new byte[] { 215, 190, 233, 153, 206, 244, 54, 143, 192, 223, 132, 252, 24, 114, 199, 186, 172, 108, 19, 168, 153, 205, 15, 77, 94, 62, 240, 21, 233, 153, 165, 214 });
            string m_typUprawnieniaDostepSQL = Convert.ToBase64String(new byte[] { 215, 190, 233, 153, 206, 244, 54, 143, 192, 223, 132, 252, 24, 114, 199, 186, 45, 23, 247, 69, 109, 33, 88, 63, 103, 195, 237, 82, 235, 149, 24, 182 });
            string m_bazaInfraSQL = Convert.ToBase64String(new byte[] { 197, 6, 87, 197, 27, 91, 60, 169, 25, 95, 175, 43, 143, 19, 161, 133, 233, 78, 224, 161, 1, 245, 13, 81, 162, 74, 2, 117, 143, 17, 210, 250 });
            // Lands in the DB column and has the same bytes as the second DataBases Id, the row
            // that FK_Logins_DataBases requires to exist.
            string m_dostepDlaZalogowanegoUżytkownika = Convert.ToBase64String(new byte[] { 215, 187, 199, 134, 119, 191, 115, 132, 85, 85, 122, 155, 98, 107, 168, 44, 250, 95, 182, 243, 115, 143, 45, 56, 2, 61, 255, 210, 238, 229, 93, 172 });
            // Must follow both DataBases inserts because of that foreign key.
            this.baza.PolBezW("insert into logins values(@0, @1, @2, @3, @4, @5, @6)", new object[] { 
                x_string1, DbType.String, x_string1.Length, 
                m_dostepDlaAdministratora, DbType.String, m_dostepDlaAdministratora.Length, 
                m_dostepDlaZalogowanegoUzytkownika, DbType.String, m_dostepDlaZalogowanegoUzytkownika.Length,
                m_dostepDlaZarzadcaInfraSecurity, DbType.String, m_dostepDlaZarzadcaInfraSecurity.Length,
                m_typUprawnieniaDostepSQL, DbType.String, m_typUprawnieniaDostepSQL.Length,
                m_bazaInfraSQL, DbType.String, m_bazaInfraSQL.Length,
                m_dostepDlaZalogowanegoUżytkownika, DbType.String, m_dostepDlaZalogowanegoUżytkownika.Length
            });
            // Second login with its own Login key. Its DB value on the line below the next five
            // again points at the second DataBases row.
            x_string1 = Convert.ToBase64String(new byte[] { 225, 251, 16, 106, 53, 82, 13, 136, 63, 63, 89, 117, 131, 30, 110, 174 });
            m_dostepDlaAdministratora = Convert.ToBase64String(new byte[] { 78, 23, 214, 242, 105, 46, 50, 55, 100, 109, 134, 227, 226, 208, 232, 83, 250, 95, 182, 243, 115, 143, 45, 56, 2, 61, 255, 210, 238, 229, 93, 172 });
            m_dostepDlaZalogowanegoUzytkownika = Convert.ToBase64String(new byte[] { 57, 193, 171, 176, 145, 139, 32, 193, 84, 22, 253, 139, 52, 20, 95, 75, 106, 17, 186, 148, 42, 118, 33, 238, 92, 253, 166, 240, 50, 194, 87, 48, 118, 146, 40, 35, 207, 180, 82, 5, 96, 181, 106, 37, 82, 45, 223, 221 });
            m_dostepDlaZarzadcaInfraSecurity = Convert.ToBase64String(new byte[] { 210, 84, 197, 42, 110, 144, 150, 35, 250, 11, 130, 5, 40, 199, 200, 64, 172, 108, 19, 168, 153, 205, 15, 77, 94, 62, 240, 21, 233, 153, 165, 214 });
            m_typUprawnieniaDostepSQL = Convert.ToBase64String(new byte[] { 210, 84, 197, 42, 110, 144, 150, 35, 250, 11, 130, 5, 40, 199, 200, 64, 172, 108, 19, 168, 153, 205, 15, 77, 94, 62, 240, 21, 233, 153, 165, 214 });
            m_bazaInfraSQL = Convert.ToBase64String(new byte[] { 197, 6, 87, 197, 27, 91, 60, 169, 25, 95, 175, 43, 143, 19, 161, 133, 233, 78, 224, 161, 1, 245, 13, 81, 162, 74, 2, 117, 143, 17, 210, 250 });
            m_dostepDlaZalogowanegoUżytkownika = Convert.ToBase64String(new byte[] { 215, 187, 199, 134, 119, 191, 115, 132, 85, 85, 122, 155, 98, 107, 168, 44, 250, 95, 182, 243, 115, 143, 45, 56, 2, 61, 255, 210, 238, 229, 93, 172 });
            // Login is the primary key of Logins, so this row is accepted only because its Login
            // value differs from the first login's.
            this.baza.PolBezW("insert into logins values(@0, @1, @2, @3, @4, @5, @6)", new object[] { 
                x_string1, DbType.String, x_string1.Length, 
                m_dostepDlaAdministratora, DbType.String, m_dostepDlaAdministratora.Length, 
                m_dostepDlaZalogowanegoUzytkownika, DbType.String, m_dostepDlaZalogowanegoUzytkownika.Length,
                m_dostepDlaZarzadcaInfraSecurity, DbType.String, m_dostepDlaZarzadcaInfraSecurity.Length,
                m_typUprawnieniaDostepSQL, DbType.String, m_typUprawnieniaDostepSQL.Length,
                m_bazaInfraSQL, DbType.String, m_bazaInfraSQL.Length,
                m_dostepDlaZalogowanegoUżytkownika, DbType.String, m_dostepDlaZalogowanegoUżytkownika.Length

            });
            // First link. The Login value has the same bytes as the first login and the Permission
            // value the same bytes as the first permission, so both foreign keys of Log_Perm find
            // their rows.
            x_string1 = Convert.ToBase64String(new byte[] { 116, 59, 159, 210, 198, 84, 166, 32, 83, 237, 139, 225, 218, 187, 128, 31 });
            m_dostepDlaAdministratora = Convert.ToBase64String(new byte[] { 72, 130, 3, 114, 207, 149, 158, 188, 77, 127, 231, 114, 6, 225, 79, 207 });
            m_dostepDlaZalogowanegoUzytkownika = Convert.ToBase64String(new byte[] { 156, 212, 130, 102, 187, 19, 35, 187, 211, 36, 107, 230, 29, 211, 132, 143 });
            // Fills Login, Permission and Given in order, and must follow the Logins and
            // Permissions inserts.
            this.baza.PolBezW("insert into log_perm values(@0, @1, @2)", new object[] { 
                x_string1, DbType.String, x_string1.Length, 
                m_dostepDlaAdministratora, DbType.String, m_dostepDlaAdministratora.Length, 
                m_dostepDlaZalogowanegoUzytkownika, DbType.String, m_dostepDlaZalogowanegoUzytkownika.Length 
            });
            // Same login, now paired with the second permission's key.
            x_string1 = Convert.ToBase64String(new byte[] { 116, 59, 159, 210, 198, 84, 166, 32, 83, 237, 139, 225, 218, 187, 128, 31 });
            m_dostepDlaAdministratora = Convert.ToBase64String(new byte[] { 210, 10, 33, 23, 116, 95, 232, 191, 222, 20, 217, 179, 189, 20, 175, 26 });
            m_dostepDlaZalogowanegoUzytkownika = Convert.ToBase64String(new byte[] { 156, 212, 130, 102, 187, 19, 35, 187, 211, 36, 107, 230, 29, 211, 132, 143 });
            // Accepted by the composite Login+Permission key because the Permission differs from
            // the previous row's.
            this.baza.PolBezW("insert into log_perm values(@0, @1, @2)", new object[] { 
                x_string1, DbType.String, x_string1.Length, 
                m_dostepDlaAdministratora, DbType.String, m_dostepDlaAdministratora.Length, 
                m_dostepDlaZalogowanegoUzytkownika, DbType.String, m_dostepDlaZalogowanegoUzytkownika.Length 
            });
        }
        /// <summary>
        /// Drops and recreates the whole schema, version 2 tables included, then records the
        /// current version. All existing rows in these tables are lost. The connection is opened at
        /// the start and closed at the end.
        /// </summary>
        public void RestoreDB()
        {
            // The whole rebuild runs between this call and ZamknijPolaczenie at the end.
            this.baza.OtworzPolaczenie();
            // Foreign keys are dropped first because SQL Server refuses to drop a table that a
            // foreign key still references. Each drop is guarded by a sysobjects check, so it is
            // skipped when the constraint is absent, for example on a partly built database.
            this.baza.PolBezW(@"if exists (select * from dbo.sysobjects where id = object_id(N'[dbo].[FK_Logins_DataBases]') and OBJECTPROPERTY(id, N'IsForeignKey') = 1)
							ALTER TABLE [dbo].[Logins] DROP CONSTRAINT FK_Logins_DataBases");
            this.baza.PolBezW(@"if exists (select * from dbo.sysobjects where id = object_id(N'[dbo].[FK_Group_Perm_Groups]') and OBJECTPROPERTY(id, N'IsForeignKey') = 1)
							ALTER TABLE [dbo].[Group_Perm] DROP CONSTRAINT FK_Group_Perm_Groups");
            this.baza.PolBezW(@"if exists (select * from dbo.sysobjects where id = object_id(N'[dbo].[FK_Log_Group_Groups]') and OBJECTPROPERTY(id, N'IsForeignKey') = 1)
							ALTER TABLE [dbo].[Log_Group] DROP CONSTRAINT FK_Log_Group_Groups");
            this.baza.PolBezW(@"if exists (select * from dbo.sysobjects where id = object_id(N'[dbo].[FK_Log_Group_Logins]') and OBJECTPROPERTY(id, N'IsForeignKey') = 1)
							ALTER TABLE [dbo].[Log_Group] DROP CONSTRAINT FK_Log_Group_Logins");
            this.baza.PolBezW(@"if exists (select * from dbo.sysobjects where id = object_id(N'[dbo].[FK_Log_Perm_Logins]') and OBJECTPROPERTY(id, N'IsForeignKey') = 1)
							ALTER TABLE [dbo].[Log_Perm] DROP CONSTRAINT FK_Log_Perm_Logins");
            this.baza.PolBezW(@"if exists (select * from dbo.sysobjects where id = object_id(N'[dbo].[FK_Permissions_PermissionTypes]') and OBJECTPROPERTY(id, N'IsForeignKey') = 1)
							ALTER TABLE [dbo].[Permissions] DROP CONSTRAINT FK_Permissions_PermissionTypes");
            this.baza.PolBezW(@"if exists (select * from dbo.sysobjects where id = object_id(N'[dbo].[FK_Group_Perm_Permissions]') and OBJECTPROPERTY(id, N'IsForeignKey') = 1)
							ALTER TABLE [dbo].[Group_Perm] DROP CONSTRAINT FK_Group_Perm_Permissions");
            this.baza.PolBezW(@"if exists (select * from dbo.sysobjects where id = object_id(N'[dbo].[FK_Log_Perm_Permissions]') and OBJECTPROPERTY(id, N'IsForeignKey') = 1)
							ALTER TABLE [dbo].[Log_Perm] DROP CONSTRAINT FK_Log_Perm_Permissions");

            // With the constraints gone, the eight tables can be dropped in any order. Each drop
            // is guarded the same way, so a missing table is skipped.
            this.baza.PolBezW(@"if exists (select * from dbo.sysobjects where id = object_id(N'[dbo].[DataBases]') and OBJECTPROPERTY(id, N'IsUserTable') = 1)
							drop table [dbo].[DataBases]");
            this.baza.PolBezW(@"if exists (select * from dbo.sysobjects where id = object_id(N'[dbo].[Group_Perm]') and OBJECTPROPERTY(id, N'IsUserTable') = 1)
							drop table [dbo].[Group_Perm]");
            this.baza.PolBezW(@"if exists (select * from dbo.sysobjects where id = object_id(N'[dbo].[Groups]') and OBJECTPROPERTY(id, N'IsUserTable') = 1)
							drop table [dbo].[Groups]");
            this.baza.PolBezW(@"if exists (select * from dbo.sysobjects where id = object_id(N'[dbo].[Log_Group]') and OBJECTPROPERTY(id, N'IsUserTable') = 1)
							drop table [dbo].[Log_Group]");
            this.baza.PolBezW(@"if exists (select * from dbo.sysobjects where id = object_id(N'[dbo].[Log_Perm]') and OBJECTPROPERTY(id, N'IsUserTable') = 1)
							drop table [dbo].[Log_Perm]");
            this.baza.PolBezW(@"if exists (select * from dbo.sysobjects where id = object_id(N'[dbo].[Logins]') and OBJECTPROPERTY(id, N'IsUserTable') = 1)
							drop table [dbo].[Logins]");
            this.baza.PolBezW(@"if exists (select * from dbo.sysobjects where id = object_id(N'[dbo].[PermissionTypes]') and OBJECTPROPERTY(id, N'IsUserTable') = 1)
							drop table [dbo].[PermissionTypes]");
            this.baza.PolBezW(@"if exists (select * from dbo.sysobjects where id = object_id(N'[dbo].[Permissions]') and OBJECTPROPERTY(id, N'IsUserTable') = 1)
							drop table [dbo].[Permissions]");

            // Tables are created without keys; primary keys and then foreign keys are added
            // afterwards.
            this.baza.PolBezW(@"CREATE TABLE [dbo].[DataBases] (
								[Id] [varchar] (256) NOT NULL ,
								[ConnectionString] [varchar] (2048) NOT NULL ,
								[Description] [varchar] (2048) NOT NULL 
							) ON [PRIMARY]");
            // GroupName and Permission use the same width as Groups.Name and
            // Permissions.Permission, which the foreign keys below reference.
            this.baza.PolBezW(@"CREATE TABLE [dbo].[Group_Perm] (
								[GroupName] [varchar] (896) NOT NULL ,
								[Permission] [varchar] (896) NOT NULL ,
								[Given] [varchar] (256) NOT NULL 
							) ON [PRIMARY]");
            this.baza.PolBezW(@"CREATE TABLE [dbo].[Groups] (
								[Name] [varchar] (896) NOT NULL ,
								[Description] [varchar] (2048) NOT NULL 
							) ON [PRIMARY]");
            this.baza.PolBezW(@"CREATE TABLE [dbo].[Log_Group] (
								[Login] [varchar] (896) NOT NULL ,
								[GroupName] [varchar] (896) NOT NULL 
							) ON [PRIMARY]");
            this.baza.PolBezW(@"CREATE TABLE [dbo].[Log_Perm] (
								[Login] [varchar] (896) NOT NULL ,
								[Permission] [varchar] (896) NOT NULL ,
								[Given] [varchar] (256) NOT NULL 
							) ON [PRIMARY]");
            // All seven columns are varchar, so LastLogin and the other date-named columns hold
            // text, not DATETIME values.
            this.baza.PolBezW(@"CREATE TABLE [dbo].[Logins] (
								[Login] [varchar] (896) NOT NULL ,
								[Password] [varchar] (2048) NOT NULL ,
								[Description] [varchar] (2048) NOT NULL ,
								[LastLogin] [varchar] (2048) NOT NULL ,
								[LastFailedLogin] [varchar] (2048) NOT NULL ,
								[ExpiryDate] [varchar] (2048) NOT NULL ,
								[DB] [varchar] (256) NOT NULL 
							) ON [PRIMARY]");
            this.baza.PolBezW(@"CREATE TABLE [dbo].[PermissionTypes] (
								[Type] [varchar] (256) NOT NULL 
							) ON [PRIMARY]");
            // Column order matters, because RestoreData inserts by position without naming
            // columns.
            this.baza.PolBezW(@"CREATE TABLE [dbo].[Permissions] (
								[Permission] [varchar] (896) NOT NULL ,
								[Description] [varchar] (2048) NOT NULL ,
								[InfraSpecyfic] [varchar] (256) NOT NULL ,
								[Type] [varchar] (256) NOT NULL ,
								[ExpiryDate] [varchar] (256) NOT NULL 
							) ON [PRIMARY]");

            // Primary keys are added before the foreign keys, because a SQL Server foreign key
            // must reference a primary key or unique constraint.
            this.baza.PolBezW(@"ALTER TABLE [dbo].[DataBases] WITH NOCHECK ADD 
								CONSTRAINT [PK_DataBases] PRIMARY KEY  CLUSTERED 
								(
									[Id]
								)  ON [PRIMARY] ");
            // Composite key: a group can hold a given permission only once.
            this.baza.PolBezW(@"ALTER TABLE [dbo].[Group_Perm] WITH NOCHECK ADD 
								CONSTRAINT [PK_Group_Perm] PRIMARY KEY  CLUSTERED 
								(
									[GroupName],
									[Permission]
								)  ON [PRIMARY] ");
            this.baza.PolBezW(@"ALTER TABLE [dbo].[Groups] WITH NOCHECK ADD 
								CONSTRAINT [PK_Groups] PRIMARY KEY  CLUSTERED 
								(
									[Name]
								)  ON [PRIMARY] ");
            // A login can belong to a given group only once.
            this.baza.PolBezW(@"ALTER TABLE [dbo].[Log_Group] WITH NOCHECK ADD 
								CONSTRAINT [PK_Log_Group] PRIMARY KEY  CLUSTERED 
								(
									[Login],
									[GroupName]
								)  ON [PRIMARY] ");
            // A login can hold a given permission directly only once; RestoreData's two Log_Perm
            // rows pass because their Permission values differ.
            this.baza.PolBezW(@"ALTER TABLE [dbo].[Log_Perm] WITH NOCHECK ADD 
								CONSTRAINT [PK_Log_Perm] PRIMARY KEY  CLUSTERED 
								(
									[Login],
									[Permission]
								)  ON [PRIMARY]");
            this.baza.PolBezW(@"ALTER TABLE [dbo].[Logins] WITH NOCHECK ADD 
								CONSTRAINT [PK_Logins] PRIMARY KEY  CLUSTERED 
								(
									[Login]
								)  ON [PRIMARY] ");
            this.baza.PolBezW(@"ALTER TABLE [dbo].[PermissionTypes] WITH NOCHECK ADD 
								CONSTRAINT [PK_PermissionTypes] PRIMARY KEY  CLUSTERED 
								(
									[Type]
								)  ON [PRIMARY] ");
            this.baza.PolBezW(@"ALTER TABLE [dbo].[Permissions] WITH NOCHECK ADD 
								CONSTRAINT [PK_Permissions] PRIMARY KEY  CLUSTERED 
								(
									[Permission]
								)  ON [PRIMARY] ");

            // ON UPDATE CASCADE means changing a group name or permission key rewrites the rows
            // that point at it. No ON DELETE is given, so SQL Server's default NO ACTION blocks
            // deleting a row that is still referenced.
            this.baza.PolBezW(@"ALTER TABLE [dbo].[Group_Perm] ADD 
								CONSTRAINT [FK_Group_Perm_Groups] FOREIGN KEY 
								(
									[GroupName]
								) REFERENCES [dbo].[Groups] (
									[Name]
								) ON UPDATE CASCADE ,
								CONSTRAINT [FK_Group_Perm_Permissions] FOREIGN KEY 
								(
									[Permission]
								) REFERENCES [dbo].[Permissions] (
									[Permission]
								) ON UPDATE CASCADE ");
            this.baza.PolBezW(@"ALTER TABLE [dbo].[Log_Group] ADD 
								CONSTRAINT [FK_Log_Group_Groups] FOREIGN KEY 
								(
									[GroupName]
								) REFERENCES [dbo].[Groups] (
									[Name]
								) ON UPDATE CASCADE ,
								CONSTRAINT [FK_Log_Group_Logins] FOREIGN KEY 
								(
									[Login]
								) REFERENCES [dbo].[Logins] (
									[Login]
								) ON UPDATE CASCADE ");
            this.baza.PolBezW(@"ALTER TABLE [dbo].[Log_Perm] ADD 
								CONSTRAINT [FK_Log_Perm_Logins] FOREIGN KEY 
								(
									[Login]
								) REFERENCES [dbo].[Logins] (
									[Login]
								) ON UPDATE CASCADE ,
								CONSTRAINT [FK_Log_Perm_Permissions] FOREIGN KEY 
								(
									[Permission]
								) REFERENCES [dbo].[Permissions] (
									[Permission]
								) ON UPDATE CASCADE ");
            // Every login must name an existing DataBases Id, which is why RestoreData inserts the
            // databases before the logins.
            this.baza.PolBezW(@"ALTER TABLE [dbo].[Logins] ADD 
								CONSTRAINT [FK_Logins_DataBases] FOREIGN KEY 
								(
									[DB]
								) REFERENCES [dbo].[DataBases] (
									[Id]
								) ON UPDATE CASCADE ");
            // Every permission's Type must exist in PermissionTypes, which is why RestoreData
            // inserts the permission type first.
            this.baza.PolBezW(@"ALTER TABLE [dbo].[Permissions] ADD 
								CONSTRAINT [FK_Permissions_PermissionTypes] FOREIGN KEY 
								(
									[Type]
								) REFERENCES [dbo].[PermissionTypes] (
									[Type]
								) ON UPDATE CASCADE ");

            // The version 2 tables are dropped and recreated here too, so a restored database has
            // the same schema as one upgraded by AktualizujBazeZWersji1DoWersji2. They have no
            // foreign keys, so they can be dropped directly.
            this.baza.PolBezW(@"if exists (select * from dbo.sysobjects where id = object_id(N'[dbo].[Options]') and OBJECTPROPERTY(id, N'IsUserTable') = 1)
							drop table [dbo].[Options]");
            this.baza.PolBezW(@"if exists (select * from dbo.sysobjects where id = object_id(N'[dbo].[BackupDataBases]') and OBJECTPROPERTY(id, N'IsUserTable') = 1)
							drop table [dbo].[BackupDataBases]");
            this.baza.PolBezW(@"if exists (select * from dbo.sysobjects where id = object_id(N'[dbo].[MessageLog]') and OBJECTPROPERTY(id, N'IsUserTable') = 1)
							drop table [dbo].[MessageLog]");

            // Tabela z opcjami aplikacji.
            this.baza.PolBezW(@"CREATE TABLE Options
                            (
	                            OptionGroup VARCHAR(240) NOT NULL,
	                            OptionKey VARCHAR(400) NOT NULL,
	                            OptionValue VARCHAR(4000) NOT NULL
                            ) ON [PRIMARY]");

            // Tabela z historią kopii bezpieczeństwa.
            this.baza.PolBezW(@"CREATE TABLE BackupDataBases
                        (
	                        Id VARCHAR(256) NOT NULL,
	                        ConnectionString VARCHAR(2048) NOT NULL,
	                        Description VARCHAR(2048) NOT NULL
                        ) ON [PRIMARY]");

            // Tabela z wiadomościami o błędach działania aplikacji.
            this.baza.PolBezW(@"CREATE TABLE MessageLog
                        (
	                        Id INT IDENTITY(1,1) PRIMARY KEY,
	                        [Group] VARCHAR(320) NOT NULL,
	                        [Message] VARCHAR(MAX) NOT NULL,
	                        [Type] INT NOT NULL,
	                        [DateTime] DATETIME DEFAULT (GETDATE())
                        ) ON [PRIMARY]");

            // Ograniczenia unikalności.
            this.baza.PolBezW(@"ALTER TABLE [dbo].[Options] WITH NOCHECK ADD 
								CONSTRAINT [PK_OPTIONS] PRIMARY KEY  CLUSTERED 
								(
									[OptionGroup],
                                    [OptionKey]
								)  ON [PRIMARY] ");

            // Same key as in the upgrade step, so the upgraded and restored schemas stay
            // identical.
            this.baza.PolBezW(@"ALTER TABLE [dbo].[BackupDataBases] WITH NOCHECK ADD 
								CONSTRAINT [PK_BACKUPDATABASES] PRIMARY KEY  CLUSTERED 
								(
									[Id]
								)  ON [PRIMARY] ");

            // Marks the rebuilt database as current, so a later AktualizujBazeDoNajnowszejWersji
            // has nothing to do. It must follow the CREATE TABLE Options above.
            Options.ZapiszWartoscOpcji(OpcjeGrupaSystem, OpcjeKluczWersjaBazy, BiezacaWersjaBazyInfraSecurity.ToString(CultureInfo.InvariantCulture), this.baza);

            // Reached only if every statement above ran without throwing.
            this.baza.ZamknijPolaczenie();
        }
    }
}

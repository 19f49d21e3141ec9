/*
 * Manages SQL Server databases through the single Instancja. It lists database sources from two
 * tables read through the service's own database, and from that database itself, then groups them
 * by server and catalog and runs CREATE, DROP, BACKUP, RESTORE and VERIFYONLY against them.
 * Konfiguruj must run before the listing methods, because they read the stored DostepBd.
 * Connection strings go to FabrykaDostepu first and fall back to SqlServSQL when the database is
 * not recognized. Create, drop, existence and version checks report failure through their return
 * value, while backup, restore and verify let exceptions propagate.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using Infra.Bazy;
using Infra.LoginManager;

namespace LoginManagerService.ObslugaBaz
{
    public class MenedzerBazDanych
    {
        private MenedzerBazDanych()
        {
        }

        /// <summary>
        /// Set by Konfiguruj. DajZrodloBazaInfraSecurity dereferences it directly, so calling that
        /// method earlier throws NullReferenceException.
        /// </summary>
        private DostepBd baza;
        public const string GrupaLog = "BazyDanych";

        public void Konfiguruj(DostepBd baza)
        {
            this.baza = baza;
        }

        /// <summary>
        /// Reads Numer1 and Numer2 from the first matching XWersjaDb row, so a row (3, 12) yields
        /// version 3.12. Any failure, such as a missing table, no row or a failed connection,
        /// leaves the 0.0 default.
        /// </summary>
        public Version DajWersjeBazy(string connectionString)
        {
            var ret = new Version(0, 0);
            const string sql = @"SELECT Numer1, Numer2 
FROM    XWersjaDb
WHERE   ModulDll = ''";

            DostepBd dostep;
            try
            {
                dostep = FabrykaDostepu.DajDostepBd(connectionString);
            }
            catch(NieRozpoznanoBazyException)
            {
                // This fallback runs when the factory cannot recognize the database, and the same
                // pattern repeats in every method that takes a connection string.
                dostep = new SqlServSQL(connectionString);
            }

            try
            {
                using (var dr = dostep.PolDajDataReader(sql))
                {
                    if(dr.Read())
                    {
                        // GetInt16 needs smallint columns. Any other column type throws
                        // InvalidCastException, which the empty catch turns into 0.0.
                        var n1 = dr.GetInt16(0);
                        var n2 = dr.GetInt16(1);

                        ret = new Version(n1, n2);
                    }
                }
            }
            catch
            {
            }

            return ret;
        }

        /// <summary>
        /// Returns true only if a connection opens and a trivial query runs. The string's Initial
        /// Catalog is kept, so a reachable server whose database is missing or inaccessible also
        /// gives false.
        /// </summary>
        public bool CzyBazaSQLServerIstnieje(string connectionString)
        {
            var odbc = new SqlConnectionStringBuilder(connectionString);
            // Overrides any timeout in the string, so an unreachable server fails after about 5
            // seconds.
            odbc.ConnectTimeout = 5;
            try
            {
                using (var conn = new SqlConnection(odbc.ConnectionString))
                using (var cmd = new SqlCommand("SELECT @@VERSION", conn))
                {
                    conn.Open();
                    cmd.ExecuteScalar();
                }
                return true;
            }
            catch
            {
                return false;
            }


        }

        /// <summary>
        /// Creates the database named by the string's Initial Catalog. It returns false on any
        /// failure, such as an existing database, and the exception is discarded.
        /// </summary>
        public bool StworzBazeDanych(string connectionString)
        {
            var odbc = new SqlConnectionStringBuilder(connectionString);

            string initialCatalog = odbc.InitialCatalog;
            // CREATE runs on master, because the database does not exist yet.
            odbc.InitialCatalog = "master";

            try
            {
                using (var conn = new SqlConnection(odbc.ConnectionString))
                using (var cmd = new SqlCommand("CREATE DATABASE [" + initialCatalog.Replace("]", "]]") + "]", conn))
                {
                    conn.Open();
                    cmd.ExecuteNonQuery();
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool UsunBazeDanych(string connectionString)
        {
            var odbc = new SqlConnectionStringBuilder(connectionString);

            string initialCatalog = odbc.InitialCatalog;
            // DROP runs on master, because the server refuses to drop a database in use by this connection.
            odbc.InitialCatalog = "master";

            try
            {

                try
                {
                    // Pooled connections that this process still holds to the target would keep
                    // the database in use and make DROP fail. A failure to clear them is only
                    // logged, and the drop is still tried.
                    SqlConnection.ClearAllPools();
                }
                catch (Exception e)
                {
                    Log.Instancja.LogujOstrzezenie(GrupaLog, "Nie można wyczyść puli połączeń: " + e.Message);
                }

                using (var conn = new SqlConnection(odbc.ConnectionString))
                using (var cmd = new SqlCommand("DROP DATABASE [" + initialCatalog.Replace("]", "]]") + "]", conn))
                {
                    conn.Open();
                    cmd.ExecuteNonQuery();
                }


                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }


        public static readonly MenedzerBazDanych Instancja = new MenedzerBazDanych();

        /// <summary>
        /// For type InfraSecurity, id is ignored and the service's own database is returned. For
        /// Slownik and DodatkowyBackup, it returns the first listed source whose Id equals id,
        /// compared case-sensitively, or null when none does. Any other type throws
        /// ArgumentException.
        /// </summary>
        public ZrodloBazy DajZrodloBazy(string typ, string id)
        {
            ZrodloBazy ret = null;

            if (typ == "InfraSecurity")
            {
                ret = DajZrodloBazaInfraSecurity();
            }
            else
            {
                ZrodloBazy[] bazy = null;
                if (typ == "Slownik")
                {
                    bazy = DajZrodloBazyZeSlownikaBazDanych();
                }
                else if (typ == "DodatkowyBackup")
                {
                    bazy = DajZrodloBazyDodatkoweDoKopii();
                }
                else
                {
                    throw new ArgumentException("Nieznany typ bazy danych", "Typ");
                }

                if (bazy != null)
                {
                    ret = bazy.Where(z => z.Id == id).FirstOrDefault();
                }

            }



            return ret;
        }

        /// <summary>
        /// A DBNull in Id, ConnectionString or Description makes the string cast throw
        /// InvalidCastException.
        /// </summary>
        public ZrodloBazy[] DajZrodloBazyZeSlownikaBazDanych()
        {
            var ret = new System.Collections.Generic.List<ZrodloBazy>();

            foreach (DataRow baza in Baza.DajBazaWszystkie(this.baza).Rows)
            {
                string id = (string)baza["Id"];
                string connectionString = (string)baza["ConnectionString"];
                string opis = (string)baza["Description"];

                // The placeholder entry is compared ignoring case in the current culture. It is
                // skipped, and so are rows with a blank connection string, so none of these reach
                // backup.
                if (string.Equals(id, "Bez dostępu do bazy danych", StringComparison.CurrentCultureIgnoreCase)) continue;
                if (string.IsNullOrWhiteSpace(connectionString)) continue;

                var zrodlo = new ZrodloBazy
                {
                    Id = id,
                    ConnectionString = connectionString,
                    Typ = "Slownik",
                    Opis = opis
                };

                ret.Add(zrodlo);
            }

            return ret.ToArray();
        }

        /// <summary>
        /// Unlike the Slownik list, no row is filtered out here, so blank connection strings are
        /// passed on to the caller.
        /// </summary>
        public ZrodloBazy[] DajZrodloBazyDodatkoweDoKopii()
        {
            var ret = new System.Collections.Generic.List<ZrodloBazy>();

            foreach (DataRow baza in BackupDataBases.DajBazaWszystkie(this.baza).Rows)
            {
                string id = (string)baza["Id"];
                string connectionString = (string)baza["ConnectionString"];
                string opis = (string)baza["Description"];

                var zrodlo = new ZrodloBazy
                {
                    Id = id,
                    ConnectionString = connectionString,
                    Typ = "DodatkowyBackup",
                    Opis = opis
                };

                ret.Add(zrodlo);
            }

            return ret.ToArray();
        }

        public ZrodloBazy DajZrodloBazaInfraSecurity()
        {
            string id = "InfraSecurity";
            string connectionString = baza.DajConnectionString();
            string opis = "Baza InfraSecurity";

            return new ZrodloBazy
            {
                Id = id,
                ConnectionString = connectionString,
                Typ = "InfraSecurity",
                Opis = opis
            };
        }

        /// <summary>
        /// Groups sources that point at the same server and catalog into one BazaWSQLServer, in
        /// order of first appearance. For example, Server=A;Database=X and Data Source=A;Initial
        /// Catalog=X under different Ids end up in one group with two Zrodla. Comparison is
        /// ordinal, so A and a form separate groups.
        /// </summary>
        public BazaWSQLServer[] AgregujZrodlaBazDanych(ZrodloBazy[] connectionStringi)
        {
            var ret = new System.Collections.Generic.List<BazaWSQLServer>();

            foreach (var connectionString in connectionStringi)
            {
                DostepBd dostep;
                try
                {
                    dostep = FabrykaDostepu.DajDostepBd(connectionString.ConnectionString);
                }
                catch(NieRozpoznanoBazyException)
                {
                    dostep = new SqlServSQL(connectionString.ConnectionString);
                }

                // SqlConnectionStringBuilder maps synonyms such as Server and Data Source, or
                // Database and Initial Catalog, to the same properties. This is what lets
                // differently written strings compare equal.
                var builder = new SqlConnectionStringBuilder(dostep.DajConnectionString());
                string dataSource = builder.DataSource;
                string initialCatalog = builder.InitialCatalog;

                var baza = ret.Where(b => b.InitialCatalog == initialCatalog && b.DataSource == dataSource).FirstOrDefault();
                if(baza == null)
                {
                    baza = new BazaWSQLServer { DataSource = builder.DataSource, InitialCatalog = builder.InitialCatalog, Zrodla = new System.Collections.Generic.List<ZrodloBazy>() };
                    ret.Add(baza);
                }

                baza.Zrodla.Add(connectionString);
            }

            return ret.ToArray();
        }

        /// <summary>
        /// Backs up the group's catalog into katalogKopii and returns only the file name, not the
        /// full path. BACKUP DATABASE writes on the SQL Server machine, so katalogKopii must be a
        /// path that server can reach.
        /// </summary>
        public string WykonajPolecenieSQLKopii(BazaWSQLServer bazaKopii, string katalogKopii)
        {
            // The arguments follow as value, DbType and length triples for @0, @1 and @2, in
            // order. Without INIT, SQL Server appends a new backup set when the file already
            // exists.
            const string sql = @"BACKUP DATABASE @0 TO  DISK = @1 WITH NAME = @2";

            string InitialCatalog = bazaKopii.InitialCatalog;
            string plikKopii = InitialCatalog + ".bak";
            foreach (var c in Path.GetInvalidFileNameChars())
            {
                // Characters not allowed in file names become underscores, so a catalog Sales:2
                // gives Sales_2.bak.
                plikKopii = plikKopii.Replace(c, '_');
            }

            string pelnaNazwaPlikuKopii = Path.Combine(katalogKopii, plikKopii);

            string nazwaKopii = @"Backup z INFRA.LoginManager - " + InitialCatalog;


            // Every source in a group shares the same server and catalog, so the first one is
            // enough. First throws on an empty Zrodla list, which AgregujZrodlaBazDanych never
            // produces.
            var connectionString = bazaKopii.Zrodla.First().ConnectionString;

            DostepBd dostep;
            try
            {
                dostep = FabrykaDostepu.DajDostepBd(connectionString);
            }
            catch (NieRozpoznanoBazyException)
            {
                dostep = new SqlServSQL(connectionString);
            }

            dostep.PolBezW(sql, InitialCatalog, DbType.String, InitialCatalog.Length,
                pelnaNazwaPlikuKopii, DbType.String, pelnaNazwaPlikuKopii.Length,
                nazwaKopii, DbType.String, nazwaKopii.Length);

            return plikKopii;
        }

        /// <summary>
        /// plikKopii is sent to the server unchanged, so it must be a path that SQL Server itself
        /// can open. Errors propagate to the caller.
        /// </summary>
        public void WykonajPolecenieSQLRestore(ZrodloBazy bazaDoPrzywrocenia, string plikKopii)
        {
                        const string sql = @"RESTORE DATABASE @0 FROM DISK = @1";

            DostepBd dostep;
            try
            {
                dostep = FabrykaDostepu.DajDostepBd(bazaDoPrzywrocenia.ConnectionString);
            }
            catch (NieRozpoznanoBazyException)
            {
                dostep = new SqlServSQL(bazaDoPrzywrocenia.ConnectionString);
            }

            var sqlb = new SqlConnectionStringBuilder(dostep.DajConnectionString());
            string InitialCatalog = sqlb.InitialCatalog;
            // With no Initial Catalog, the session starts in the login's default database rather
            // than in the database being replaced, which RESTORE needs to be unused.
            sqlb.InitialCatalog = "";
            string odpowiedniaConnectionString = sqlb.ConnectionString;

            try
            {
                SqlConnection.ClearAllPools();
            }
            catch (Exception e)
            {
                Log.Instancja.LogujOstrzezenie(GrupaLog, "Nie można wyczyść puli połączeń: " + e.Message);
            }

            var dostepRestore = new SqlServSQL(odpowiedniaConnectionString);
            dostepRestore.PolBezW(sql, InitialCatalog, DbType.String, InitialCatalog.Length,
                plikKopii, DbType.String, plikKopii.Length);
        }

        /// <summary>
        /// Asks the server to check that plikKopii holds a readable backup set, without restoring
        /// it. The source only supplies the server and the credentials, and errors propagate.
        /// </summary>
        public void WykonajPolecenieSQLVerifyBackup(ZrodloBazy bazaDoPrzywrocenia, string plikKopii)
        {
            const string sql = @"RESTORE VERIFYONLY FROM DISK = @0";

            DostepBd dostep;
            try
            {
                dostep = FabrykaDostepu.DajDostepBd(bazaDoPrzywrocenia.ConnectionString);
            }
            catch (NieRozpoznanoBazyException)
            {
                dostep = new SqlServSQL(bazaDoPrzywrocenia.ConnectionString);
            }

            var sqlb = new SqlConnectionStringBuilder(dostep.DajConnectionString());
            sqlb.InitialCatalog = "";
            string odpowiedniaConnectionString = sqlb.ConnectionString;

            var dostepRestore = new SqlServSQL(odpowiedniaConnectionString);
            dostepRestore.PolBezW(sql, plikKopii, DbType.String, plikKopii.Length);
        }


    }
}

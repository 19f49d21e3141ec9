// Stand-in for Microsoft SQL Server: the SQL side. Runs the statements of one connection on SQLite
// (Mono.Data.Sqlite), one file per database in the data folder, after translating the T-SQL constructs
// this project sends. CREATE/DROP DATABASE, BACKUP DATABASE and RESTORE act on those files.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace SqlServerStandIn {
    public class BladSql : Exception {
        public int Numer { get; private set; }
        public BladSql(int numer, string tresc) : base(tresc) { Numer = numer; }
    }

    public enum TypKolumny { Tekst, Int16, Int32, Int64, Bit, Float, DataCzas, Binarny }

    public class Kolumna {
        public string Nazwa;
        public TypKolumny Typ;
    }

    /// <summary>A result set (Kolumny set) or a row count.</summary>
    public class Wynik {
        public List<Kolumna> Kolumny;
        public List<object[]> Wiersze = new List<object[]>();
        public int Wierszy = -1;
    }

    public class WykonawcaSql : IDisposable {
        private const RegexOptions Opcje = RegexOptions.IgnoreCase | RegexOptions.Singleline;
        private const string FormatDaty = "yyyy-MM-dd HH:mm:ss.fff";
        private static readonly object blokadaPlikow = new object();
        private static long licznikTransakcji;

        private readonly string katalogDanych;
        private SqliteConnection polaczenie;
        private string biezacaBaza;
        private long idTransakcji;

        public WykonawcaSql(string katalogDanych) {
            this.katalogDanych = katalogDanych;
        }

        private static string PlikBazy(string katalog, string nazwa) {
            return Path.Combine(katalog, nazwa.Trim().ToLowerInvariant() + ".mdf.sqlite");
        }

        public static void UtworzPlikBazy(string katalog, string nazwa, bool bladGdyIstnieje) {
            string plik = PlikBazy(katalog, nazwa);
            lock(blokadaPlikow) {
                if(File.Exists(plik)) {
                    if(bladGdyIstnieje) {
                        throw new BladSql(1801, "Database '" + nazwa + "' already exists. Choose a different database name.");
                    }
                    return;
                }
                using(SqliteConnection p = Otworz(plik)) {
                    using(SqliteCommand c = new SqliteCommand("PRAGMA user_version = 1", p)) {
                        c.ExecuteNonQuery();
                    }
                }
            }
        }

        private static SqliteConnection Otworz(string plik) {
            SqliteConnection p = new SqliteConnection("Data Source=" + plik + ";Version=3;Pooling=False");
            p.Open();
            using(SqliteCommand c = new SqliteCommand("PRAGMA busy_timeout = 30000", p)) {
                c.ExecuteNonQuery();
            }
            return p;
        }

        /// <summary>Makes the database current; only master is created on first use.</summary>
        public void UzyjBazy(string nazwa) {
            // Only master is created on demand here, and it starts with no tables. SQL Server's
            // master always exists and holds the system objects.
            if(nazwa.Equals("master", StringComparison.OrdinalIgnoreCase)) {
                UtworzPlikBazy(katalogDanych, nazwa, false);
            }
            string plik = PlikBazy(katalogDanych, nazwa);
            if(!File.Exists(plik)) {
                throw new BladSql(4060, "Cannot open database \"" + nazwa + "\" requested by the login. The login failed.");
            }
            Zamknij();
            polaczenie = Otworz(plik);
            biezacaBaza = nazwa;
        }

        public void Resetuj() {
            if(idTransakcji != 0) {
                Wycofaj();
            }
        }

        public long Rozpocznij() {
            NieZapytanie("BEGIN");
            idTransakcji = System.Threading.Interlocked.Increment(ref licznikTransakcji);
            return idTransakcji;
        }

        public long Zatwierdz() {
            NieZapytanie("COMMIT");
            long id = idTransakcji;
            idTransakcji = 0;
            return id;
        }

        public long Wycofaj() {
            long id = idTransakcji;
            idTransakcji = 0;
            NieZapytanie("ROLLBACK");
            return id;
        }

        private void Zamknij() {
            if(polaczenie != null) {
                polaczenie.Dispose();
                polaczenie = null;
            }
        }

        public void Dispose() {
            Zamknij();
        }

        private static string Nazwa(string s) {
            s = Regex.Replace(s.Trim(), @"^(\[dbo\]|dbo)\s*\.\s*", "", Opcje);
            return s.Trim('[', ']');
        }

        /// <summary>Runs one statement of the project's T-SQL.</summary>
        public Wynik Wykonaj(string sql, Dictionary<string, object> parametry) {
            Match m;
            string tekst = sql.Trim().TrimEnd(';');
            // Every SET statement is accepted and ignored in this stub. SQL Server would apply the
            // option or assign the variable.
            if(Regex.IsMatch(tekst, @"^SET\s", Opcje)) {
                return new Wynik();
            }
            m = Regex.Match(tekst, @"^IF\s+(?<nie>NOT\s+)?EXISTS\s*\(\s*SELECT\s+\*\s+FROM\s+(?:\[?dbo\]?\.)?\[?sysobjects\]?\s+WHERE\s+id\s*=\s*object_id\(\s*N?'(?<n>[^']*)'\s*\)\s+AND\s+OBJECTPROPERTY\s*\(\s*id\s*,\s*N?'(?<w>\w+)'\s*\)\s*=\s*1\s*\)\s*(?<s>.*)$", Opcje);
            if(m.Success) {
                bool klucz = m.Groups["w"].Value.Equals("IsForeignKey", StringComparison.OrdinalIgnoreCase);
                // Only this sysobjects pattern is understood. IsForeignKey is answered by looking
                // for a trigger of that name, and every other property by looking for a table. SQL
                // Server tests the named property of the object instead.
                if(CzyObiektIstnieje(Nazwa(m.Groups["n"].Value), klucz ? "trigger" : "table") == m.Groups["nie"].Success) {
                    return new Wynik();
                }
                return Wykonaj(m.Groups["s"].Value, parametry);
            }
            m = Regex.Match(tekst, @"^(CREATE|DROP)\s+DATABASE\s+(?<n>.+)$", Opcje);
            if(m.Success) {
                string nazwa = Nazwa(m.Groups["n"].Value).Replace("]]", "]");
                if(tekst.StartsWith("CREATE", StringComparison.OrdinalIgnoreCase)) {
                    UtworzPlikBazy(katalogDanych, nazwa, true);
                }
                else {
                    string plik = PlikBazy(katalogDanych, nazwa);
                    if(!File.Exists(plik)) {
                        throw new BladSql(3701, "Cannot drop the database '" + nazwa + "', because it does not exist or you do not have permission.");
                    }
                    // Only the database open on this connection counts as in use. SQL Server also
                    // refuses while any other session is using the database.
                    if(nazwa.Equals(biezacaBaza, StringComparison.OrdinalIgnoreCase)) {
                        throw new BladSql(3702, "Cannot drop database \"" + nazwa + "\" because it is currently in use.");
                    }
                    File.Delete(plik);
                }
                return new Wynik();
            }
            m = Regex.Match(tekst, @"^BACKUP\s+DATABASE\s+(?<n>\S+)\s+TO\s+DISK\s*=\s*(?<p>\S+)", Opcje);
            if(m.Success) {
                string cel = Wartosc(m.Groups["p"].Value, parametry);
                if(File.Exists(cel)) {
                    File.Delete(cel);
                }
                using(SqliteConnection p = Otworz(ZnajdzBaze(Wartosc(m.Groups["n"].Value, parametry)))) {
                    // The backup is a plain SQLite copy made by VACUUM INTO, not a SQL Server
                    // backup set. RESTORE below simply copies it back over the database file.
                    using(SqliteCommand c = new SqliteCommand("VACUUM INTO @cel", p)) {
                        c.Parameters.AddWithValue("@cel", cel);
                        c.ExecuteNonQuery();
                    }
                }
                return new Wynik();
            }
            m = Regex.Match(tekst, @"^RESTORE\s+VERIFYONLY\s+FROM\s+DISK\s*=\s*(?<p>\S+)", Opcje);
            if(m.Success) {
                // VERIFYONLY runs SQLite's integrity check. Any failure, including a missing or
                // empty file, becomes error 3241.
                SprawdzKopie(Wartosc(m.Groups["p"].Value, parametry));
                return new Wynik();
            }
            m = Regex.Match(tekst, @"^RESTORE\s+DATABASE\s+(?<n>\S+)\s+FROM\s+DISK\s*=\s*(?<p>\S+)", Opcje);
            if(m.Success) {
                string zrodlo = Wartosc(m.Groups["p"].Value, parametry);
                SprawdzKopie(zrodlo);
                lock(blokadaPlikow) {
                    File.Copy(zrodlo, PlikBazy(katalogDanych, Wartosc(m.Groups["n"].Value, parametry)), true);
                }
                return new Wynik();
            }
            m = Regex.Match(tekst, @"^ALTER\s+TABLE\s+(?<t>\S+)\s+(?:WITH\s+NOCHECK\s+)?ADD\s+(?<r>CONSTRAINT.*)$", Opcje);
            if(m.Success) {
                DodajOgraniczenia(Nazwa(m.Groups["t"].Value), m.Groups["r"].Value);
                return new Wynik();
            }
            m = Regex.Match(tekst, @"^ALTER\s+TABLE\s+\S+\s+DROP\s+CONSTRAINT\s+(?<n>\S+)$", Opcje);
            if(m.Success) {
                string n = Nazwa(m.Groups["n"].Value);
                // The table name is ignored, and nothing fails when no object has this name. SQL
                // Server raises an error for an unknown constraint.
                NieZapytanie("DROP INDEX IF EXISTS [" + n + "]; DROP TRIGGER IF EXISTS [" + n + "]; DROP TRIGGER IF EXISTS [" + n + "_d]; DROP TRIGGER IF EXISTS [" + n + "_i]");
                return new Wynik();
            }
            return Zapytanie(Przetlumacz(tekst), parametry);
        }

        private static string Wartosc(string wyrazenie, Dictionary<string, object> parametry) {
            object w;
            if(wyrazenie.StartsWith("@") && parametry.TryGetValue(wyrazenie, out w)) {
                return Convert.ToString(w);
            }
            return Nazwa(wyrazenie.Trim('\'').Replace("N'", ""));
        }

        private string ZnajdzBaze(string nazwa) {
            string plik = PlikBazy(katalogDanych, nazwa);
            if(!File.Exists(plik)) {
                throw new BladSql(911, "Database '" + nazwa + "' does not exist. Make sure that the name is entered correctly.");
            }
            return plik;
        }

        private static void SprawdzKopie(string plik) {
            try {
                if(!File.Exists(plik) || new FileInfo(plik).Length == 0) {
                    throw new InvalidDataException();
                }
                using(SqliteConnection p = Otworz(plik))
                using(SqliteCommand c = new SqliteCommand("PRAGMA integrity_check", p)) {
                    if(!"ok".Equals(c.ExecuteScalar())) {
                        throw new InvalidDataException();
                    }
                }
            }
            catch(Exception) {
                throw new BladSql(3241, "The media family on device '" + plik + "' is incorrectly formed. SQL Server cannot process this media family.");
            }
        }

        private bool CzyObiektIstnieje(string nazwa, string typ) {
            Dictionary<string, object> p = new Dictionary<string, object> { { "@n", nazwa }, { "@t", typ } };
            Wynik w = Zapytanie("SELECT 1 FROM sqlite_master WHERE type = @t AND name = @n COLLATE NOCASE", p);
            return w.Wiersze.Count > 0;
        }

        /// <summary>A primary key becomes a unique index; a foreign key becomes triggers that check inserts,
        /// refuse deletes of referenced rows and carry updates of the key over (ON UPDATE CASCADE).</summary>
        private void DodajOgraniczenia(string tabela, string definicje) {
            foreach(Match k in Regex.Matches(definicje, @"CONSTRAINT\s+(?<n>\S+)\s+(?:PRIMARY\s+KEY|UNIQUE)\s*(?:NON)?(?:CLUSTERED)?\s*\((?<c>[^)]*)\)", Opcje)) {
                NieZapytanie("CREATE UNIQUE INDEX [" + Nazwa(k.Groups["n"].Value) + "] ON [" + tabela + "] (" + k.Groups["c"].Value + ")");
            }
            foreach(Match k in Regex.Matches(definicje, @"CONSTRAINT\s+(?<n>\S+)\s+FOREIGN\s+KEY\s*\((?<c>[^)]*)\)\s*REFERENCES\s+(?<p>\S+)\s*\((?<pc>[^)]*)\)(?<u>\s*ON\s+UPDATE\s+CASCADE)?", Opcje)) {
                string n = Nazwa(k.Groups["n"].Value), c = k.Groups["c"].Value.Trim(), p = Nazwa(k.Groups["p"].Value), pc = k.Groups["pc"].Value.Trim();
                string blad = "SELECT RAISE(ABORT, 'The statement conflicted with the FOREIGN KEY constraint \"" + n + "\".'); END";
                NieZapytanie("CREATE TRIGGER [" + n + "_i] BEFORE INSERT ON [" + tabela + "] WHEN NOT EXISTS (SELECT 1 FROM [" + p + "] WHERE " + pc + " = NEW." + c + ") BEGIN " + blad);
                NieZapytanie("CREATE TRIGGER [" + n + "_d] BEFORE DELETE ON [" + p + "] WHEN EXISTS (SELECT 1 FROM [" + tabela + "] WHERE " + c + " = OLD." + pc + ") BEGIN " + blad);
                NieZapytanie("CREATE TRIGGER [" + n + "] AFTER UPDATE OF " + pc + " ON [" + p + "] BEGIN " +
                    (k.Groups["u"].Success ? "UPDATE [" + tabela + "] SET " + c + " = NEW." + pc + " WHERE " + c + " = OLD." + pc + "; END"
                        : "SELECT RAISE(ABORT, 'FOREIGN KEY') WHERE EXISTS (SELECT 1 FROM [" + tabela + "] WHERE " + c + " = OLD." + pc + "); END"));
            }
        }

        /// <summary>Rewrites the T-SQL constructs that SQLite does not know.</summary>
        public static string Przetlumacz(string sql) {
            sql = Regex.Replace(sql, @"(\[dbo\]|\bdbo)\s*\.\s*", "", Opcje);
            sql = Regex.Replace(sql, @"\bON\s+\[PRIMARY\]", "", Opcje);
            sql = Regex.Replace(sql, @"(?<![\w'])N'", "'", Opcje);
            sql = Regex.Replace(sql, @"\(\s*MAX\s*\)", "", Opcje);
            sql = Regex.Replace(sql, @"\bINT\s+IDENTITY\s*\(\s*\d+\s*,\s*\d+\s*\)\s+PRIMARY\s+KEY", "INTEGER PRIMARY KEY AUTOINCREMENT", Opcje);
            sql = Regex.Replace(sql, @"\bGETDATE\s*\(\s*\)", "strftime('%Y-%m-%d %H:%M:%f', 'now', 'localtime')", Opcje);
            // @@VERSION gives SQLite's version text, not a SQL Server version string.
            sql = Regex.Replace(sql, @"@@VERSION", "('Microsoft SQL Server stand-in on SQLite ' || sqlite_version())", Opcje);
            Match top = Regex.Match(sql, @"^\s*SELECT\s+(?<d>DISTINCT\s+)?TOP\s*(?:\(\s*(?<n>[@\w]+)\s*\)|(?<n>\d+))", Opcje);
            if(top.Success) {
                sql = "SELECT " + top.Groups["d"].Value + sql.Substring(top.Length) + " LIMIT " + top.Groups["n"].Value;
            }
            return sql;
        }

        private void NieZapytanie(string sql) {
            Zapytanie(sql, null);
        }

        private Wynik Zapytanie(string sql, Dictionary<string, object> parametry) {
            if(polaczenie == null) {
                throw new BladSql(50000, "No database is open.");
            }
            Wynik wynik = new Wynik();
            try {
                using(SqliteCommand c = new SqliteCommand(sql, polaczenie)) {
                    if(parametry != null) {
                        foreach(KeyValuePair<string, object> p in parametry) {
                            object v = p.Value;
                            if(v is DateTime) {
                                v = ((DateTime)v).ToString(FormatDaty, CultureInfo.InvariantCulture);
                            }
                            c.Parameters.AddWithValue(p.Key, v);
                        }
                    }
                    using(SqliteDataReader r = c.ExecuteReader()) {
                        if(r.FieldCount == 0) {
                            wynik.Wierszy = r.RecordsAffected;
                            return wynik;
                        }
                        string[] typy = new string[r.FieldCount];
                        wynik.Kolumny = new List<Kolumna>();
                        for(int i = 0; i < r.FieldCount; i++) {
                            wynik.Kolumny.Add(new Kolumna { Nazwa = r.GetName(i) });
                            typy[i] = r.GetDataTypeName(i) ?? "";
                        }
                        while(r.Read()) {
                            object[] wiersz = new object[r.FieldCount];
                            for(int i = 0; i < r.FieldCount; i++) {
                                wiersz[i] = r.IsDBNull(i) ? DBNull.Value : r.GetValue(i);
                            }
                            wynik.Wiersze.Add(wiersz);
                        }
                        for(int i = 0; i < typy.Length; i++) {
                            wynik.Kolumny[i].Typ = UstalTyp(typy[i], wynik.Wiersze, i);
                        }
                    }
                }
            }
            catch(SqliteException ex) {
                // Only messages containing UNIQUE map to 2627. Every other SQLite error,
                // trigger-raised foreign-key conflicts included, becomes 50000, where SQL Server
                // reports its own number (547 for a foreign-key conflict).
                throw new BladSql(ex.Message.IndexOf("UNIQUE", StringComparison.OrdinalIgnoreCase) >= 0 ? 2627 : 50000, ex.Message);
            }
            return wynik;
        }

        /// <summary>The declared type decides; an expression column takes the type of its values
        /// (integers as INT while they fit, as COUNT(*) is in SQL Server).</summary>
        private static TypKolumny UstalTyp(string deklarowany, List<object[]> wiersze, int kolumna) {
            string d = deklarowany.ToUpperInvariant();
            if(d.Contains("BIT") || d.Contains("BOOL")) return TypKolumny.Bit;
            if(d.Contains("SMALLINT") || d.Contains("INT16")) return TypKolumny.Int16;
            if(d.Contains("BIGINT") || d.Contains("INT64")) return TypKolumny.Int64;
            if(d.Contains("INT")) return TypKolumny.Int32;
            if(d.Contains("DATE") || d.Contains("TIME")) return TypKolumny.DataCzas;
            if(d.Contains("CHAR") || d.Contains("TEXT") || d.Contains("STRING")) return TypKolumny.Tekst;
            if(d.Contains("BINARY") || d.Contains("BLOB") || d.Contains("IMAGE")) return TypKolumny.Binarny;
            if(d.Contains("FLOAT") || d.Contains("REAL") || d.Contains("DOUBLE")) return TypKolumny.Float;
            TypKolumny typ = TypKolumny.Tekst;
            foreach(object[] w in wiersze) {
                object v = w[kolumna];
                if(v is DBNull) continue;
                if(v is long || v is int || v is short) {
                    long l = Convert.ToInt64(v);
                    if(l < int.MinValue || l > int.MaxValue) return TypKolumny.Int64;
                    typ = TypKolumny.Int32;
                }
                else if(v is double || v is float || v is decimal) return TypKolumny.Float;
                else if(v is byte[]) return TypKolumny.Binarny;
                else if(v is DateTime) return TypKolumny.DataCzas;
                else return TypKolumny.Tekst;
            }
            return typ;
        }
    }
}

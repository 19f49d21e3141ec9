/*
 * Stores user accounts in a Logins table where every column holds ciphertext. To write a value,
 * the code turns it into UTF-16 bytes, passes it through CryptoInit.crypto.Cipher and stores it as
 * a Base64 string; reading reverses this with Convert.FromBase64String, DeCipher, UTF-16 decoding
 * and Strings.Obetnij. Static methods read rows into a Uzytkownik or into decrypted DataTables
 * with different column subsets, mostly sorted by login and keyed on it. Instance methods insert,
 * update or delete the row matching the object's login. Lookups by login cipher the search value
 * and compare ciphertext in SQL, so they find a row only if Cipher gives the same output for the
 * same input each time. Dates are written and parsed as strings in the pl-PL culture format.
 */
using System;
using System.Data;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using System.Text;
using Infra.Konwersje;
using System.Globalization;

namespace Infra.LoginManager
{
    /// <summary>
    /// One account held in plaintext in memory; the fields mirror the Logins columns after
    /// decryption.
    /// </summary>
    public sealed class Uzytkownik
    {
        public string login;
        /// <summary>
        /// Private and never returned; outside code can only test it through SprawdzHaslo or
        /// replace it through ZmienHaslo.
        /// </summary>
        private string password;
        public string description;
        public DateTime lastLogin, lastFailedLogin, expiryDate;
        public string dataBase;

        public Uzytkownik(string login, string password, string description, DateTime lastLogin, DateTime lastFailedLogin, DateTime expiryDate, string dataBase)
        {
            this.login = login;
            this.password = password;
            this.description = description;
            this.lastLogin = lastLogin;
            this.lastFailedLogin = lastFailedLogin;
            this.expiryDate = expiryDate;
            this.dataBase = dataBase;
        }

        /// <summary>
        /// Builds a new plaintext table with every Logins column except Password, decrypting each
        /// cell of each source row in turn. Changing the column order here also changes the order
        /// expected by the Rows.Add call below.
        /// </summary>
        static DataTable deszyfrujTabele(DataTable tabelaOrg)
        {
            DataTable tabela = new DataTable("Uzytkownicy");
            tabela.Columns.Add("Login", Type.GetType("System.String"));
            tabela.Columns.Add("Description", Type.GetType("System.String"));
            tabela.Columns.Add("LastLogin", Type.GetType("System.DateTime"));
            tabela.Columns.Add("LastFailedLogin", Type.GetType("System.DateTime"));
            tabela.Columns.Add("ExpiryDate", Type.GetType("System.DateTime"));
            tabela.Columns.Add("DB", Type.GetType("System.String"));

            // The (string) casts throw InvalidCastException on a DBNull cell, and a date that does
            // not parse under pl-PL throws FormatException, so one bad row fails the whole table
            // rather than being skipped.
            foreach (DataRow r in tabelaOrg.Rows)
                tabela.Rows.Add(
                    Strings.Obetnij(Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(Convert.FromBase64String((string)r["Login"])))),
                    Strings.Obetnij(Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(Convert.FromBase64String((string)r["Description"])))),
                    DateTime.Parse(Strings.Obetnij(Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(Convert.FromBase64String((string)r["LastLogin"])))), CultureInfo.GetCultureInfo("pl-PL")),
                    DateTime.Parse(Strings.Obetnij(Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(Convert.FromBase64String((string)r["LastFailedLogin"])))), CultureInfo.GetCultureInfo("pl-PL")),
                    DateTime.Parse(Strings.Obetnij(Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(Convert.FromBase64String((string)r["ExpiryDate"])))), CultureInfo.GetCultureInfo("pl-PL")),
                    Strings.Obetnij(Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(Convert.FromBase64String((string)r["DB"]))))
                );

            return tabela;
        }

        /// <summary>
        /// Same decryption as deszyfrujTabele but keeps only Login and Description, so the source
        /// table needs only those two columns.
        /// </summary>
        static DataTable deszyfrujTabeleOpis(DataTable tabelaOrg)
        {
            DataTable tabela = new DataTable("Uzytkownicy");
            tabela.Columns.Add("Login", Type.GetType("System.String"));
            tabela.Columns.Add("Description", Type.GetType("System.String"));

            foreach (DataRow r in tabelaOrg.Rows)
                tabela.Rows.Add(
                    Strings.Obetnij(Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(Convert.FromBase64String((string)r["Login"])))),
                    Strings.Obetnij(Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(Convert.FromBase64String((string)r["Description"]))))
                );

            return tabela;
        }

        /// <summary>
        /// Keeps only Login and DB; it pairs with the "select Login, DB" query in
        /// DajUzytkownikBazy.
        /// </summary>
        static DataTable deszyfrujTabeleOkrojona(DataTable tabelaOrg)
        {
            DataTable tabela = new DataTable("Uzytkownicy");

            tabela.Columns.Add("Login", Type.GetType("System.String"));
            tabela.Columns.Add("DB", Type.GetType("System.String"));

            foreach (DataRow r in tabelaOrg.Rows)
                tabela.Rows.Add(
                    Strings.Obetnij(Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(Convert.FromBase64String((string)r["Login"])))),
                    Strings.Obetnij(Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(Convert.FromBase64String((string)r["DB"]))))
                );

            return tabela;
        }

        /// <summary>
        /// Single-column variant used for the plain list of logins.
        /// </summary>
        static DataTable deszyfrujTabeleLogin(DataTable tabelaOrg)
        {
            DataTable tabela = new DataTable("Uzytkownicy");

            tabela.Columns.Add("Login", Type.GetType("System.String"));

            foreach (DataRow r in tabelaOrg.Rows)
                tabela.Rows.Add(
                    Strings.Obetnij(Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(Convert.FromBase64String((string)r["Login"]))))
                );

            return tabela;
        }

        /// <summary>
        /// Ciphers the given login, finds the row whose stored ciphertext equals it and decrypts
        /// every column, Password included, into a new Uzytkownik; returns null when no row
        /// matches.
        /// </summary>
        public static Uzytkownik SzukajUzytkownik(string login, Infra.Bazy.DostepBd baza)
        {
            byte[] tekstDoSzyfr = Encoding.Unicode.GetBytes(login);
            byte[] zaszyfrowany = CryptoInit.crypto.Cipher(tekstDoSzyfr);

            // The last argument is the length of the Base64 text, which is 4 × ceil(n / 3) for n
            // cipher bytes, e.g. 16 bytes give 24 characters.
            DataTable dane = baza.PolDajDT_DA("select * from Logins where Login=@0", "Uzytkownicy", Convert.ToBase64String(zaszyfrowany),
                DbType.String, Convert.ToBase64String(zaszyfrowany).Length);

            DataRow r;
            // An empty result makes Rows[0] throw; the bare catch turns that, and any other
            // exception from this access, into a null return.
            try
            {
                r = dane.Rows[0];
            }
            catch
            {
                return null;
            }

            // Only the first matching row is used if several share the same ciphertext. The login
            // kept is the decrypted stored value, not the caller's argument.
            string loginn = Strings.Obetnij(Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(Convert.FromBase64String((string)r["Login"]))));
            string password = Strings.Obetnij(Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(Convert.FromBase64String((string)r["Password"]))));
            string description = Strings.Obetnij(Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(Convert.FromBase64String((string)r["Description"]))));
            // Parsing must use the same culture that DopiszUzytkownik and the Modyfikuj methods
            // use for writing, or existing rows stop parsing.
            DateTime lastLogin = DateTime.Parse(Strings.Obetnij(Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(Convert.FromBase64String((string)r["LastLogin"])))), CultureInfo.GetCultureInfo("pl-PL"));
            DateTime lastFailedLogin = DateTime.Parse(Strings.Obetnij(Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(Convert.FromBase64String((string)r["LastFailedLogin"])))), CultureInfo.GetCultureInfo("pl-PL"));
            DateTime expiryDate = DateTime.Parse(Strings.Obetnij(Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(Convert.FromBase64String((string)r["ExpiryDate"])))), CultureInfo.GetCultureInfo("pl-PL"));
            string db = Strings.Obetnij(Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(Convert.FromBase64String((string)r["DB"]))));

            return new Uzytkownik(loginn, password, description, lastLogin, lastFailedLogin, expiryDate, db);
        }

        public static DataTable DajUzytkownikOpis(Infra.Bazy.DostepBd baza)
        {
            // The select names exactly the two columns that deszyfrujTabeleOpis reads.
            DataTable dane = deszyfrujTabeleOpis(baza.PolDajDT_DA("select Login, Description from Logins", "Uzytkownicy"));

            DataView view = dane.DefaultView;
            // Sorting happens after decryption, so rows are ordered by plaintext login. ToTable
            // returns a new sorted copy, which replaces dane.
            view.Sort = "Login";
            dane = view.ToTable();
            // Setting the key throws ArgumentException if two rows decrypt to the same login, so
            // uniqueness of logins is a precondition.
            dane.PrimaryKey = new DataColumn[] { dane.Columns["Login"] };

            return dane;
        }

        public static DataTable DajUzytkownikWszystkie(Infra.Bazy.DostepBd baza)
        {
            // select * is needed because deszyfrujTabele reads the date and DB columns; the
            // Password column is fetched but left out of the result.
            DataTable dane = deszyfrujTabele(baza.PolDajDT_DA("select * from Logins", "Uzytkownicy"));

            DataView view = dane.DefaultView;
            view.Sort = "Login";
            dane = view.ToTable();
            dane.PrimaryKey = new DataColumn[] { dane.Columns["Login"] };


            return dane;
        }

        /// <summary>
        /// Returns the decrypted row or rows for one login in a table keyed on Login, with no
        /// sorting; an unmatched login gives an empty table, not null.
        /// </summary>
        public static DataTable DajUzytkownikLogin(string login, Infra.Bazy.DostepBd baza)
        {
            byte[] tekstDoSzyfr = Encoding.Unicode.GetBytes(login);
            byte[] zaszyfrowany = CryptoInit.crypto.Cipher(tekstDoSzyfr);

            DataTable dane = baza.PolDajDT_DA("select * from Logins where Login=@0", "Uzytkownicy", Convert.ToBase64String(zaszyfrowany),
                DbType.String, Convert.ToBase64String(zaszyfrowany).Length);

            dane = deszyfrujTabele(dane);

            dane.PrimaryKey = new DataColumn[] { dane.Columns["Login"] };

            return dane;
        }

        /// <summary>
        /// Removes the row for this object's current login field; if no stored login ciphers to the
        /// same text, nothing is deleted.
        /// </summary>
        public void UsunUzytkownik(Infra.Bazy.DostepBd baza)
        {
            byte[] tekstDoSzyfr = Encoding.Unicode.GetBytes(login);
            byte[] zaszyfrowany = CryptoInit.crypto.Cipher(tekstDoSzyfr);

            baza.PolBezW("delete from Logins where Login=@0", Convert.ToBase64String(zaszyfrowany),
                DbType.String, Convert.ToBase64String(zaszyfrowany).Length);
        }

        /// <summary>
        /// Ciphers all seven fields and inserts them as a new row. The insert has no column list,
        /// so the Logins column order must be Login, Password, Description, LastLogin,
        /// LastFailedLogin, ExpiryDate, DB.
        /// </summary>
        public void DopiszUzytkownik(Infra.Bazy.DostepBd baza)
        {
            byte[] login = Encoding.Unicode.GetBytes(this.login);
            byte[] password = Encoding.Unicode.GetBytes(this.password);
            byte[] description = Encoding.Unicode.GetBytes(this.description);
            byte[] lastLogin = Encoding.Unicode.GetBytes(this.lastLogin.ToString(CultureInfo.GetCultureInfo("pl-PL")));
            byte[] lastFailedLogin = Encoding.Unicode.GetBytes(this.lastFailedLogin.ToString(CultureInfo.GetCultureInfo("pl-PL")));
            byte[] expiryDate = Encoding.Unicode.GetBytes(this.expiryDate.ToString(CultureInfo.GetCultureInfo("pl-PL")));
            byte[] db = Encoding.Unicode.GetBytes(this.dataBase);

            login = CryptoInit.crypto.Cipher(login);
            password = CryptoInit.crypto.Cipher(password);
            description = CryptoInit.crypto.Cipher(description);
            lastLogin = CryptoInit.crypto.Cipher(lastLogin);
            lastFailedLogin = CryptoInit.crypto.Cipher(lastFailedLogin);
            expiryDate = CryptoInit.crypto.Cipher(expiryDate);
            db = CryptoInit.crypto.Cipher(db);

            // Each parameter is passed to PolBezW as a triple of value, DbType and size, in the
            // same order as @0 to @6.
            baza.PolBezW("insert into Logins values(@0, @1, @2, @3, @4, @5, @6)", 
                Convert.ToBase64String(login), DbType.String, Convert.ToBase64String(login).Length,
                Convert.ToBase64String(password), DbType.String, Convert.ToBase64String(password).Length,
                Convert.ToBase64String(description), DbType.String, Convert.ToBase64String(description).Length,
                Convert.ToBase64String(lastLogin), DbType.String, Convert.ToBase64String(lastLogin).Length,
                Convert.ToBase64String(lastFailedLogin), DbType.String, Convert.ToBase64String(lastFailedLogin).Length,
                Convert.ToBase64String(expiryDate), DbType.String, Convert.ToBase64String(expiryDate).Length,
                Convert.ToBase64String(db), DbType.String, Convert.ToBase64String(db).Length);
        }

        /// <summary>
        /// Rewrites every column except Login and DB for the row matching this login. Login is used
        /// only in the WHERE clause, and DB changes go through ZmienDostep.
        /// </summary>
        public void ModyfikujUzytkownik(Infra.Bazy.DostepBd baza)
        {
            byte[] login = Encoding.Unicode.GetBytes(this.login);
            byte[] password = Encoding.Unicode.GetBytes(this.password);
            byte[] description = Encoding.Unicode.GetBytes(this.description);
            byte[] lastLogin = Encoding.Unicode.GetBytes(this.lastLogin.ToString(CultureInfo.GetCultureInfo("pl-PL")));
            byte[] lastFailedLogin = Encoding.Unicode.GetBytes(this.lastFailedLogin.ToString(CultureInfo.GetCultureInfo("pl-PL")));
            byte[] expiryDate = Encoding.Unicode.GetBytes(this.expiryDate.ToString(CultureInfo.GetCultureInfo("pl-PL")));

            // The order of these Cipher calls does not matter; only the order of the triples below
            // has to match @0 to @5.
            password = CryptoInit.crypto.Cipher(password);
            description = CryptoInit.crypto.Cipher(description);
            lastLogin = CryptoInit.crypto.Cipher(lastLogin);
            lastFailedLogin = CryptoInit.crypto.Cipher(lastFailedLogin);
            expiryDate = CryptoInit.crypto.Cipher(expiryDate);
            login = CryptoInit.crypto.Cipher(login);

            baza.PolBezW("update Logins set Password=@0, Description=@1, LastLogin=@2, LastFailedLogin=@3, ExpiryDate=@4 where Login=@5", 
                Convert.ToBase64String(password), DbType.String, Convert.ToBase64String(password).Length,
                Convert.ToBase64String(description), DbType.String, Convert.ToBase64String(description).Length,
                Convert.ToBase64String(lastLogin), DbType.String, Convert.ToBase64String(lastLogin).Length,
                Convert.ToBase64String(lastFailedLogin), DbType.String, Convert.ToBase64String(lastFailedLogin).Length,
                Convert.ToBase64String(expiryDate), DbType.String, Convert.ToBase64String(expiryDate).Length,
                Convert.ToBase64String(login), DbType.String, Convert.ToBase64String(login).Length);
        }

        /// <summary>
        /// Same as ModyfikujUzytkownik but leaves the stored Password column unchanged, so the
        /// in-memory password is neither written nor needed.
        /// </summary>
        public void ModyfikujUzytkownikBezHasla(Infra.Bazy.DostepBd baza)
        {
            byte[] login = Encoding.Unicode.GetBytes(this.login);
            byte[] description = Encoding.Unicode.GetBytes(this.description);
            byte[] lastLogin = Encoding.Unicode.GetBytes(this.lastLogin.ToString(CultureInfo.GetCultureInfo("pl-PL")));
            byte[] lastFailedLogin = Encoding.Unicode.GetBytes(this.lastFailedLogin.ToString(CultureInfo.GetCultureInfo("pl-PL")));
            byte[] expiryDate = Encoding.Unicode.GetBytes(this.expiryDate.ToString(CultureInfo.GetCultureInfo("pl-PL")));

            description = CryptoInit.crypto.Cipher(description);
            lastLogin = CryptoInit.crypto.Cipher(lastLogin);
            lastFailedLogin = CryptoInit.crypto.Cipher(lastFailedLogin);
            expiryDate = CryptoInit.crypto.Cipher(expiryDate);
            login = CryptoInit.crypto.Cipher(login);

            baza.PolBezW("update Logins set Description=@0, LastLogin=@1, LastFailedLogin=@2, ExpiryDate=@3 where Login=@4",
                Convert.ToBase64String(description), DbType.String, Convert.ToBase64String(description).Length,
                Convert.ToBase64String(lastLogin), DbType.String, Convert.ToBase64String(lastLogin).Length,
                Convert.ToBase64String(lastFailedLogin), DbType.String, Convert.ToBase64String(lastFailedLogin).Length,
                Convert.ToBase64String(expiryDate), DbType.String, Convert.ToBase64String(expiryDate).Length,
                Convert.ToBase64String(login), DbType.String, Convert.ToBase64String(login).Length);
        }

        /// <summary>
        /// Compares with string ==, which is an exact, case-sensitive ordinal match against the
        /// decrypted password.
        /// </summary>
        public bool SprawdzHaslo(string haslo)
        {
            return haslo == this.password;
        }

        /// <summary>
        /// Returns each login with its DB value, sorted and keyed on Login like DajUzytkownikOpis.
        /// </summary>
        public static DataTable DajUzytkownikBazy(Infra.Bazy.DostepBd baza)
        {
            DataTable dane = deszyfrujTabeleOkrojona(baza.PolDajDT_DA("select Login, DB from Logins", "Uzytkownicy"));

            DataView view = dane.DefaultView;
            view.Sort = "Login";
            dane = view.ToTable();
            dane.PrimaryKey = new DataColumn[] { dane.Columns["Login"] };

            return dane;
        }

        /// <summary>
        /// Returns only the logins, sorted; the same duplicate-login rule applies when the key is
        /// set.
        /// </summary>
        public static DataTable DajUzytkownikWszyscyLogin(Infra.Bazy.DostepBd baza)
        {
            DataTable dane = deszyfrujTabeleLogin(baza.PolDajDT_DA("select Login from Logins", "Uzytkownicy"));

            DataView view = dane.DefaultView;
            view.Sort = "Login";
            dane = view.ToTable();
            dane.PrimaryKey = new DataColumn[] { dane.Columns["Login"] };

            return dane;
        }

        public static void ZmienDostep(Infra.Bazy.DostepBd baza, string db, string login)
        {
            byte[] tekstDoSzyfr1 = Encoding.Unicode.GetBytes(login);
            byte[] zaszyfrowany1 = CryptoInit.crypto.Cipher(tekstDoSzyfr1);

            byte[] tekstDoSzyfr = Encoding.Unicode.GetBytes(db);
            byte[] zaszyfrowany = CryptoInit.crypto.Cipher(tekstDoSzyfr);

            baza.PolBezW("update Logins set DB=@0 where Login=@1", Convert.ToBase64String(zaszyfrowany),
                            DbType.String, Convert.ToBase64String(zaszyfrowany).Length, Convert.ToBase64String(zaszyfrowany1),
                            DbType.String, Convert.ToBase64String(zaszyfrowany1).Length);
        }

        /// <summary>
        /// Writes the new password only if the current one matches. A wrong current password
        /// returns silently with no change and no signal to the caller.
        /// </summary>
        public void ZmienHaslo(string password, string newPassword, Infra.Bazy.DostepBd baza)
        {
            if (SprawdzHaslo(password))
            {
                byte[] tekstDoSzyfr1 = Encoding.Unicode.GetBytes(newPassword);
                byte[] tekstDoSzyfr2 = Encoding.Unicode.GetBytes(this.login);

                tekstDoSzyfr2 = CryptoInit.crypto.Cipher(tekstDoSzyfr2);
                tekstDoSzyfr1 = CryptoInit.crypto.Cipher(tekstDoSzyfr1);

                baza.PolBezW("update Logins set Password=@0 where Login=@1", Convert.ToBase64String(tekstDoSzyfr1),
                    DbType.String, Convert.ToBase64String(tekstDoSzyfr1).Length, Convert.ToBase64String(tekstDoSzyfr2),
                    DbType.String, Convert.ToBase64String(tekstDoSzyfr2).Length);
                // The in-memory copy changes only after PolBezW returns, so if the update throws,
                // the object keeps the old password.
                this.password = newPassword;
            }
        }
    }
}

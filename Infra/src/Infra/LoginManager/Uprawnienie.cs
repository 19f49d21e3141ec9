/*
 * Stores permission definitions and their assignment to logins and groups in database tables,
 * where every value written is UTF-16 text passed through CryptoInit.crypto.Cipher and stored as
 * Base64. Writes go through PolBezW and reads through PolDajDT_DA, each given a parameter array of
 * value, DbType.String and length triples. Reads undo the chain (Base64, DeCipher, UTF-16,
 * Strings.Obetnij) and parse expiry dates with the same pl-PL culture used to write them.
 * Instances carry one permission for insert, update and delete, while static methods build
 * DataTables of a login's or group's rights, drop expired rows and write edited tables back. The
 * user edit view marks each permission with a "+ " or "- " prefix, which the table overload of
 * ModyfikujUprawnieniaUzytkownika strips again when saving.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using Infra.Bazy;
using Infra.Konwersje;

namespace Infra.LoginManager
{
    /// <summary>
    /// One permission in plain text: its name, which is the key in every query, a description, the
    /// InfraSpecyfic and Type columns, and an expiry date; each is ciphered only when an instance
    /// method writes it.
    /// </summary>
    public sealed class Uprawnienie
    {

        public string permission;
        public string description;
        public string infraSpecific;
        public string type;
        /// <summary>
        /// Written as text with the pl-PL culture by DopiszUprawnienie and ModyfikujUprawnienie,
        /// and parsed back with the same culture, so both sides must keep using that culture.
        /// </summary>
        public DateTime dataWaznosci;

        /// <summary>
        /// Only copies the values in; nothing is read from or written to the database until an
        /// instance method is called with a DostepBd.
        /// </summary>
        public Uprawnienie(string permission, string description, string infraSpecific, string type, DateTime data)
        {
            this.permission = permission;
            this.description = description;
            this.infraSpecific = infraSpecific;
            this.type = type;
            dataWaznosci = data;
        }
        
        /// <summary>
        /// Turns a raw Permissions result into plain text, with ExpiryDate parsed as a DateTime,
        /// and adds a Given column that is true on every row because this table lists definitions,
        /// not grants.
        /// </summary>
        private static DataTable DeszyfrujTabele(DataTable tabelaOrg)
        {
            DataTable tabela = new DataTable("Uprawnienia");
            tabela.Columns.Add("Permission", Type.GetType("System.String"));
            tabela.Columns.Add("Description", Type.GetType("System.String"));
            tabela.Columns.Add("InfraSpecyfic", Type.GetType("System.String"));
            tabela.Columns.Add("Type", Type.GetType("System.String"));
            tabela.Columns.Add("ExpiryDate", Type.GetType("System.DateTime"));
            tabela.Columns.Add("Given", Type.GetType("System.Boolean"));

            // Each source column goes through Base64, DeCipher, UTF-16 and Strings.Obetnij; a
            // value that is not valid Base64 or an unparsable date throws and stops the whole
            // conversion.
            foreach (DataRow row in tabelaOrg.Rows)
            {
                tabela.Rows.Add(new Object[] {
                    Strings.Obetnij(Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(Convert.FromBase64String((string)row["Permission"])))),
                    Strings.Obetnij(Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(Convert.FromBase64String((string) row["Description"])))),
                    Strings.Obetnij(Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(Convert.FromBase64String((string) row["InfraSpecyfic"])))),
                    Strings.Obetnij(Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(Convert.FromBase64String((string) row["Type"])))),
                    DateTime.Parse(Strings.Obetnij(Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(Convert.FromBase64String((string) row["ExpiryDate"])))), CultureInfo.GetCultureInfo("pl-PL")),
                    true
                });
            }

            return tabela;
        }

        /// <summary>
        /// Removes expired rows in place and returns the same table; it needs a DateTime column
        /// named ExpiryDate.
        /// </summary>
        private static DataTable UsunPrzeterminowane(DataTable dt)
        {
            // Reference value for the date check: the short date string of year 1, month 1, day 1.
            DateTime maxBaza = new DateTime(1, 1, 1);

            // Walks from the last row down so that removing a row does not shift the rows still to
            // be checked.
            for(int i = dt.Rows.Count-1; i >= 0; i--)
            {
                DateTime data = (DateTime)dt.Rows[i]["ExpiryDate"];
                // A row is removed only when its year is 1900 or later, it is earlier than today,
                // and its short date string differs from that of the reference date; a row dated
                // today is kept, and a row dated yesterday is removed.
                if(data.Year >= 1900) if ((DateTime)dt.Rows[i]["ExpiryDate"] < DateTime.Today && data.ToShortDateString()!=maxBaza.ToShortDateString()) {dt.Rows.Remove(dt.Rows[i]);}
            }

            return dt;
        }

        /// <summary>
        /// Looks up one definition by name; returns null when no row matches.
        /// </summary>
        public static Uprawnienie SzukajUprawnienie(string permission, DostepBd baza)
        {
            // The name is ciphered before the query, so the match depends on Cipher giving the
            // same bytes for the same text every time.
            byte[] encrypted = CryptoInit.crypto.Cipher(Encoding.Unicode.GetBytes(permission));
            
            // The parameter array holds one triple of value, DbType.String and Base64 length for
            // each @n placeholder, in order; every call in this class follows this layout.
            DataTable dt = baza.PolDajDT_DA("select * from Permissions where Permission=@0", 
                new object[] {Convert.ToBase64String(encrypted), DbType.String, Convert.ToBase64String(encrypted).Length});

            DataRow row;
            // An empty result makes Rows[0] throw, and the catch turns that into a null return.
            try
            {
                row = dt.Rows[0];
            }
            catch
            {return null;}

            // Decodes the stored columns in the same order the constructor takes them.
            return new Uprawnienie(
                Strings.Obetnij(Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(Convert.FromBase64String((string)row["Permission"])))),
                Strings.Obetnij(Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(Convert.FromBase64String((string) row["Description"])))),
                Strings.Obetnij(Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(Convert.FromBase64String((string) row["InfraSpecyfic"])))),
                Strings.Obetnij(Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(Convert.FromBase64String((string) row["Type"])))),
                DateTime.Parse(Strings.Obetnij(Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(Convert.FromBase64String((string) row["ExpiryDate"])))), CultureInfo.GetCultureInfo("pl-PL"))
                );
        }

        /// <summary>
        /// Returns every definition decoded, keyed by Permission; unlike the per-user and per-group
        /// reads, expired rows are not removed here.
        /// </summary>
        public static DataTable DajUprawnienieWszystkie(DostepBd baza)
        {
            DataTable dt = DeszyfrujTabele(baza.PolDajDT_DA("select * from Permissions", "Uprawnienia"));
            // The key allows Rows.Find by name and requires each decoded name to be unique.
            dt.PrimaryKey = new[]{dt.Columns["Permission"]};
            return dt;
        }

        /// <summary>
        /// Deletes only from Permissions, matching the ciphered name; rows in Log_Perm and
        /// Group_Perm are not touched by this method.
        /// </summary>
        public void UsunUprawnienie(DostepBd baza)
        {
            byte[] encrypted = Encoding.Unicode.GetBytes(permission);
            encrypted = CryptoInit.crypto.Cipher(encrypted);
            
            baza.PolBezW("delete from Permissions where Permission=@0",new object[] {Convert.ToBase64String(encrypted), DbType.String, Convert.ToBase64String(encrypted).Length});
        }

        /// <summary>
        /// Inserts a new definition with five positional values, so the column order of Permissions
        /// must be Permission, Description, InfraSpecyfic, Type, ExpiryDate.
        /// </summary>
        public void DopiszUprawnienie(DostepBd baza)
        {
            byte[] permissionB = Encoding.Unicode.GetBytes(permission);
            byte[] descriptionB = Encoding.Unicode.GetBytes(description);
            byte[] infraSpecificB = Encoding.Unicode.GetBytes(infraSpecific);
            byte[] typeB = Encoding.Unicode.GetBytes(type);
            // The expiry date becomes pl-PL text before ciphering, so the readers above can parse
            // it back with the same culture.
            byte[] dataWaznosciB = Encoding.Unicode.GetBytes(dataWaznosci.ToString(CultureInfo.GetCultureInfo("pl-PL")));

            permissionB = CryptoInit.crypto.Cipher(permissionB);
            descriptionB = CryptoInit.crypto.Cipher(descriptionB);
            infraSpecificB = CryptoInit.crypto.Cipher(infraSpecificB);
            typeB = CryptoInit.crypto.Cipher(typeB);
            dataWaznosciB = CryptoInit.crypto.Cipher(dataWaznosciB);

            baza.PolBezW("insert into Permissions values(@0, @1, @2, @3, @4)",
                new object[]
                {
                    Convert.ToBase64String(permissionB), DbType.String, Convert.ToBase64String(permissionB).Length,
                    Convert.ToBase64String(descriptionB), DbType.String, Convert.ToBase64String(descriptionB).Length,
                    Convert.ToBase64String(infraSpecificB), DbType.String, Convert.ToBase64String(infraSpecificB).Length,
                    Convert.ToBase64String(typeB), DbType.String, Convert.ToBase64String(typeB).Length,
                    Convert.ToBase64String(dataWaznosciB), DbType.String, Convert.ToBase64String(dataWaznosciB).Length
                });
        }

        /// <summary>
        /// Rewrites every column except the name, which serves as the key in the where clause and
        /// cannot be changed here.
        /// </summary>
        public void ModyfikujUprawnienie(DostepBd baza)
        {
            byte[] descriptionB = Encoding.Unicode.GetBytes(description);
            byte[] infraSpecificB = Encoding.Unicode.GetBytes(infraSpecific);
            byte[] typeB = Encoding.Unicode.GetBytes(type);
            byte[] dataWaznosciB = Encoding.Unicode.GetBytes(dataWaznosci.ToString(CultureInfo.GetCultureInfo("pl-PL")));
            byte[] permissionB = Encoding.Unicode.GetBytes(permission);
            
            descriptionB = CryptoInit.crypto.Cipher(descriptionB);
            infraSpecificB = CryptoInit.crypto.Cipher(infraSpecificB);
            typeB = CryptoInit.crypto.Cipher(typeB);
            dataWaznosciB = CryptoInit.crypto.Cipher(dataWaznosciB);
            permissionB = CryptoInit.crypto.Cipher(permissionB);

            // The name is the last parameter (@4) because it is bound after the four set values in
            // the array below.
            baza.PolBezW("update Permissions set Description=@0, InfraSpecyfic=@1, Type=@2, ExpiryDate=@3 where Permission=@4",
                new object[]
                {
                    Convert.ToBase64String(descriptionB), DbType.String, Convert.ToBase64String(descriptionB).Length,
                    Convert.ToBase64String(infraSpecificB), DbType.String, Convert.ToBase64String(infraSpecificB).Length,
                    Convert.ToBase64String(typeB), DbType.String, Convert.ToBase64String(typeB).Length,
                    Convert.ToBase64String(dataWaznosciB), DbType.String, Convert.ToBase64String(dataWaznosciB).Length,
                    Convert.ToBase64String(permissionB), DbType.String, Convert.ToBase64String(permissionB).Length,
                });
        }

        /// <summary>
        /// Builds the effective rights of a login: direct grants from Log_Perm joined with rights
        /// from each group the login belongs to, decoded, with one row per permission and expired
        /// rows removed.
        /// </summary>
        public static DataTable DajUprawnieniaUzytkownika(string login, DostepBd baza)
        {
            byte[] loginB = CryptoInit.crypto.Cipher(Encoding.Unicode.GetBytes(login));
            // The login is bound twice, as @0 for the direct part and as @1 for the group part of
            // the union.
            DataTable dt = baza.PolDajDT_DA("select Log_Perm.Permission, ExpiryDate, Given, InfraSpecyfic, Description from Log_Perm, Permissions where Login=@0 and Log_Perm.Permission=Permissions.Permission union select Group_Perm.Permission, ExpiryDate, Given, InfraSpecyfic, Permissions.Description from Group_Perm, Groups, Log_Group, Permissions where Log_Group.Login=@1 and Log_Group.GroupName=Groups.Name and Groups.Name=Group_Perm.GroupName and Group_Perm.Permission=Permissions.Permission", "Uprawnienia",
                new object[]
                {
                    Convert.ToBase64String(loginB), DbType.String, Convert.ToBase64String(loginB).Length,
                    Convert.ToBase64String(loginB), DbType.String, Convert.ToBase64String(loginB).Length
                });

            // Given stays a string here ("True" or "False" after decoding), because it was stored
            // as bool.ToString text.
            DataTable tabela = new DataTable("Uprawnienia");
            tabela.Columns.Add("Permission", Type.GetType("System.String"));
            tabela.Columns.Add("ExpiryDate", Type.GetType("System.DateTime"));
            tabela.Columns.Add("Given", Type.GetType("System.String"));
            tabela.Columns.Add("InfraSpecyfic", Type.GetType("System.String"));
            tabela.Columns.Add("Description", Type.GetType("System.String"));

            foreach (DataRow row in dt.Rows)
            {
                tabela.Rows.Add(new Object[] {
                                                 Strings.Obetnij(Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(Convert.FromBase64String((string)row["Permission"])))),
                                                 DateTime.Parse(Strings.Obetnij(Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(Convert.FromBase64String((string)row["ExpiryDate"])))), CultureInfo.GetCultureInfo("pl-PL")),
                                                 Strings.Obetnij(Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(Convert.FromBase64String((string)row["Given"])))),
                                                 Strings.Obetnij(Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(Convert.FromBase64String((string)row["InfraSpecyfic"])))),
                                                 Strings.Obetnij(Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(Convert.FromBase64String((string)row["Description"]))))
                    });
            }

            // The SQL union removes only rows that are equal in every column. The same permission
            // reached through the user and through a group with different Given gives two rows;
            // the granted one is dropped, so a right marked not granted wins.
            foreach (DataRow row in tabela.Rows.Cast<DataRow>().Where(r => (string)r["Given"] == bool.TrueString
                && tabela.Rows.Cast<DataRow>().Count(d => (string)d["Permission"] == (string)r["Permission"]) > 1).ToList())
                tabela.Rows.Remove(row);
            // Setting the key requires Permission to be unique after the removal above; duplicate
            // names at this point make the assignment throw.
            tabela.PrimaryKey = new[]{tabela.Columns["Permission"]};

            // Expiry filtering runs last, so the dedup above still sees rows that are about to
            // expire.
            return UsunPrzeterminowane(tabela);
        }

        /// <summary>
        /// Same union as DajUprawnieniaUzytkownika, but for editing: both the granted and the
        /// denied rows are kept, and the name carries the Given state.
        /// </summary>
        public static DataTable DajUprawnieniaUzytkownikaEdycja(string login, DostepBd baza)
        {
            byte[] loginB = CryptoInit.crypto.Cipher(Encoding.Unicode.GetBytes(login));
            DataTable dt = baza.PolDajDT_DA("select Log_Perm.Permission, ExpiryDate, Given, InfraSpecyfic, Description from Log_Perm, Permissions where Login=@0 and Log_Perm.Permission=Permissions.Permission union select Group_Perm.Permission, ExpiryDate, Given, InfraSpecyfic, Permissions.Description from Group_Perm, Groups, Log_Group, Permissions where Log_Group.Login=@1 and Log_Group.GroupName=Groups.Name and Groups.Name=Group_Perm.GroupName and Group_Perm.Permission=Permissions.Permission", "Uprawnienia",
                new object[]
                {
                    Convert.ToBase64String(loginB), DbType.String, Convert.ToBase64String(loginB).Length,
                    Convert.ToBase64String(loginB), DbType.String, Convert.ToBase64String(loginB).Length
                });

            DataTable tabela = new DataTable("Uprawnienia");
            tabela.Columns.Add("Permission", Type.GetType("System.String"));
            tabela.Columns.Add("ExpiryDate", Type.GetType("System.DateTime"));
            tabela.Columns.Add("Given", Type.GetType("System.String"));
            tabela.Columns.Add("InfraSpecyfic", Type.GetType("System.String"));
            tabela.Columns.Add("Description", Type.GetType("System.String"));

            foreach (DataRow row in dt.Rows)
            {
                tabela.Rows.Add(new Object[] {
                    Strings.Obetnij(Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(Convert.FromBase64String((string)row["Permission"])))),
                    DateTime.Parse(Strings.Obetnij(Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(Convert.FromBase64String((string)row["ExpiryDate"])))), CultureInfo.GetCultureInfo("pl-PL")),
                    Strings.Obetnij(Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(Convert.FromBase64String((string)row["Given"])))),
                    Strings.Obetnij(Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(Convert.FromBase64String((string)row["InfraSpecyfic"])))),
                    Strings.Obetnij(Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(Convert.FromBase64String((string)row["Description"]))))
                    });
            }

            // Example: a granted "X" becomes "+ X" and a denied "X" becomes "- X"; the save method
            // reads the first character and drops the first two.
            foreach(DataRow row in tabela.Rows)
            {
                if(row["Given"].ToString() == bool.TrueString) row["Permission"] = "+ " + row["Permission"].ToString();
                else row["Permission"] = "- " + row["Permission"].ToString();
            }

            // Because of the prefix, the same permission can appear once as granted and once as
            // denied without breaking the key.
            tabela.PrimaryKey = new[] { tabela.Columns["Permission"] };

            return UsunPrzeterminowane(tabela);
            
        }

	    /// <summary>
	    /// Reads the rights stored for one group; the table has no InfraSpecyfic column, and
	    /// expired rows are removed before it is returned.
	    /// </summary>
	    internal static DataTable DajUprawnieniaGrupy(string grupa, DostepBd baza)
        {
            byte[] grupaB = CryptoInit.crypto.Cipher(Encoding.Unicode.GetBytes(grupa));
	        DataTable dt = baza.PolDajDT_DA("select Group_Perm.Permission, ExpiryDate, Given, Description from Group_Perm, Permissions where GroupName=@0 and Group_Perm.Permission=Permissions.Permission", "Uprawnienia",
                new object[]
                {
                    Convert.ToBase64String(grupaB), DbType.String, Convert.ToBase64String(grupaB).Length
                });

	        DataTable tabela = new DataTable("Uprawnienia");
	        tabela.Columns.Add("Permission", Type.GetType("System.String"));
	        tabela.Columns.Add("ExpiryDate", Type.GetType("System.DateTime"));
	        tabela.Columns.Add("Given", Type.GetType("System.String"));
	        tabela.Columns.Add("Description", Type.GetType("System.String"));

	        foreach (DataRow row in dt.Rows)
	        {
	            tabela.Rows.Add(new Object[]
	            {
	                Strings.Obetnij(Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(Convert.FromBase64String((string) row["Permission"])))),
	                DateTime.Parse(Strings.Obetnij(Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(Convert.FromBase64String((string) row["ExpiryDate"])))), CultureInfo.GetCultureInfo("pl-PL")),
	                Strings.Obetnij(Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(Convert.FromBase64String((string) row["Given"])))),
	                Strings.Obetnij(Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(Convert.FromBase64String((string) row["Description"]))))
	            });
	        }

	        tabela.PrimaryKey = new[] { tabela.Columns["Permission"] };

	        return UsunPrzeterminowane(tabela);
	    }
	    
        /// <summary>
        /// Replaces all direct rights of a login with the rows of dt, which must carry the "+ "/"-
        /// " prefix produced by DajUprawnieniaUzytkownikaEdycja.
        /// </summary>
        public static void ModyfikujUprawnieniaUzytkownika(DataTable dt, string login, DostepBd baza)
        {
            byte[] loginB = CryptoInit.crypto.Cipher(Encoding.Unicode.GetBytes(login));
            // The delete runs first and each insert is a separate call, so an exception partway
            // through leaves only the rows inserted up to that point.
            baza.PolBezW("delete from Log_Perm where Login=@0",
                new object[]
                {
                    Convert.ToBase64String(loginB), DbType.String, Convert.ToBase64String(loginB).Length
                });

            foreach (DataRow row in dt.Rows)
                {
                // Drops the two prefix characters; a value shorter than two characters throws
                // here.
                string permission = row["Permission"].ToString().Substring(2, row["Permission"].ToString().Length-2);
                string given = row["Permission"].ToString().Substring(0,1);
                // Only a leading "+" counts as granted; any other first character stores False.
                if (given == "+") given = bool.TrueString;
                else given = bool.FalseString;
                
                byte[] permissionB = CryptoInit.crypto.Cipher(Encoding.Unicode.GetBytes(permission));
                byte[] givenB = CryptoInit.crypto.Cipher(Encoding.Unicode.GetBytes(given));

                baza.PolBezW("insert into Log_Perm values(@0, @1, @2)",
                    new object[]
                    {
                        Convert.ToBase64String(loginB), DbType.String, Convert.ToBase64String(loginB).Length,
                        Convert.ToBase64String(permissionB), DbType.String, Convert.ToBase64String(permissionB).Length,
                        Convert.ToBase64String(givenB), DbType.String, Convert.ToBase64String(givenB).Length
                    });
            }
        }

	    /// <summary>
	    /// Replaces all rights of a group with the rows of dt, whose Permission values are plain
	    /// names without a prefix.
	    /// </summary>
	    public static void ModyfikujUprawnieniaGrupy(DataTable dt, string group, DostepBd baza)
	    {
            byte[] groupB = CryptoInit.crypto.Cipher(Encoding.Unicode.GetBytes(group));
	        baza.PolBezW("delete from Group_Perm where GroupName=@0",
                new object[]
                {
                    Convert.ToBase64String(groupB), DbType.String, Convert.ToBase64String(groupB).Length
                });

	        foreach (DataRow row in dt.Rows)
	        {
	            string permission = row["Permission"].ToString();
	            byte[] permissionB = CryptoInit.crypto.Cipher(Encoding.Unicode.GetBytes(permission));
	            // Group rights are always stored as granted, so a group can never carry a denied
	            // right.
	            byte[] givenB = CryptoInit.crypto.Cipher(Encoding.Unicode.GetBytes(bool.TrueString));

	            baza.PolBezW("insert into Group_Perm values(@0, @1, @2)",
	                new object[]
	                {
	                    Convert.ToBase64String(groupB), DbType.String, Convert.ToBase64String(groupB).Length,
	                    Convert.ToBase64String(permissionB), DbType.String, Convert.ToBase64String(permissionB).Length,
	                    Convert.ToBase64String(givenB), DbType.String, Convert.ToBase64String(givenB).Length
	                });
	        }
	    }

        /// <summary>
        /// Sets a single direct right of a login to granted or denied, leaving the login's other
        /// rights as they are.
        /// </summary>
        public static void ModyfikujUprawnieniaUzytkownika(string upr, bool nadane, string login, DostepBd baza)
        {
            byte[] loginB = CryptoInit.crypto.Cipher(Encoding.Unicode.GetBytes(login));
            byte[] uprawnienieB = CryptoInit.crypto.Cipher(Encoding.Unicode.GetBytes(upr));
            // nadane.ToString() gives "True" or "False", the same text the readers compare with
            // bool.TrueString.
            byte[] nadaneB = CryptoInit.crypto.Cipher(Encoding.Unicode.GetBytes(nadane.ToString()));

            // Deleting the existing pair before inserting keeps at most one Log_Perm row for this
            // login and permission.
            baza.PolBezW("delete from Log_Perm where Login=@0 and Permission=@1",
                new object[]
                {
                    Convert.ToBase64String(loginB), DbType.String, Convert.ToBase64String(loginB).Length,
                    Convert.ToBase64String(uprawnienieB), DbType.String, Convert.ToBase64String(uprawnienieB).Length
                });

            baza.PolBezW("insert into Log_Perm values(@0, @1, @2)",
                new object[]
                {
                    Convert.ToBase64String(loginB), DbType.String, Convert.ToBase64String(loginB).Length,
                    Convert.ToBase64String(uprawnienieB), DbType.String, Convert.ToBase64String(uprawnienieB).Length,
                    Convert.ToBase64String(nadaneB), DbType.String, Convert.ToBase64String(nadaneB).Length
                });
        }

	    /// <summary>
	    /// Sets a single group right to granted and leaves the group's other rights as they are.
	    /// </summary>
	    public static void ModyfikujUprawnieniaGrupy(string permission, string group, DostepBd baza)
	    {
            byte[] groupB = CryptoInit.crypto.Cipher(Encoding.Unicode.GetBytes(group));
            byte[] permissionB = CryptoInit.crypto.Cipher(Encoding.Unicode.GetBytes(permission));
	        byte[] givenB = CryptoInit.crypto.Cipher(Encoding.Unicode.GetBytes(bool.TrueString));

            // Deleting the pair first makes repeated calls leave one Group_Perm row instead of
            // duplicates.
            baza.PolBezW("delete from Group_Perm where GroupName=@0 and Permission=@1",
                new object[]
                {
                    Convert.ToBase64String(groupB), DbType.String, Convert.ToBase64String(groupB).Length,
                    Convert.ToBase64String(permissionB), DbType.String, Convert.ToBase64String(permissionB).Length
                });

            baza.PolBezW("insert into Group_Perm values(@0, @1, @2)",
                new object[]
                {
                    Convert.ToBase64String(groupB), DbType.String, Convert.ToBase64String(groupB).Length,
                    Convert.ToBase64String(permissionB), DbType.String, Convert.ToBase64String(permissionB).Length,
                    Convert.ToBase64String(givenB), DbType.String, Convert.ToBase64String(givenB).Length
                });
        }
    }

    
}

/*
 * Stores the list of extra databases for backup in the BackupDataBases table, where Id,
 * ConnectionString and Description are each kept as Unicode bytes run through
 * CryptoInit.crypto.Cipher and then Base64-encoded. Instance methods take the plain values held in
 * the three fields and encrypt them for insert, update and delete. Static methods read rows and
 * decrypt them back into plain strings, either as one object or as a DataTable named "Bazy" keyed
 * on Id. Lookups by Id never decrypt the stored column: they cipher the searched id and compare
 * ciphertexts, so they match only when Cipher yields the same bytes for the same text as when the
 * row was written.
 */
using System;
using System.Text;
using Infra.Bazy;
using System.Data;
using Infra.Konwersje;
using System.Windows.Forms;

namespace Infra.LoginManager
{
    public class BackupDataBases
    {

        /// <summary>
        /// Plain, unencrypted values; the database only ever receives their ciphered Base64 form.
        /// </summary>
        public String connectionString;
        public String description;
        public String id;

        public BackupDataBases(String id,
            String connectionString,
            String description)
        {
            this.connectionString = connectionString;
            this.description = description;
            this.id = id;
        }

        /// <summary>
        /// Builds a fresh three-column string table of plain values by decoding each source cell
        /// from Base64, deciphering it, reading the bytes as UTF-16 text and passing the result
        /// through Strings.Obetnij. A DBNull cell fails the String cast and throws. The name "Bazy"
        /// is the mapping name the list form's grid style uses.
        /// </summary>
        private static DataTable DeszyfrujTabele(
            DataTable tabelaOrg)
        {
            DataTable tabela = new DataTable("Bazy");
            tabela.Columns.Add("Id", Type.GetType("System.String"));
            tabela.Columns.Add("ConnectionString", Type.GetType("System.String"));
            tabela.Columns.Add("Description", Type.GetType("System.String"));
            
            foreach (DataRow dr in tabelaOrg.Rows)
            {
                tabela.Rows.Add(new object[] { 
                    Strings.Obetnij(   Encoding.Unicode.GetString(
                    CryptoInit.crypto.DeCipher(
                     Convert.FromBase64String(    (String)
                    dr["Id"] )))),
                    Strings.Obetnij(   Encoding.Unicode.GetString(
                    CryptoInit.crypto.DeCipher(
                    Convert.FromBase64String( (String)
                    dr["ConnectionString"] )))),
                    Strings.Obetnij(   Encoding.Unicode.GetString(
                    CryptoInit.crypto.DeCipher(
                    Convert.FromBase64String( (String)
                    dr["Description"] )))) });
            }
            return tabela;
        }

        /// <summary>
        /// Same decryption as DeszyfrujTabele, but for a source that holds only Id, as returned by
        /// the Id-only query in DajBazaWszystkieId; the output has the single Id column.
        /// </summary>
        private static DataTable DeszyfrujTabeleOkrojona(
            DataTable tabelaOrg)
        {
            DataTable tabela = new DataTable("Bazy");
            tabela.Columns.Add("Id", Type.GetType("System.String"));

            foreach (DataRow dr in tabelaOrg.Rows)
            {
                tabela.Rows.Add(new object[] { 
                    Strings.Obetnij(   Encoding.Unicode.GetString(
                    CryptoInit.crypto.DeCipher(
                     Convert.FromBase64String(    (String)
                    dr["Id"] ))))});
            }
            return tabela;
        }

        public static BackupDataBases SzukajBaza(String Id, DostepBd baza)
        {
            // The id is ciphered the same way DopiszBaza stores it, so the where clause can
            // compare ciphertexts directly.
            byte[] tab = CryptoInit.crypto.Cipher(Encoding.Unicode.GetBytes(Id));
            // Each query parameter is passed as a triple of value, DbType.String and the length of
            // the Base64 text.
            DataTable rekSzuk = baza.PolDajDT_DA("select * from BackupDataBases where Id=@0", new object[] { 
                Convert.ToBase64String(tab), DbType.String, Convert.ToBase64String(tab).Length});
            DataRow r;
            // An empty result makes Rows[0] throw; the catch turns that, or any other failure
            // here, into a null return meaning not found.
            try
            {
                r = rekSzuk.Rows[0];
            }
            catch
            {
                return null;
            }
            // Only the first matching row is used, and each of its columns is decrypted back to
            // plain text.
            return new BackupDataBases(Strings.Obetnij(   Encoding.Unicode.GetString(
                    CryptoInit.crypto.DeCipher(
                     Convert.FromBase64String(    (String)
                    r["Id"] ))))
                    ,Strings.Obetnij(   Encoding.Unicode.GetString(
                    CryptoInit.crypto.DeCipher(
                    Convert.FromBase64String( (String)
                    r["ConnectionString"] ))))
                    ,Strings.Obetnij(   Encoding.Unicode.GetString(
                    CryptoInit.crypto.DeCipher(
                    Convert.FromBase64String( (String)
                    r["Description"] )))));
        }

        public static DataTable DajBazaWszystkie(DostepBd baza)
        {
            // Reads and decrypts every row. Setting the primary key afterwards requires unique Ids
            // in the returned table, so two rows that decrypt to the same Id make this throw.
            DataTable szukTab = DeszyfrujTabele(baza.PolDajDT_DA("select * from BackupDataBases",
                "Bazy"));
            szukTab.PrimaryKey = new DataColumn[] { szukTab.Columns["Id"] };
            return szukTab;
        }

        public static DataTable DajBazaId(
            String id,
            DostepBd baza)
        {
            byte[] tId = System.Text.Encoding.Unicode.GetBytes(id);
            tId = CryptoInit.crypto.Cipher(tId);
            // Unlike SzukajBaza, this returns a table, which is empty rather than null when
            // nothing matches.
            DataTable szukTab = baza.PolDajDT_DA("select * from BackupDataBases where Id=@0",
                "Bazy",
                new object[] { 
                    Convert.ToBase64String(tId), 
                    DbType.String, 
                    Convert.ToBase64String(tId).Length});
            szukTab = DeszyfrujTabele(szukTab);
            szukTab.PrimaryKey = new DataColumn[] { szukTab.Columns["Id"] };
            return szukTab;
        }

        public void UsunBaza( DostepBd baza)
        {
            // The row is found by its ciphered id, so the instance's id must hold the plain value
            // as it was read back.
            byte[] tId = System.Text.Encoding.Unicode.GetBytes(id);
            tId = CryptoInit.crypto.Cipher(tId);
            baza.PolBezW("delete from BackupDataBases where Id=@0",
                new object[] { Convert.ToBase64String(tId),
                    DbType.String, Convert.ToBase64String(tId).Length });
        }

        public void DopiszBaza(DostepBd baza)
        {
            byte[] tId = System.Text.Encoding.Unicode.GetBytes(id);
            byte[] tConStr = System.Text.Encoding.Unicode.GetBytes(connectionString);
            byte[] tDesc = System.Text.Encoding.Unicode.GetBytes(description);
            tId = CryptoInit.crypto.Cipher(tId);
            tConStr = CryptoInit.crypto.Cipher(tConStr);
            tDesc = CryptoInit.crypto.Cipher(tDesc);
            // Values are given without column names, so they land in the table's column order: Id,
            // ConnectionString, Description.
            baza.PolBezW("insert into BackupDataBases values(@0, @1, @2)",
                new object[] { Convert.ToBase64String(tId),
                    DbType.String, Convert.ToBase64String(tId).Length,
                    Convert.ToBase64String(tConStr),DbType.String,
                    Convert.ToBase64String(tConStr).Length,
                    Convert.ToBase64String(tDesc),          DbType.String,
                    Convert.ToBase64String(tDesc).Length});
        }

        public void ModyfikujBaza(DostepBd baza)
        {
            // Here tId holds the ciphered connection string and tConStr the ciphered id. The
            // parameter order below maps them to ConnectionString=@1 and Id=@2, with Description
            // at @0.
            byte[] tId = System.Text.Encoding.Unicode.GetBytes(connectionString);
            byte[] tDesc = System.Text.Encoding.Unicode.GetBytes(description);
            byte[] tConStr = System.Text.Encoding.Unicode.GetBytes(id);
            tId = CryptoInit.crypto.Cipher(tId);
            tDesc = CryptoInit.crypto.Cipher(tDesc);
            tConStr = CryptoInit.crypto.Cipher(tConStr);
            // Id is used only as the key of the where clause, so this method cannot change an
            // entry's Id.
            baza.PolBezW("update BackupDataBases set Description=@0 ,ConnectionString=@1 where Id=@2",
                new object[] { Convert.ToBase64String(tDesc),DbType.String, Convert.ToBase64String(tDesc).Length,
                          Convert.ToBase64String(tId),DbType.String, Convert.ToBase64String(tId).Length,
                    Convert.ToBase64String(tConStr), DbType.String, Convert.ToBase64String(tConStr).Length});

        }

        public static DataTable DajBazaWszystkieId(DostepBd baza)
        {
            
            // Selects only the Id column, so no connection string or description is read or
            // decrypted.
            DataTable szukTab = DeszyfrujTabeleOkrojona(baza.PolDajDT_DA("select Id from BackupDataBases",
                "Bazy"));
            szukTab.PrimaryKey = new DataColumn[] { szukTab.Columns["Id"] };
            return szukTab;
        }
    }
}

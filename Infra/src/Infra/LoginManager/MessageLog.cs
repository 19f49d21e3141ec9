/*
 * Keeps a message log in the MessageLog table in which the group and message texts are stored
 * encrypted. On write, each text is turned into UTF-16 bytes, passed through
 * CryptoInit.crypto.Cipher and saved as base64. On read, base64 is decoded, passed through
 * DeCipher, turned back into a string and passed through Strings.Obetnij. Type, Id and DateTime
 * are stored as plain values. The filtered read compares the group in its encrypted form, so it
 * only finds rows when Cipher gives the same output for the same text.
 */
namespace Infra.LoginManager
{
    using System;
    using System.Data;
    using Infra.LoginManager;
    using Infra.Bazy;
    using System.Text;
    using System.Collections.Generic;
    using Infra.Konwersje;

    public static class MessageLog
    {
        private const bool Szyfruj = true;

        private static void DeszyfrujTabele(DSMessageLog dsOrg, DSMessageLog dsDocelowy)
        {
            foreach (DSMessageLog.MessageLogRow row in dsOrg.MessageLog)
            {
                // Copies each row into the caller's dataset with Id, Type and DateTime unchanged
                // and only Group and Message decrypted; rows are appended to the existing contents
                // of dsDocelowy.
                dsDocelowy.MessageLog.AddMessageLogRow(row.Id,
                    Strings.Obetnij(Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(Convert.FromBase64String(row.Group)))),
                    Strings.Obetnij(Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(Convert.FromBase64String(row.Message)))),
                    row.Type, row.DateTime);
            }
        }

        /// <summary>
        /// Pobiera wiadomości z bazy
        /// </summary>
        /// <param name="ds">Dataset</param>
        /// <param name="grupa">Grupa, null - wszystkie</param>
        /// <param name="typ">Typ, null - wszystkie</param>
        /// <param name="dataCzasMin">Początek, null - nieograniczony</param>
        /// <param name="dataCzasMax">Koniec, null - nieograniczony</param>
        /// <param name="liczbaWierszy">Liczba wierszy (np 1000)</param>
        public static void DajWszystko(string grupa, int? typ, DateTime? dataCzasMin, DateTime? dataCzasMax, int? liczbaWierszy, DSMessageLog ds, DostepBd baza)
        {
            // Rows are first loaded into this private dataset in their stored base64 form and
            // reach ds only after DeszyfrujTabele decrypts them.
            DSMessageLog _ds = new DSMessageLog();
            // A NULL parameter switches its filter off, and ORDER BY Id DESC with TOP keeps the
            // rows with the highest Id, for example the 1000 highest when liczbaWierszy is null.
            string sql=
                "SELECT	TOP (@0) [Id], [Group], [Message], [Type], [DateTime]\r\n" +
                "FROM	MessageLog\r\n" +
                "WHERE	(@1 IS NULL\r\n" +
                "		OR	[Group] = @1)\r\n" +
                "	AND	(@2 IS NULL\r\n" +
                "		OR	[Type] = @2)\r\n" +
                "	AND (@3 IS NULL\r\n" +
                "		OR [DateTime] >= @3)\r\n" +
                "	AND (@4 IS NULL\r\n" +
                "		OR [DateTime] <= @4)\r\n" +
                "ORDER BY [Id] DESC";

            // The stored group is ciphertext, so the filter value is encrypted the same way before
            // it is compared in SQL.
            if (grupa != null)
                grupa = Convert.ToBase64String(CryptoInit.crypto.Cipher(
                    Encoding.Unicode.GetBytes(grupa)));

            // Each parameter is passed as value, type and size; a null filter is sent as DBNull
            // with size 1, and a row count of null defaults to 1000.
            baza.PolDajDS_DA(sql, _ds.MessageLog.TableName, _ds
                , liczbaWierszy ?? 1000, DbType.Int32, 4
                , grupa ?? (object)DBNull.Value, DbType.AnsiString, grupa!=null ? grupa.Length : 1
                , typ ?? (object)DBNull.Value, DbType.Int32, typ!=null ? 4 : 1
                , dataCzasMin ?? (object)DBNull.Value, DbType.DateTime, dataCzasMin!=null ? 4 : 1
                , dataCzasMax ?? (object)DBNull.Value, DbType.DateTime, dataCzasMax!=null ? 4 : 1
            );

            DeszyfrujTabele(_ds, ds);
        }

        public static string[] DajWszystkieGrupy(DostepBd baza)
        {
            string sql =
                "SELECT	DISTINCT [Group]\r\n" +
                "FROM	MessageLog";

            List<string> grupy = new List<string>();

            // The using covers the whole loop, so the reader is disposed after the last row;
            // DISTINCT works on the stored ciphertext, and without ORDER BY the order is not
            // defined.
            using (IDataReader reader = baza.PolDajDataReader(sql))
            while (reader.Read())
            {
                string s = reader.GetString(0);

                // The group is decoded in the same steps as in DeszyfrujTabele.
                s = Strings.Obetnij(Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(Convert.FromBase64String(s))));

                grupy.Add(s);
            }

            return grupy.ToArray();
        }

        /// <summary>
        /// Types are stored unencrypted, so they are returned as read, one entry for each distinct
        /// value.
        /// </summary>
        public static int[] DajWszystkieTypy(DostepBd baza)
        {
            string sql =
                "SELECT	DISTINCT [Type]\r\n" +
                "FROM	MessageLog";

            List<int> typy = new List<int>();

            using (IDataReader reader = baza.PolDajDataReader(sql))
            while (reader.Read())
            {
                typy.Add(reader.GetInt32(0));
            }

            return typy.ToArray();
        }

        /// <summary>
        /// Dodaje wiersz do logu
        /// </summary>
        /// <param name="grupa">Grupa</param>
        /// <param name="wiadomosc">Wiadomość</param>
        /// <param name="typ">Typ</param>
        /// <param name="baza">Baza</param>
        public static void Dopisz(string grupa, string wiadomosc, int typ, DostepBd baza)
        {
            // Szyfruj wartości
            byte[] bGrupa = Encoding.Unicode.GetBytes(grupa);
            // grupa and wiadomosc must not be null: Encoding.GetBytes throws ArgumentNullException
            // before anything is written.
            byte[] bWiadomosc = Encoding.Unicode.GetBytes(wiadomosc);
            bGrupa = CryptoInit.crypto.Cipher(bGrupa);
            bWiadomosc = CryptoInit.crypto.Cipher(bWiadomosc);
            // Zamień wartości zaszyfrowane binarne na base64
            string szyfrGrupa = Convert.ToBase64String(bGrupa);
            // Base64 makes 4 characters from every 3 bytes, for example 16 encrypted bytes become
            // 24 characters, and that length is passed as the parameter size.
            string szyfrWiadomosc = Convert.ToBase64String(bWiadomosc);
            // Wstaw do bazy
            string sql =
                "INSERT INTO MessageLog([Group], [Message], [Type]) VALUES(@0, @1, @2)";
            
            // Id and DateTime are not supplied, so their values come from the table definition,
            // and the order in DajWszystko depends on that Id.
            baza.PolBezW(sql, szyfrGrupa, DbType.AnsiString, szyfrGrupa.Length
                        , szyfrWiadomosc, DbType.AnsiString, szyfrWiadomosc.Length
                        , typ, DbType.Int32, 4);
        }
    }
}

/*
 * Loads print definitions from an XML file into a DSWydrukiBaza dataset and copies every table
 * named in DSWydrukiBaza.NazwyTabel into the database table of the same name, one parameterised
 * INSERT per row. All inserts share one transaction, committed only after the last table. The
 * connection is closed by the finally block whether or not the inserts succeed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Infra.Bazy;

namespace ZensaRex.BazyInfraSQL
{
    /// <summary>Wczytuje definicje wydruków z pakietu aktualizacji do bazy danych systemu.</summary>
    public class Wydruki
    {
        /// <summary>
        /// Czyta plik wydruków (XML zbioru DSWydrukiBaza) i dopisuje wiersze każdej tabeli do tabeli
        /// o tej samej nazwie w bazie, w jednej transakcji.
        /// </summary>
        public void WczytajDaneOWydrukach(string connectionString, string sciezkaPlikuWydrukow)
        {
            DSWydrukiBaza ds = new DSWydrukiBaza();
            // InferSchema also extends the typed schema with any extra columns found in the XML,
            // so the INSERT column list below follows the file as well as the dataset.
            ds.ReadXml(sciezkaPlikuWydrukow, XmlReadMode.InferSchema);

            DostepBd baza;
            try
            {
                baza = FabrykaDostepu.DajDostepBd(connectionString);
            }
            catch (NieRozpoznanoBazyException)
            {
                // A connection string the factory cannot classify is treated as SQL Server.
                baza = new SqlServSQL(connectionString);
            }

            baza.OtworzPolaczenie();
            baza.OtworzTransakcje();
            try
            {
                // Each name must exist in the dataset: a missing table leaves tabela null, the
                // Columns access throws, and ZamknijTransakcje(true) is skipped.
                foreach (string nazwa in DSWydrukiBaza.NazwyTabel)
                {
                    DataTable tabela = ds.Tables[nazwa];
                    DataColumn[] kolumny = tabela.Columns.Cast<DataColumn>().ToArray();
                    // Parameters are named by column index, e.g. table X with columns A, B gives
                    // "INSERT INTO [X] ([A], [B]) VALUES (@0, @1)".
                    string sql = "INSERT INTO [" + nazwa + "] (" + string.Join(", ", kolumny.Select(k => "[" + k.ColumnName + "]")) +
                        ") VALUES (" + string.Join(", ", kolumny.Select((k, i) => "@" + i)) + ")";
                    foreach (DataRow wiersz in tabela.Rows)
                    {
                        List<object> parametry = new List<object>();
                        foreach (DataColumn k in kolumny)
                        {
                            string wartosc = wiersz.IsNull(k) ? null : Convert.ToString(wiersz[k]);
                            // Each column adds a triple (value, type, size) in column order, so
                            // triple i binds to @i. Every value is sent as text; size is the text
                            // length with a floor of 1, e.g. "abc" gives 3, and "" and NULL give
                            // 1.
                            parametry.AddRange(new object[] { wartosc ?? (object)DBNull.Value, DbType.String, wartosc != null ? Math.Max(wartosc.Length, 1) : 1 });
                        }
                        baza.PolBezW(sql, parametry.ToArray());
                    }
                }
                baza.ZamknijTransakcje(true);
            }
            finally
            {
                baza.ZamknijPolaczenie();
            }
        }
    }
}

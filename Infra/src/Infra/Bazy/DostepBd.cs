/*
 * Runs SQL against one database through a subclass that supplies the concrete connection and data
 * adapter. Each public Pol* call builds its command in Polecenie, which binds the positional
 * parameters and attaches any open transaction. Wykonaj or PolDajDataReader then runs it on the
 * thread's shared connection if one is open, or on a fresh one. On one thread the expected order
 * is OtworzPolaczenie or OtworzTransakcje, then the queries, then ZamknijTransakcje, then
 * ZamknijPolaczenie.
 */
using System;
using System.Data;
using System.Data.Common;

namespace Infra.Bazy
{
    /// <summary>
    /// Dostęp do jednej bazy danych wskazanej connection stringiem. Między OtworzPolaczenie i
    /// ZamknijPolaczenie każde wywołanie Pol* używa tego samego połączenia (i otwartej transakcji);
    /// poza nimi każde wywołanie otwiera i zamyka własne połączenie. Otwarte połączenie należy do
    /// wątku, który je otworzył, więc jeden obiekt może służyć wielu wątkom. Parametry podaje się
    /// płaską listą trójek (wartość, DbType, rozmiar), wiązanych kolejno z @0, @1, ...
    /// </summary>
    public abstract class DostepBd
    {
        private readonly string connectionString;
        /// <summary>
        /// These are per-thread slots, so a thread that never called OtworzPolaczenie reads null
        /// here and gets a private connection for each call.
        /// </summary>
        private readonly System.Threading.ThreadLocal<DbConnection> polaczenieWatku = new System.Threading.ThreadLocal<DbConnection>();
        private readonly System.Threading.ThreadLocal<DbTransaction> transakcjaWatku = new System.Threading.ThreadLocal<DbTransaction>();

        private DbConnection polaczenie
        {
            get { return this.polaczenieWatku.Value; }
            set { this.polaczenieWatku.Value = value; }
        }

        private DbTransaction transakcja
        {
            get { return this.transakcjaWatku.Value; }
            set { this.transakcjaWatku.Value = value; }
        }

        protected DostepBd(string connectionString)
        {
            this.connectionString = connectionString;
        }

        protected abstract DbConnection UtworzPolaczenie(string connectionString);

        protected abstract DbDataAdapter UtworzAdapter(DbCommand polecenie);

        public string DajConnectionString()
        {
            return this.connectionString;
        }

        public void OtworzPolaczenie()
        {
            // A second call on the same thread keeps the connection that is already open instead
            // of replacing it.
            if (this.polaczenie == null)
            {
                this.polaczenie = this.UtworzPolaczenie(this.connectionString);
                this.polaczenie.Open();
            }
        }

        public void ZamknijPolaczenie()
        {
            // Any transaction still open is rolled back before the connection goes, so uncommitted
            // work is discarded.
            this.ZamknijTransakcje(false);
            if (this.polaczenie != null)
            {
                this.polaczenie.Dispose();
                this.polaczenie = null;
            }
        }

        public void OtworzTransakcje()
        {
            this.OtworzPolaczenie();
            // Transactions do not nest: a second call while one is open keeps using the first.
            if (this.transakcja == null)
            {
                this.transakcja = this.polaczenie.BeginTransaction();
            }
        }

        /// <summary>true zatwierdza, false wycofuje; bez otwartej transakcji nic nie robi.</summary>
        public void ZamknijTransakcje(bool zatwierdz)
        {
            if (this.transakcja == null)
            {
                return;
            }
            try
            {
                if (zatwierdz)
                {
                    this.transakcja.Commit();
                }
                else
                {
                    this.transakcja.Rollback();
                }
            }
            finally
            {
                // This runs even when Commit or Rollback throws, so the slot is cleared and the
                // next OtworzTransakcje can begin a new transaction.
                this.transakcja.Dispose();
                this.transakcja = null;
            }
        }

        private DbCommand Polecenie(DbConnection pol, string sql, object[] parametry)
        {
            DbCommand polecenie = pol.CreateCommand();
            polecenie.CommandText = sql;
            // Zero means the command never times out.
            polecenie.CommandTimeout = 0;
            // Only commands on the shared connection join the transaction, which is null when none
            // is open; a private connection never gets one.
            if (pol == this.polaczenie)
            {
                polecenie.Transaction = this.transakcja;
            }
            // Arguments come in triples, so the length must be a multiple of three; otherwise the
            // last incomplete triple indexes past the end. Example: {5, DbType.Int32, 0, null,
            // DbType.String, 20} binds @0 = 5, and binds @1 = DBNull with size 20.
            for (int i = 0; parametry != null && i < parametry.Length; i += 3)
            {
                DbParameter parametr = polecenie.CreateParameter();
                parametr.ParameterName = "@" + (i / 3);
                parametr.Value = parametry[i] ?? DBNull.Value;
                parametr.DbType = (DbType)parametry[i + 1];
                parametr.Size = Convert.ToInt32(parametry[i + 2]);
                polecenie.Parameters.Add(parametr);
            }
            return polecenie;
        }

        /// <summary>Wykonuje polecenie na wspólnym połączeniu albo na własnym, zamykanym po wykonaniu.</summary>
        private T Wykonaj<T>(string sql, object[] parametry, Func<DbCommand, T> akcja)
        {
            // On the shared connection only the command is disposed, and the connection stays open
            // for the next call.
            if (this.polaczenie != null)
            {
                using (DbCommand polecenie = this.Polecenie(this.polaczenie, sql, parametry))
                {
                    return akcja(polecenie);
                }
            }
            // The private connection is opened after the command is built, and it is disposed
            // along with the command when the action returns or throws.
            using (DbConnection pol = this.UtworzPolaczenie(this.connectionString))
            using (DbCommand polecenie = this.Polecenie(pol, sql, parametry))
            {
                pol.Open();
                return akcja(polecenie);
            }
        }

        public int PolBezW(string sql, params object[] parametry)
        {
            return this.Wykonaj(sql, parametry, p => p.ExecuteNonQuery());
        }

        public DataTable PolDajDT_DA(string sql, params object[] parametry)
        {
            return this.PolDajDT_DA(sql, "Table", parametry);
        }

        public DataTable PolDajDT_DA(string sql, string nazwaTabeli, params object[] parametry)
        {
            DataTable tabela = new DataTable(nazwaTabeli);
            // The row count from Fill is discarded; the lambda returns it only to fit
            // Func<DbCommand, T>.
            this.Wykonaj(sql, parametry, p => this.UtworzAdapter(p).Fill(tabela));
            return tabela;
        }

        /// <summary>Wypełnia istniejącą tabelę zbioru danych o podanej nazwie.</summary>
        public void PolDajDS_DA(string sql, string nazwaTabeli, DataSet ds, params object[] parametry)
        {
            this.Wykonaj(sql, parametry, p => this.UtworzAdapter(p).Fill(ds, nazwaTabeli));
        }

        /// <summary>Połączenie otwarte tu zamyka się razem z czytnikiem.</summary>
        public IDataReader PolDajDataReader(string sql, params object[] parametry)
        {
            if (this.polaczenie != null)
            {
                // Closing this reader leaves the shared connection open.
                return this.Polecenie(this.polaczenie, sql, parametry).ExecuteReader();
            }
            DbConnection pol = this.UtworzPolaczenie(this.connectionString);
            try
            {
                pol.Open();
                // CloseConnection hands the private connection over to the reader; if opening or
                // executing throws, the catch disposes the connection instead.
                return this.Polecenie(pol, sql, parametry).ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                pol.Dispose();
                throw;
            }
        }
    }
}

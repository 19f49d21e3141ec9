/*
 * Binds DostepBd to SQL Server by creating SqlConnection and SqlDataAdapter objects.
 */
using System.Data.Common;
using System.Data.SqlClient;

namespace Infra.Bazy
{
    /// <summary>DostepBd dla SQL Servera (System.Data.SqlClient).</summary>
    public class SqlServSQL : DostepBd
    {
        public SqlServSQL(string connectionString) : base(connectionString)
        {
        }

        protected override DbConnection UtworzPolaczenie(string connectionString)
        {
            return new SqlConnection(connectionString);
        }

        protected override DbDataAdapter UtworzAdapter(DbCommand polecenie)
        {
            // The cast holds because DostepBd builds each command from a connection that this
            // class created.
            return new SqlDataAdapter((SqlCommand)polecenie);
        }
    }
}

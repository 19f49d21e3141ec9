/*
 * Keeps one license text per kind (SYS, UKO, AKT) in a Licencje table keyed by Rodzaj, with table
 * creation, replace-on-save and read-by-kind helpers that all run through the DostepBd passed in.
 */
using System.Data;
using Infra.Bazy;

namespace ZensaRex.Licencje
{
    /// <summary>Teksty plików licencji (XML) przechowywane w bazie, po jednym na rodzaj.</summary>
    public static class Licencje
    {
        public const string SYS = "SYS";
        public const string UKO = "UKO";
        public const string AKT = "AKT";

        public static void CreateTableIfNotExists(DostepBd baza)
        {
            // Creates the table only when no user table dbo.Licencje exists, so calling this on
            // every start is harmless.
            baza.PolBezW(@"if not exists (select * from dbo.sysobjects where id = object_id(N'[dbo].[Licencje]') and OBJECTPROPERTY(id, N'IsUserTable') = 1)
                            CREATE TABLE [dbo].[Licencje] (
                                [Rodzaj] [varchar] (16) NOT NULL PRIMARY KEY,
                                [Tekst] [varchar] (MAX) NOT NULL
                            ) ON [PRIMARY]");
        }

        /// <summary>Zapisuje tekst licencji danego rodzaju, zastępując poprzedni.</summary>
        public static void ZapiszLicencje(DostepBd baza, string rodzaj, string tekst)
        {
            // The delete comes first because Rodzaj is the primary key: a plain insert for an
            // already saved kind would be rejected.
            baza.PolBezW("delete from Licencje where Rodzaj=@0", rodzaj, DbType.AnsiString, rodzaj.Length);
            // Parameters are (value, type, size) triples; size -1 binds the text as varchar(MAX).
            baza.PolBezW("insert into Licencje (Rodzaj, Tekst) values(@0, @1)",
                rodzaj, DbType.AnsiString, rodzaj.Length, tekst, DbType.AnsiString, -1);
        }

        /// <summary>Tekst licencji danego rodzaju albo "", gdy jej nie zapisano.</summary>
        public static string OdczytajLicencje(DostepBd baza, string rodzaj)
        {
            DataTable dt = baza.PolDajDT_DA("select Tekst from Licencje where Rodzaj=@0", "Licencje", rodzaj, DbType.AnsiString, rodzaj.Length);
            // The primary key allows at most one row, so the first row is the whole answer.
            return dt.Rows.Count == 0 ? "" : (string)dt.Rows[0][0];
        }
    }
}

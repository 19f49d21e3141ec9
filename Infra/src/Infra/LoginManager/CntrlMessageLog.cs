/*
 * Controls the message log viewer: it opens FrmMessageLog, passing itself, and supplies the data
 * and filter lists behind it. DajDane turns the date range into whole days, clears the dataset,
 * and loads entries through MessageLog.DajWszystko using the database access object given to the
 * constructor. The group and type lists are fixed in code.
 */
using Infra.Typy;
using System;
using System.Globalization;
using System.Windows.Forms;

namespace Infra.LoginManager
{
    public class CntrlMessageLog
    {
        private Infra.Bazy.DostepBd baza;
        public const int TypWpisuInformacja = 1;
        public const int TypWpisuOstrzezenie = 50;
        public const int TypWpisuBlad = 90;

        public CntrlMessageLog(Bazy.DostepBd baza)
        {
            this.baza = baza;
        }

        public void PokazSlownik(bool modalnie, IWin32Window oknoRodzica)
        {
            if (modalnie)
            {
                // A modal form is disposed as soon as ShowDialog returns.
                using (FrmMessageLog frm = new FrmMessageLog(this))
                {
                    frm.ShowDialog(oknoRodzica);
                }
            }
            else
            {
                // A modeless form stays open after Show returns, so it is not disposed here.
                FrmMessageLog frm = new FrmMessageLog(this);
                frm.Show(oknoRodzica);
            }
        }
        public void DajDane(string grupa, int? typ, DateTime? dataMin, DateTime? dataMax, int? liczbaWierszy, DSMessageLog ds)
        {
            // The table is cleared first, so each load replaces earlier rows instead of adding to
            // them.
            ds.MessageLog.Clear();
            DateTime? dataOd = null;
            DateTime? dataDo = null;
            if (dataMin != null) dataOd = dataMin.Value.Date;
            // Both bounds cover whole days: the end is midnight after dataMax minus one
            // millisecond. A null bound stays null.
            if (dataMax != null) dataDo = dataMax.Value.Date.AddDays(+1).AddMilliseconds(-1);
            MessageLog.DajWszystko(grupa, typ, dataOd, dataDo, liczbaWierszy, ds, baza);
        }
        public KodOpis[] DajZnaneGrupy()
        {
            return new KodOpis[]
            {
                new KodOpis("Aktualizacja", "Aktualizacja"),
                new KodOpis("BazyDanych", "BazyDanych"),
                new KodOpis("CloudBackup", "CloudBackup"),
                new KodOpis("Dostęp", "Dostęp"),
                new KodOpis("Konserwacja", "Konserwacja"),
                new KodOpis("Kopia", "Kopia"),
                new KodOpis("Licencje", "Licencje"),
                new KodOpis("SHWebServer", "SHWebServer")
            };
        }
        /// <summary>
        /// Codes use invariant culture text of the type constants.
        /// </summary>
        public KodOpis[] DajZnaneTypy()
        {
            return new KodOpis[]
            {
                new KodOpis(TypWpisuInformacja.ToString(CultureInfo.InvariantCulture), "Informacja"),
                new KodOpis(TypWpisuOstrzezenie.ToString(CultureInfo.InvariantCulture), "Ostrzeżenie"),
                new KodOpis(TypWpisuBlad.ToString(CultureInfo.InvariantCulture), "Błąd")
            };
        }
    }
}

/*
 * A Quartz job that refreshes the service's list of system versions on the server and, when the
 * update options allow it, starts downloading a newer version to be saved as pending. Execute runs
 * two guarded stages: the refresh first, then the download decision. A failure in either stage is
 * logged under the maintenance group and rethrown as JobExecutionException, so a failed refresh
 * skips the download stage. The download first tries the newest version on the server and then
 * falls back to the newest version the license permits. CzyMoznaZainstalowacWersje checks each
 * one.
 */
using System;
using LoginManagerService.Aktualizacje;
using LoginManagerService.ObslugaLicencji;
using Quartz;
using System.Threading.Tasks;

namespace LoginManagerService.Harmonogram
{
    public class JobSprawdzAktualizacjeSystemu : IJob
    {
        public Task Execute(IJobExecutionContext context)
        {
            try
            {
                MenedzerWersji.Instancja.OdswiezDaneODostepnychWersjachNaSerwerze();
            }
            catch (Exception blad)
            {
                Log.Instancja.LogujBlad(MenedzerHarmonogram.GrupaLogKonserwacja, "Wystąpił błąd w funkcji odświeżania danych o wersji systemu: " + blad.Message);
                // Returning here means no download decision is made from version data that was not
                // refreshed.
                throw new JobExecutionException(blad);
            }

            try
            {
                //jeżeli ustawiono pobieranie wersji z serwera
                if (MenedzerHarmonogram.Instancja.DajOpcjeAktualizacji().CzyPobieracAktualizacje)
                {
                    //pobieranie najnowszej wersji systemu
                    EUslugiSvc.DaneWersjiData daneNajnowszejWersji = MenedzerWersji.Instancja.DajDaneNajnowszejWersjiNaSerwerze();
                    //jeżeli wersja jest dostępna do instalowania
                    if (daneNajnowszejWersji != null && CzyMoznaZainstalowacWersje(daneNajnowszejWersji))
                    {
                        // If the newest version passes the check but a download cannot start now,
                        // the license fallback below is not tried. The next run, scheduled every
                        // 30 minutes, checks again.
                        if (MenedzerWersji.Instancja.CzyMoznaRozpoczacPobieranieAktualizacji())
                            MenedzerWersji.Instancja.RozpocznijPobieranieWersjiZSerweraIZapiszJakoOczekujaca(Version.Parse(daneNajnowszejWersji.Wersja), daneNajnowszejWersji.DataWersji, daneNajnowszejWersji.AdresUrl);
                    }
                    else
                    {
                        //pobieranie najnowszej wersji systemu, którą można aktualnie zainstalować wg licencji
                        EUslugiSvc.DaneWersjiData daneWersjiDost = MenedzerWersji.Instancja.DajDaneNajnowszejDostepnejWgLicencjiWersjiNaSerwerze();
                        //jeżeli wersja jest dostępna do instalowania
                        if (daneWersjiDost != null && CzyMoznaZainstalowacWersje(daneWersjiDost) && MenedzerWersji.Instancja.CzyMoznaRozpoczacPobieranieAktualizacji())
                        {
                            // The fallback is reached when the newest version is missing or fails
                            // the check, for example when its release date is later than the
                            // license's update date.
                            MenedzerWersji.Instancja.RozpocznijPobieranieWersjiZSerweraIZapiszJakoOczekujaca(Version.Parse(daneWersjiDost.Wersja), daneWersjiDost.DataWersji, daneWersjiDost.AdresUrl);
                        }
                    }
                }
            }
            catch (Exception blad)
            {
                Log.Instancja.LogujBlad(MenedzerHarmonogram.GrupaLogKonserwacja, "Wystąpił błąd w funkcji pobierania wersji systemu: " + blad.Message);
                throw new JobExecutionException(blad);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Returns true only when all three hold: the license gives an update cutoff on or after
        /// the version's release date (dates compared without time), the version is higher than the
        /// running one, and it is higher than any version already pending. Example: candidate
        /// 3.2.0, running 3.1.4 and pending 3.2.0 give false.
        /// </summary>
        private bool CzyMoznaZainstalowacWersje(EUslugiSvc.DaneWersjiData daneWersji)
        {
            bool czyMoznaZainstalowac = false;
            // Version.Parse throws on a malformed string. Execute's catch then fails the run.
            Version wersjaDoSprawdzenia = Version.Parse(daneWersji.Wersja);

            //data wg licencji
            DateTime? dataWgLicencji = MenedzerLicencji.Instanacja(LoginManagerService._baza).InstalowanieAktualizacjiDostepneDoDnia();
            // If the license gives no cutoff date, no version is installable.
            if (dataWgLicencji != null)
            {
                if (dataWgLicencji.Value.Date >= daneWersji.DataWersji.Date)
                {
                    DaneWersji biezacaWersjaSystemu = MenedzerWersji.Instancja.DajBiezacaWersjeSystemu();
                    DaneWersji czyOczekujeWersja = MenedzerWersji.Instancja.CzyOczekujeNowaWersja();

                    // A null current version counts as older than any candidate.
                    if (biezacaWersjaSystemu == null || wersjaDoSprawdzenia > biezacaWersjaSystemu.WersjaAplikacji)
                    {
                        if (czyOczekujeWersja == null || wersjaDoSprawdzenia > czyOczekujeWersja.WersjaAplikacji)
                        {
                            czyMoznaZainstalowac = true;
                        }
                    }
                }
            }
            return czyMoznaZainstalowac;
        }
    }
}

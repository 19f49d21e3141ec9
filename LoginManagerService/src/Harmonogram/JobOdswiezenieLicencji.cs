/*
 * Quartz job that refreshes three licence files from the licence server: the INFRA licence, the
 * maintenance agreement (UKO) licence and the update installation licence. Each file is downloaded
 * only when the licence manager reports that it needs a refresh. Each refresh runs in its own try
 * block, so a failure in one is logged and the later ones still run. The method never rethrows and
 * always returns a completed task.
 */
using Infra.LoginManager;
using LoginManagerService.Aktualizacje;
using LoginManagerService.ObslugaLicencji;
using Quartz;
using Quartz.Impl.Triggers;
using System;
using System.Threading.Tasks;

namespace LoginManagerService.Harmonogram
{
    /// <summary>
    /// Zadanie pobrania plików licencji z serwera licencji INFRA.
    /// </summary>
    public class JobOdswiezenieLicencji : IJob
    {
        /// <summary>
        /// Wykonuje zadanie harmonogramu systemu.
        /// </summary>
        /// <param name="context">Kontekst zadana harmonogramu.</param>
        public Task Execute(IJobExecutionContext context)
        {
            try
            {
                //Odświeżenie licencji INFRA
                if (MenedzerLicencji.Instanacja(LoginManagerService._baza).CzyPlikLicencjiInfraWymagaOdswiezenia())
                {
                    string komunikat;
                    // A false result is logged as a warning and does not throw; the server's
                    // message is appended only when it is not empty.
                    if (MenedzerLicencji.Instanacja(LoginManagerService._baza).PobierzPlikLicencjiInfraZSerwera(out komunikat) == false)
                    {
                        Log.Instancja.LogujOstrzezenie("Licencje", "Serwer nie odświeżył licencji na system INFRA" + (string.IsNullOrEmpty(komunikat) == true ? "" : ": " + komunikat));
                    }
                }
            }
            catch (Exception exc)
            {
                // Only exc.Message is logged here, not the stack trace.
                Log.Instancja.LogujBlad("Konserwacja", "Wystąpił błąd w funkcji odswieżania licencji INFRA: " + exc.Message);
            }

            // Runs even if the INFRA refresh above threw.
            try
            {
                //Odświeżenie licencji UKO
                if (MenedzerLicencji.Instanacja(LoginManagerService._baza).CzyPlikLicencjiUKOWymagaOdswiezenia())
                {
                    string komunikat;
                    if (MenedzerLicencji.Instanacja(LoginManagerService._baza).PobierzPlikLicencjiUKOZSerwera(out komunikat) == false)
                    {
                        Log.Instancja.LogujOstrzezenie("Licencje", "Serwer nie odświeżył licencji wynikającej z umowy o konserwacje" + (string.IsNullOrEmpty(komunikat) == true ? "" : ": " + komunikat));
                    }
                }
            }
            catch (Exception exc)
            {
                Log.Instancja.LogujBlad("Konserwacja", "Wystąpił błąd w funkcji odswieżania licencji UKO: " + exc.Message);
            }

            // Runs even if either of the earlier refreshes threw.
            try
            {
                //Odświeżenie licencji aktualizacji
                if (MenedzerLicencji.Instanacja(LoginManagerService._baza).CzyPlikLicencjiAktualizacjiWymagaOdswiezenia())
                {
                    string komunikat;
                    if (MenedzerLicencji.Instanacja(LoginManagerService._baza).PobierzPlikLicencjiAktualizacjiZSerwera(out komunikat) == false)
                    {
                        Log.Instancja.LogujOstrzezenie("Licencje", "Serwer nie odświeżył licencji na instalowanie aktualizacji" + (string.IsNullOrEmpty(komunikat) == true ? "" : ": " + komunikat));
                    }
                }
            }
            catch (Exception exc)
            {
                Log.Instancja.LogujBlad("Konserwacja", "Wystąpił błąd w funkcji odswieżania licencji aktualizacji: " + exc.Message);
            }
            // All failures were logged above, so Quartz always sees this run as successful.
            return Task.CompletedTask;
        }
    }
}

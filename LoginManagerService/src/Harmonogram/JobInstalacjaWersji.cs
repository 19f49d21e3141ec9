/*
 * Quartz job that installs a pending system update automatically, and only when automatic
 * installation is enabled, a new version is waiting and the licence covers that version's date.
 * The install request goes to a launcher service reached through a .NET remoting proxy on
 * localhost, at the port the service is configured to use. Any exception in that path is logged
 * and, while attempts remain, the same job is scheduled again 15 minutes later on a one-shot
 * trigger. The number of attempts left travels from trigger to trigger in the trigger's
 * JobDataMap, which gives up to four attempts in total.
 */
using Infra.Bezpieczenstwo;
using InfraLauncherContracts;
using LoginManagerService.Aktualizacje;
using LoginManagerService.ObslugaLicencji;
using Quartz;
using Quartz.Impl.Triggers;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LoginManagerService.Harmonogram
{
    /// <summary>
    /// Zadanie automatycznej instalacji oczekującej nowej wersji systemu.
    /// </summary>
    public class JobInstalacjaWersji : IJob
    {
        /// <summary>
        /// Key in the retry trigger's JobDataMap that holds the number of retries still allowed
        /// after the current run.
        /// </summary>
        private const string JobDetailIloscProb = "IloscProb";

        /// <summary>
        /// Number of retries, so a run plus its retries gives this value + 1 attempts in total.
        /// </summary>
        private const int MaxIloscPonowienInstalacji = 3;

        /// <summary>
        /// Wykonuje zadanie harmonogramu systemu.
        /// </summary>
        /// <param name="context">Kontekst zadana harmonogramu.</param>
        public Task Execute(IJobExecutionContext context)
        {
            try
            {
                //Sprawdzenie, czy automatyczna instalacja jest włączona
                if (!MenedzerWersji.Instancja.CzyAutomatycznaInstalacjaWersjiWlaczona())
                {
                    // These early returns do not throw, so no retry is scheduled when there is
                    // nothing to install or the licence does not allow it.
                    return Task.CompletedTask;
                }

                //Sprawdzenie, czy oczekuje nowa wersja do zainstalowania
                var daneWersji = MenedzerWersji.Instancja.CzyOczekujeNowaWersja();
                if (daneWersji == null)
                {
                    return Task.CompletedTask;
                }

                //Sprawdzenie licencji na instalację wersji
                if (!MenedzerLicencji.Instanacja(LoginManagerService._baza).CzyDostepneInstalowanieAktualizacji(daneWersji.Metadane.DataWersji))
                {
                    Log.Instancja.LogujBlad("Aktualizacja", "Instalacja aktualizacji wymaga posiadania aktywnej Umowy o Konserwacje Oprogramowania");
                    return Task.CompletedTask;
                }

                Log.Instancja.LogujInformacje("Aktualizacja", "Rozpoczęcie automatycznej instalacji nowej wersji systemu");

                //Pobranie informacji o skonfigurowanym porcie
                int port = LoginManagerObject.DajPortDlaSerwisow();
                string nazwaSerwisu = "InfraLauncher";

                //Instalacja aktualizacji systemu
                var obiekt = Activator.GetObject(typeof(IInfraLauncher), "tcp://localhost:" + port.ToString() + "/" + nazwaSerwisu) as IInfraLauncher;
                obiekt.AktualizacjaZainstaluj("INFRA", "ralnovia");
            }
            catch (Exception exc)
            {
                int iloscProbPozostala;
                // Only the trigger's own data map is read, so a run from the regular schedule,
                // whose trigger has no such key, counts as the first attempt.
                if (context.Trigger.JobDataMap != null && context.Trigger.JobDataMap.ContainsKey(JobDetailIloscProb))
                {
                    iloscProbPozostala = (int)context.Trigger.JobDataMap[JobDetailIloscProb];
                }
                else
                {
                    iloscProbPozostala = MaxIloscPonowienInstalacji;
                }

                // Example: the first failure has 3 left, so attempt 4 - 3 = 1 of 4; the retry
                // stores 2; later failures log attempts 2, 3 and 4, and at 0 left no trigger is
                // created.
                int iloscProbWykonana = (MaxIloscPonowienInstalacji + 1) - iloscProbPozostala;
                string komunikatProby = string.Format("(próba {0} z {1})", iloscProbWykonana, MaxIloscPonowienInstalacji + 1);

                Log.Instancja.LogujBlad("Aktualizacja", "Nie udało się zainstalować aktualizacji " + komunikatProby + ": " + exc.ToString());

                if (iloscProbPozostala > 0)
                {
                    Log.Instancja.LogujInformacje("Aktualizacja", string.Format(
                        "Zlecam kolejną próbę instalacji za 15 minut (pozostało prób: {0})", iloscProbPozostala));

                    //---------------------------------------------------------------------------Obsługa ponowienia instalacji aktualizacji -

                    //Zlecenie wykonania tego samego zadania za 15 minut ponowienia instalacji aktualizacji.
                    iloscProbPozostala--;

                    //Utworzenie nowego wyzwalacza i nadanie wartości początkowej oraz określenie zadania do wykonania
                    var retryTrigger = new SimpleTriggerImpl(Guid.NewGuid().ToString())
                    {
                        Description = "JobInstalacjaWersjiRetryTrigger",
                        RepeatCount = 0,
                        JobKey = context.JobDetail.Key,
                        StartTimeUtc = DateTimeOffset.Now.AddMinutes(15),
                        JobDataMap = new JobDataMap((IDictionary<string, object>)new Dictionary<string, object>() { { JobDetailIloscProb, iloscProbPozostala } })
                    };

                    // Execute is synchronous, so scheduling blocks until done; the trigger's
                    // JobKey points at this same job.
                    context.Scheduler.ScheduleJob(retryTrigger).GetAwaiter().GetResult();
                }
            }
            return Task.CompletedTask;
        }
    }
}

/*
 * Quartz job that runs a scheduled database backup by calling the service's own remoting endpoint
 * on localhost. When backups are enabled and licensed, it authorises, logs in the service user,
 * requests the backup and logs out. Any exception is logged, and while retries remain, a one-shot
 * trigger for the same job is scheduled 15 minutes later, carrying the decremented retry count in
 * its data map.
 */
using Infra.Bezpieczenstwo;
using LoginManagerService.ObslugaBaz;
using LoginManagerService.ObslugaLicencji;
using Quartz;
using Quartz.Impl.Triggers;
using Quartz.Util;
using System;
using System.Text;
using System.Threading.Tasks;

namespace LoginManagerService.Harmonogram
{
    /// <summary>
    /// Job wykonujący kopię bazy danych zgodnie z ustawieniami harmonogramu
    /// </summary>
    public class JobKopiaBazyDanych : IJob
    {
        /// <summary>
        /// Klucz do przechowywania ilosci ponowien próby wykonania kopii
        /// </summary>
        const string JobDetailIloscProb = "IloscProbKopii";

        /// <summary>
        /// Wykonuje kopie bazy danych
        /// </summary>
        /// <param name="context"></param>
        public Task Execute(IJobExecutionContext context)
        {
            try
            {
                // Disabled backups and a missing licence end the job by returning rather than
                // throwing, so neither leads to a retry.
                if (!MenedzerKopii.Instancja.CzyKopieWlaczone())
                    return Task.CompletedTask;
                if (!MenedzerLicencji.Instanacja(LoginManagerService._baza).CzyDostepneKopiaZHarmonogramu())
                {
                    Log.Instancja.LogujBlad("Konserwacja", "Wykonanie kopii baz danych z harmonogramu wymaga posiadania aktywnej Umowy o Konserwacje Oprogramowania");
                    return Task.CompletedTask;
                }

                Log.Instancja.LogujInformacje("Konserwacja", "Rozpoczęcie wykonywania kopii bazy danych");

                int port = LoginManagerObject.DajPortDlaSerwisow();
                string uri = "RemoteLoginManager";
                ILoginInterface2 obSerw = Activator.GetObject(
                    typeof(ILoginInterface2), $"tcp://localhost:{port}/{uri}")
                    as ILoginInterface2;

                string admHaslo = "<HASLO_SYSTEMOWE>";
                byte[] bAdmHaslo = Encoding.Unicode.GetBytes(admHaslo);
                byte[] bUserName = Encoding.Unicode.GetBytes("uzytkownik_serwisowy");

                // A nonzero connection number means authorisation succeeded; only then is the
                // service user logged in, and later logged out in the finally block. A failed
                // login only logs a warning, and the backup is still requested.
                int numerPolaczenia = obSerw.AutoryzacjaDostepu(bAdmHaslo, "LoginManager");
                if (numerPolaczenia != 0)
                {
                    try
                    {
                        obSerw.Loguj(bAdmHaslo, bUserName, "LoginManager");
                    }
                    catch (Exception ex)
                    {
                        Log.Instancja.LogujOstrzezenie("Konserwacja", "Nie udało się zalogować użytkownika serwisowego przed kopią: " + ex.Message);
                    }
                }
                try
                {
                    obSerw.KopiaWykonajKopieBazDanych(bAdmHaslo, 'B', "Automatyczna kopia według harmonogramu");
                }
                finally
                {
                    // Errors during logout are swallowed, so they do not count as a failed backup
                    // and trigger a retry.
                    try
                    {
                        if (numerPolaczenia != 0)
                            obSerw.Wyloguj(bAdmHaslo, bUserName, "LoginManager");
                    }
                    catch
                    { }
                }
                
            }
            catch (Exception ex)
            {
                Log.Instancja.LogujBlad("Konserwacja", "Nie udało się wykonać kopii bazy danych: " + ex.ToString());

                int iloscPonowien;

                // The regular trigger has no counter and starts at 3, while each retry trigger
                // carries the remaining count. Failures at 3, 2 and 1 schedule retries carrying 2,
                // 1 and 0, and a failure at 0 schedules nothing, giving at most three retries per
                // scheduled run.
                if (context.Trigger.JobDataMap != null && context.Trigger.JobDataMap.ContainsKey(JobDetailIloscProb))
                {
                    iloscPonowien = (int)context.Trigger.JobDataMap[JobDetailIloscProb];
                }
                else
                {
                    iloscPonowien = 3;
                }

                if (iloscPonowien > 0)
                {
                    Log.Instancja.LogujInformacje("Konserwacja", $"Zlecam kolejną próbę kopii za 15 minut (pozostało prób: {iloscPonowien})");
                    iloscPonowien--;

                    // A fresh GUID name keeps each retry trigger distinct, and RepeatCount 0 makes
                    // it fire only once.
                    SimpleTriggerImpl jobRetryTrigger = new SimpleTriggerImpl(
                        Guid.NewGuid().ToString())
                    {
                        Description = "JobKopiaBazyDanychRetryTrigger",
                        RepeatCount = 0,
                        JobKey = context.JobDetail.Key,
                        StartTimeUtc = DateTimeOffset.Now.AddMinutes(15),
                        JobDataMap = new JobDataMap((System.Collections.Generic.IDictionary<string, object>)new System.Collections.Generic.Dictionary<string, object>()
                        {
                            { JobDetailIloscProb, iloscPonowien }
                        })
                    };

                    // Execute is synchronous, so scheduling is waited on here; an exception from
                    // it propagates out of Execute.
                    context.Scheduler.ScheduleJob(jobRetryTrigger).GetAwaiter().GetResult();
                }
            }
            return Task.CompletedTask;
        }
    }
}

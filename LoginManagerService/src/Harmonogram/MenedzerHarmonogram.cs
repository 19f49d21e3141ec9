/*
 * Owns the process-wide Quartz scheduler of the service. It starts the scheduler with fixed
 * maintenance, update-check and license-refresh jobs, then sets the backup and automatic-install
 * triggers from database options, and starts the internal web server (SHWS). Konfiguruj must
 * supply the database access before UruchomHarmonogram, because every option read uses it. When
 * the database-driven setup or the SHWS start throws, a one-shot trigger attached to a durable job
 * is scheduled after a growing delay, carrying the next attempt number in its job data. Success
 * removes that trigger and sets a flag exposed by a property. Scheduler changes go through one
 * lock, and ZatrzymajHarmonogram discards the scheduler so that a later start builds a new one.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Infra.Bazy;
using Infra.LoginManager;
using Quartz;
using Quartz.Impl;

namespace LoginManagerService.Harmonogram
{
    public class MenedzerHarmonogram
    {
        /// <summary>
        /// Created eagerly with the type. The private constructor keeps this as the only instance.
        /// </summary>
        public static readonly MenedzerHarmonogram Instancja = new MenedzerHarmonogram();

        /// <summary>
        /// Public because the job classes log under the same group.
        /// </summary>
        public const string GrupaLogKonserwacja = "Konserwacja";
        /// <summary>
        /// Job and trigger keys use the default group, so each name identifies exactly one job or
        /// trigger. Registering a trigger again under the same name replaces it instead of adding a
        /// second one.
        /// </summary>
        private const string JobKopiaBazDanych = "KopiaBazDanych";
        private const string JobAutoInstalacjaWersji = "AutoInstalacjaWersji";
        private const string JobKonfiguracjaHarmonogramuKlucz = "KonfiguracjaHarmonogramu";

        private const string TriggerKopiaBazDanych = "triggerKopiaBazDanych";
        private const string TriggerAutoInstalacjaWersji = "triggerAutoInstalacjaWersji";
        private const string TriggerKonfiguracjaHarmonogramu = "triggerKonfiguracjaHarmonogramu";

        private const string JobUruchomienieSHWSKlucz = "UruchomienieSHWS";
        private const string TriggerUruchomienieSHWS = "triggerUruchomienieSHWS";

        /// <summary>
        /// Also serves as the event-log threshold for failed database setup attempts, not only for
        /// SHWS.
        /// </summary>
        private const int MaxBledowUruchomieniaSHWS = 3;      //maksymalna ilość niepowodzeń uruchomienia SHWS

        /// <summary>
        /// Null until Konfiguruj is called. Every option read in this class passes it on.
        /// </summary>
        private DostepBd baza;
        /// <summary>
        /// Null while the scheduler is not started or has been stopped. It is read and replaced
        /// under blokada.
        /// </summary>
        private IScheduler scheduler;

        /// <summary>
        /// Czy harmonogram został poprawnie skonfigurowany (tzn. schedulery zostały ustawione z częstotliwościami odczytanymi z bazy danych)
        /// Jeżeli nie, to odczyt z bazy nie był możliwy i zostanie podjęta ponowna próba.
        /// </summary>
        private volatile bool harmonogramyZBazyUstawione;

        /// <summary>
        /// Czy skonfigurowano ewentualny SHWS - uruchomiono go lub zarejestrowano, że nie należy uruchamiać
        /// </summary>
        private volatile bool shwsSkonfigurowany;

        /// <summary>
        /// Guards scheduler and the trigger changes. Monitor locks are re-entrant, so
        /// UstawHarmonogramyZBazy can call the two setup methods that take the same lock.
        /// </summary>
        private readonly object blokada = new object();

        private MenedzerHarmonogram()
        {
        }

        public void Konfiguruj(DostepBd baza)
        {
            // Only stores the reference. Call it before UruchomHarmonogram.
            this.baza = baza;
        }

        /// <summary>
        /// Czy scheduler został uruchomiony i skonfigurowany z bazy danych, czyli wszystkie opcje odczytano poprawnie
        /// </summary>
        public bool CzyHarmonogramyZBazyUstawione => harmonogramyZBazyUstawione;

        public OpcjeAktualizacji DajOpcjeAktualizacji()
        {
            // The update-check job reads this to decide whether downloads are allowed.
            return OpcjeAktualizacji.OdczytajOpcjeZBazy(baza);
        }

        public void UruchomHarmonogram()
        {
            // Order matters: the two retry paths below need a running scheduler and the durable
            // retry jobs registered here. Without them, a failed first attempt would not be
            // rescheduled.
            UruchomSchedulerIZadaniaStale();
            SprobujUstawicHarmonogramyZBazy(1);
            SprobujUruchomicSHWS(1);
        }

        private void UruchomSchedulerIZadaniaStale()
        {
            lock (blokada)
            {
                // A repeated start does nothing, so the fixed jobs are not registered twice.
                if (scheduler != null) return;

                // Quartz's async calls are awaited synchronously throughout, so every method here
                // blocks until the scheduler operation completes.
                IScheduler sch = StdSchedulerFactory.GetDefaultScheduler().GetAwaiter().GetResult();
                sch.Start().GetAwaiter().GetResult();

                //ustawienie jobów i schedulerów - stałe, nie odczytywane z bazy danych              
                //czyszczenie wersji - konserwacja - o 14
                IJobDetail jobKonserwacjaWersji = JobBuilder.Create<JobKonserwacjaWersji>().WithIdentity("CzyszczenieWersji").Build();
                // The job is not durable, so with storeNonDurableWhileAwaitingScheduling set
                // Quartz keeps it only until the trigger registered next attaches to it.
                sch.AddJob(jobKonserwacjaWersji, false, true).GetAwaiter().GetResult();
                ITrigger triggerKonserwacjaWersji = TriggerBuilder.Create().WithIdentity("triggerKonserwacjaWersji").ForJob(jobKonserwacjaWersji).WithSchedule(CronScheduleBuilder.DailyAtHourAndMinute(14, 0)).Build();
                ZarejestrujTrigger(sch, triggerKonserwacjaWersji);

                //czyszczenie kopii - konserwacja - o 15
                IJobDetail jobKonserwacjaKopii = JobBuilder.Create<JobKonserwacjaKopii>().WithIdentity("CzyszczenieKopii").Build();
                sch.AddJob(jobKonserwacjaKopii, false, true).GetAwaiter().GetResult();
                ITrigger triggerKonserwacjaKopii = TriggerBuilder.Create().WithIdentity("triggerKonserwacjaKopii").ForJob(jobKonserwacjaKopii).WithSchedule(CronScheduleBuilder.DailyAtHourAndMinute(15, 0)).Build();
                ZarejestrujTrigger(sch, triggerKonserwacjaKopii);

                //sprawdzanie i pobieranie aktualizacji - co 30 min
                IJobDetail jobSprawdzAktualizacje = JobBuilder.Create<JobSprawdzAktualizacjeSystemu>().WithIdentity("AktualizacjeSystemu").Build();
                sch.AddJob(jobSprawdzAktualizacje, false, true).GetAwaiter().GetResult();
                // A simple trigger with no explicit start: it fires from registration and then
                // every 30 minutes, with no end.
                ITrigger triggerAktualizacjeSystemu = TriggerBuilder.Create().WithIdentity("triggerAktualizacjeSystemu").ForJob(jobSprawdzAktualizacje).WithSchedule(SimpleScheduleBuilder.RepeatMinutelyForever(30)).Build();
                ZarejestrujTrigger(sch, triggerAktualizacjeSystemu);

                // odswiezanie licencji - codziennie o 13:00
                IJobDetail jobOdswiezLicencje = JobBuilder.Create<JobOdswiezenieLicencji>().WithIdentity("OdswiezenieLicencji").Build();
                sch.AddJob(jobOdswiezLicencje, false, true).GetAwaiter().GetResult();
                ITrigger triggerOdswiezLicencje = TriggerBuilder.Create().WithIdentity("triggerOdswiezenieLicencji").ForJob(jobOdswiezLicencje).WithSchedule(CronScheduleBuilder.DailyAtHourAndMinute(13, 0)).Build();
                ZarejestrujTrigger(sch, triggerOdswiezLicencje);

                //job do ponownej konfiguracji triggerów dla schedulerów odczytywanych z bazy danych
                IJobDetail jobKonfiguracjaHarmonogramu = JobBuilder.Create<JobKonfiguracjaHarmonogramu>().WithIdentity(JobKonfiguracjaHarmonogramuKlucz).StoreDurably().Build();
                // Durable and without a trigger, so it stays stored until
                // ZaplanujPonownaProbeKonfiguracji attaches a one-shot retry trigger to it.
                sch.AddJob(jobKonfiguracjaHarmonogramu, true, true).GetAwaiter().GetResult();

                // uruchomienie SHWS
                IJobDetail jobUruchomienieSHWS = JobBuilder.Create<JobUruchomienieSHWS>().WithIdentity(JobUruchomienieSHWSKlucz).StoreDurably().Build();
                // The same arrangement for SHWS start retries, used by ZaplanujPonownaProbeSHWS.
                sch.AddJob(jobUruchomienieSHWS, true, true).GetAwaiter().GetResult();

                // Published only after all fixed jobs are registered, so the null checks elsewhere
                // see either no scheduler or a fully prepared one.
                scheduler = sch;
            }
        }
        /// <summary>
        /// Adds or replaces a trigger by key. RescheduleJob returns null when the old trigger could
        /// not be found and removed, and then the trigger is scheduled as new. The job it names
        /// must already be stored.
        /// </summary>
        private static void ZarejestrujTrigger(IScheduler scheduler, ITrigger trigger)
        {
            DateTimeOffset? czas = null;
            if (scheduler.CheckExists(trigger.Key).GetAwaiter().GetResult())
                czas = scheduler.RescheduleJob(trigger.Key, trigger).GetAwaiter().GetResult();
            if (czas == null)
                scheduler.ScheduleJob(trigger).GetAwaiter().GetResult();
        }

        public void ZatrzymajHarmonogram()
        {
            IScheduler sch;
            // Shutdown waits for running jobs, so it happens after the lock is released. A running
            // job that reaches a locked method of this class can still finish instead of blocking
            // on the lock.
            lock (blokada)
            {
                sch = scheduler;
                scheduler = null;  //po wykonaniu shutdown na tym schedulerze, jest on nieużywany - trzeba utworzyć nowy wywołaniem metody UruchomSchedulerIZadaniaStale
                //zerujemy ustawienie, czy harmonogram został skonfigurowany z bazy danych, tzn. wszystkie schedulery otrzymały częstotliwości poprawne odczytaneze z bazy danych
                harmonogramyZBazyUstawione = false;
                // Cleared so SHWS setup reads as unfinished until the next start.
                shwsSkonfigurowany = false;
            }
            if (sch != null)
                sch.Shutdown(waitForJobsToComplete: true).GetAwaiter().GetResult();
        }

        /// <summary>
        /// True only when the stored backup frequency converts to a valid CRON expression. A
        /// malformed value counts as undefined, and the conversion logs a warning.
        /// </summary>
        public bool CzyHarmonogramKopiiZdefiniowany()
        {
            OpcjeHarmonogramu opcjeHarmonogramu = OpcjeHarmonogramu.OdczytajOpcjeZBazy(baza);
            return !string.IsNullOrEmpty(DajWyrazenieCron(opcjeHarmonogramu.HarmonogramKopiiCzestotliwosc));
        }

        /// <summary>
        /// Returns null for an empty value or one that gives no valid CRON expression. Example:
        /// "{2:5}|1|2|3|4|5" gives "dni robocze o godzinie 02:05".
        /// </summary>
        public string DajOpisSlownyHarmonogramuKopii()
        {
            string opis = null;
            OpcjeHarmonogramu opcjeHarmonogramu = OpcjeHarmonogramu.OdczytajOpcjeZBazy(baza);
            // The CRON conversion serves only as validation here; the text is built from the raw
            // frequency.
            string utworzonePoprawnieWyrazenieCron = DajWyrazenieCron(opcjeHarmonogramu.HarmonogramKopiiCzestotliwosc);
            if (!string.IsNullOrEmpty(utworzonePoprawnieWyrazenieCron))
            {
                // A non-null CRON result guarantees a well-formed '{H:M}' first part, so parsing
                // it again cannot fail.
                string[] czestotliwosci = opcjeHarmonogramu.HarmonogramKopiiCzestotliwosc.Split(separator: '|');
                if (czestotliwosci[0].StartsWith("{") && czestotliwosci[0].EndsWith("}"))
                {
                    int indexDwukropka = czestotliwosci[0].IndexOf(':');
                    // The hour lies between the opening brace and the colon, and the minute
                    // between the colon and the closing brace. '{2:5}' gives hour 2 and minute 5.
                    int godzina = int.Parse(czestotliwosci[0].Substring(1, indexDwukropka - 1));
                    int minuta = int.Parse(czestotliwosci[0].Substring(indexDwukropka + 1, czestotliwosci[0].Length - indexDwukropka - 2));

                    czestotliwosci = czestotliwosci.Skip(1).ToArray();
                    // Day tokens are matched exactly, Monday as '1' through Sunday as '7'. Any
                    // other token is ignored in the description.
                    bool pon = czestotliwosci.Contains("1");
                    bool wt = czestotliwosci.Contains("2");
                    bool sr = czestotliwosci.Contains("3");
                    bool cz = czestotliwosci.Contains("4");
                    bool pt = czestotliwosci.Contains("5");
                    bool sob = czestotliwosci.Contains("6");
                    bool niedz = czestotliwosci.Contains("7");

                    if (pon && wt && sr && cz && pt && sob && niedz)
                    {
                        opis = string.Format("codziennie o godzinie {0:00}:{1:00}", godzina, minuta);
                    }
                    else if (pon && wt && sr && cz && pt && !sob && !niedz)
                    {
                        opis = string.Format("dni robocze o godzinie {0:00}:{1:00}", godzina, minuta);
                    }
                    else
                    {
                        // Any other set lists the chosen days in Monday-to-Sunday order whatever
                        // their stored order. For example, '{2:5}|3|1' gives 'pon, śr o godzinie
                        // 02:05'.
                        List<string> dni = new List<string>();
                        if (pon) dni.Add("pon");
                        if (wt) dni.Add("wt");
                        if (sr) dni.Add("śr");
                        if (cz) dni.Add("czw");
                        if (pt) dni.Add("pt");
                        if (sob) dni.Add("sob");
                        if (niedz) dni.Add("nie");

                        opis = string.Format("{0} o godzinie {1:00}:{2:00}", string.Join(", ", dni), godzina, minuta);
                    }
                }
            }
            return opis;
        }

        /// <summary>
        /// Odczytuje opcje harmonogramu z bazy danych i ustawia go: kopia bazy danych, instalacja aktualizacji.
        /// </summary>
        public void UstawHarmonogramyZBazy()
        {
            // Both triggers, the flag and the retry cancellation are handled under one lock, so a
            // stop cannot slip in between them.
            lock (blokada)
            {
                //nie uruchomiono schedulera
                if (scheduler == null || scheduler.IsShutdown)
                {
                    throw new InvalidOperationException("Harmonogram nie został uruchomiony - nie można ustawić zadań odczytywanych z bazy danych.");
                }

                // If either setup throws, the flag stays false and the exception reaches the
                // caller. A backup trigger already set by the first call is kept.
                UstawHarmonogramKopiiBazyDanych();
                UstawHarmonogramAutoInstalAktualizacji();
                harmonogramyZBazyUstawione = true;
                // Without this, a retry scheduled by an earlier failure would still fire and
                // repeat the setup.
                AnulujPonownaProbeKonfiguracji();

                string info = "Harmonogram zadań odczytany z bazy danych został ustawiony. " +
                              DajOpisTriggera(new TriggerKey(TriggerKopiaBazDanych)) + " " +
                              DajOpisTriggera(new TriggerKey(TriggerAutoInstalacjaWersji));
                // Written through LogAwaryjny, like the setup failure messages below.
                LogAwaryjny.LogujInformacje(GrupaLogKonserwacja, info);
            }
        }

        /// <summary>
        /// Prόbuje odczytać opcje harmonogramu z bazy danych i ustawic go: kopia bazy danych, instalacja aktualizacji.
        /// W przypadku niepowodzenia planuje ponowna probę.
        /// </summary>
        /// <param name="numerProby">Numer odczytu harmonogramu</param>
        internal void SprobujUstawicHarmonogramyZBazy(int numerProby)
        {
            // Never throws: any failure is logged and becomes a retry scheduled with the attempt
            // number plus one.
            try
            {
                //Ustawienie schedulerów, odczytujemy z bazy danych 
                UstawHarmonogramyZBazy();
            }
            catch (Exception blad)
            {
                //Wystąpiono błąd przy ustawianiu harmonogramu na podstawie danych odczytanych z bazy danych

                //planujemy ponowny odczyt opcji, opóźnienie zwiększamy z każdą próbą
                TimeSpan opoznienie = DajOpoznieniePonownejProby(numerProby);

                // The delay is shown in minutes, so the first attempt's 30 seconds appear as 0.5
                // and the 15 minutes used from the fifth attempt as 15.
                string info = string.Format("Nie udało się ustawić harmonogramu zadań odczytywanego z bazy danych (zadania \"{0}\" i \"{1}\"). Najczęstsza przyczyna: serwer bazy danych nie pracuje w momencie uruchomienia usługi. Numer próby: {2}. Kolejna próba za {3:0.##} min. Błąd: {4}",
                                            JobKopiaBazDanych, JobAutoInstalacjaWersji, numerProby, opoznienie.TotalMinutes, blad);

                //logujemy pierwsze trzy wystąpienia i kolejne co 4 wystąpienie - żeby nie zaśmiecać logów
                bool logujError = numerProby <= MaxBledowUruchomieniaSHWS || numerProby % 4 == 0;

                // Attempts 1, 2, 3, 4, 8, 12, 16 and so on pass true for the event log. The others
                // pass false and are still logged.
                LogAwaryjny.Loguj(GrupaLogKonserwacja, info, EventLogEntryType.Error, czyDoDziennikaZdarzen: logujError);

                // If the scheduler has stopped in the meantime, nothing is scheduled and the
                // retries end.
                ZaplanujPonownaProbeKonfiguracji(numerProby + 1, opoznienie);
            }
        }

        /// <summary>
        /// Wylicza opoznienie ponownej proby, zależnie od numeru próby
        /// </summary>
        /// <param name="numerProby"></param>
        /// <returns></returns>
        private static TimeSpan DajOpoznieniePonownejProby(int numerProby)
        {
            // Attempts 1 to 4 wait 30 s, 60 s, 120 s and 5 min. Attempt 5 and later wait 15 min,
            // and so does any value below 1.
            switch (numerProby)
            {
                case 1:
                    return TimeSpan.FromSeconds(30);
                case 2:
                    return TimeSpan.FromSeconds(60);
                case 3:
                    return TimeSpan.FromSeconds(120);
                case 4:
                    return TimeSpan.FromMinutes(5);
                default:
                    return TimeSpan.FromMinutes(15);
            }
        }

        /// <summary>
        /// Informuje scheduler o potrzebie ponownego uruchomienia zadania odczytującego opcje harmonogramu z bazy danych
        /// i ustawienia harmonogramu kopii bazy danych oraz instalacji aktualizacji.
        /// </summary>
        /// <param name="numerProby">Numerproby ustawienia harmonogramu</param>
        /// <param name="opoznienie">Opóźnienie</param>
        private void ZaplanujPonownaProbeKonfiguracji(int numerProby, TimeSpan opoznienie)
        {
            // Called from catch blocks, so its own failure is logged and swallowed rather than
            // hiding the original error.
            try
            {
                lock (blokada)
                {
                    // After a stop, no retry is scheduled.
                    if (scheduler == null || scheduler.IsShutdown)
                    {
                        //nie uruchomiono schedulera lub zatrzymano - nie planujemy wywołania funkcji odczytującej harmonogram z bazy
                        return;
                    }
                    // The fixed trigger key means a new retry replaces any earlier pending one, so
                    // at most one configuration retry waits at a time. With no schedule, the
                    // trigger fires once at StartAt.
                    ITrigger newTrigger = TriggerBuilder.Create()
                                               .WithIdentity(TriggerKonfiguracjaHarmonogramu)
                                               .ForJob(JobKonfiguracjaHarmonogramuKlucz)
                                               .StartAt(DateTimeOffset.Now.Add(opoznienie))
                                               .UsingJobData(JobKonfiguracjaHarmonogramu.DaneNumerProby, numerProby)
                                               .Build();
                    ZarejestrujTrigger(scheduler, newTrigger);
                }
            }
            catch (Exception ex)
            {
                LogAwaryjny.LogujBlad(GrupaLogKonserwacja, "Nie udało się zlecić ponownej próby ustawienia harmonogramu z bazy danych: " + ex);
            }
        }

        /// <summary>
        /// Zaznacza, ze odczyt harmonogramu z bazy danych zakończył sie powodzeniem, kasujemy ewentualne oczekujące triggery w jobie 
        /// odczytującym opcje i ustawiającym schedulery.
        /// </summary>
        private void AnulujPonownaProbeKonfiguracji()
        {
            // Runs inside the caller's lock after UstawHarmonogramyZBazy has checked that the
            // scheduler is live. Failures are ignored so a successful setup is not reported as
            // failed.
            try
            {
                TriggerKey klucz = new TriggerKey(TriggerKonfiguracjaHarmonogramu);
                if (scheduler.CheckExists(klucz).GetAwaiter().GetResult())
                {
                    scheduler.UnscheduleJob(klucz).GetAwaiter().GetResult();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Builds a log fragment for one trigger. It never throws, because read errors become part
        /// of the text.
        /// </summary>
        private string DajOpisTriggera(TriggerKey klucz)
        {
            string wynik;
            try
            {
                ITrigger trigger = scheduler.GetTrigger(klucz).GetAwaiter().GetResult();
                if (trigger == null)
                {
                    wynik = string.Format("[{0}: BRAK TRIGGERA]", klucz.Name);
                }
                else
                {
                    ICronTrigger cronTrigger = trigger as ICronTrigger;
                    // The far-future placeholder triggers set when no frequency applies are simple
                    // triggers, so they appear here as having no CRON expression.
                    string cron = cronTrigger == null ? "(brak wyrażenia CRON - zadanie nie będzie uruchamiane)" : cronTrigger.CronExpressionString;
                    // The next fire time is converted from UTC to local time. The text is 'brak'
                    // when Quartz reports none.
                    string czas = trigger.GetNextFireTimeUtc()?.ToLocalTime().DateTime.ToString("yyyy-MM-dd HH:mm:ss") ?? "brak";
                    wynik = string.Format("[{0}: CRON=\"{1}\", najbliższe uruchomienie={2}]", klucz.Name, cron, czas);
                }
            }
            catch (Exception ex)
            {
                wynik = string.Format("[{0}: nie udało się odczytać triggera: {1}]", klucz.Name, ex.Message);
            }
            return wynik;
        }

        /// <summary>
        /// Reads the backup frequency and replaces the backup trigger. A convertible frequency
        /// gives a CRON trigger; otherwise a one-shot trigger is set a hundred years ahead, which
        /// keeps a trigger under the key without it firing in practice. Throws when the scheduler
        /// is not running.
        /// </summary>
        public void UstawHarmonogramKopiiBazyDanych()
        {
            lock (blokada)
            {
                //nie uruchomiono schedulera
                if (scheduler == null || scheduler.IsShutdown)
                {
                    throw new InvalidOperationException("Harmonogram nie został uruchomiony - nie można ustawić zadania kopii bazy danych.");
                }

                OpcjeHarmonogramu opcjeHarmonogramu = OpcjeHarmonogramu.OdczytajOpcjeZBazy(baza);
                string czestotliwosc = DajWyrazenieCron(opcjeHarmonogramu.HarmonogramKopiiCzestotliwosc);

                // The job is created, as durable, only when missing, so a repeat call only swaps
                // the trigger.
                IJobDetail jobBackup = scheduler.GetJobDetail(new JobKey(JobKopiaBazDanych)).GetAwaiter().GetResult();

                //nie mamy jeszcze joba backupu
                if (jobBackup == null)
                {
                    // Ustawianie zadania wykonywania kopii bazy danych
                    jobBackup = JobBuilder.Create<JobKopiaBazyDanych>()
                   .WithIdentity(JobKopiaBazDanych)
                   .StoreDurably()
                   .Build();
                    scheduler.AddJob(jobBackup, replace: true, storeNonDurableWhileAwaitingScheduling: true).GetAwaiter().GetResult();
                }

                TriggerBuilder triggerBackupBuilder = TriggerBuilder.Create().WithIdentity(TriggerKopiaBazDanych).ForJob(jobBackup);
                ITrigger triggerKopiaBazyDanych;
                // Empty means no frequency is stored, or the stored value failed conversion.
                if (string.IsNullOrEmpty(czestotliwosc))
                {
                    triggerKopiaBazyDanych = triggerBackupBuilder.StartAt(DateTimeOffset.Now.AddYears(100)).Build();
                }
                else
                {
                    triggerKopiaBazyDanych = triggerBackupBuilder.WithSchedule(CronScheduleBuilder.CronSchedule(czestotliwosc)).Build();
                }

                ZarejestrujTrigger(scheduler, triggerKopiaBazyDanych);
            }
        }

        /// <summary>
        /// Follows the backup trigger's pattern, adding the CzyInstalowacAutomatycznie option. With
        /// automatic install off, the trigger is parked a hundred years ahead even when a valid
        /// frequency is stored.
        /// </summary>
        public void UstawHarmonogramAutoInstalAktualizacji()
        {
            lock (blokada)
            {
                //nie uruchomiono schedulera
                if (scheduler == null || scheduler.IsShutdown)
                {
                    throw new InvalidOperationException("Harmonogram nie został uruchomiony - nie można ustawić zadania instalacji aktualizacji.");
                }

                OpcjeAktualizacji opcjeAktualizacji = OpcjeAktualizacji.OdczytajOpcjeZBazy(baza);
                // The conversion runs before the enabled check, so an invalid stored frequency is
                // logged even when automatic install is off.
                string czestotliwosc = DajWyrazenieCron(opcjeAktualizacji.HarmonogramAutoInstalacjiCzestotliwosc);

                IJobDetail jobAktualizacje = scheduler.GetJobDetail(new JobKey(JobAutoInstalacjaWersji)).GetAwaiter().GetResult();

                //nie mamy jeszcze joba aktualizacji
                if (jobAktualizacje == null)
                {
                    // Ustawianie zadania instalacji wersji
                    jobAktualizacje = JobBuilder.Create<JobInstalacjaWersji>()
                        .WithIdentity(JobAutoInstalacjaWersji)
                        .StoreDurably()
                        .Build();
                    scheduler.AddJob(jobAktualizacje, replace: true, storeNonDurableWhileAwaitingScheduling: true).GetAwaiter().GetResult();
                }

                TriggerBuilder triggerAktualizacjeBackupBuilder = TriggerBuilder.Create().WithIdentity(TriggerAutoInstalacjaWersji).ForJob(jobAktualizacje);
                ITrigger triggerAktualizacjeBackup;
                // Either condition alone parks the trigger.
                if (!opcjeAktualizacji.CzyInstalowacAutomatycznie || string.IsNullOrEmpty(czestotliwosc))
                {
                    //jeżeli instalacja jest wyłączona lub nie mamy podanego wyrażenia cron
                    triggerAktualizacjeBackup = triggerAktualizacjeBackupBuilder.StartAt(DateTimeOffset.Now.AddYears(100)).Build();
                }
                else
                {
                    triggerAktualizacjeBackup = triggerAktualizacjeBackupBuilder.WithSchedule(CronScheduleBuilder.CronSchedule(czestotliwosc)).Build();
                }

                ZarejestrujTrigger(scheduler, triggerAktualizacjeBackup);
            }
        }

        /// <summary>
        /// Jeżeli wystąpią błędy w interpretacji częstotliwości (są to pojedyncze klucze, oddzielone znakiem "|") to zwracamy null - po prostu nie ustawiamy takiej 
        /// częstotliwości by JOB był wykonywany
        /// </summary>
        /// <param name="wyrazenieDtCzestotliwosc"></param>
        /// <returns></returns>
        private string DajWyrazenieCron(string wyrazenieDtCzestotliwosc)
        {
            // Converts '{H:M}|d|d...', with days from Monday=1 to Sunday=7, into a Quartz
            // expression 'seconds minutes hours ? * days', where Quartz counts Sunday=1 to
            // Saturday=7. Example: '{2:5}|1|2|3|4|5' gives '0 5 2 ? * 2,3,4,5,6'. Returns null for
            // empty input, for a first part without braces (with no log), for numbers that fail to
            // parse, and for a result Quartz rejects.
            string wyrazenieCron = null;
            try
            {
                if (!string.IsNullOrEmpty(wyrazenieDtCzestotliwosc))
                {
                    string[] czestotliwosci = wyrazenieDtCzestotliwosc.Split(separator: '|');
                    if (czestotliwosci[0].StartsWith("{") && czestotliwosci[0].EndsWith("}"))
                    {
                        int indexDwukropka = czestotliwosci[0].IndexOf(':');
                        int godzina = int.Parse(czestotliwosci[0].Substring(1, indexDwukropka - 1));
                        int minuta = int.Parse(czestotliwosci[0].Substring(indexDwukropka + 1, czestotliwosci[0].Length - indexDwukropka - 2));

                        //odczyt czestotliwosci - w cron niedziela to 1, w opcjach dni liczone od poniedziałku (1) do niedzieli (7)
                        for (int ix = 1; ix < czestotliwosci.Length; ix++)
                        {
                            // Tokens outside 1 to 7 pass through unchanged and are left to the
                            // validity check.
                            switch (czestotliwosci[ix])
                            {
                                case "1": czestotliwosci[ix] = "2"; break;
                                case "2": czestotliwosci[ix] = "3"; break;
                                case "3": czestotliwosci[ix] = "4"; break;
                                case "4": czestotliwosci[ix] = "5"; break;
                                case "5": czestotliwosci[ix] = "6"; break;
                                case "6": czestotliwosci[ix] = "7"; break;
                                case "7": czestotliwosci[ix] = "1"; break;
                            }
                        }
                        // The time part is skipped. For example, days 1 and 7 become '2,1'.
                        string dni = string.Join(",", czestotliwosci.Skip(1));

                        // Quartz requires '?' in one of day-of-month and day-of-week, here
                        // day-of-month, since the days are given as day-of-week.
                        wyrazenieCron = string.Format("0 {0} {1} ? * {2}", minuta, godzina, dni);
                        // Hour and minute ranges are checked only here. For example, '{25:0}'
                        // gives hour 25 and is rejected.
                        if (!CronExpression.IsValidExpression(wyrazenieCron))
                        {
                            LogujOstrzezenieBezpiecznie(string.Format("Wyrażenie CRON \"{0}\" wyliczone z częstotliwości \"{1}\" jest niepoprawne - zadanie nie będzie uruchamiane.", wyrazenieCron, wyrazenieDtCzestotliwosc));
                            wyrazenieCron = null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached, for example, when the text between the braces is not numeric. The null
                // result leaves the job unscheduled.
                wyrazenieCron = null;
                LogujOstrzezenieBezpiecznie(string.Format("Nie udało się zinterpretować częstotliwości wykonania kopii bezpieczeństwa bazy danych \"{0}\": {1}", wyrazenieDtCzestotliwosc, ex.Message));
            }
            return wyrazenieCron;
        }

        /// <summary>
        /// Used on paths that must not throw. If the regular log fails, the message goes to
        /// LogAwaryjny instead.
        /// </summary>
        private static void LogujOstrzezenieBezpiecznie(string wiadomosc)
        {
            try
            {
                Log.Instancja.LogujOstrzezenie(GrupaLogKonserwacja, wiadomosc);
            }
            catch
            {
                LogAwaryjny.LogujOstrzezenie(GrupaLogKonserwacja, wiadomosc);
            }
        }


        /// <summary>
        /// Czy wewnętrzny serwer WWW (SHWS) został skonfigurowany - uruchomiony albo zarejestrowano, że nie należy go uruchamiać.
        /// </summary>
        public bool CzySHWSSkonfigurowany => shwsSkonfigurowany;

        /// <summary>
        /// Próbuje uruchomić wewnętrzny serwer WWW (SHWS), o ile to potrzebne. W przypadku niepowodzenia planuje kolejną próbę.
        /// </summary>
        /// <param name="numerProby">Numer ordinalny kolejnej próby uruchomienia SHWS</param>
        internal void SprobujUruchomicSHWS(int numerProby)
        {
            // Only an exception, such as a failing options read, leads to a retry. A start that
            // returns an error text still ends configuration, leaving a new start to applied SHWS
            // options or a service restart, as the logged message says.
            try
            {
                //czy serwer SHWS jest już uruchomiony
                if (SelfHostedWebServer.MenedzerSHWebServer.Instancja.CzyUruchomionoSHWS)
                {
                    // Already running: there is nothing to start, but any pending retry is still
                    // cancelled.
                    ZakonczKonfiguracjeSHWS();
                    return;
                }

                //czy włączony w opcjach
                if (!CntrlOptions.DajSlownik(baza).CzySHWSWlaczone())
                {
                    ZakonczKonfiguracjeSHWS();
                    LogAwaryjny.Loguj(SelfHostedWebServer.MenedzerSHWebServer.SHWSLogGroup, "Wewnętrzny serwer WWW jest wyłączony w opcjach - nie uruchamiam go.", EventLogEntryType.Information, czyDoDziennikaZdarzen: false);
                    return;
                }

                //uruchamiamy serwer
                string blad = SelfHostedWebServer.MenedzerSHWebServer.Instancja.UruchomSHWS();

                // Marked as configured before the result is checked, so a reported error also ends
                // the attempts.
                ZakonczKonfiguracjeSHWS();
                // An empty or null result from UruchomSHWS means the server started.
                if (string.IsNullOrEmpty(blad))
                {
                    LogAwaryjny.LogujInformacje(SelfHostedWebServer.MenedzerSHWebServer.SHWSLogGroup, "Uruchomiono wewnętrzny serwer WWW pod adresem: " + SelfHostedWebServer.MenedzerSHWebServer.Instancja.SHWSUri);
                }
                else
                {
                    LogAwaryjny.LogujBlad(SelfHostedWebServer.MenedzerSHWebServer.SHWSLogGroup, string.Format("Nie udało się uruchomić wewnętrznego serwera WWW. Serwer zostanie uruchomiony po zastosowaniu opcji SHWS albo po ponownym uruchomieniu usługi. Błąd: {0}", blad));
                }
            }
            catch (Exception ex)
            {
                // Uses the same delay sequence as the database setup retries.
                TimeSpan opoznienie = DajOpoznieniePonownejProby(numerProby);

                string info = string.Format("Nie udało się uruchomić wewnętrznego serwera WWW. Najczęstsza przyczyna: serwer bazy danych nie pracuje w momencie uruchomienia usługi. Numer próby: {0}. Kolejna próba za {1:0.##} min. Błąd: {2}",
                                            numerProby, opoznienie.TotalMinutes, ex);

                //logujemy pierwsze trzy wystąpienia i kolejne co 4 wystąpienie - żeby nie zaśmiecać logów
                bool logujError = numerProby <= MaxBledowUruchomieniaSHWS || numerProby % 4 == 0;

                LogAwaryjny.Loguj(SelfHostedWebServer.MenedzerSHWebServer.SHWSLogGroup, info, EventLogEntryType.Error, czyDoDziennikaZdarzen: logujError);

                // The retry fires the durable SHWS job with the next attempt number. Nothing is
                // scheduled when the scheduler is stopped.
                ZaplanujPonownaProbeSHWS(numerProby + 1, opoznienie);
            }
        }

        /// <summary>
        /// Each path in SprobujUruchomicSHWS that ends SHWS setup without an exception goes through
        /// here, so the flag and the retry trigger change together.
        /// </summary>
        private void ZakonczKonfiguracjeSHWS()
        {
            shwsSkonfigurowany = true;
            AnulujPonownaProbeSHWS();
        }

        /// <summary>
        /// Informuje scheduler o potrzebie ponownego uruchomienia triggera który uruchamia serwer WWW
        /// </summary>
        /// <param name="numerProby">Numer ordinalny kolejnej próby uruchomienia SHWS</param>
        /// <param name="opoznienie">Opóźnienie</param>
        private void ZaplanujPonownaProbeSHWS(int numerProby, TimeSpan opoznienie)
        {
            // Mirrors ZaplanujPonownaProbeKonfiguracji for the SHWS job. Its own trigger key lets
            // both retries be pending at once.
            try
            {
                lock (blokada)
                {
                    if (scheduler == null || scheduler.IsShutdown)
                    {
                        //nie uruchomiono schedulera lub zatrzymano - nie planujemy wywołania funkcji uruchamiającej SHWS
                        return;
                    }
                    ITrigger newTrigger = TriggerBuilder.Create()
                                               .WithIdentity(TriggerUruchomienieSHWS)
                                               .ForJob(JobUruchomienieSHWSKlucz)
                                               .StartAt(DateTimeOffset.Now.Add(opoznienie))
                                               .UsingJobData(JobUruchomienieSHWS.DaneNumerProby, numerProby)
                                               .Build();
                    // Replaces an earlier pending SHWS retry under the same key.
                    ZarejestrujTrigger(scheduler, newTrigger);
                }
            }
            catch (Exception ex)
            {
                LogAwaryjny.LogujBlad(SelfHostedWebServer.MenedzerSHWebServer.SHWSLogGroup, "Nie udało się zlecić ponownej próby uruchomienia wewnętrznego serwera WWW: " + ex);
            }
        }

        /// <summary>
        /// Zaznacza, ze konfiguracja serwera WWW została zakończona - kasujemy ewentualne oczekujące triggery w jobie 
        /// uruchamiającym serwer WWW.
        /// </summary>
        private void AnulujPonownaProbeSHWS()
        {
            // Unlike AnulujPonownaProbeKonfiguracji, it takes the lock and checks the scheduler
            // itself, because SprobujUruchomicSHWS calls it without holding the lock and the
            // scheduler may be stopped.
            try
            {
                lock (blokada)
                {
                    if (scheduler == null || scheduler.IsShutdown)
                    {
                        //nie uruchomiono schedulera
                        return;
                    }

                    TriggerKey klucz = new TriggerKey(TriggerUruchomienieSHWS);
                    if (scheduler.CheckExists(klucz).GetAwaiter().GetResult())
                    {
                        scheduler.UnscheduleJob(klucz).GetAwaiter().GetResult();
                    }
                }
            }
            catch
            {
            }
        }
    }
}

/*
 * Runs the Windows service class inside the test process. Each start recreates an empty Usluga
 * database and empty install folders beside the service assembly, then calls the protected OnStart
 * by reflection; Zatrzymaj calls OnStop. Zdalny gives remoting proxies to the objects the service
 * exposes. WykonajZadanie fires a scheduled job of the process's default Quartz scheduler at once
 * and blocks until a listener reports that the job has finished.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Infra.Bazy;
using Quartz;
using Quartz.Impl;
using Quartz.Impl.Matchers;

namespace Security.Tests {
    /// <summary>Starts and stops LoginManagerService in this process the way mono-service does: OnStart, then OnStop.</summary>
    public static class Usluga {
        /// <summary>
        /// The TCP port that remoting URLs are built on.
        /// </summary>
        public const int PortRemoting = 14341;

        public static string Katalog {
            get { return Path.GetDirectoryName(typeof(LoginManagerService.LoginManagerService).Assembly.Location); }
        }

        /// <summary>A fresh database Usluga (the one App.config names), the install folders, then OnStart.</summary>
        public static LoginManagerService.LoginManagerService Uruchom(SerwerSql serwer) {
            // Pooled connections still open to Usluga from an earlier run would keep DROP DATABASE
            // from succeeding.
            System.Data.SqlClient.SqlConnection.ClearAllPools();
            DostepBd master = new SqlServSQL(serwer.ConnectionString("master"));
            try {
                // Errors are ignored, so a first run without the database still works.
                master.PolBezW("DROP DATABASE [Usluga]");
            }
            catch(Exception) {
            }
            master.PolBezW("CREATE DATABASE [Usluga]");
            // Each folder is deleted with its contents and created again empty.
            foreach(string folder in new[] { "Licencje", "Wersje", "Kopie", "Lib", "SHWS" }) {
                if(Directory.Exists(Path.Combine(Katalog, folder))) {
                    Directory.Delete(Path.Combine(Katalog, folder), true);
                }
                Directory.CreateDirectory(Path.Combine(Katalog, folder));
            }
            LoginManagerService.LoginManagerService usluga = new LoginManagerService.LoginManagerService();
            // OnStart is protected, so it is called by reflection with an empty argument array.
            Wywolaj(usluga, "OnStart", new object[] { new string[0] });
            return usluga;
        }

        public static void Zatrzymaj(LoginManagerService.LoginManagerService usluga) {
            Wywolaj(usluga, "OnStop", new object[0]);
        }

        private static void Wywolaj(object usluga, string metoda, object[] argumenty) {
            usluga.GetType().GetMethod(metoda, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(usluga, argumenty);
        }

        public static T Zdalny<T>(string obiekt) {
            // Returns a .NET Remoting proxy for the object registered under that name on the
            // remoting port; no connection is made until a member is used.
            return (T)Activator.GetObject(typeof(T), "tcp://localhost:" + PortRemoting + "/" + obiekt);
        }
    
        public static IScheduler Harmonogram {
            // The factory's default scheduler of this process, the same instance on every call.
            get { return StdSchedulerFactory.GetDefaultScheduler().GetAwaiter().GetResult(); }
        }

        /// <summary>Fires the service's job now (TriggerJob) and waits until it ends; returns its error, if any.</summary>
        public static JobExecutionException WykonajZadanie(string zadanie) {
            Sluchacz sluchacz = new Sluchacz();
            // The listener only hears about this one job key.
            Harmonogram.ListenerManager.AddJobListener(sluchacz, KeyMatcher<JobKey>.KeyEquals(new JobKey(zadanie)));
            try {
                Harmonogram.TriggerJob(new JobKey(zadanie)).GetAwaiter().GetResult();
                // Waits up to 60 seconds for the job to end, then throws a TimeoutException naming
                // the job.
                if(!sluchacz.Koniec.Wait(60000)) {
                    throw new TimeoutException(zadanie);
                }
                return sluchacz.Blad;
            }
            finally {
                // Removed whatever the outcome, so listeners do not pile up across calls.
                Harmonogram.ListenerManager.RemoveJobListener(sluchacz.Name);
            }
        }

        private class Sluchacz : IJobListener {
            public readonly ManualResetEventSlim Koniec = new ManualResetEventSlim();
            public JobExecutionException Blad;

            /// <summary>
            /// A unique name, so that removal takes off only this listener.
            /// </summary>
            public string Name { get; } = Guid.NewGuid().ToString();

            public Task JobToBeExecuted(IJobExecutionContext context, CancellationToken cancellationToken = default(CancellationToken)) {
                return Task.CompletedTask;
            }

            public Task JobExecutionVetoed(IJobExecutionContext context, CancellationToken cancellationToken = default(CancellationToken)) {
                return Task.CompletedTask;
            }

            public Task JobWasExecuted(IJobExecutionContext context, JobExecutionException jobException, CancellationToken cancellationToken = default(CancellationToken)) {
                // Blad is set before the event is signalled, so the waiting caller reads it after
                // Wait returns.
                Blad = jobException;
                Koniec.Set();
                return Task.CompletedTask;
            }
        }
    }
}

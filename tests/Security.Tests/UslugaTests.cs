/*
 * Integration tests that start the service against the shared SQL server fixture and check what a
 * fresh start sets up: the database version, both remote endpoints and the Quartz triggers. They
 * also check that stopping the service releases the remoting port, and that a working database can
 * be created, found and dropped through its own connection string.
 */
using System;
using System.Net;
using System.Net.Sockets;
using Infra.Bazy;
using Infra.Bezpieczenstwo;
using Infra.LoginManager;
using InfraLauncherContracts;
using Quartz;
using Quartz.Impl;
using Xunit;

namespace Security.Tests {
    /// <summary>
    /// All tests in the sql collection get the injected SerwerSql fixture, and xUnit does not run
    /// tests of one collection in parallel.
    /// </summary>
    [Collection("sql")]
    public class UslugaTests {
        private readonly SerwerSql serwer;

        public UslugaTests(SerwerSql serwer) {
            this.serwer = serwer;
        }

        [Fact]
        public void StartNaNowejBazieIZatrzymanieZwalniaPort() {
            LoginManagerService.LoginManagerService usluga = Usluga.Uruchom(serwer);
            try {
                DostepBd baza = new SqlServSQL(serwer.ConnectionString("Usluga"));
                // A freshly started service is expected to bring its database to the current
                // version, and the Licencje table must already be queryable.
                Assert.Equal(Initializer.BiezacaWersjaBazyInfraSecurity, new Initializer(baza).DajWersjeBazy());
                baza.PolBezW("select count(*) from Licencje");

                Assert.False(Usluga.Zdalny<ILoginInterface2>("RemoteLoginManager").CzyBlokadaLogowania());
                Assert.Equal(new Version(0, 0), Usluga.Zdalny<IInfraLauncher>("InfraLauncher").LauncherDajNumerWersji());

                // The triggers are read from Quartz's default scheduler, so the service must
                // register them there; all four names must exist.
                IScheduler harmonogram = StdSchedulerFactory.GetDefaultScheduler().GetAwaiter().GetResult();
                Assert.True(harmonogram.IsStarted);
                foreach(string trigger in new[] { "triggerKonserwacjaWersji", "triggerKonserwacjaKopii", "triggerAktualizacjeSystemu", "triggerOdswiezenieLicencji" }) {
                    Assert.True(harmonogram.CheckExists(new TriggerKey(trigger)).GetAwaiter().GetResult(), trigger);
                }
            }
            finally {
                // Stopping in finally also runs when an assertion fails, so the port check below
                // does not meet a running service.
                Usluga.Zatrzymaj(usluga);
            }

            // Binding the remoting port on all interfaces throws a SocketException if the stopped
            // service still holds it.
            TcpListener port = new TcpListener(IPAddress.Any, Usluga.PortRemoting);
            port.Start();
            port.Stop();
        }

        /// <summary>The working database of a copy without personal data: created and dropped through its own connection string.</summary>
        [Fact]
        public void BazaRoboczaTworzonaIUsuwanaPrzezWlasnyConnectionString() {
            // A fresh GUID in format N gives 32 hex digits without hyphens, so each run gets its
            // own database name.
            string polaczenie = serwer.ConnectionString("Robocza" + Guid.NewGuid().ToString("N"));
            LoginManagerService.ObslugaBaz.MenedzerBazDanych menedzer = LoginManagerService.ObslugaBaz.MenedzerBazDanych.Instancja;

            Assert.True(menedzer.StworzBazeDanych(polaczenie));
            Assert.True(menedzer.CzyBazaSQLServerIstnieje(polaczenie));
            Assert.True(menedzer.UsunBazeDanych(polaczenie));
            Assert.False(menedzer.CzyBazaSQLServerIstnieje(polaczenie));
        }
    }
}

/*
 * Tests that a folder holding the SHWS plugin loads it into a separate AppDomain, that it answers
 * HTTP until stopped, and that unloading leaves no domain loaded. Also tests that a folder without
 * the plugin fails to load and leaves no domain behind.
 */
using System;
using System.IO;
using System.Net;
using LoginManagerWebServiceContracts;
using Xunit;

namespace Security.Tests {
    public class WtyczkaSHWSTests {
        [Fact]
        public void WtyczkaZFolderuOdpowiadaNaHttpIZwalniaDomene() {
            string folder = Pomocnicy.FolderZWtyczkaSHWS();
            using(SHWSAppDomainObsluga obsluga = new SHWSAppDomainObsluga(folder)) {
                obsluga.ZaladujBibliotekeWNowymAppDomain();
                Uri uri = new Uri("http://127.0.0.1:" + Pomocnicy.WolnyPort() + "/");
                // The test expects an empty string from Start as the result of a successful start.
                Assert.Equal("", obsluga.ObiektUslugi.Start(uri));
                using(WebClient klient = new WebClient()) {
                    Assert.Contains("SelfHostedWebServer", klient.DownloadString(uri));
                }
                // Stop must succeed before the domain is removed, and afterwards the loaded flag
                // must be false.
                Assert.True(obsluga.ObiektUslugi.Stop());
                obsluga.UsunAppDomain();
                Assert.False(obsluga.CzyBibliotekaZaladowana);
            }
        }

        [Fact]
        public void FolderBezWtyczkiNieZostawiaDomeny() {
            string folder = Pomocnicy.NowyFolder();
            File.WriteAllText(Path.Combine(folder, "nic.txt"), "");
            SHWSAppDomainObsluga obsluga = new SHWSAppDomainObsluga(folder);
            // A folder holding only an unrelated text file must make loading throw
            // InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => obsluga.ZaladujBibliotekeWNowymAppDomain());
            Assert.False(obsluga.CzyBibliotekaZaladowana);
        }
    }
}

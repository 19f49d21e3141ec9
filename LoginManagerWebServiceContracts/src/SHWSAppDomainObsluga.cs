/*
 * Loads a self-hosted web server implementation into a separate application domain, so that it can
 * be unloaded later. The loader creates a child domain whose friendly name is the plugin
 * directory. It then creates this same class inside that domain through remoting and calls
 * DajObiektUslugi on the proxy, so the DLL scan and the type loading happen in the child. The
 * object it finds is exposed through ObiektUslugi until UsunAppDomain or Dispose unloads the
 * domain and clears both fields.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace LoginManagerWebServiceContracts {
    public class SHWSAppDomainObsluga : MarshalByRefObject, IDisposable {
        private string katalogSHWS;
        private ISelfHostedWebServer obiektUslugi;
        private AppDomain appDomain;

        /// <summary>
        /// CreateInstanceAndUnwrap needs this parameterless constructor to build the helper inside
        /// the child domain, where katalogSHWS stays null.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public SHWSAppDomainObsluga() {

        }

        public SHWSAppDomainObsluga(string katalogSHWS) {
            this.katalogSHWS = katalogSHWS;
        }

        public void ZaladujBibliotekeWNowymAppDomain() {
            // Repeated calls do nothing while a domain exists, so a loaded server is only replaced
            // after UsunAppDomain.
            if(appDomain != null) {
                return;
            }
            try {
                string katalogZBiblioteka = new FileInfo(
                    Assembly.GetExecutingAssembly().Location).DirectoryName;
                if(!Directory.Exists(katalogSHWS)) {
                    Directory.CreateDirectory(katalogSHWS);
                }
                AppDomainSetup ustawieniaAppDomainu = new AppDomainSetup();
                // The child domain binds assemblies from this library's directory, not from the
                // plugin directory, which is reached through the scan and
                // CurrentDomain_AssemblyResolve.
                ustawieniaAppDomainu.ApplicationBase = katalogZBiblioteka;
                ustawieniaAppDomainu.LoaderOptimization = LoaderOptimization.SingleDomain;
                // The friendly name carries the plugin directory path, which DajObiektUslugi and
                // CurrentDomain_AssemblyResolve read back as the directory to search.
                appDomain = AppDomain.CreateDomain(katalogSHWS, null, ustawieniaAppDomainu);
                appDomain.Load(typeof(SHWSAppDomainObsluga).Assembly.FullName);
                SHWSAppDomainObsluga pomocnik = (SHWSAppDomainObsluga)appDomain.CreateInstanceAndUnwrap(
                    typeof(SHWSAppDomainObsluga).Assembly.FullName,
                    typeof(SHWSAppDomainObsluga).FullName);
                // The call runs in the child domain through the proxy, so the plugin types load
                // there and not in the caller's domain.
                obiektUslugi = pomocnik.DajObiektUslugi(katalogSHWS);
                if(obiektUslugi == null) {
                    throw new InvalidOperationException("Nie można odnaleźć klasy do usługi SHWS w folderze SHWS");
                }
            }
            catch(Exception ex) {
                Trace.WriteLine("Wystąpił błąd przy ładowaniu SHWS: " + ex.ToString());
                // Unloading and clearing the field returns the object to its unloaded state, so a
                // later call can try again.
                if(appDomain != null) {
                    AppDomain.Unload(appDomain);
                    appDomain = null;
                }
                throw;
            }
        }

        public void UsunAppDomain() {
            if(appDomain != null) {
                AppDomain.Unload(appDomain);
                appDomain = null;
                obiektUslugi = null;
            }
        }
        /// <summary>
        /// Null until a load succeeds, and null again after UsunAppDomain.
        /// </summary>
        public ISelfHostedWebServer ObiektUslugi { get { return obiektUslugi; } }

        public bool CzyBibliotekaZaladowana {
            get {
                return appDomain != null;
            }
        }

        /// <summary>
        /// Executes in the child domain; returns the first concrete implementation found, or null.
        /// Public because the call reaches it through the cross-domain proxy.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ISelfHostedWebServer DajObiektUslugi(string katalog) {
            // Removing the handler before adding it keeps a single subscription if this method
            // runs more than once in the same domain.
            AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
            ISelfHostedWebServer wynik = null;
            Type iType = typeof(ISelfHostedWebServer);
            // Searches the directory and all its subdirectories; the first file, in the order
            // GetFiles returns them, that contains a matching type wins.
            foreach(string sciezkaDoDll in Directory.GetFiles(
                AppDomain.CurrentDomain.FriendlyName, "*.dll", SearchOption.AllDirectories)) {
                try {
                    // Keeps the non-interface types assignable to ISelfHostedWebServer.
                    Type[] typyUslug = Assembly.LoadFrom(sciezkaDoDll).GetTypes().Where(p => iType.IsAssignableFrom(p) && !p.IsInterface).ToArray();
                    if(typyUslug != null && typyUslug.Length > 0) {
                        // Activator.CreateInstance is called without arguments, so the chosen type
                        // needs a public parameterless constructor.
                        wynik = (ISelfHostedWebServer)Activator.CreateInstance(typyUslug[0]);
                        break;
                    }
                }
                catch(BadImageFormatException) {
                    //oczekiwany błąd
                }
                catch {
                    // Any other failure stops the scan and reaches
                    // ZaladujBibliotekeWNowymAppDomain, which unloads the domain and rethrows.
                    throw;
                }
            }
            //jeżeli nic nie znajdzie to już nie ma co robić
            return wynik;
        }

        System.Reflection.Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args) {
            string nazwaPliku = new AssemblyName(args.Name).Name;
            Assembly wynik = ZaladujAssemblyZKatalogu(AppDomain.CurrentDomain.FriendlyName, nazwaPliku);
            if(wynik == null) {
                string katalog = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
                if(!string.IsNullOrEmpty(katalog)) {
                    wynik = ZaladujAssemblyZKatalogu(katalog, nazwaPliku);
                }
            }
            return wynik;
        }

        private static Assembly ZaladujAssemblyZKatalogu(string katalog, string nazwaPliku) {
            if(string.IsNullOrEmpty(katalog)) {
                return null;
            }
            // A .dll wins over a .exe of the same name in the same directory.
            string sciezkaWydllach = Path.Combine(katalog, nazwaPliku + ".dll");
            if(File.Exists(sciezkaWydllach)) {
                return Assembly.LoadFrom(sciezkaWydllach);
            }
            string sciezkaNaexeki = Path.Combine(katalog, nazwaPliku + ".exe");
            if(File.Exists(sciezkaNaexeki)) {
                return Assembly.LoadFrom(sciezkaNaexeki);
            }
            return null;
        }

        /// <summary>
        /// A null lease keeps this remoted object alive indefinitely, so the proxy held by the
        /// parent domain does not expire between calls.
        /// </summary>
        public override object InitializeLifetimeService() {
            return null;
        }

        public void Dispose() {
            UsunAppDomain();
        }
    }
}

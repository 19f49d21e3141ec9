/*
 * Loads a signed update library into a separate AppDomain and exposes its IAktualizacjaSystemu
 * operations through this class. The class plays two roles. An outer instance, created with the
 * DLL path, builds the child domain and uses remoting to create a second instance inside it. That
 * inner instance checks the DLL's public key, creates the library object and keeps it. Interface
 * calls on the outer instance cross the proxy to the inner one, which calls the library directly.
 * ZaladujBibliotekeWNowymAppDomain must run before any interface call, and UsunAppDomain or
 * Dispose unloads the domain together with the library.
 */
using Infra.Bezpieczenstwo;
using InfraAktualizacjaContracts;
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace LoginManagerService.Aktualizacje
{
    /// <summary>
    /// Obsługa Biblioteka Aktualizacji DLL (załadowana w osobnym AppDomain)
    /// </summary>
    public class AktualizacjaSystemuDllObsluga : MarshalByRefObject, IDisposable, InfraAktualizacjaContracts.IAktualizacjaSystemu
    {
        /// <summary>
        /// Expected public key of the update library; SprawdzPodpisBibliotekiAktualizacji compares
        /// it byte by byte with the key read from the DLL.
        /// </summary>
        readonly byte[] KluczPublicznyPodpisuBibliotekaAktualizacji = Encoding.ASCII.GetBytes("<KLUCZ_PUBLICZNY_PODPISU>");
        string plikDLL;
        /// <summary>
        /// Set only in the outer instance, to the proxy of the instance living in the child domain;
        /// whether it is null decides if interface calls are forwarded or served locally.
        /// </summary>
        AktualizacjaSystemuDllObsluga obslugaWAppDomain;
        /// <summary>
        /// Set only in the inner instance, to the library object created from the verified DLL.
        /// </summary>
        IAktualizacjaSystemu bibliotekaAktualizacji;
        AppDomain appDomain;

        /// <summary>
        /// Used by CreateInstanceAndUnwrap to build the inner instance in the child domain; plikDLL
        /// stays unset there because the path arrives as an argument of
        /// ZaladujBibliotekeAktualizacji.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public AktualizacjaSystemuDllObsluga()
        {
        }

        public AktualizacjaSystemuDllObsluga(string plikDLL)
        {
            this.plikDLL = plikDLL;
        }

        public void ZaladujBibliotekeWNowymAppDomain()
        {
            // Repeated calls do nothing while a domain exists, so the library is loaded at most
            // once per domain.
            if (appDomain != null)
                return;

            var fiLM = new System.IO.FileInfo(Assembly.GetExecutingAssembly().Location);
            var fiDLL = new System.IO.FileInfo(plikDLL);

            AppDomainSetup setup = new AppDomainSetup();
            // The child domain probes the service's own directory, so it can find this assembly
            // and create the inner instance from it.
            setup.ApplicationBase = fiLM.DirectoryName;
            setup.LoaderOptimization = LoaderOptimization.SingleDomain;

            // The domain's friendly name is the DLL's directory; CurrentDomain_AssemblyResolve
            // reads it back as the folder in which to look for the library's dependencies.
            appDomain = AppDomain.CreateDomain(fiDLL.DirectoryName, null, setup);
            appDomain.Load(typeof(AktualizacjaSystemuDllObsluga).Assembly.FullName);
            try
            {
                obslugaWAppDomain = (AktualizacjaSystemuDllObsluga)
                    appDomain.CreateInstanceAndUnwrap(
                    typeof(AktualizacjaSystemuDllObsluga).Assembly.FullName,
                    typeof(AktualizacjaSystemuDllObsluga).FullName);
                // Runs in the child domain through the proxy, so verifying and loading the library
                // happen there rather than in the service's domain.
                obslugaWAppDomain.ZaladujBibliotekeAktualizacji(plikDLL);
            }
            catch
            {
                // On any failure the half-built domain is unloaded and the fields are reset, so a
                // later call starts over instead of returning early; the exception is rethrown
                // unchanged.
                if (appDomain != null)
                {
                    AppDomain.Unload(appDomain);
                    appDomain = null;
                }
                obslugaWAppDomain = null;
                throw;
            }
        }

        public void UsunAppDomain()
        {
            if(appDomain != null)
            {
                AppDomain.Unload(appDomain);
                appDomain = null;
                obslugaWAppDomain = null;
                bibliotekaAktualizacji = null;
            }
        }

        public InfraAktualizacjaContracts.IAktualizacjaSystemu ObiektAktualizacji
        {
            // Returns this object, so calls made through the property pass through the forwarding
            // in the explicit interface members below.
            get { return this; }
        }

        /// <summary>
        /// Public because the call reaches it through the cross-domain proxy.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ZaladujBibliotekeAktualizacji(string sciezkaPlikuDll)
        {
            // Removing before adding keeps a single handler registered even when the method runs
            // more than once in the same domain.
            AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(CurrentDomain_AssemblyResolve);
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);

            IAktualizacjaSystemu aktualizacja = null;
            if (SprawdzPodpisBibliotekiAktualizacji(sciezkaPlikuDll))
            {
                var dll = Assembly.LoadFrom(sciezkaPlikuDll);
                string name = typeof(IAktualizacjaSystemu).Name;
                foreach (var type in dll.GetTypes())
                {
                    // GetInterface matches by the simple interface name. The first matching type
                    // is created through its parameterless constructor and the search stops. If no
                    // type matches, bibliotekaAktualizacji is set to null.
                    if (type.GetInterface(name) != null)
                    {
                        aktualizacja = (IAktualizacjaSystemu)Activator.CreateInstance(type);
                        break;
                    }
                }
            }
            else
                throw new InvalidOperationException("Biblioteka dll aktualizacji została odrzucona przy weryfikacji z powodu błędnego podpisu");

            bibliotekaAktualizacji = aktualizacja;
        }

        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            Assembly assembly = null;

            // The friendly name holds the DLL directory given when the domain was created.
            string assDir = AppDomain.CurrentDomain.FriendlyName;
            string assRequestName = new AssemblyName(args.Name).Name;

            string assPath = System.IO.Path.Combine(assDir, $"{assRequestName}.dll");

            if(System.IO.File.Exists(assPath))
            {
                // A candidate is loaded only when its full name (name, version, culture, public
                // key token) equals the requested one. Otherwise the .exe of the same name is
                // tried, and returning null lets the runtime report the load as failed.
                if (AssemblyName.GetAssemblyName(assPath).FullName == args.Name)
                    assembly = Assembly.LoadFrom(assPath);
            }

            if(assembly == null)
            {
                assPath = System.IO.Path.Combine(assDir, $"{assRequestName}.exe");
                
                if (System.IO.File.Exists(assPath))
                {
                    if (AssemblyName.GetAssemblyName(assPath).FullName == args.Name)
                        assembly = Assembly.LoadFrom(assPath);
                }
            }

            return assembly;
        }

        private bool SprawdzPodpisBibliotekiAktualizacji(string sciezkaPlikuDll)
        {
            bool poprawny = false;
            try
            {
                // Any exception while loading the file or comparing the keys is swallowed and
                // yields false, which makes ZaladujBibliotekeAktualizacji throw
                // InvalidOperationException.
                byte[] publicKey = Assembly.LoadFrom(sciezkaPlikuDll).GetName().GetPublicKey();
                poprawny = KluczPublicznyPodpisuBibliotekaAktualizacji.SequenceEqual(publicKey);
            }
            catch
            { }

            return poprawny;
        }

        /// <summary>
        /// Returning null gives the object an unlimited remoting lease, so the proxy held in
        /// obslugaWAppDomain does not expire between calls.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public void Dispose()
        {
            UsunAppDomain();
        }

        Version IAktualizacjaSystemu.DajWersjeBazy()
        {
            // In the outer instance the call crosses into the child domain, where
            // obslugaWAppDomain is null and the library is called directly; the cast is needed
            // because the members are implemented explicitly.
            if (obslugaWAppDomain != null)
                return ((IAktualizacjaSystemu)obslugaWAppDomain).DajWersjeBazy();
            return bibliotekaAktualizacji.DajWersjeBazy();
        }

        void IAktualizacjaSystemu.AktualizujBaze(string connectionString)
        {
            if (obslugaWAppDomain != null)
                ((IAktualizacjaSystemu)obslugaWAppDomain).AktualizujBaze(connectionString);
            else
                bibliotekaAktualizacji.AktualizujBaze(connectionString);
        }

        void IAktualizacjaSystemu.WczytajDaneInstalacyjne(string connectionString)
        {
            if (obslugaWAppDomain != null)
                ((IAktualizacjaSystemu)obslugaWAppDomain).WczytajDaneInstalacyjne(connectionString);
            else
                bibliotekaAktualizacji.WczytajDaneInstalacyjne(connectionString);
        }

        bool IAktualizacjaSystemu.CzyWersjaLoginManagerWspierana(Version wersjaLM)
        {
            if (obslugaWAppDomain != null)
                return ((IAktualizacjaSystemu)obslugaWAppDomain).CzyWersjaLoginManagerWspierana(wersjaLM);
            return bibliotekaAktualizacji.CzyWersjaLoginManagerWspierana(wersjaLM);
        }
    }
}

/*
 * Remoting host of the login service. The constructor opens a TCP channel on the PortDlaSerwisow
 * setting, publishes this object and an InfraLauncherObject, then brings the InfraSecurity
 * database schema up to date. ILoginInterface2 callers send the system password as UTF-16 bytes,
 * compared with the HasloSystemowe setting. Login, logout and backup throw on a mismatch, while
 * AutoryzacjaDostepu returns 0. The client list, the login lock flag and the connection counter
 * are shared between remote calls and changed under the blokada object.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Text;
using Infra.Bazy;
using Infra.LoginManager;
using LoginManagerService;
using LoginManagerService.ObslugaBaz;
using LoginManagerService.XML.MetadaneKopii_1_0;

namespace Infra.Bezpieczenstwo
{
    /// <summary>
    /// Zdalny obiekt usługi: publikuje siebie jako "RemoteLoginManager" i obiekt InfraLauncherObject
    /// jako "InfraLauncher" na porcie z konfiguracji, a przed pracą menedżerów przygotowuje schemat
    /// bazy InfraSecurity. Połączenia i hasło systemowe pochodzą z pliku konfiguracyjnego usługi.
    /// </summary>
    public class LoginManagerObject : MarshalByRefObject, ILoginInterface, ILoginInterface2
    {
        private const string NazwaObiektu = "RemoteLoginManager";
        private const string NazwaObiektuLaunchera = "InfraLauncher";

        /// <summary>
        /// Kept so that Unregister can remove the same channel.
        /// </summary>
        private readonly TcpChannel kanal;
        private readonly InfraLauncherObject launcher = new InfraLauncherObject();
        /// <summary>
        /// Holds Klient objects. Loguj does not check for duplicates, so a user logged in twice has
        /// two entries and each Wyloguj removes one.
        /// </summary>
        private readonly ArrayList klienci = new ArrayList();
        private readonly object blokada = new object();
        private bool blokadaLogowania;
        /// <summary>
        /// Starts at 0, so the first successful authorization returns 1 and 0 stays free to mean
        /// refusal.
        /// </summary>
        private int numerPolaczenia;

        public LoginManagerObject()
        {
            // The channel is registered before publishing so the objects are reachable on it. A
            // missing or non-numeric port setting makes int.Parse throw, and the constructor fails
            // before the database step.
            this.kanal = new TcpChannel(DajPortDlaSerwisow());
            ChannelServices.RegisterChannel(this.kanal, false);
            RemotingServices.Marshal(this, NazwaObiektu);
            RemotingServices.Marshal(this.launcher, NazwaObiektuLaunchera);

            // Brak bazy przy starcie nie zatrzymuje usługi: harmonogram ponawia odczyt ustawień.
            try
            {
                Initializer init = new Initializer(DajBaze());
                // A database without the schema is first restored, structure then data. The
                // upgrade runs in both cases.
                if (!init.CzyBazaZawieraSchematWersji1LubNowszej())
                {
                    init.RestoreDB();
                    init.RestoreData();
                }
                init.AktualizujBazeDoNajnowszejWersji();
            }
            catch (Exception ex)
            {
                // The exception is only logged. The remoting objects stay published, so the
                // service keeps answering.
                LogAwaryjny.LogujBlad(LogAwaryjny.ZrodloDziennikaZdarzen, "Nie udało się przygotować bazy danych uprawnień: " + ex.ToString());
            }
        }

        private static DostepBd DajBaze(string nazwaPolaczenia)
        {
            // ConfigurationManager returns null for an unknown name, so a missing entry ends in a
            // NullReferenceException here.
            string connectionString = ConfigurationManager.ConnectionStrings[nazwaPolaczenia].ConnectionString;
            try
            {
                return FabrykaDostepu.DajDostepBd(connectionString);
            }
            catch (NieRozpoznanoBazyException)
            {
                return new SqlServSQL(connectionString);
            }
        }

        /// <summary>Główna baza InfraSecurity.</summary>
        public static DostepBd DajBaze()
        {
            return DajBaze("InfraSecurity");
        }

        /// <summary>Baza z tabelą MessageLog.</summary>
        public static DostepBd DajBazeLog()
        {
            return DajBaze("InfraSecurityLog");
        }

        public static int DajPortDlaSerwisow()
        {
            return int.Parse(ConfigurationManager.AppSettings["PortDlaSerwisow"]);
        }

        private static bool CzyHasloSystemowe(byte[] haslo)
        {
            // Null bytes give false. Decoded text always differs from a missing (null) setting, so
            // a missing setting refuses every caller. The comparison is exact and case-sensitive.
            return haslo != null && Encoding.Unicode.GetString(haslo) == ConfigurationManager.AppSettings["HasloSystemowe"];
        }

        private static void SprawdzHasloSystemowe(byte[] haslo)
        {
            if (!CzyHasloSystemowe(haslo))
            {
                throw new UnauthorizedAccessException("Niepoprawne hasło systemowe");
            }
        }

        /// <summary>
        /// Undoes the constructor: both objects are disconnected first, then the channel is
        /// unregistered.
        /// </summary>
        public void Unregister()
        {
            RemotingServices.Disconnect(this.launcher);
            RemotingServices.Disconnect(this);
            ChannelServices.UnregisterChannel(this.kanal);
        }

        /// <summary>
        /// A null lease keeps the published object alive until Disconnect instead of expiring after
        /// the default lease time.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public ArrayList UpdateRemote()
        {
            lock (this.blokada)
            {
                // The copy is taken inside the lock, so the caller gets a consistent list that
                // later logins and logouts do not change.
                return new ArrayList(this.klienci);
            }
        }

        public bool CalkowicieZablokujLogowanie(bool zablokuj)
        {
            lock (this.blokada)
            {
                this.blokadaLogowania = zablokuj;
                // Returns the value just set, e.g. true gives true.
                return this.blokadaLogowania;
            }
        }

        public bool CzyBlokadaLogowania()
        {
            return this.blokadaLogowania;
        }

        public int AutoryzacjaDostepu(byte[] haslo, string program)
        {
            if (!CzyHasloSystemowe(haslo))
            {
                return 0;
            }
            lock (this.blokada)
            {
                // Pre-increment under the lock gives every concurrent caller a distinct number: 1,
                // 2, 3 and so on.
                return ++this.numerPolaczenia;
            }
        }

        public void Loguj(byte[] haslo, byte[] uzytkownik, string program)
        {
            SprawdzHasloSystemowe(haslo);
            lock (this.blokada)
            {
                // The check and the add share one lock, so a lock set by
                // CalkowicieZablokujLogowanie cannot slip in between them.
                if (this.blokadaLogowania)
                {
                    throw new InvalidOperationException("Logowanie do systemu jest zablokowane");
                }
                this.klienci.Add(new Klient { user = Encoding.Unicode.GetString(uzytkownik) });
            }
        }

        public void Wyloguj(byte[] haslo, byte[] uzytkownik, string program)
        {
            SprawdzHasloSystemowe(haslo);
            string login = Encoding.Unicode.GetString(uzytkownik);
            lock (this.blokada)
            {
                // Matches the login exactly and removes only the first entry. An unknown login
                // does nothing.
                Klient klient = this.klienci.Cast<Klient>().FirstOrDefault(k => k.user == login);
                if (klient != null)
                {
                    this.klienci.Remove(klient);
                }
            }
        }

        /// <summary>
        /// Kopia na żądanie programu lub harmonogramu ('B'); tylko ta droga przekazuje kopię dalej na
        /// serwer kopii. Błąd kopii wraca do wywołującego jako wyjątek.
        /// </summary>
        public void KopiaWykonajKopieBazDanych(byte[] haslo, char rodzaj, string opis)
        {
            SprawdzHasloSystemowe(haslo);
            // 'S' gives Specjalna and 'U' gives Uzytkownika. Any other character, 'B' included,
            // gives Automatyczna.
            TRodzajKopii rodzajKopii = rodzaj == 'S' ? TRodzajKopii.Specjalna : rodzaj == 'U' ? TRodzajKopii.Uzytkownika : TRodzajKopii.Automatyczna;
            // A null result is the only failure signal checked here.
            if (MenedzerKopii.Instancja.WykonajKopie(rodzajKopii, opis, przekazacKopieNaSerwerBackup: true) == null)
            {
                throw new InvalidOperationException("Nie udało się wykonać kopii baz danych, szczegóły w dzienniku");
            }
        }

        /// <summary>
        /// Użytkownik istnieje, hasło się zgadza, a uprawnienie jest nadane wśród jego uprawnień
        /// (własnych i z grup, bez przeterminowanych).
        /// </summary>
        public bool SprawdzUprawnienie(string login, string haslo, string kodUprawnienia)
        {
            // Each check opens a fresh DostepBd from the configuration.
            DostepBd baza = DajBaze();
            Uzytkownik uzytkownik = Uzytkownik.SzukajUzytkownik(login, baza);
            if (uzytkownik == null || !uzytkownik.SprawdzHaslo(haslo))
            {
                return false;
            }
            // Given is compared as text with "True" (bool.TrueString), exact and case-sensitive.
            // Permission must equal the code exactly.
            return Uprawnienie.DajUprawnieniaUzytkownika(login, baza).Rows.Cast<DataRow>()
                .Any(r => (string)r["Permission"] == kodUprawnienia && (string)r["Given"] == bool.TrueString);
        }
    }
}

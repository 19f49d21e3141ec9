using System;
using System.IO;
using System.Reflection;
using Infra.Bazy;

namespace Security.Tests {
    /// <summary>Starts and stops LoginManagerService in this process the way mono-service does: OnStart, then OnStop.</summary>
    public static class Usluga {
        public const int PortRemoting = 14341;

        public static string Katalog {
            get { return Path.GetDirectoryName(typeof(LoginManagerService.LoginManagerService).Assembly.Location); }
        }

        /// <summary>A fresh database Usluga (the one App.config names), the install folders, then OnStart.</summary>
        public static LoginManagerService.LoginManagerService Uruchom(SerwerSql serwer) {
            System.Data.SqlClient.SqlConnection.ClearAllPools();
            DostepBd master = new SqlServSQL(serwer.ConnectionString("master"));
            try {
                master.PolBezW("DROP DATABASE [Usluga]");
            }
            catch(Exception) {
            }
            master.PolBezW("CREATE DATABASE [Usluga]");
            foreach(string folder in new[] { "Licencje", "Wersje", "Kopie", "Lib", "SHWS" }) {
                Directory.CreateDirectory(Path.Combine(Katalog, folder));
            }
            LoginManagerService.LoginManagerService usluga = new LoginManagerService.LoginManagerService();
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
            return (T)Activator.GetObject(typeof(T), "tcp://localhost:" + PortRemoting + "/" + obiekt);
        }
    }
}

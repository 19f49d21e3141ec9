using LoginManagerService.XML.MetadaneAktualizacji_1_0;
using System;

namespace LoginManagerService.Aktualizacje
{
    /// <summary>
    /// Dane dotyczące wersji - metadane (opis w XML) oraz stan pobierania
    /// </summary>
    public class DaneWersji
    {
        /// <summary>
        /// Metadane wersji
        /// </summary>
        public Aktualizacja Metadane { get; set; }
        /// <summary>
        /// Katalog z wersja
        /// </summary>
        public string Katalog { get; set; }
        /// <summary>
        /// Stan wersji (pobrana czy nie)
        /// </summary>
        public StanWersji StanWersji { get; set; }

        /// <summary>
        /// Wersja podana w metadanych wersji
        /// </summary>
        public Version WersjaAplikacji
        {
            get
            {
                // Without metadata this reports 0.0, below any parsed version. With metadata,
                // Version.Parse throws on a null or malformed string instead of falling back to
                // 0.0.
                if (Metadane != null)
                    return Version.Parse(Metadane.WersjaSystemu);
                return new Version(0, 0);
            }
        }
        /// <summary>
        /// Wersja Launchera podana w metadanych wersji
        /// </summary>
        public Version WersjaLaunchera
        {
            get
            {
                // Same rule as WersjaAplikacji, applied to the launcher version.
                if (Metadane != null)
                    return Version.Parse(Metadane.WersjaLaunchera);
                return new Version(0, 0);
            }
        }
    }
}

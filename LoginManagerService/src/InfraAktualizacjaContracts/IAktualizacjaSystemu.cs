using System;

namespace InfraAktualizacjaContracts
{
    /// <summary>
    /// Kontrakt biblioteki aktualizacji systemu dostarczanej w pakiecie wersji; LoginManagerService
    /// ładuje ją w osobnej domenie aplikacji.
    /// </summary>
    public interface IAktualizacjaSystemu
    {
        Version DajWersjeBazy();

        void AktualizujBaze(string connectionString);

        void WczytajDaneInstalacyjne(string connectionString);

        bool CzyWersjaLoginManagerWspierana(Version wersja);
    }
}

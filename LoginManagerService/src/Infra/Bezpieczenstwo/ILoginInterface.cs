using System;
using System.Collections;

namespace Infra.Bezpieczenstwo
{
    /// <summary>
    /// Zdalny interfejs LoginManagera: lista zalogowanych klientów i blokada logowania.
    /// </summary>
    public interface ILoginInterface
    {
        /// <summary>Zalogowani klienci (obiekty Klient).</summary>
        ArrayList UpdateRemote();

        /// <summary>Ustawia blokadę logowania; zwraca, czy logowanie jest zablokowane po wywołaniu.</summary>
        bool CalkowicieZablokujLogowanie(bool zablokuj);
    }

    /// <summary>
    /// Zdalny interfejs LoginManagera dla programów systemu. Hasło systemowe przychodzi jako bajty
    /// UTF-16.
    /// </summary>
    public interface ILoginInterface2
    {
        /// <summary>Numer połączenia (różny od 0), gdy hasło systemowe jest poprawne; 0 gdy nie.</summary>
        int AutoryzacjaDostepu(byte[] haslo, string program);

        void Loguj(byte[] haslo, byte[] uzytkownik, string program);

        void Wyloguj(byte[] haslo, byte[] uzytkownik, string program);

        void KopiaWykonajKopieBazDanych(byte[] haslo, char rodzaj, string opis);

        bool SprawdzUprawnienie(string login, string haslo, string kodUprawnienia);

        bool CzyBlokadaLogowania();
    }

    /// <summary>Zalogowany klient.</summary>
    [Serializable]
    public class Klient
    {
        public string user;
    }

    public interface IZdalnyStrumienPliku
    {
        string DajNazwePliku();

        System.IO.Stream OtworzStrumien();
    }

    public enum StatusPobierania
    {
        Nic,
        Pobieranie,
        Pobrano
    }

    /// <summary>Stan pobierania wersji z serwera aktualizacji.</summary>
    [Serializable]
    public class StanPobieraniaWersji : ICloneable
    {
        public StatusPobierania Status { get; set; }

        public int PobranoBajtow { get; set; }

        public int WszystkichBajtow { get; set; }

        public string Wiadomosc { get; set; }

        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}

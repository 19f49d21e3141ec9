namespace Infra.Bezpieczenstwo
{
    /// <summary>
    /// Uprawnienia zalogowanego operatora. Ustawia je program główny po zalogowaniu
    /// (CryptoInit.Permissions) i przekazuje do każdego słownika.
    /// </summary>
    public class Uprawnienia
    {
        public Uprawnienia(string login)
        {
            this.Login = login;
        }

        public string Login { get; private set; }
    }
}

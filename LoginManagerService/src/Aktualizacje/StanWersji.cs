/*
 * Four-valued enum; Biezaca is zero, so default instances read as Biezaca.
 */
namespace LoginManagerService.Aktualizacje {
    public enum StanWersji {
        Biezaca,
        Oczekujaca,
        Zablokowana,
        Archiwalna
    }
}

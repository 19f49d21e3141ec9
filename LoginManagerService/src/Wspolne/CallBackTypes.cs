namespace LoginManagerService.Wspolne {
    /// <summary>
    /// Wskaźnik do metody typu Callback przyjmującej flagę
    /// czy wywołanie zakończyło się poprawnie czy też nie,
    /// wynik wywołania oraz ewentualny błąd
    /// </summary>
    public delegate void AkcjaAsynchronicznaCallback<T>(bool czySukces, T wynik, System.Exception blad);
}

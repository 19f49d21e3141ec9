/*
 * One database source: its identifier, connection string, origin type (Slownik, DodatkowyBackup or
 * InfraSecurity) and description.
 */
namespace LoginManagerService.ObslugaBaz
{
    public class ZrodloBazy
    {
        public string Id { get; set; }
        public string ConnectionString { get; set; }
        public string Typ { get; set; }
        public string Opis { get; set; }
    }
}

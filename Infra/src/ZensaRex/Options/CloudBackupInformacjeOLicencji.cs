/*
 * Holds five settable values (a string, three ints and a bool) with no defaults beyond the
 * language's and no validation.
 */
namespace ZensaRex.Options
{
    public class CloudBackupInformacjeOLicencji
    {
        public string NazwaTaryfy { get; set; }

        public int MaxLiczbaKopiiZwyklych { get; set; }

        public int MaxLiczbaKopiiSpecjalnych { get; set; }

        public bool CzyDodatkowyFolder { get; set; }

        public int MaxRozmiarKopiiGB { get; set; }
    }
}

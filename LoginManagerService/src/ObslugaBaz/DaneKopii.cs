/*
 * Pairs a backup's metadata with the name of the directory, under the backup store, that holds its
 * files.
 */
using LoginManagerService.XML.MetadaneKopii_1_0;

namespace LoginManagerService.ObslugaBaz
{


    public class DaneKopii
    {
        public Kopia Metadane { get; set; }
        public string Katalog { get; set; }
    }
}

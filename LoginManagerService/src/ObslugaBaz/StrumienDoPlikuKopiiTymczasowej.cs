/*
 * Lets a remote caller read a temporary backup file as a stream held by reference. Disposing it
 * closes the stream and deletes, through MenedzerKopii, the whole directory that holds the file.
 */
using Infra.Bezpieczenstwo;
using System;
using System.IO;

namespace LoginManagerService.ObslugaBaz
{

    [Serializable]
    public class StrumienDoPlikuKopiiTymczasowej : MarshalByRefObject, IZdalnyStrumienPliku, IDisposable
    {
        string nazwaPliku;

        object strumien;

        public StrumienDoPlikuKopiiTymczasowej()
        {
        }

        public StrumienDoPlikuKopiiTymczasowej(string nazwaPliku)
        {
            this.nazwaPliku = nazwaPliku;
        }

        public string DajNazwePliku()
        {
            return nazwaPliku;
        }

        public Stream OtworzStrumien()
        {
            if (strumien == null)
            {
                // Opened on the first call. Later calls return the same stream at its current
                // position.
                strumien = File.OpenRead(nazwaPliku);
            }

            return (Stream)strumien;
        }

        /// <summary>
        /// Returning null means no lease, so the remoting object is not reclaimed while the process
        /// runs.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public void Dispose()
        {
            if (strumien != null)
            {
                try
                {
                    ((Stream)strumien).Dispose();
                }
                catch { }
            }

            // Removes the whole containing directory, not only the file. After the parameterless
            // constructor nazwaPliku is null, and FileInfo throws.
            var file = new FileInfo(nazwaPliku);
            string dir = file.DirectoryName;
            MenedzerKopii.Instancja.UsunKatalog(dir);

        }
    }
}

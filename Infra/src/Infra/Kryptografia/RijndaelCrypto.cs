using System.Security.Cryptography;

namespace Infra.Kryptografia
{
    /// <summary>
    /// Szyfrowanie Rijndael (CBC) stałym kluczem i wektorem, z dopełnieniem zerami: ten sam tekst
    /// daje zawsze ten sam szyfrogram, więc wartości można porównywać w zapytaniach.
    /// </summary>
    public class RijndaelCrypto
    {
        private readonly byte[] key;
        private readonly byte[] iv;

        public RijndaelCrypto(byte[] key, byte[] iv)
        {
            this.key = key;
            this.iv = iv;
        }

        private byte[] Przetworz(byte[] dane, bool szyfruj)
        {
            using (RijndaelManaged rijndael = new RijndaelManaged())
            {
                rijndael.Padding = PaddingMode.Zeros;
                using (ICryptoTransform transformacja = szyfruj ? rijndael.CreateEncryptor(this.key, this.iv) : rijndael.CreateDecryptor(this.key, this.iv))
                {
                    return transformacja.TransformFinalBlock(dane, 0, dane.Length);
                }
            }
        }

        public byte[] Cipher(byte[] dane)
        {
            return this.Przetworz(dane, true);
        }

        public byte[] DeCipher(byte[] dane)
        {
            return this.Przetworz(dane, false);
        }
    }
}

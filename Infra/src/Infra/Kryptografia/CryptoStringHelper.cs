/*
 * Turns Base64 text that was encrypted with a pass phrase back into a UTF-8 string, deriving the
 * Rijndael key and IV from the phrase.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Infra.Kryptografia
{
    /// <summary>Odszyfrowanie tekstu (Base64) kluczem wyprowadzonym z hasła.</summary>
    public static class CryptoStringHelper
    {
        private static readonly byte[] Sol = Encoding.ASCII.GetBytes("Infra.Kryptografia");

        public static string Decrypt(string cipherText, string passPhrase)
        {
            // Null or empty input returns empty text without using the pass phrase.
            if (string.IsNullOrEmpty(cipherText))
            {
                return "";
            }
            byte[] dane = Convert.FromBase64String(cipherText);
            // The key is derived with PBKDF2 over 1000 iterations. The first 32 bytes become the
            // key and the next 16 the IV, so the order of the two GetBytes calls matters.
            using (Rfc2898DeriveBytes klucz = new Rfc2898DeriveBytes(passPhrase, Sol, 1000))
            using (RijndaelManaged rijndael = new RijndaelManaged())
            using (ICryptoTransform transformacja = rijndael.CreateDecryptor(klucz.GetBytes(32), klucz.GetBytes(16)))
            {
                return Encoding.UTF8.GetString(transformacja.TransformFinalBlock(dane, 0, dane.Length));
            }
        }
    }
}

using System;
using System.Security.Cryptography;
using System.Text;

namespace Forest.Common
{
    /// <summary>
    /// Two-way encryption of passwords kept in settings files and in the database. The RSA key
    /// pair lives in this machine's key store under one container name, so what one program of the
    /// system encodes another on the same machine can decode.
    /// </summary>
    public static class SzyfratorRSA
    {
        // A 1024-bit key: its Base64 text (172 characters) fits the 255 characters that the callers
        // store (015 ustawparametrygt @haslo).
        private const string NazwaKontenera = "Forest.SzyfratorRSA.1024";
        private static readonly object s_blokada = new object();

        private static RSACryptoServiceProvider F_dostawca()
        {
            CspParameters parametry = new CspParameters();
            parametry.KeyContainerName = NazwaKontenera;
            parametry.Flags = CspProviderFlags.UseMachineKeyStore;
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(1024, parametry);
            rsa.PersistKeyInCsp = true;
            return rsa;
        }

        /// <summary>
        /// Encrypts the UTF-8 bytes of the text; the result is Base64.
        /// </summary>
        public static string F_zakodujCiag(string ciag)
        {
            lock (s_blokada)
            {
                using (RSACryptoServiceProvider rsa = F_dostawca())
                {
                    return Convert.ToBase64String(rsa.Encrypt(Encoding.UTF8.GetBytes(ciag ?? string.Empty), false));
                }
            }
        }

        /// <summary>
        /// Reverses F_zakodujCiag. Text that is not Base64, or was encoded with another key, throws.
        /// </summary>
        public static string F_rozkodujCiag(string ciag)
        {
            lock (s_blokada)
            {
                using (RSACryptoServiceProvider rsa = F_dostawca())
                {
                    return Encoding.UTF8.GetString(rsa.Decrypt(Convert.FromBase64String(ciag), false));
                }
            }
        }
    }
}

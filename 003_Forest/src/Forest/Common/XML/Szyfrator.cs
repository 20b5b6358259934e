using System;
using System.Security.Cryptography;
using System.Text;

namespace Forest.Common.XML
{
    /// <summary>
    /// One-way digest of a password, as stored in the user table and compared at log-in.
    /// </summary>
    public static class Szyfrator
    {
        /// <summary>
        /// MD5 of the text's UTF-8 bytes, as Base64 (24 characters, so it fits the 30-character
        /// password columns). A null text counts as empty.
        /// </summary>
        public static string F_zwrocSkrotMD5(string tekst)
        {
            using (MD5 md5 = MD5.Create())
            {
                return Convert.ToBase64String(md5.ComputeHash(Encoding.UTF8.GetBytes(tekst ?? string.Empty)));
            }
        }
    }
}

using System;
using System.Security.Cryptography;
using System.Text;

namespace DordeRel.ZaltarixSC
{
    /// <summary>
    /// Encrypts the text of the licence request and export files: AES (CBC, PKCS7) over UTF-8 with
    /// this program's fixed key and IV, written as one Base64 line. The same text always gives the
    /// same line.
    /// </summary>
    internal static class StringCrypting
    {
        private static readonly byte[] key = Encoding.ASCII.GetBytes("LanveNix.ZaltarixSC.LicenseFiles");
        private static readonly byte[] iv = Encoding.ASCII.GetBytes("ZaltarixSC.LR.IV");

        /// <summary>
        /// null is encrypted as "".
        /// </summary>
        public static string EncryptString(string s)
        {
            byte[] plain = Encoding.UTF8.GetBytes(s ?? "");
            using (Aes aes = Aes.Create())
            {
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                using (ICryptoTransform encryptor = aes.CreateEncryptor(key, iv))
                {
                    return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
                }
            }
        }
    }
}

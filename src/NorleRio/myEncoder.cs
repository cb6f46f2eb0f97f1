using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace NorleRio {
    /// <summary>
    /// static methods for simple encryption
    /// </summary>
    public static class myEncoder {
        static private string _password = "<password>";
        static private string _salt = "<salt>";

        #region Encrypt Methods

        /// <summary>
        /// encrypt some useful text into random rubbish
        /// </summary>
        /// <param name="s">useful</param>
        /// <returns>rubbish version</returns>
        public static string Encrypt(string s) {
            // The default password and salt apply, so Decrypt(string) reverses only
            // Encrypt(string).
            return Encrypt(s, _password, _salt);
        }

        /// <summary>
        /// encrypt some useful text into random rubbish
        /// </summary>
        /// <param name="s">useful</param>
        /// <param name="pass">the password</param>
        /// <returns>rubbish version</returns>
        public static string Encrypt(string s, string pass) {
            return Encrypt(s, pass, _salt);
        }
        /// <summary>
        /// encrypt some useful text into random rubbish
        /// </summary>
        /// <param name="s">useful</param>
        /// <param name="password">the password</param>
	/// <param name="salt">the salt</param>
        /// <returns>rubbish version</returns>
        public static string Encrypt(string s, string password, string salt) {
            // Any failure, such as a null salt, is thrown to the caller.
            string result = s;

            // Key and IV both come from one derivation. The key bytes are read first and the
            // IV bytes next, and Decrypt must read them in the same order. With default
            // RijndaelManaged sizes that is 32 key bytes, then 16 IV bytes.
            DeriveBytes deriveBytes = new Rfc2898DeriveBytes(password, Encoding.Unicode.GetBytes(salt));
            RijndaelManaged cipher = new RijndaelManaged();
            byte[] key = deriveBytes.GetBytes(cipher.KeySize / 8);
            byte[] iv = deriveBytes.GetBytes(cipher.BlockSize / 8);

            ICryptoTransform e = cipher.CreateEncryptor(key, iv);

            // The writer and crypto stream must be disposed before ToArray, because disposing
            // flushes the final padded block. Reading the stream earlier would lose the tail.
            using (MemoryStream outStream = new MemoryStream()) {
                using (CryptoStream c = new CryptoStream(outStream, e, CryptoStreamMode.Write)) {
                    // Text is written as UTF-16, matching the reader in Decrypt.
                    using (StreamWriter w = new StreamWriter(c, Encoding.Unicode))
                        w.Write(s);
                }

                result = Convert.ToBase64String(outStream.ToArray());
            }
            return result;
        }
        #endregion

        #region Decrypt Methods

        /// <summary>
        /// decrypt some rubbish text into the useful version
        /// </summary>
        /// <param name="s">rubbish</param>
        /// <returns>useful version</returns>
        public static string Decrypt(string s) {
            return Decrypt(s, _password, _salt);
        }

        /// <summary>
        /// decrypt some rubbish text into the useful version
        /// </summary>
        /// <param name="s">rubbish</param>
        /// <param name="pass">the password</param>
        /// <returns>useful version</returns>
        public static string Decrypt(string s, string pass) {
            return Decrypt(s, pass, _salt);
        }

        /// <summary>
        /// decrypt some rubbish text into the useful version
        /// </summary>
        /// <param name="s">rubbish</param>
        /// <param name="password">the password</param>
	/// <param name="salt">the salt</param>
        /// <returns>useful version</returns>
        public static string Decrypt(string s, string password, string salt) {
            // Invalid base64, a wrong password or salt, or bad padding are thrown to the caller.
            string result = s;

            DeriveBytes deriveBytes = new Rfc2898DeriveBytes(password, Encoding.Unicode.GetBytes(salt));
            RijndaelManaged cipher = new RijndaelManaged();
            byte[] key = deriveBytes.GetBytes(cipher.KeySize / 8);
            byte[] iv = deriveBytes.GetBytes(cipher.BlockSize / 8);

            ICryptoTransform d = cipher.CreateDecryptor(key, iv);

            using (MemoryStream inStream = new MemoryStream(Convert.FromBase64String(s))) {
                using (CryptoStream c = new CryptoStream(inStream, d, CryptoStreamMode.Read)) {
                    using (StreamReader r = new StreamReader(c, Encoding.Unicode))
                        result = r.ReadToEnd();
                }
            }
            return result;
        }
        #endregion


    }
}

/*
 * Provides string helpers for AES encryption and for hashing. The two AES methods turn text into
 * Base64 ciphertext and back, deriving both key and IV from one passphrase, so decryption needs
 * the passphrase used to encrypt. The two hash methods return SHA-512 as Base64 and SHA-256 as
 * hex. Each call builds its own providers, so calls share no state.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.IO;
using System.Security.Cryptography;
using System.Web;

namespace apiCore
{
    public class HashExtensions
    {
        /// <summary>
        /// Returns Authentication.isValid as it is; the data argument is not read.
        /// </summary>
        public async Task<object> getValid(System.Object data)
        {
            return Authentication.isValid;
        }
        public string aesEncryptBase64(string SourceStr, string CryptoKey)
        {

            string EncryptBase64Str = "";
            try
            {
                AesCryptoServiceProvider aesProvider = new AesCryptoServiceProvider();
                MD5CryptoServiceProvider md5Provider = new MD5CryptoServiceProvider();
                SHA256CryptoServiceProvider sHA256Provider = new SHA256CryptoServiceProvider();
                // SHA-256 gives 32 bytes, so AES uses a 256-bit key; MD5 gives 16 bytes, the AES
                // block size an IV needs. Both are fixed for a given passphrase.
                byte[] aesKey = sHA256Provider.ComputeHash(UTF8Encoding.UTF8.GetBytes(CryptoKey));
                byte[] aesIV = md5Provider.ComputeHash(UTF8Encoding.UTF8.GetBytes(CryptoKey));
                aesProvider.Key = aesKey;
                aesProvider.IV = aesIV;

                
                byte[] SourceBytes = UTF8Encoding.UTF8.GetBytes(SourceStr);
                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms,
                        aesProvider.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(SourceBytes, 0, SourceBytes.Length);
                        // Writes the final padded block; with the default PKCS7 padding, "abc" (3
                        // bytes) becomes one 16-byte block and a 24-character Base64 string.
                        cs.FlushFinalBlock();
                        EncryptBase64Str = Convert.ToBase64String(ms.ToArray());
                    }
                }
            }
            catch (Exception)
            {
                // Any failure, such as a null SourceStr or CryptoKey, yields null instead of an
                // exception.
                return null;
            }
            return EncryptBase64Str;
        }
        public string aesDecryptBase64(string SourceStr, string CryptoKey)
        {

            string DecryptBase64Str = "";
            try
            {
                AesCryptoServiceProvider aesProvider = new AesCryptoServiceProvider();
                MD5CryptoServiceProvider md5Provider = new MD5CryptoServiceProvider();
                SHA256CryptoServiceProvider sHA256Provider = new SHA256CryptoServiceProvider();
                byte[] aesKey = sHA256Provider.ComputeHash(UTF8Encoding.UTF8.GetBytes(CryptoKey));
                byte[] aesIV = md5Provider.ComputeHash(UTF8Encoding.UTF8.GetBytes(CryptoKey));
                aesProvider.Key = aesKey;
                aesProvider.IV = aesIV;

                // Malformed Base64 throws here and ends in the null return.
                byte[] SourceBytes = Convert.FromBase64String(SourceStr);

                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms,
                        aesProvider.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(SourceBytes, 0, SourceBytes.Length);
                        // Strips the padding; a passphrase other than the encrypting one usually
                        // fails here and also returns null.
                        cs.FlushFinalBlock();
                        DecryptBase64Str = UTF8Encoding.UTF8.GetString(ms.ToArray());
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }
            return DecryptBase64Str;
        }
        /// <summary>
        /// Hashes the UTF-8 password with SHA-512, returning its 64 bytes as an 88-character Base64
        /// string; equal inputs always give equal output.
        /// </summary>
        public string EncryptPassword(string password)
        {
            byte[] data = new UTF8Encoding().GetBytes(password);
            byte[] encData;
            using (SHA512Managed sha512 = new SHA512Managed())
            {
                encData = sha512.ComputeHash(data);
            }
            return Convert.ToBase64String(encData);
        }
        public static string GetStringSha256Hash(string text)
        {
            // Null and empty input both map to an empty string, not a hash.
            if (String.IsNullOrEmpty(text))
                return String.Empty;

            using (var sha = new System.Security.Cryptography.SHA256Managed())
            {
                byte[] textData = System.Text.Encoding.UTF8.GetBytes(text);
                byte[] hash = sha.ComputeHash(textData);
                // BitConverter emits uppercase hex pairs joined by dashes; removing them leaves 64
                // characters for the 32-byte hash.
                return BitConverter.ToString(hash).Replace("-", String.Empty);
            }
        }
    }
}

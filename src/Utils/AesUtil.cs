/*
 * Symmetric encryption with RijndaelManaged, using a 16-byte key and IV that are built from
 * strings. The byte-level Encrypt and Decrypt take an AesModel that carries the data, key, IV,
 * mode and padding. They stream the bytes through a CryptoStream and return null when any step
 * inside their try throws. The string overloads wrap them with UTF-8 and Base64, always use ECB
 * with PKCS7 padding, and turn a null result into an empty string.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace 录音转文字.Utils
{
    public class AesUtil
    {
        /// <summary>
        /// Parameter bag for the byte-level methods; Key and IV are strings that get padded or cut
        /// to exactly 16 UTF-8 bytes.
        /// </summary>
        public class AesModel
        {
            public byte[] Data { get; set; }
            public string Key { get; set; }
            public string IV { get; set; }

            public CipherMode Mode { get; set; }
            public PaddingMode Padding { get; set; }
        }

        public static byte[] Encrypt(AesModel aesModel)
        {
            byte[] key = new byte[16];
            // The key is space-padded to at least 16 chars and UTF-8 encoded, and only the first
            // 16 bytes are kept. So "abc" becomes "abc" plus 13 spaces, and keys that differ only
            // past byte 16 give the same key. A null Key throws here, outside the try.
            Array.Copy(Encoding.UTF8.GetBytes(aesModel.Key.PadRight(key.Length)), key, key.Length);
            byte[] iv = new byte[16];
            Array.Copy(Encoding.UTF8.GetBytes(aesModel.IV.PadRight(iv.Length)), iv, iv.Length);

            // A 16-byte key means AES-128, and Rijndael's default 128-bit block matches the
            // 16-byte IV.
            RijndaelManaged aes = new RijndaelManaged();
            aes.Mode = aesModel.Mode;
            aes.Padding = aesModel.Padding;
            aes.Key = key;
            aes.IV = iv;
            byte[] encryptedData = null;
            try
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(aesModel.Data, 0, aesModel.Data.Length);
                        // FlushFinalBlock writes the padded last block, so ms must be read after
                        // it or the final block would be missing.
                        cs.FlushFinalBlock();
                        encryptedData = ms.ToArray();
                    }
                }
            }
            catch
            {
            }
            // Null here means encryption threw; the string overload maps that to an empty string.
            return encryptedData;
        }

        public static byte[] Decrypt(AesModel aesModel)
        {
            byte[] key = new byte[16];
            Array.Copy(Encoding.UTF8.GetBytes(aesModel.Key.PadRight(key.Length)), key, key.Length);
            byte[] iv = new byte[16];
            Array.Copy(Encoding.UTF8.GetBytes(aesModel.IV.PadRight(iv.Length)), iv, iv.Length);

            RijndaelManaged aes = new RijndaelManaged();
            aes.Mode = aesModel.Mode;
            aes.Padding = aesModel.Padding;
            aes.Key = key;
            aes.IV = iv;
            byte[] decryptedData = null;
            try
            {
                using (MemoryStream ms = new MemoryStream(aesModel.Data))
                {
                    using (CryptoStream cs = new CryptoStream(ms, aes.CreateDecryptor(), CryptoStreamMode.Read))
                    {
                        using (MemoryStream msTemp = new MemoryStream())
                        {
                            // Plaintext is pulled in 1 MB chunks until Read returns 0. A wrong key
                            // or bad padding throws inside this loop, which leaves decryptedData
                            // null.
                            byte[] bytes = new byte[1024 * 1024];
                            int r = 0;
                            while ((r = cs.Read(bytes, 0, bytes.Length)) > 0)
                            {
                                msTemp.Write(bytes, 0, r);
                            }
                            decryptedData = msTemp.ToArray();
                        }
                    }
                }
            }
            catch
            {
            }
            return decryptedData;
        }

        public static string Encrypt(string data, string key, string iv = "")
        {
            var bytes = Encoding.UTF8.GetBytes(data);
            // Same 16-byte key derivation as the byte-level method; ECB mode does not use the IV.
            AesModel aesModel = new AesModel() { Data = bytes, Key = key, IV = iv, Mode = CipherMode.ECB, Padding = PaddingMode.PKCS7 };
            var encryptedData = Encrypt(aesModel);
            if (encryptedData == null)
            {
                return "";
            }
            else
            {
                return Convert.ToBase64String(encryptedData);
            }
        }

        public static string Decrypt(string data, string key, string iv = "")
        {
            // FromBase64String sits outside any try, so input that is not Base64 throws to the
            // caller instead of returning an empty string.
            var bytes = Convert.FromBase64String(data);
            AesModel aesModel = new AesModel() {  Data=bytes,Key=key,IV=iv ,Mode=CipherMode.ECB,Padding=PaddingMode.PKCS7};
            var decryptedData = Decrypt(aesModel);
            if (decryptedData == null)
            {
                return "";
            }
            else
            {
                return Encoding.UTF8.GetString(decryptedData);
            }
        }
    }
}

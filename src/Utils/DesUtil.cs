/*
 * DES string encryption in ECB mode with PKCS7 padding, turning UTF-8 text into Base64 and back.
 * The key string's UTF-8 bytes are used directly, so the key must encode to exactly 8 bytes or the
 * Key setter throws. Encrypt reports errors in a message box and returns an empty string, while
 * Decrypt returns the literal "error" when decoding or decryption fails.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows;

namespace 录音转文字.Utils
{
    public class DesUtil
    {
        /// <summary>
        /// 加密数据
        /// </summary>
        /// <param name="text"></param>
        public static string Encrypt(string text, string key)
        {
            try
            {
                DES des = new DESCryptoServiceProvider();
                des.Mode = CipherMode.ECB;
                des.Padding = PaddingMode.PKCS7;
                // This sits inside the try, so a key of the wrong length yields a message box and
                // an empty result.
                des.Key = Encoding.UTF8.GetBytes(key);
                ICryptoTransform desEncrypt = des.CreateEncryptor();
                byte[] byt = Encoding.UTF8.GetBytes(text);
                MemoryStream ms = new MemoryStream();
                CryptoStream cs = new CryptoStream(ms, desEncrypt, CryptoStreamMode.Write);
                cs.Write(byt, 0, byt.Length);
                cs.FlushFinalBlock();
                cs.Close();
                return Convert.ToBase64String(ms.ToArray());

               
            }
            catch ( Exception ex)
            {
                MessageBox.Show(ex.Message);
                return "";
            }


        }

        /// <summary>
        /// 解密数据
        /// </summary>
        /// <param name="ciphertext"></param>
        public static string Decrypt(string ciphertext, string key)
        {
           
            SymmetricAlgorithm des = new DESCryptoServiceProvider();
            des.Mode = CipherMode.ECB;
            des.Padding = PaddingMode.PKCS7;
            // Here the Key setter is outside the try, so a bad key length throws to the caller
            // instead of producing "error".
            des.Key = Encoding.UTF8.GetBytes(key);

            // ECB ignores the IV, so the generated des.IV has no effect on the output.
            ICryptoTransform desDecrypt = des.CreateDecryptor(des.Key, des.IV);//创建解密对象

            MemoryStream ms;
            CryptoStream cs;

            try
            {
                byte[] byt = Convert.FromBase64String(ciphertext);
                ms = new MemoryStream();
                cs = new CryptoStream(ms, desDecrypt, CryptoStreamMode.Write);
                cs.Write(byt, 0, byt.Length);
                // Padding is checked and stripped here; a wrong key or corrupted data usually
                // fails at this step.
                cs.FlushFinalBlock();
             

            }
            catch (Exception)
            {
                return "error";
            }

            cs.Close();

            // MemoryStream.ToArray still works after the stream is closed by cs.Close.
            return Encoding.UTF8.GetString(ms.ToArray());

        }

    }
}

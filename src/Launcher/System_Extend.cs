/*
 * Adds string extension methods that turn text into uppercase hex DES ciphertext and back;
 * LauncherInfo uses them for the URL segments and for the Arguments it passes on. Both directions
 * take the key and the IV from the same constant, encode text with the system default code page,
 * and return null or empty input unchanged, so a round trip restores the text only for characters
 * that code page can represent.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace SuperMap.RealEstate.Launcher
{
    /// <summary>
    /// System 拓展
    /// </summary>
    public static class System_Extend
    {
        /// <summary>
        /// 加密用Key
        /// </summary>
        private const string _desKey = @"CHANGEME";

        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="encryptText">密文字符串</param>
        /// <returns>解密后字符串</returns>
        public static string ToDecrypt(this string encryptText)
        {
            try
            {
                if (string.IsNullOrEmpty(encryptText))
                {
                    return encryptText;
                }
                using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
                {
                    // Each pair of hex digits becomes one byte, e.g. 3F becomes 63 and upper or
                    // lower case both work; an odd length drops the last digit, and a non-hex pair
                    // makes Convert throw.
                    byte[] encryptedBytes = new byte[encryptText.Length / 2];
                    for (int i = 0; i < encryptText.Length / 2; i++)
                    {
                        int value = Convert.ToInt32(encryptText.Substring(i * 2, 2), 16);
                        encryptedBytes[i] = (byte)value;
                    }
                    // Key and IV are the ASCII bytes of the same constant, exactly as in
                    // ToEncrypt; DES accepts only 8-byte keys and IVs.
                    des.Key = System.Text.ASCIIEncoding.ASCII.GetBytes(_desKey);
                    des.IV = System.Text.ASCIIEncoding.ASCII.GetBytes(_desKey);
                    //解密  
                    using (MemoryStream msResult = new MemoryStream())
                    {
                        // Feeding the bytes through a decrypting CryptoStream and flushing the
                        // final block removes the default PKCS7 padding; a wrong key or damaged
                        // text fails here.
                        CryptoStream csResult = new CryptoStream(msResult, des.CreateDecryptor(), CryptoStreamMode.Write);
                        csResult.Write(encryptedBytes, 0, encryptedBytes.Length);
                        csResult.FlushFinalBlock();
                        return Encoding.Default.GetString(msResult.ToArray());
                    }
                }
            }
            catch
            {
                // Every failure, including bad hex and padding errors, is replaced by one generic
                // exception and the cause is dropped.
                throw new Exception(@"要解密的字符串，不是一个合法的加密字符串！");
            }

        }

        /// <summary>
        /// 加密
        /// </summary>
        /// <param name="value">明文字符串</param>
        /// <returns>加密后字符串</returns>
        public static string ToEncrypt(this String value)
        {
            //加密
            try
            {
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }
                using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
                {
                    StringBuilder SBuilder = new StringBuilder();
                    byte[] encryptedBytes = Encoding.Default.GetBytes(value);
                    des.Key = System.Text.ASCIIEncoding.ASCII.GetBytes(_desKey);
                    des.IV = System.Text.ASCIIEncoding.ASCII.GetBytes(_desKey);
                    using (MemoryStream msResult = new MemoryStream())
                    {
                        CryptoStream csResult = new CryptoStream(msResult, des.CreateEncryptor(), CryptoStreamMode.Write);

                        csResult.Write(encryptedBytes, 0, encryptedBytes.Length);

                        csResult.FlushFinalBlock();
                        foreach (byte b in msResult.ToArray())
                        {
                            // Each cipher byte becomes two uppercase hex digits; with PKCS7
                            // padding, 1 to 7 input bytes give 8 cipher bytes and 16 characters,
                            // while exactly 8 bytes give 16 cipher bytes and 32 characters.
                            SBuilder.AppendFormat("{0:X2}", b);
                        }
                        return SBuilder.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike ToDecrypt, the original exception is kept as InnerException.
                throw new Exception("加密失败！", ex);
            }
        }
    }
}

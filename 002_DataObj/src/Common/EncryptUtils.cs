/*
 * Encrypts strings with DES and decrypts them again. Text is UTF-8 encoded, encrypted with a key
 * made from the first eight characters of the key string and the fixed Keys array as IV, and
 * returned as Base64; decryption reverses those steps. The one-argument overloads use the shared
 * EncryptKey. Both directions return their input unchanged when anything throws, so a caller
 * cannot tell a failure from a result.
 */
using UnityEngine;
using System.Text;
using System;
using System.IO;
using System.Security.Cryptography;

namespace Common
{
    /// <summary>
    /// 加密
    /// </summary>
    public class EncryptUtils
    {
        static byte[] Keys = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

        public static string EncryptKey = "ENCRYPTION_KEY_PLACEHOLDER";
        //加密方法
        public static string EncryptDES(string encryptString)
        {
            return EncryptDES(encryptString, EncryptKey);
        }

        public static string EncryptDES(string encryptString, string encryptKey)
        {
            try
            {
                // DES needs an 8-byte key, which eight single-byte UTF-8 characters provide. A
                // shorter string makes Substring throw, and a longer byte count makes the
                // encryptor reject the key; both cases end in the catch.
                byte[] rgbKey = Encoding.UTF8.GetBytes(encryptKey.Substring(0, 8));
                byte[] rgbIV = Keys;
                byte[] inputByteArray = Encoding.UTF8.GetBytes(encryptString);
                DESCryptoServiceProvider dCSP = new DESCryptoServiceProvider();
                MemoryStream mStream = new MemoryStream();
                CryptoStream cStream = new CryptoStream(mStream, dCSP.CreateEncryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
                cStream.Write(inputByteArray, 0, inputByteArray.Length);
                // FlushFinalBlock writes the padded last block; without it the output would lose
                // its final bytes.
                cStream.FlushFinalBlock();
                return Convert.ToBase64String(mStream.ToArray());
            }
            catch
            {
                //"加密过程中出错！
                return encryptString;
            }
        }
        #region DES解密

        public static string DecryptDES(string decryptString)
        {
            return DecryptDES(decryptString, EncryptKey);
        }

        //解密方法
        public static string DecryptDES(string decryptString, string decryptKey)
        {
            try
            {
                byte[] rgbKey = Encoding.UTF8.GetBytes(decryptKey.Substring(0, 8));
                byte[] rgbIV = Keys;
                // Input that is not valid Base64, such as plain text, throws here and is handed
                // back as is.
                byte[] inputByteArray = Convert.FromBase64String(decryptString);
                DESCryptoServiceProvider DCSP = new DESCryptoServiceProvider();
                MemoryStream mStream = new MemoryStream();
                CryptoStream cStream = new CryptoStream(mStream, DCSP.CreateDecryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
                cStream.Write(inputByteArray, 0, inputByteArray.Length);
                cStream.FlushFinalBlock();
                return Encoding.UTF8.GetString(mStream.ToArray());
            }
            catch (System.Exception)
            {
                return decryptString;
            }
        }
        #endregion
    }
}

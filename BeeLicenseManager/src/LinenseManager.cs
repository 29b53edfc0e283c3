/*
 * Builds a machine fingerprint from four hardware parts and turns a given string into an
 * activation code. GetHardWareInfoStr shifts each fingerprint byte by one and reads the result as
 * ASCII. Encrypt DES-encrypts UTF-8 bytes with strKey and strIV, and returns Base64.
 */
using HWHelper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace BeeLicenseManager
{
    public class LinenseManager
    {
        /// <summary>
        /// DES needs the UTF-8 bytes of this key, and of strIV, to be exactly 8 bytes long.
        /// </summary>
        public static  string strKey = "KEY_HERE";

        public static string strIV = "IV__HERE";

        public static byte[] GetHardWareInfoBytes()
        {
            List<HardWarePart> parts = new List<HardWarePart>();
            parts.Add(HardWarePart.BaseBoard);
            parts.Add(HardWarePart.Mac);
            parts.Add(HardWarePart.CPU);
            parts.Add(HardWarePart.MotherBoardProduct);

            var ret= HardWareHelper.GetHardWareBytes(parts);

            return ret;
        }

        public static string GetHardWareInfoStr()
        {

            var bytes = GetHardWareInfoBytes();

            byte[] retByes = new byte[bytes.Length];

            for (int i = 0; i < bytes.Length; i++)
            {
                //一个简单算法：每个字节 +1。
                var ch = bytes[i];
                // Byte increment wraps 255 to 0 in the default unchecked context; 0x41 becomes
                // 0x42.
                ch++;
                retByes[i] = (byte)ch;
            }

            // ASCII decoding turns any byte above 0x7F into '?', so different fingerprints can
            // give the same string.
            ASCIIEncoding encoder = new ASCIIEncoding();
            string strRet= encoder.GetString(retByes);

            return strRet;
        }

        public static string GenerateActivationCode(string hardinfo)
        {
            string strRet = "";

            strRet= Encrypt(hardinfo);

            return strRet;
        }

        public static string Encrypt(string _strQ)
        {
            byte[] strIN = Encoding.UTF8.GetBytes(_strQ);
            MemoryStream memStream = new MemoryStream();
            DESCryptoServiceProvider desEncrypt = new DESCryptoServiceProvider();
            CryptoStream cryStream = new CryptoStream(memStream, desEncrypt.CreateEncryptor(Encoding.UTF8.GetBytes(strKey), Encoding.UTF8.GetBytes(strIV)), CryptoStreamMode.Write);
            cryStream.Write(strIN, 0, strIN.Length);
            // Writes the padded last block; without it the output would lack its final bytes.
            cryStream.FlushFinalBlock();
            return Convert.ToBase64String(memStream.ToArray());
        }
    }
}

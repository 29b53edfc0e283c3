/*
 * Encrypts and decrypts with RC4. A key schedule turns the repeated key bytes into a shuffled
 * 256-entry table, then a generation loop XORs each data byte with a keystream byte taken from
 * that table. Applying the same keystream twice restores the input, so decryption simply calls
 * encryption. The string overloads encode text with Encoding.Default and carry ciphertext as
 * uppercase hex, so Decrypt(string) expects Encrypt(string)'s output made under the same default
 * encoding.
 */
using System;
using System.Text;

namespace CryptProvider
{
    /// <summary>
	/// RC4静态加密类
	/// </summary>
    public class RC4CryptManager
    {
        /// <summary>
        /// 加密字节流
        /// </summary>
        /// <param name="pwd">密钥字节</param>
        /// <param name="data">待加密字节流</param>
        /// <returns>密文字节流</returns>
        public static byte[] Encrypt(byte[] pwd, byte[] data)
        {
            int a, i, j, k, tmp;
            int[] key, box;
            byte[] cipher;

            key = new int[256];
            box = new int[256];
            cipher = new byte[data.Length];

            for (i = 0; i < 256; i++)
            {
                // The key repeats cyclically to fill 256 slots, so a 3-byte key fills positions
                // 0,1,2,0,1,2 and so on. An empty key throws DivideByZeroException here.
                key[i] = pwd[i % pwd.Length];
                box[i] = i;
            }
            for (j = i = 0; i < 256; i++)
            {
                // j accumulates over the loop and wraps at 256. Each step swaps two entries, so
                // box remains a permutation of 0..255.
                j = (j + box[i] + key[i]) % 256;
                tmp = box[i];
                box[i] = box[j];
                box[j] = tmp;
            }
            // a and j restart at zero. Because a is incremented before use, the first data byte
            // draws on box[1].
            for (a = j = i = 0; i < data.Length; i++)
            {
                a++;
                a %= 256;
                j += box[a];
                j %= 256;
                tmp = box[a];
                box[a] = box[j];
                box[j] = tmp;
                // k is the keystream byte, found by looking up the sum of the two just-swapped
                // entries, wrapped to 0..255.
                k = box[((box[a] + box[j]) % 256)];
                cipher[i] = (byte)(data[i] ^ k);
            }
            return cipher;
        }

        /// <summary>
        /// 解密字节流
        /// </summary>
        /// <param name="pwd">密钥字节</param>
        /// <param name="data">待解密字节流</param>
        /// <returns>明文字节流</returns>
        public static byte[] Decrypt(byte[] pwd, byte[] data)
        {
            // Running RC4 again with the same key regenerates the identical keystream, which
            // cancels the earlier XOR.
            return Encrypt(pwd, data);
        }

        /// <summary>
        /// 加密字符串
        /// </summary>
        /// <param name="pwd">密钥</param>
        /// <param name="data">待加密文本</param>
        /// <returns>十六进制密文字符串</returns>
        public static string Encrypt(string pwd, string data)
        {
            byte[] bpwd = Encoding.Default.GetBytes(pwd);
            byte[] bdata = Encoding.Default.GetBytes(data);
            byte[] encrydata = Encrypt(bpwd, bdata);
            return ByteToHexStr(encrydata);
        }

        /// <summary>
        /// 解密字符串
        /// </summary>
        /// <param name="pwd">密钥</param>
        /// <param name="data">已加密的十六进制数据</param>
        /// <returns>字符串类型返回值</returns>
        public static string Decrypt(string pwd, string data)
        {
            byte[] bpwd = Encoding.Default.GetBytes(pwd);
            byte[] bdata = HexStrToByte(data);
            byte[] encrydata = Decrypt(bpwd, bdata);
            return Encoding.Default.GetString(encrydata);
        }

        /// <summary>
        /// 十六进制字符串转换成字节数组
        /// </summary>
        /// <param name="hexString">hexString</param>
        /// <returns>byte[]</returns>
        private static byte[] HexStrToByte(string hexString)
        {
            // Removing spaces lets input such as "0A 1B" parse as two bytes.
            hexString = hexString.Replace(" ", "");
            if ((hexString.Length % 2) != 0)
            {
                hexString += " ";
            }
            byte[] returnBytes = new byte[hexString.Length / 2];
            for (int i = 0; i < returnBytes.Length; i++)
            {
                // Each two-character pair is read as base 16, so "1B" becomes 27.
                returnBytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);
            }
            return returnBytes;
        }

        /// <summary>
        /// 将一个字节数组转换为十六进制表示的字符串
        /// </summary>
        /// <param name="bytes">The bytes.</param>
        /// <returns>string</returns>
        private static string ByteToHexStr(byte[] bytes)
        {
            string returnStr = "";
            if (bytes != null)
            {
                for (int i = 0; i < bytes.Length; i++)
                {
                    // "X2" always gives two uppercase digits, so 10 becomes "0A" and the result is
                    // twice the byte count. A null array yields an empty string.
                    returnStr += bytes[i].ToString("X2");
                }
            }
            return returnStr;
        }
    }
}

/*
 * Symmetric DES encryption and decryption in memory, keyed by a Base64 key and IV that
 * GenerateKeyIv produces. Each method builds its own provider, so calls share no state. Decrypt
 * must get the same key and IV that Encrypt used. The string overloads wrap the byte path in text
 * encoding and Base64, and that path pushes data through a CryptoStream that writes into a
 * MemoryStream.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;
namespace CryptProvider
{
	/// <summary>
	/// DES 加密静态类
	/// key,iv BASE64编码,
	/// 内容  自定义编码输入输出
	/// </summary>
	public class DESCryptManager
	{


		/// <summary>
		/// 获取密钥
		/// </summary>
		/// <param name="key">密钥</param>
		/// <param name="iv">向量</param>
		public static void GenerateKeyIv(ref string key,ref string iv)
		{
			// The explicit Generate calls draw fresh random values. DES uses an 8-byte key and an
			// 8-byte IV, so each Base64 string below is 12 characters.
			DESCryptoServiceProvider dcsp=new DESCryptoServiceProvider();
			dcsp.GenerateKey();
			dcsp.GenerateIV();
		    key=Convert.ToBase64String(dcsp.Key);
			iv=Convert.ToBase64String(dcsp.IV);
			
		}

		/// <summary>
		/// DES加密字符串
		/// </summary>
		/// <param name="key">密钥</param>
		/// <param name="iv">向量</param>
		/// <param name="encryptString">待加密的字符串</param>
		/// <param name="encoding">字符编码方式</param>
		/// <returns>密文字符串(BASE64)</returns>
		public static string Encrypt(string key,string iv,string encryptString,Encoding encoding)
		{
			// Mode and padding stay at the provider defaults, CBC with PKCS7, so decryption must
			// also use the defaults to match.
			DESCryptoServiceProvider _DES = new DESCryptoServiceProvider();
			// 把字符串放进byte数组中
			byte[] inputByteArray = encoding.GetBytes(encryptString);
			//建立加密对象的密钥和偏移量
			//把密码放进一个byte数组中
			_DES.Key = Convert.FromBase64String(key);
			//把向量放进一个byte数组中
			_DES.IV = Convert.FromBase64String(iv);
			//创建其支持存储区为内存的流
			MemoryStream ms = new MemoryStream();
			// 将数据流链接到加密转换的流
			CryptoStream cs = new CryptoStream(ms, _DES.CreateEncryptor(),CryptoStreamMode.Write);
			// 摄入要加密的数据
			cs.Write(inputByteArray, 0, inputByteArray.Length);
			// 执行最后的加密并清除缓冲区
			cs.Close();
			// The buffer is read only after cs.Close, because Close writes the padded final block.
			// Output is the input length rounded up past the next multiple of 8: 5 bytes give 8
			// and 8 bytes give 16. ToArray still works even though closing cs also closed ms.
			string str = Convert.ToBase64String(ms.ToArray());
			ms.Close();
			return str;
		}





		/// <summary>
		/// DES解密字符串
		/// </summary>
		/// <param name="key">密钥</param>
		/// <param name="iv">向量</param>
		/// <param name="decryptString">待解密的字符串</param>
		/// <param name="encoding">字符编码方式</param>
		/// <returns>明文字符串</returns>
		public static string Decrypt(string key,string iv,string decryptString,Encoding encoding)
		{	
			DESCryptoServiceProvider _DES = new DESCryptoServiceProvider();
			// decryptString must be Base64 produced by the string Encrypt; other text throws
			// FormatException here.
			byte[] inputByteArray = Convert.FromBase64String(decryptString); 
			_DES.Key = Convert.FromBase64String(key);
			_DES.IV = Convert.FromBase64String(iv);
			MemoryStream ms = new MemoryStream();
			CryptoStream cs = new CryptoStream(ms, _DES.CreateDecryptor(),CryptoStreamMode.Write);
			cs.Write(inputByteArray, 0, inputByteArray.Length);
			// Close strips the padding from the last block, and truncated input or a wrong key can
			// make it throw CryptographicException.
			cs.Close();
			// The encoding must match the one given to Encrypt, or the bytes may decode to the
			// wrong text without an error.
			string str = encoding.GetString(ms.ToArray());
			ms.Close();
			return str;
		}


		/// <summary>
		/// DES加密字节流
		/// </summary>
		/// <param name="key">密钥</param>
		/// <param name="iv">向量</param>
		/// <param name="encryptBytes">待加密的字节流</param>
		/// <returns>密文字节流</returns>
		public static byte[] Encrypt(string key,string iv,byte[] encryptBytes)
		{
			DESCryptoServiceProvider _DES = new DESCryptoServiceProvider();
			//建立加密对象的密钥和偏移量

			_DES.Key = Convert.FromBase64String(key);
			
			// A key or IV whose length is not 8 bytes throws here, before any data is processed.
			_DES.IV = Convert.FromBase64String(iv);

			//创建其支持存储区为内存的流
			MemoryStream ms = new MemoryStream();
			// 将数据流链接到加密转换的流
			CryptoStream cs = new CryptoStream(ms, _DES.CreateEncryptor(),CryptoStreamMode.Write);
			// 摄入要加密的数据
			cs.Write(encryptBytes, 0, encryptBytes.Length);
			// 执行最后的加密并清除缓冲区
			cs.Close();
			// The same rounding applies as in the string overload: a 16-byte input yields 24
			// bytes, because a full padding block is added.
			byte[] bytes=ms.ToArray();
			ms.Close();
			return bytes;
		}

		/// <summary>
		/// DES解密字节流
		/// </summary>
		/// <param name="key">密钥</param>
		/// <param name="iv">向量</param>
		/// <param name="decryptBytes">待解密的字节流</param>
		/// <returns>明文字节流</returns>
		public static byte[] Decrypt(string key,string iv,byte[] decryptBytes)
		{
			DESCryptoServiceProvider _DES = new DESCryptoServiceProvider();
			//建立加密对象的密钥和偏移量
			_DES.Key = Convert.FromBase64String(key);
			_DES.IV = Convert.FromBase64String(iv);
			//创建其支持存储区为内存的流
			MemoryStream ms = new MemoryStream();
			// 将数据流链接到解密转换的流
			CryptoStream cs = new CryptoStream(ms, _DES.CreateDecryptor(),CryptoStreamMode.Write);
			// 摄入要解密的数据
			cs.Write(decryptBytes, 0, decryptBytes.Length);
			// 执行最后的解密并清除缓冲区
			cs.Close();
			// The result is shorter than decryptBytes by the 1 to 8 padding bytes removed on
			// Close.
			byte[] bytes=ms.ToArray();
			ms.Close();
			return bytes;
		}
	}
}

/*
 * Wraps RSA encryption and PKCS#1 signing around keys passed as XML strings. GenerateRSAKey makes
 * one 2048-bit pair and returns two strings: the private XML, which also holds the public part,
 * and the public-only XML. Encrypt and VerifySign need only the public XML, while Decrypt and Sign
 * need the private XML. Each call loads its key into a new provider that the using declaration
 * disposes on return, so calls share no state.
 */
using System;
using System.Security.Cryptography;
using System.Text;
namespace CryptProvider
{
	/// <summary>
	/// RSA加密---非对称加密
	/// </summary>
	public static class RSACryptManager
	{


		/// <summary>
		/// 建立一组新的公钥和私钥
		/// </summary>
		/// <param name="privateKey">私钥</param>
		/// <param name="publicKey">公钥</param>
		public static void GenerateRSAKey(ref string privateKey,ref string publicKey)
		{
			//创建的实例中，自动生成了一组随机的2048位公钥和私钥！
            using RSACryptoServiceProvider RSACrypter = new RSACryptoServiceProvider(2048);
			// ToXmlString(true) includes the private parameters, so this string must stay with the
			// side that decrypts and signs.
			privateKey=RSACrypter.ToXmlString(true);
			publicKey=RSACrypter.ToXmlString(false);
		}

		/// <summary>
		/// RSA加密
		/// </summary>
		/// <param name="publicKey">公钥</param>
		/// <param name="encryptString">加密字符串</param>
		/// <param name="encoding">字符编码方式</param>
		/// <returns>加密后base64字符串</returns>
		public static string Encrypt(string publicKey,string encryptString,Encoding encoding)
		{
			//创建一个RSA对象,并用公钥初始化
            using RSACryptoServiceProvider RSACrypter = new RSACryptoServiceProvider();
            // FromXmlString replaces the key the default constructor would otherwise generate, so
            // the key size comes from the XML.
            RSACrypter.FromXmlString(publicKey);
			// With false, Encrypt uses PKCS#1 v1.5 padding, which takes 11 bytes of the block. A
			// 2048-bit key therefore accepts at most 256 - 11 = 245 bytes of encoded text, and
			// longer input throws CryptographicException. The output is always 256 bytes, which is
			// 344 Base64 characters.
			byte[] inputByteArray = encoding.GetBytes(encryptString);
			//执行加密操作
			byte[] inputEncrypted = RSACrypter.Encrypt(inputByteArray, false);
			//返回加密后base64字符串
			return  Convert.ToBase64String(inputEncrypted);
		}


		/// <summary>
		/// RSA解密
		/// </summary>
		/// <param name="privateKey">私钥</param>
		/// <param name="decryptString">解密字符串</param>
		/// <param name="encoding">字符编码方式</param>
		/// <returns>解密后明文字符串</returns>
		public static string Decrypt(string privateKey,string decryptString,Encoding encoding)
		{
			//创建一个RSA对象,并用私钥初始化
            using RSACryptoServiceProvider RSACrypter = new RSACryptoServiceProvider();
            // This needs the private XML; with public-only XML the Decrypt call below throws.
            RSACrypter.FromXmlString(privateKey);
			// The padding flag below must be false to match Encrypt.
			byte[] inputByteArray = Convert.FromBase64String(decryptString); 
			//执行解密操作
			byte[] outputEncrypted = RSACrypter.Decrypt(inputByteArray, false);
			//返回解据
			return encoding.GetString(outputEncrypted);
		}

		/// <summary>
		/// RSA加密字节流
		/// </summary>
		/// <param name="publicKey">公钥</param>
		/// <param name="encryptBytes">加密字节流</param>
		/// <returns>加密后字节</returns>
	    public static byte[] Encrypt(string publicKey,byte[] encryptBytes)
		{
			//创建一个RSA对象,并用公钥初始化
            using RSACryptoServiceProvider RSACrypter = new RSACryptoServiceProvider();
            // The same 245-byte limit for a 2048-bit key applies here. The padding is random, so
            // equal input gives different output on each call.
            RSACrypter.FromXmlString(publicKey);
			//执行加密操作
			return RSACrypter.Encrypt(encryptBytes, false);
		}

		/// <summary>
		/// RSA解密字节流
		/// </summary>
		/// <param name="privateKey">私钥</param>
		/// <param name="decryptBytes">解密字节流</param>
		/// <returns>解密后字节</returns>
		public static byte[] Decrypt(string privateKey,byte[] decryptBytes)
		{
			//创建一个RSA对象,并用私钥初始化
            using RSACryptoServiceProvider RSACrypter = new RSACryptoServiceProvider();
            // decryptBytes must be exactly one block as produced by Encrypt, 256 bytes for a
            // 2048-bit key.
            RSACrypter.FromXmlString(privateKey);
			//执行解密操作
			return RSACrypter.Decrypt(decryptBytes, false);
		}

		/// <summary>
		/// RSA 加密签名
		/// </summary>
		/// <param name="privateKey">私钥</param>
		/// <param name="hashBytes">摘要值</param>
		/// <returns>加密签名结果</returns>
		public static byte[] Sign(string privateKey,byte[] hashBytes)
		{

			//创建一个RSA对象,并用私钥初始化
            using RSACryptoServiceProvider RSACrypter = new RSACryptoServiceProvider();
            RSACrypter.FromXmlString(privateKey);
            // The formatter pads and signs but does not hash, so hashBytes must already be the
            // caller's 16-byte MD5 digest of the data.
            RSAPKCS1SignatureFormatter signer = new RSAPKCS1SignatureFormatter(RSACrypter);
			signer.SetHashAlgorithm("MD5");
			return signer.CreateSignature(hashBytes);
		}

		/// <summary>
		///  RSA 解密验证
		/// </summary>
		/// <param name="publicKey">公钥</param>
		/// <param name="hashBytes">摘要值</param>
		/// <param name="signBytes">加密签名</param>
		/// <returns>验证结果</returns>
		public static bool VerifySign(string publicKey,byte[] hashBytes,byte[] signBytes)
		{

			//创建一个RSA对象,并用公钥初始化

            using RSACryptoServiceProvider RSACrypter = new RSACryptoServiceProvider();
            RSACrypter.FromXmlString(publicKey);
            // The hash algorithm named below must match the one used by Sign.
            RSAPKCS1SignatureDeformatter verifier = new RSAPKCS1SignatureDeformatter(RSACrypter);
			verifier.SetHashAlgorithm("MD5");
			// A mismatched digest, key or signature returns false rather than throwing.
			return verifier.VerifySignature(hashBytes, signBytes);
		}
	}
}

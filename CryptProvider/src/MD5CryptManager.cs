using System.Security.Cryptography;
using System.Text;
using System.IO;
namespace CryptProvider
{
	/// <summary>
	/// MD5静态摘要类
	/// </summary>
	public static class MD5CryptManager
	{
		/// <summary>
		/// md5摘要字符串
		/// </summary>
		/// <param name="encryptString">待计算字符串</param>
		///<param name="encoding">字符串编码格式</param>
		/// <returns>摘要字节</returns>
		public static byte[] Encrypt(string encryptString,Encoding encoding)
		{
			//创建一个md5对象
			MD5CryptoServiceProvider md5provider = new MD5CryptoServiceProvider();
			// The digest depends on the chosen encoding, so the same text hashed under a different
			// encoding gives different bytes.
			byte[] inputByteArray = encoding.GetBytes(encryptString);
			return md5provider.ComputeHash(inputByteArray);
		}
		/// <summary>
		/// md5摘要字节流
		/// </summary>
		/// <param name="encryptBytes">待计算字节流</param>
		/// <returns>摘要字节</returns>
		public static byte[] Encrypt(byte[] encryptBytes)
		{
			//创建一个md5对象
			MD5CryptoServiceProvider md5provider = new MD5CryptoServiceProvider();
			// MD5 always yields 16 bytes, including for an empty array.
			return md5provider.ComputeHash(encryptBytes);
		}
        /// <summary>
        /// md5摘要文件流
        /// </summary>
        /// <param name="stream">待计算文件流</param>
        /// <returns>摘要字节</returns>
        public static byte[] Encrypt(Stream stream)
        {
            //创建一个md5对象
            MD5CryptoServiceProvider md5provider = new MD5CryptoServiceProvider();
            // Hashing reads from the stream's current position to its end, so a stream that was
            // already read must be rewound first; this method neither rewinds nor closes it.
            return md5provider.ComputeHash(stream);
        }
	}
}

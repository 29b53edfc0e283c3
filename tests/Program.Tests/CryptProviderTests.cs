/*
 * Checks the project's DES, MD5, RC4 and RSA helpers by round trips, by failures with a wrong key
 * or an altered hash, and by known outputs for fixed inputs.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using CryptProvider;
using Xunit;

namespace Program.Tests
{
    public class CryptProviderTests
    {
        [Fact]
        public void DesRoundTripsStringsAndBytesAndFailsWithAnotherKey()
        {
            string key = null, iv = null, otherKey = null, otherIv = null;
            DESCryptManager.GenerateKeyIv(ref key, ref iv);
            // Two independent pairs, so decrypting with the second key below must fail.
            DESCryptManager.GenerateKeyIv(ref otherKey, ref otherIv);

            string cipher = DESCryptManager.Encrypt(key, iv, "患者 DOE^JOHN", Encoding.UTF8);
            Assert.Equal("患者 DOE^JOHN", DESCryptManager.Decrypt(key, iv, cipher, Encoding.UTF8));
            var bytes = new byte[] { 1, 2, 3, 250 };
            Assert.Equal(bytes, DESCryptManager.Decrypt(key, iv, DESCryptManager.Encrypt(key, iv, bytes)));
            // ThrowsAny accepts any CryptographicException subtype, whichever one the wrong key
            // raises.
            Assert.ThrowsAny<CryptographicException>(() => DESCryptManager.Decrypt(otherKey, iv, cipher, Encoding.UTF8));
        }

        [Fact]
        public void Md5OfStringBytesAndStreamAgree()
        {
            // Lowercase hex without dashes, to compare with the well-known digest of "abc".
            string hex = BitConverter.ToString(MD5CryptManager.Encrypt("abc", Encoding.ASCII)).Replace("-", "").ToLower();
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", hex);
            var abc = Encoding.ASCII.GetBytes("abc");
            // Bytes, a stream and an encoded string of the same text must give the same digest.
            Assert.Equal(MD5CryptManager.Encrypt(abc), MD5CryptManager.Encrypt(new MemoryStream(abc)));
            Assert.Equal(MD5CryptManager.Encrypt(abc), MD5CryptManager.Encrypt("abc", Encoding.ASCII));
        }

        [Fact]
        public void Rc4RoundTripsBytesAndHexText()
        {
            var pwd = Encoding.ASCII.GetBytes("secret");
            var data = Encoding.ASCII.GetBytes("Plaintext");
            var cipher = RC4CryptManager.Encrypt(pwd, data);
            Assert.NotEqual(data, cipher);
            Assert.Equal(data, RC4CryptManager.Decrypt(pwd, cipher));

            string hex = RC4CryptManager.Encrypt("Key", "Plaintext");
            // The string overload returns the cipher as uppercase hex: 18 characters for the 9
            // bytes of "Plaintext".
            Assert.Equal("BBF316E8D940AF0AD3", hex);
            Assert.Equal("Plaintext", RC4CryptManager.Decrypt("Key", hex));
        }

        [Fact]
        public void RsaEncryptsDecryptsAndVerifiesItsMd5Signature()
        {
            string priv = null, pub = null;
            RSACryptManager.GenerateRSAKey(ref priv, ref pub);
            using (var rsa = new RSACryptoServiceProvider())
            {
                rsa.FromXmlString(pub);
                // The generated key pair is 2048 bits.
                Assert.Equal(2048, rsa.KeySize);
            }
            Assert.Equal("study 1", RSACryptManager.Decrypt(priv, RSACryptManager.Encrypt(pub, "study 1", Encoding.UTF8), Encoding.UTF8));
            var bytes = new byte[] { 9, 8, 7 };
            Assert.Equal(bytes, RSACryptManager.Decrypt(priv, RSACryptManager.Encrypt(pub, bytes)));

            var hash = MD5CryptManager.Encrypt(bytes);
            var sign = RSACryptManager.Sign(priv, hash);
            Assert.True(RSACryptManager.VerifySign(pub, hash, sign));
            // Flipping one bit of the hash must make the signature fail to verify.
            hash[0] ^= 1;
            Assert.False(RSACryptManager.VerifySign(pub, hash, sign));
        }
    }
}

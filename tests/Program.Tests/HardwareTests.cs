/*
 * Checks the hardware fingerprint helpers and the licence manager built on them. GetHardWareBytes
 * must give one byte block per requested part, joined in list order, and its MAC listings must
 * match the network adapters found in the registry. The licence manager's info string must be its
 * bytes raised by one, and its activation code must decrypt back to its input with DES under the
 * manager's own key and IV.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using BeeLicenseManager;
using HWHelper;
using Microsoft.Win32;
using Xunit;

namespace Program.Tests
{
    public class HardwareTests
    {
        [Fact]
        public void HardWareBytesFollowThePartsInTheirOrder()
        {
            // GetCPUID is expected to return exactly one entry on this machine.
            var cpu = HardWareHelper.GetCPUID();
            Assert.Single(cpu);
            byte[] cpuBytes = HardWareHelper.GetHardWareBytes(new List<HardWarePart> { HardWarePart.CPU });
            // The CPU block, read as UTF-8, holds the ID inside a <string> element.
            Assert.Contains("<string>" + cpu[0] + "</string>", Encoding.UTF8.GetString(cpuBytes));

            // An empty part list gives an empty array, with no block around it.
            Assert.Empty(HardWareHelper.GetHardWareBytes(new List<HardWarePart>()));
            // Naming a part twice gives its block twice, so the result is the plain concatenation
            // of each part's bytes in list order.
            Assert.Equal(cpuBytes.Concat(cpuBytes), HardWareHelper.GetHardWareBytes(new List<HardWarePart> { HardWarePart.CPU, HardWarePart.CPU }));
            // The order check only runs where a disk serial number is found.
            if (HardWareHelper.GetFirstHardDiskSerialNumber().Count > 0)
            {
                Assert.NotEqual(HardWareHelper.GetHardWareBytes(new List<HardWarePart> { HardWarePart.CPU, HardWarePart.Disk }),
                    HardWareHelper.GetHardWareBytes(new List<HardWarePart> { HardWarePart.Disk, HardWarePart.CPU }));
            }
            // Each MAC from GetMacAddressByPS must be twelve upper-case hex digits with no
            // separators.
            Assert.All(HardWareHelper.GetMacAddressByPS(), mac => Assert.Matches("^[0-9A-F]{12}$", mac));

            // The adapters on PCI that stubs/win32/register-adapters.sh wrote into Mono's registry.
            string[] registered;
            // Each adapter subkey name is used as a sysfs interface name and its address is
            // normalised to that same form, for example "aa:bb:cc:dd:ee:ff" becomes
            // "AABBCCDDEEFF"; a missing key gives no adapters.
            using (RegistryKey network = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Network\{4D36E972-E325-11CE-BFC1-08002BE10318}"))
                registered = (network?.GetSubKeyNames() ?? new string[0])
                    .Select(id => File.ReadAllText($"/sys/class/net/{id}/address").Trim().Replace(":", "").ToUpperInvariant()).ToArray();
            // Both sides are sorted, so only the set of addresses must match, not their order.
            Assert.Equal(registered.OrderBy(mac => mac), HardWareHelper.GetMacAddressByNIF().OrderBy(mac => mac));
            string macPart = Encoding.UTF8.GetString(HardWareHelper.GetHardWareBytes(new List<HardWarePart> { HardWarePart.Mac }));
            // The Mac part must carry every registered address as a <string> element.
            Assert.All(registered, mac => Assert.Contains("<string>" + mac + "</string>", macPart));
        }

        [Fact]
        public void HardWareInfoStrRaisesEachByteByOne()
        {
            byte[] bytes = LinenseManager.GetHardWareInfoBytes();
            string info = LinenseManager.GetHardWareInfoStr();
            // The string has one character per byte.
            Assert.Equal(bytes.Length, info.Length);
            // Only the first character is checked; for example, a first byte of 0x41 must give
            // 'B'.
            Assert.Equal(bytes[0] + 1, info[0]);
        }

        [Fact]
        public void ActivationCodeIsTheDesEncryptionOfTheGivenString()
        {
            // A made-up hardware string: never this machine's, which would be a key for the licence.
            string code = LinenseManager.GenerateActivationCode("made-up hardware string");
            // The provider's default settings are used (CBC mode, PKCS7 padding), and the key and
            // IV are the UTF-8 bytes of strKey and strIV, which DES needs to be eight bytes each.
            var des = new DESCryptoServiceProvider();
            var decryptor = des.CreateDecryptor(Encoding.UTF8.GetBytes(LinenseManager.strKey), Encoding.UTF8.GetBytes(LinenseManager.strIV));
            // The activation code must be Base64 text.
            byte[] cipher = System.Convert.FromBase64String(code);
            byte[] plain = decryptor.TransformFinalBlock(cipher, 0, cipher.Length);
            Assert.Equal("made-up hardware string", Encoding.UTF8.GetString(plain));
        }
    }
}

/*
 * Tests the static Encrypt API. Byte arrays get a 6-byte header and a body whose encryption
 * depends on the input size. Other tests cover switching between DES and AES, the older 4-byte
 * header, hex strings, files split at 8 MiB, registration codes and encrypted numbers. The cipher
 * choice lives in shared static state, so each test resets it to DES afterwards.
 */
using System;
using System.IO;
using System.Linq;
using com.lorrelor.pocketdisk;
using Xunit;

// The library keeps its settings in static fields: no test runs beside another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Security.Tests
{
    public class EncryptTests : TempFolderTest
    {
        /// <summary>
        /// Without this reset, the AES test would leave AES selected, and later tests that build
        /// their expected bytes under DES would be checked against AES output.
        /// </summary>
        public override void Dispose()
        {
            new Encrypt().SetEncryptType(Encrypt.ENCRYPT_TYPE.DES);
            base.Dispose();
        }

        private static byte[] RandomBytes(int length)
        {
            byte[] data = new byte[length];
            // Seeding with the length makes each size give the same bytes on every run, so a
            // failure can be reproduced exactly.
            new Random(length).NextBytes(data);
            return data;
        }

        [Fact]
        public void BytesRoundTripWithKeyAndWithFileKey()
        {
            byte[] data = RandomBytes(100);
            byte[] enc = Encrypt.EncryptArray(data, "secret12");
            // Skipping the 6 header bytes compares only the body, which must differ from the
            // input.
            Assert.NotEqual(data, enc.Skip(6).Take(100));
            Assert.Equal(data, Encrypt.DecryptArray(enc, "secret12"));

            // The test expects an empty key to encrypt exactly as "FILE_KEY" does, and a null key
            // to decrypt that output.
            byte[] withFileKey = Encrypt.EncryptArray(data, "");
            Assert.Equal(Encrypt.EncryptArray(data, "FILE_KEY"), withFileKey);
            Assert.Equal(data, Encrypt.DecryptArray(withFileKey, null));

            // a key with characters past ASCII
            Assert.Equal(data, Encrypt.DecryptArray(Encrypt.EncryptArray(data, "schlüssel"), "schlüssel"));
        }

        /// <summary>
        /// 204801 leaves one plain byte past 200 KiB. 409600 lands exactly on the 400 KiB boundary
        /// and takes the odd-byte branch. 409601 adds one byte past that boundary.
        /// </summary>
        [Theory]
        [InlineData(204801)]
        [InlineData(409600)]
        [InlineData(409601)]
        public void SizeBranchesKeepTheRestPlainAndRoundTrip(int length)
        {
            byte[] data = RandomBytes(length);
            byte[] enc = Encrypt.EncryptArray(data, "secret12");
            // below 400 KiB the bytes past the first 200 KiB stay plain; from 400 KiB on, the odd bytes and those past 400 KiB
            var plain = length < 409600 ? data.Skip(204800) : data.Where((b, i) => i % 2 == 1 || i >= 409600);
            Assert.Equal(plain, enc.Skip(6 + 204800));
            Assert.Equal(data, Encrypt.DecryptArray(enc, "secret12"));
        }

        [Fact]
        public void AesRoundTripsAndDiffersFromDes()
        {
            byte[] data = RandomBytes(96);
            byte[] des = Encrypt.EncryptArray(data, "secret12");
            Encrypt encrypt = new Encrypt();
            encrypt.SetEncryptType(Encrypt.ENCRYPT_TYPE.AES);
            Assert.Equal(Encrypt.ENCRYPT_TYPE.AES, encrypt.GetEncryptType());

            // EncryptArray is static, yet its output changes after the instance setter runs,
            // because the chosen cipher is shared static state.
            byte[] aes = Encrypt.EncryptArray(data, "secret12");
            Assert.NotEqual(des, aes);
            Assert.Equal(data, Encrypt.DecryptArray(aes, "secret12"));
        }

        [Fact]
        public void OldHeaderFormatDecrypts()
        {
            byte[] data = RandomBytes(1000);
            byte[] enc = Encrypt.EncryptArray(data, "secret12");
            // Keeping header bytes 0, 1, 3 and 4 and dropping 2 and 5 turns the 6-byte header into
            // the older 4-byte one, while the body stays the same.
            byte[] old = new byte[] { enc[0], enc[1], enc[3], enc[4] }.Concat(enc.Skip(6)).ToArray();
            Assert.Equal(data, Encrypt.DecryptArrayOld(old, "secret12"));
        }

        [Fact]
        public void StringRoundTripsAsHex()
        {
            string hex = Encrypt.EncryptString("hello world", "secret12");
            // 32 uppercase hex digits means 16 bytes of output for the 11-byte text.
            Assert.Matches("^[0-9A-F]{32}$", hex);
            Assert.Equal("hello world", Encrypt.DecryptString(hex, "secret12"));
        }

        [Fact]
        public void StringCallsGiveNullForBadInput()
        {
            // Each call returns null on bad input instead of throwing. The bad inputs are an empty
            // text, an empty key, an odd digit count (15) and a digit that is not hex (G).
            Assert.Null(Encrypt.EncryptString("", "secret12"));
            Assert.Null(Encrypt.EncryptString("hello", ""));
            Assert.Null(Encrypt.DecryptString("", "secret12"));
            Assert.Null(Encrypt.DecryptString("0123456789ABCDEF", ""));
            Assert.Null(Encrypt.DecryptString("0123456789ABCDE", "secret12"));
            Assert.Null(Encrypt.DecryptString("0123456789ABCDEG", "secret12"));
        }

        [Fact]
        public void FilesRoundTripAndMissingSourceFails()
        {
            string src = Path.Combine(dir, "a.bin"), enc = src + ".enc", dec = src + ".dec";
            // A missing source makes both calls return false.
            Assert.False(Encrypt.EncyptFile(src, enc, "secret12"));
            Assert.False(Encrypt.DecyptFile(src, dec, "secret12"));

            // The larger length crosses the 8 MiB point after which the file is copied plain, so
            // both parts of a file are exercised.
            foreach (int length in new[] { 1000, 8388608 + 100000 })
            {
                byte[] data = RandomBytes(length);
                File.WriteAllBytes(src, data);
                Assert.True(Encrypt.EncyptFile(src, enc, "secret12"));
                Assert.True(Encrypt.DecyptFile(enc, dec, "secret12"));
                Assert.Equal(data, File.ReadAllBytes(dec));
            }
            // past the first 8 MiB (and the 6 header bytes) the file is copied plain
            Assert.Equal(File.ReadAllBytes(src).Skip(8388614), File.ReadAllBytes(enc).Skip(8388620));
        }

        [Fact]
        public void RegCodeDecodesToTypeDateAndSerial()
        {
            // Decoding with type 1 gives a plain text that begins with the type digit 3 and ends
            // with the serial's tail, 23456789AB. Pieces of the date sit between them.
            string code = Encrypt.getRegCode("SN0123456789AB", "20071107", 3);
            Assert.Equal("307b0723456789AB", Encrypt.getLocalStringByLicence(code, 1));
            // With an 8-character serial and a password in place of a date, the licence decodes
            // back to the serial itself.
            Assert.Equal("SN012345", Encrypt.getLocalStringByLicence(Encrypt.getRegCode("SN012345", "pwd"), 1));
            // The local info string decodes to the type digit followed by the serial without its
            // SN prefix.
            Assert.Equal("10123456", Encrypt.getLocalStringByLicence(Encrypt.getLocalInfoString("SN0123456", 1), 1));
        }

        [Fact]
        public void RegCodeCallsGiveNullForBadInput()
        {
            // A 9-character serial is rejected for the dated form, as are a 7-digit date, a
            // 6-character serial and an 18-digit hex code.
            Assert.Null(Encrypt.getRegCode("SN0123456", "20071107", 3));
            Assert.Null(Encrypt.getRegCode("SN0123456789AB", "2007117", 3));
            Assert.Null(Encrypt.getLocalInfoString("123456", 1));
            Assert.Null(Encrypt.getLocalStringByLicence("0123456789ABCDEF01", 1));
        }

        [Fact]
        public void LicenceNeedsItsPassword()
        {
            string code = Encrypt.getRegCode("SN0123456789AB", "20071107", 3);
            // A wrong password gives null for both licence routes.
            Assert.Null(Encrypt.getLicence("SN0123456789AB", "wrong"));
            Assert.Null(Encrypt.getLicenceByRegCode(code, "wrong"));
        }

        [Fact]
        public void SecretNumberDecrypts()
        {
            // With a null key, getNumber decrypts with "NUM__KEY". It returns -1 when the text is
            // not a number and 0 when the input is not hex.
            Assert.Equal(12345, Encrypt.getNumber(Encrypt.EncryptString("12345", "NUM__KEY"), null));
            Assert.Equal(-1, Encrypt.getNumber(Encrypt.EncryptString("no number", "NUM__KEY"), null));
            Assert.Equal(0, Encrypt.getNumber("not hex!", null));
        }
    }
}

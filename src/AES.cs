using System.Security.Cryptography;

namespace com.lorrelor.pocketdisk
{
    /// <summary>
    /// 16-byte block cipher for Encrypt, handed on to the framework's AES in ECB mode;
    /// the last block is padded with zeros, as DES pads its 8-byte blocks
    /// </summary>
    internal class AES
    {
        public enum KeySize
        {
            Bits128 = 128
        }

        private Aes aes = Aes.Create();

        public AES(KeySize keySize)
        {
            aes.KeySize = (int)keySize;
            aes.Mode = CipherMode.ECB;
            aes.Padding = PaddingMode.None;
        }

        public byte[] Cipher(byte[] data, byte[] key)
        {
            return Transform(aes.CreateEncryptor(key, null), data);
        }

        public byte[] InvCipher(byte[] data, byte[] key)
        {
            return Transform(aes.CreateDecryptor(key, null), data);
        }

        private byte[] Transform(ICryptoTransform transform, byte[] data)
        {
            byte[] blocks = new byte[(data.Length + 15) / 16 * 16];
            data.CopyTo(blocks, 0);
            using (transform)
            {
                return transform.TransformFinalBlock(blocks, 0, blocks.Length);
            }
        }
    }
}

/*
 * Obscures byte arrays, strings and files with a DES or AES cipher chosen by one shared static
 * setting, and builds registration and licence codes on top of that. EncryptArray ciphers at most
 * 204,800 bytes, taken either contiguously or as every second byte for large inputs. It writes a
 * six-byte header holding the plain and cipher lengths, then the cipher output, then the remaining
 * bytes unchanged; DecryptArray reads that header to put the bytes back in their original order.
 * The string methods wrap this as uppercase hex, dropping the header and rebuilding it later,
 * while the file methods apply it to at most the first 8,388,614 bytes and copy the rest as they
 * are. All state is static: the chosen type and the cipher objects, which Initial creates before
 * the array methods use them.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Security;

namespace com.lorrelor.pocketdisk
{
    /// <summary>
    /// Encrypt class
    /// You can use it to encrypt and decrypt an array of bytes, a string or a file
    /// it does 128bit (16 Bytes) AES encryption and 8 byte DES encryption
    /// max encryption size 204,800 Byte
    /// </summary>
    public sealed class Encrypt
    {
        /// <summary>
        /// Chooses the cipher for every static call; OTHER is handled like DES, both in Initial and
        /// in the default branches of the array methods.
        /// </summary>
        public enum ENCRYPT_TYPE
        {
            DES = 0x00,
            AES = 0x01,
            OTHER = 0x02
        }

        /// <summary>
        /// Cipher objects used by the array methods; Initial creates only the one that matches
        /// EncryptType at the time of the call.
        /// </summary>
        private static DES DESEncryptor = null;
        private static AES AESEncryptor = null;
        /// <summary>
        /// Checked before each array operation. Initial stores false here, so Initial runs again on
        /// every call and picks up any type change made through SetEncryptType.
        /// </summary>
        private static bool bIsInitial = false;
        /// <summary>
        /// Static and DES by default, so a change made through SetEncryptType affects every caller
        /// in the process.
        /// </summary>
        private static ENCRYPT_TYPE EncryptType = ENCRYPT_TYPE.DES;
        /// <summary>
        /// Largest number of bytes handed to the cipher, 50 * 4096 = 204,800. It is also the
        /// threshold at which EncryptArray switches to taking every second byte and DecryptArray
        /// switches to re-interleaving.
        /// </summary>
        private static int nDESEncryptSize = 50 * 4096;//200k

        /// <summary>
        /// Header length: three little-endian bytes for the plain length given to the cipher and
        /// three for the cipher output length, so each length is limited to 16,777,215.
        /// </summary>
        private const int ENCRYPT_ADD_BYTE = 6;
        /// <summary>
        /// 8 * 1024 * 1024; the file methods pass at most this plus the header size, 8,388,614
        /// bytes, through the array methods and copy anything after that unchanged.
        /// </summary>
        private const long MAX_ENCRYPT_SIZE = 8388608;//8M

        /// <summary>
        /// Encrypt a byte array in memory
        /// </summary>
        /// <param name="bSourceByte">source byte to encrypt</param>
        /// <param name="sKey">Encrypt key (8 character or longer)</param>
        /// <returns>return a encrypted byte array</returns>
        public static byte[] EncryptArray(byte[] bSourceByte, String sKey)
        {
            // Creates the cipher object for the current EncryptType; see bIsInitial for why this
            // runs on each call.
            if (!bIsInitial)
            {
                Initial();
            }

            // A null or empty key falls back to the shared file key, the same fallback
            // DecryptArray uses.
            if (sKey == null || sKey.Length == 0)
            {
                sKey = strFileKey;
            }

            // get first 204800 data bytes or less (depend on the source size)
            byte[] tbSmall;
            int nEncryptSize = 0;

            // Inputs of at least 409,600 bytes: the cipher gets the even-indexed bytes of the
            // first 409,600, that is indexes 0, 2, 4 up to 409,598.
            if (bSourceByte.Length >= nDESEncryptSize * 2)
            {
                tbSmall = new byte[nDESEncryptSize];
                nEncryptSize = nDESEncryptSize;

                for (int i = 0; i < nDESEncryptSize; i++)
                {
                    tbSmall[i] = bSourceByte[i * 2];
                }
            }
            else if (bSourceByte.Length > nDESEncryptSize)
            {
                // Between 204,801 and 409,599 bytes: the first 204,800 bytes go to the cipher and
                // the rest stays plain.
                tbSmall = new byte[nDESEncryptSize];
                nEncryptSize = nDESEncryptSize;

                for (int i = 0; i < nDESEncryptSize; i++)
                {
                    tbSmall[i] = bSourceByte[i];
                }
            }
            else
            {
                // Up to 204,800 bytes: the whole input is ciphered and nothing is left plain.
                nEncryptSize = bSourceByte.Length;

                tbSmall = new byte[nEncryptSize];

                for (int i = 0; i < nEncryptSize; i++)
                {
                    tbSmall[i] = bSourceByte[i];
                }
            }

            // encrypt 
            byte[] encBytes;
            // Any type other than AES, including OTHER, goes through the DES branch.
            switch (Encrypt.EncryptType)
            {
                case ENCRYPT_TYPE.AES:
                    {
                        //128 bit AES key
                        byte[] AESBytes = new byte[16];
                        // The AES key is made from the first 16 characters of sKey, each cut to
                        // its low 8 bits. Shorter keys leave zero bytes, so abc gives 0x61 0x62
                        // 0x63 followed by 13 zeros.
                        for (int i = 0; i < sKey.Length; i++)
                        {
                            if (i == 16)
                            {
                                break;
                            }
                            AESBytes[i] = (byte)sKey[i];
                        }
                        encBytes = AESEncryptor.Cipher(tbSmall, AESBytes);
                        break;
                    }
                default:
                    {
                        // The DES routine works on sbyte arrays. Each cast reinterprets the bits,
                        // so 200 becomes -56 here and is turned back into 200 after encoding.
                        sbyte[] tbSmallSigned = new sbyte[nEncryptSize];
                        for (int i = 0; i < nEncryptSize; i++)
                        {
                            tbSmallSigned[i] = (sbyte)(tbSmall[i]);
                        }

                        sbyte[] encBytesSigned = DESEncryptor.DES_Encode(tbSmallSigned, sKey);

                        encBytes = new byte[encBytesSigned.Length];
                        for (int i = 0; i < encBytesSigned.Length; i++)
                        {
                            encBytes[i] = (byte)(encBytesSigned[i]);
                        }
                        break;
                    }
            }
                        
            // Plain length split into three little-endian bytes. For example, 204,800 gives 0, 32,
            // 3, since 3 * 65536 + 32 * 256 = 204,800.
            byte bLow = (byte)(nEncryptSize % 256);
            byte bMid = (byte)((nEncryptSize % 65536) / 256);
            byte bHigh = (byte)(nEncryptSize / 65536);

            // Cipher output length is stored the same way because DecryptArray reads exactly this
            // many cipher bytes and treats the end of them as the start of the plain remainder.
            byte bLow2 = (byte)(encBytes.Length % 256);
            byte bMid2 = (byte)((encBytes.Length % 65536) / 256);
            byte bHigh2 = (byte)(encBytes.Length / 65536);

            int nEncBytesLen = encBytes.Length;
            // Bytes not passed to the cipher: zero for short inputs, the tail after 204,800 in the
            // middle case, and the odd-indexed bytes plus everything after 409,600 for large
            // inputs.
            int nSourceRestLen = bSourceByte.Length - nEncryptSize;
            
            // Layout: six header bytes, then the cipher output, then the plain remainder.
            byte[] concateBytes = new byte[ENCRYPT_ADD_BYTE + nEncBytesLen + nSourceRestLen];
            concateBytes[0] = bLow;
            concateBytes[1] = bMid;
            concateBytes[2] = bHigh;
            concateBytes[3] = bLow2;
            concateBytes[4] = bMid2;
            concateBytes[5] = bHigh2;

            for (int i = 0; i < nEncBytesLen; i++)
            {
                concateBytes[ENCRYPT_ADD_BYTE + i] = encBytes[i];
            }

            // A remainder shorter than 204,800 can only come from the contiguous case, so it is
            // copied from index 204,800 onward. The zero remainder of short inputs copies nothing.
            if (nSourceRestLen < nDESEncryptSize )
            {
                for (int i = 0; i < nSourceRestLen; i++)
                {
                    concateBytes[ENCRYPT_ADD_BYTE + nEncBytesLen + i] = bSourceByte[nDESEncryptSize + i];
                }
            }
            else
            {
                // Large inputs: the odd-indexed bytes of the first 409,600 come first, then every
                // byte from 409,600 on. For example, 500,000 bytes give 204,800 odd bytes plus
                // 90,400 tail bytes, 295,200 in all, which matches nSourceRestLen.
                int nEncyptingCount = 0;
                for (int i = 0; i < bSourceByte.Length; i++)
                {
                    if (i % 2 == 1 || i >= nDESEncryptSize * 2 )
                    {
                        concateBytes[ENCRYPT_ADD_BYTE + nEncBytesLen + nEncyptingCount] = bSourceByte[i];
                        nEncyptingCount ++;
                    }
                }
            }
            return concateBytes;
        }


        /// <summary>
        /// Decrypt a array of bytes
        /// it returns a byte array
        /// </summary>
        /// <param name="bSourceByte">Array need to be decripted</param>
        /// <param name="sKey">DES key (only 8 bytes avaliable)</param>
        /// <returns>return byte array</returns>
        public static byte[] DecryptArray(byte[] bSourceByte, String sKey)
        {
            if (!bIsInitial)
            {
                Initial();
            }

            if (sKey == null || sKey.Length == 0)
            {
                sKey = strFileKey;
            }

            try
            {
                // Rebuilds the two 24-bit lengths from the header. For byte values the + 256 and
                // modulo terms change nothing, so a header of 0, 32, 3 reads as 204,800.
                int nDecryptedByteCount = (bSourceByte[2] + 256 * 256) % (256 * 256) * 256 * 256 + (bSourceByte[1] + 256) % 256 * 256 + (bSourceByte[0] + 256) % 256;
                int nOriginSize = (bSourceByte[5] + 256 * 256) % (256 * 256) * 256 * 256 + (bSourceByte[4] + 256) % 256 * 256 + (bSourceByte[3] + 256) % 256;

                // Only the cipher bytes are passed to the cipher. A header claiming more bytes
                // than the array holds makes the copy throw IndexOutOfRangeException, which the
                // outer catch rethrows.
                byte[] source = new byte[nOriginSize];

                for (int i = 0; i < nOriginSize; i++)
                {
                    source[i] = bSourceByte[ENCRYPT_ADD_BYTE + i];
                }
                
                byte[] decBytes;
                // The type has to match the one used for encryption, because nothing in the header
                // records it.
                switch (Encrypt.EncryptType)
                {
                    case ENCRYPT_TYPE.AES:
                        {
                            //128 bit key
                            byte[] AESBytes = new byte[16];
                            for (int i = 0; i < sKey.Length; i++)
                            {
                                if (i == 16)
                                {
                                    break;
                                }
                                AESBytes[i] = (byte)sKey[i];
                            }
                            decBytes = AESEncryptor.InvCipher(source, AESBytes);
                            break;
                        }
                    default:
                        {
                            sbyte[] srcBytesSigned = new sbyte[source.Length];
                            for (int i = 0; i < source.Length; i++)
                            {
                                srcBytesSigned[i] = (sbyte)(source[i]);
                            }

                            sbyte[] decBytesSigned = DESEncryptor.DES_Decode(srcBytesSigned, sKey);

                            decBytes = new byte[decBytesSigned.Length];
                            for (int i = 0; i < decBytesSigned.Length; i++)
                            {
                                decBytes[i] = (byte)(decBytesSigned[i]);
                            }

                            break;
                        }
                }

                // Bytes after the cipher output, which is the plain remainder written by
                // EncryptArray.
                int n2Copy = bSourceByte.Length - nOriginSize - ENCRYPT_ADD_BYTE;
                
                // Only the first nDecryptedByteCount decrypted bytes are used, so any further
                // bytes returned by the cipher are dropped.
                byte[] destBytes = new byte[nDecryptedByteCount + n2Copy];

                // Uses the same threshold as EncryptArray: a remainder under 204,800 means the
                // contiguous layout, so the decrypted bytes and the remainder are simply appended.
                if (n2Copy < nDESEncryptSize)
                {
                    for (int i = 0; i < nDecryptedByteCount; i++)
                    {
                        destBytes[i] = decBytes[i];
                    }

                    for (int i = 0; i < n2Copy; i++)
                    {
                        destBytes[nDecryptedByteCount + i] = bSourceByte[ENCRYPT_ADD_BYTE + nOriginSize + i];
                    }
                }
                else
                {
                    // Large layout: decrypted bytes go back to even indexes and the first 204,800
                    // remainder bytes to odd indexes, rebuilding the first 409,600 bytes.
                    for (int i = 0; i < nDESEncryptSize; i++)
                    {
                        destBytes[i * 2] = decBytes[i];
                        destBytes[i * 2 + 1] = bSourceByte[nOriginSize + ENCRYPT_ADD_BYTE + i];
                    }

                    try
                    {
                        // Then the tail is copied: the remainder length minus nDecryptedByteCount
                        // bytes, placed from index 2 * nDecryptedByteCount onward. In the
                        // 500,000-byte example that is 90,400 bytes starting at 409,600.
                        for (int i = 0; i < bSourceByte.Length - nOriginSize - nDecryptedByteCount - ENCRYPT_ADD_BYTE; i++)
                        {
                            destBytes[nDecryptedByteCount * 2 + i] = bSourceByte[ENCRYPT_ADD_BYTE + nOriginSize + nDecryptedByteCount + i];
                        }
                    }
                    catch (System.Exception e)
                    {
                        throw e;
                    }
                }

                return destBytes;
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }


        //--------- PDId --------
        /// <summary>
        /// Decrypt a array of bytes
        /// it returns a byte array
        /// </summary>
        /// <param name="bSourceByte">Array need to be decripted</param>
        /// <param name="sKey">DES key (only 8 bytes avaliable)</param>
        /// <returns>return byte array</returns>
        public static byte[] DecryptArrayOld(byte[] bSourceByte, String sKey)
        {
            if (!bIsInitial)
            {
                Initial();
            }

            if (sKey == null || sKey.Length == 0)
            {
                sKey = strFileKey;
            }

            try
            {
                // This layout has a four-byte header of two 16-bit little-endian lengths, the
                // plain count and then the cipher length, so neither can exceed 65,535.
                int nMaxByteCount = (bSourceByte[1] + 256) % 256 * 256 +  (bSourceByte[0] + 256) % 256;
                int nOriginSize = (bSourceByte[3] + 256) % 256 * 256 + (bSourceByte[2] + 256) % 256;
                
                byte[] source = new byte[nOriginSize];

                for (int i = 0; i < nOriginSize; i++)
                {
                    // Cipher bytes start at index 4 in this layout, not at ENCRYPT_ADD_BYTE.
                    source[i] = bSourceByte[4 + i];
                }

                byte[] decBytes;
                sbyte[] srcBytesSigned;
                switch(Encrypt.EncryptType)
                {
                    case ENCRYPT_TYPE.AES:
                    {
                        //128 bit AES key
                        byte[] AESBytes = new byte[16];
                        for (int i = 0; i < sKey.Length; i++)
                        {
                            if (i == 16)
                            {
                                break;
                            }
                            AESBytes[i] = (byte)sKey[i];
                        }
                        decBytes = AESEncryptor.InvCipher(source, AESBytes);
                        break;
                    }
                    default :
                    {
                        srcBytesSigned = new sbyte[source.Length];
                        for (int i = 0; i < source.Length; i++)
                        {
                            srcBytesSigned[i] = (sbyte)(source[i]);
                        }

                        sbyte[] decBytesSigned = DESEncryptor.DES_Decode(srcBytesSigned, sKey);

                        decBytes = new byte[decBytesSigned.Length];
                        for (int i = 0; i < decBytesSigned.Length; i++)
                        {
                            decBytes[i] = (byte)(decBytesSigned[i]);
                        }

                        break;
                    }
                }

                // There is no interleaving in this layout: the first nMaxByteCount decrypted bytes
                // are followed by every byte after the cipher output.
                int nRest = bSourceByte.Length - nOriginSize - 4;

                byte[] tbOri = new byte[nMaxByteCount + nRest];

                for (int i = 0; i < nMaxByteCount; i++)
                {
                    tbOri[i] = decBytes[i];
                }

                for (int i = 0; i < nRest; i++)
                {
                    tbOri[nMaxByteCount + i] = bSourceByte[4 + nOriginSize + i];
                }
                return tbOri;
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }


        /// <summary>
        /// Decrypt a string
        /// USed with EncryptString
        /// returns a string
        /// </summary>
        /// <param name="strSource">encrypted string</param>
        /// <param name="sKey">DES key (only 8 bytes avaliable)</param>
        /// <returns>return a plain string</returns>
        public static String DecryptString(String strSource, String sKey)
        {
            if( strSource == null || strSource.Length == 0)
            {
                return null;
            }

            // Only lengths that are a multiple of 16 hex characters, that is 8 bytes, are
            // accepted; any other length gives null.
            if (strSource.Length % 16 != 0)
            {
                return null;
            }

            // Unlike the array methods, an empty key is not replaced by the file key here.
            if (sKey == null || sKey.Length == 0)
            {
                return null;
            }
                        
 
            // EncryptString drops the header, so one is rebuilt here with both lengths set to the
            // decoded byte count. For example, 32 hex characters give 16 bytes and the header 16,
            // 0, 0, 16, 0, 0. With the remainder then empty, DecryptArray takes its contiguous
            // path.
            byte[] sourceBytes = new byte[ ENCRYPT_ADD_BYTE + strSource.Length / 2];

            // write count value into bytes 
            int nHexByteCount = strSource.Length / 2;            

            int nLow, nMid, nHigh;
            nLow = nHexByteCount % 256;
            nMid = (nHexByteCount % 65536) / 256;
            nHigh = nHexByteCount / 65536;
            

            sourceBytes[0] = (byte)(nLow);
            sourceBytes[1] = (byte)(nMid);
            sourceBytes[2] = (byte)(nHigh);

            sourceBytes[3] = (byte)(nLow);
            sourceBytes[4] = (byte)(nMid);
            sourceBytes[5] = (byte)(nHigh);

            try
            {
                for (int i = 0; i < strSource.Length; i += 2)
                {
                    // Each pair of hex digits becomes one byte. A non-hex character makes
                    // Convert.ToByte throw, and the method then returns null.
                    sourceBytes[ENCRYPT_ADD_BYTE + i /2 ] = Convert.ToByte(strSource.Substring(i, 2), 16);
                }
            }
            catch (System.Exception e)
            {
                Console.WriteLine(e.Message);
                return null;
            }

            byte[] decBytes = DecryptArray(sourceBytes, sKey);                

            // Decodes with the system default code page, as EncryptString encodes, then strips NUL
            // characters from both ends, which removes zero bytes left at the end of the decrypted
            // block.
            string decString = new string(System.Text.Encoding.Default.GetChars(decBytes));
            char[] charsToTrim = {'\0'};
            return decString.Trim( charsToTrim);
        }
        
        /// <summary>
        /// encrypt a string
        /// uess with DecryptString
        /// returns a encrypted string
        /// </summary>
        /// <param name="strSource">string need to be encrypted</param>
        /// <param name="sKey">DES key (only 8 bytes avaliable)</param>
        /// <returns>return a encrypted string</returns>
        public static String EncryptString(String strSource, String sKey)
        {
            if (strSource == null || strSource.Length == 0)
            {
                return null;
            }
            
            if (sKey == null || sKey.Length == 0)
            {
                return null;
            }


            // Encoded with the system default code page, so both sides need the same setting to
            // get the same text back.
            byte[] sourceBytes = Encoding.Default.GetBytes(strSource);
            byte[] encBytes = EncryptArray(sourceBytes, sKey);

            string hexString = "";

            // The six header bytes are skipped; only the cipher output and any plain remainder
            // become hex.
            for (int i = ENCRYPT_ADD_BYTE; i < encBytes.Length; i++)
            {
                // {0:x} gives lowercase hex without a leading zero, so the padding is needed: 0x0A
                // gives a, is padded to 0a, and is uppercased at the end to 0A.
                string tempString = string.Format("{0:x}", encBytes[i]).PadLeft(2, '0');
                hexString += tempString;
            }

            return hexString.ToUpper();
        }


        /// <summary>
        /// Decrypt a source file content
        /// read the source file and decrypt it into plain target file
        /// </summary>
        /// <param name="strSourceFileName">the file to be decrypted</param>
        /// <param name="strTargetFileName">the file stored decypted text</param>
        /// <param name="sKey">DES key</param>
        /// <returns>true decrypted successfully, false decrypted failed</returns>
        public static bool DecyptFile(string strSourceFileName, string strTargetFileName, string sKey)
        {
            // Returns false only for a missing source file; failures to open, read or decrypt
            // throw.
            if (!File.Exists(strSourceFileName))
            {
                return false;
            }

            if (sKey == null || sKey.Length == 0)
            {
                sKey = strFileKey;
            }


            // The target file is created, or truncated if it exists, before decryption starts.
            FileStream fsSource = new FileStream(strSourceFileName, FileMode.Open, FileAccess.Read);
            

            FileStream fsTarget = new FileStream(strTargetFileName, FileMode.Create, FileAccess.Write);

            // first read up to 8388614 Byte
            long nToRead = 0;
            bool bReadMore = false;

            // Files longer than 8,388,614 bytes have only their first 8,388,614 bytes passed
            // through DecryptArray; the rest is copied raw below.
            if (fsSource.Length > MAX_ENCRYPT_SIZE + ENCRYPT_ADD_BYTE )
            {
                nToRead = MAX_ENCRYPT_SIZE + ENCRYPT_ADD_BYTE;
                bReadMore = true;
            }
            else
            {
                nToRead = fsSource.Length;
            }

            byte[] bFirst = new byte[nToRead];

           
            fsSource.Read(bFirst, 0, bFirst.Length);

            // convert it to byte
            byte[] bConverted;
            // If decryption fails, both streams are closed before the exception is rethrown, which
            // can leave an empty target file.
            try
            {
                bConverted = DecryptArray(bFirst, sKey);
            }
            catch
            {
                fsTarget.Close();
                fsSource.Close();
                throw;
            }

            fsTarget.Write(bConverted, 0, bConverted.Length);

            // write other part
            if (bReadMore)
            {
                // Copies the unprocessed part in 64 KiB chunks until Read returns 0.
                int nRead = 0;
                byte[] buffer = new byte[65536]; 

                while ((nRead = fsSource.Read(buffer, 0, buffer.Length)) > 0)
                {
                    fsTarget.Write(buffer, 0, nRead);
                }
            }
            
            fsTarget.Close();
            fsSource.Close();

            return true;
        }

        /// <summary>
        /// Encrypt a source file content
        /// read the source file and encrypt it into target file
        /// </summary>
        /// <param name="strSourceFileName">the file need to be encrypted</param>
        /// <param name="strTargetFileName">encrypted text file</param>
        /// <param name="sKey">DES key</param>
        /// <returns>return true (encrypted) or  false (failed)</returns>
        public static bool EncyptFile(string strSourceFileName, string strTargetFileName, string sKey)
        {
            if (!File.Exists(strSourceFileName))
            {
                return false;
            }

            if (sKey == null || sKey.Length == 0)
            {
                sKey = strFileKey;
            }


            FileStream fsSource = new FileStream(strSourceFileName, FileMode.Open, FileAccess.Read);
            

            FileStream fsTarget = new FileStream(strTargetFileName, FileMode.Create, FileAccess.Write);

            // first read up to 8388614 Byte
            long nToRead = 0;
            bool bReadMore = false;

            // Same split as DecyptFile: only the first 8,388,614 bytes go through EncryptArray,
            // which itself ciphers at most 204,800 of them.
            if (fsSource.Length > MAX_ENCRYPT_SIZE + ENCRYPT_ADD_BYTE)
            {
                nToRead = MAX_ENCRYPT_SIZE + ENCRYPT_ADD_BYTE;
                bReadMore = true;
            }
            else
            {
                nToRead = fsSource.Length;
            }

            byte[] bFirst = new byte[nToRead];
            fsSource.Read(bFirst, 0, bFirst.Length);

            // convert it to byte
            byte[] bConverted = EncryptArray(bFirst, sKey);

            // The header, cipher output and plain remainder are written first, followed by any raw
            // tail.
            fsTarget.Write(bConverted, 0, bConverted.Length);             

            // write other part if file is bigger than 8388614 Byte
            if (bReadMore)
            {
                int nRead = 0;
                byte[] buffer = new byte[65536];                
                
                while ((nRead = fsSource.Read(buffer, 0, buffer.Length)) > 0)
                {
                    fsTarget.Write(buffer, 0, nRead);                    
                }
            }
            
            fsTarget.Close();
            fsSource.Close();

            return true;
        }

        /// <summary>
        /// Get current encrypt algorithm type
        /// </summary>
        /// <returns></returns>
        public ENCRYPT_TYPE GetEncryptType()
        {
            // Instance methods over static state: setting the type through any instance changes it
            // for all static calls, taking effect at the next call because Initial runs each time.
            return EncryptType;
        }

        /// <summary>
        /// Set Encryption type
        /// </summary>
        /// <param name="type"></param>
        public void SetEncryptType(ENCRYPT_TYPE type)
        {
            Encrypt.EncryptType = type;
        }

        private static void Initial()
        {
            // Creates only the cipher for the current type, with OTHER sharing the DES path. AES
            // is built for a 128-bit key to match the 16-byte keys made from sKey.
            switch (Encrypt.EncryptType)
            {
                case ENCRYPT_TYPE.OTHER:
                case ENCRYPT_TYPE.DES:
                    {
                        DESEncryptor = new DES();
                        break;
                    }
                case ENCRYPT_TYPE.AES:
                    {
                        AESEncryptor = new AES(AES.KeySize.Bits128);
                        break;
                    }
            }

            bIsInitial = false;
        }


        /// <summary>
        /// Fixed keys that keep the code families apart: registration codes, licences, numbers, and
        /// the default used by array and file methods called without a key.
        /// </summary>
        static string strRegKey = "REG__KEY";
        static string strLicenseKey = "LIC__KEY";
        static string strFileKey = "FILE_KEY";
        static string strNumKey = "NUM__KEY";

        /// <summary>
        /// authPwd is not checked here; the result is just localInfo encrypted with the
        /// registration key.
        /// </summary>
        public static String getRegCode(string localInfo, string authPwd)
        {
            return EncryptString(localInfo, strRegKey);            
        }

        public static String getLicence(string localInfo, string authPwd)
        {
            // Only callers who supply the fixed licence password get a result; any other value
            // returns null.
            if (authPwd != "LICENCE_AUTH_PASSWORD")
            {
                return null;
            }
            return EncryptString(localInfo, strLicenseKey);            
        }


        public static String getLocalInfoString(string localInfo, int regType)
        {
            // Needs at least 7 characters. The plain text is regType in decimal followed by the
            // last 7 characters, so regType 3 and ABCDEFGHIJ give 3DEFGHIJ.
            if (localInfo == null || localInfo.Length < 7)
            {
                return null;
            }

            return EncryptString( String.Format("{0}", regType) + Right(localInfo, 7), strRegKey);            
        }


        /// <summary>
        /// Create Reg Code by a given date
        /// </summary>
        /// <param name="localInfo">local information for the device, normally serial Number</param>
        /// <param name="dateStr">registered date (eg. 20070607)</param>
        /// <param name="regType">Registered product type, D700, D950, etc</param>
        /// <returns></returns>
        public static String getRegCode(string localInfo, string dateStr, int regType)
        {
            // Requires at least 10 characters of device info and a date of exactly 8 characters,
            // otherwise returns null.
            if (localInfo == null || localInfo.Length < 10 || dateStr == null || dateStr.Length != 8)
            {
                return null;
            }

            // The date is packed as a two-digit year, the month as a hex number and a two-digit
            // day: 20070607 gives 07, 6, 07, that is 07607, and December gives c. Convert.ToInt16
            // throws on a non-numeric month.
            String encodeDateStr = String.Format("{0}{1:x}{2}", dateStr.Substring(2, 2), Convert.ToInt16(dateStr.Substring(4, 2)), dateStr.Substring(6, 2));

            // Example: regType 2 and device info ending in 1234567890 give the plain text
            // 2076071234567890, 16 characters.
            return EncryptString(String.Format("{0}",regType) + encodeDateStr + Right(localInfo, 10), strRegKey);
        }

        /// <summary>
        /// Get Licence Key by given Registration code
        /// </summary>
        /// <param name="regCode"></param>
        /// <param name="authPwd"></param>
        /// <returns></returns>
        public static String getLicenceByRegCode(string regCode, string authPwd)
        {
            // Guarded by a second fixed password; a wrong value returns null.
            if (authPwd != "REGCODE_AUTH_PASSWORD")
            {
                return null;
            }

            // Recovers the plain registration text with the registration key, then encrypts the
            // same text with the licence key, so each licence is derived from its registration
            // code.
            String strOri = getLocalStringByLicence(regCode, 1);

            if (strOri == null)
            {
                return null;
            }
            return EncryptString(strOri, strLicenseKey);
        }

        /// <summary>
        /// convert licence key to original string
        /// </summary>
        /// <param name="license"></param>
        /// <param name="flag"> 1 - Registratio code, 2 - Licence Key</param>
        /// <returns></returns>
        public static String getLocalStringByLicence(string license, int flag)
        {
            // Only 16 or 32 hex characters, that is 8 or 16 cipher bytes, are accepted.
            if (license.Length != 16&&license.Length != 32)

            {
                return null;
            }
            // Any flag other than 1 or 2 leaves the key empty, and DecryptString then returns
            // null.
            String strKey = "";
            if (flag == 1)
            {
                strKey = strRegKey;
            }
            else if( flag == 2)
            {
                strKey = strLicenseKey;
            }
            return DecryptString(license, strKey);
        }

        public static int getNumber(string secretStr, string authPwd)
        {
            // authPwd is not consulted; the secret is decrypted with the number key.
            string sNum = DecryptString(secretStr, strNumKey);

            try
            {
                // Text that is not a decimal integer makes the conversion throw and gives -1.
                return Convert.ToInt32(sNum);
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Right tool
        /// </summary>
        /// <param name="src">original string</param>
        /// <param name="count">count of chars from right</param>
        /// <returns></returns>
        private static String Right(string src, int count)
        {
            // Returns null instead of throwing when count exceeds the length. For example,
            // Right("ABCDEFGHIJ", 7) gives DEFGHIJ.
            if (src == null)
            {
                return null;
            }

            if (count > src.Length)
            {
                return null;
            }

            return src.Substring(src.Length - count, count);
        }
    }
}

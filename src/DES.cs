/*
 * Encrypts and decrypts byte arrays with a 16-round Feistel cipher built from the permutation,
 * expansion and substitution tables held in this class. DES_Encode and DES_Decode each zero-pad
 * the input to a multiple of 8 bytes through expandByte and derive sixteen 48-bit round keys with
 * GetByteKey. They then process each 8-byte block on its own as an array of 64 single-bit sbytes.
 * The tables are the only fields and no method writes to them, so an instance can be reused across
 * calls. Decode runs the same round function with the round keys reversed and the block halves
 * swapped at entry and exit, which lets it undo Encode for the same key.
 */
using System.Security.Cryptography;

namespace com.lorrelor.pocketdisk
{
    internal class DES
    {
        /// <summary>
        /// Expansion table: each of the 48 entries is a bit index 0..31 into the previous right
        /// half. Several bits are used twice, so the 32-bit half grows to the 48 bits that get
        /// XORed with a round key.
        /// </summary>
        private sbyte[] E = new sbyte[] {
        31, 0, 1, 2, 3, 4, 
        3, 4, 5, 6, 7, 8, 
        7, 8, 9, 10, 11, 12, 
        11, 12, 13, 14, 15, 16, 
        15, 16, 17, 18, 19, 20, 
        19, 20, 21, 22, 23, 24, 
        23, 24, 25, 26, 27, 28, 
        27, 28, 29, 30, 31, 30
  };

        /// <summary>
        /// First of eight substitution tables. Each has 4 rows of 16 values in 0..15; a 6-bit group
        /// picks a row from its outer two bits and a column from its inner four, giving 4 output
        /// bits.
        /// </summary>
        private sbyte[][] S1=new sbyte[][] { 
    new sbyte[] { 
        14, 4, 13, 1, 2, 15, 11, 8, 3, 10, 6, 12, 5, 9, 0, 7
  }
        , new sbyte[] {
        0, 15, 7, 4, 14, 2, 13, 1, 10, 6, 12, 11, 9, 5, 3, 8
  }
        , new sbyte[] {
        4, 1, 14, 8, 13, 6, 2, 11, 15, 12, 9, 7, 3, 10, 5, 0
  }
        , new sbyte[] {
        15, 12, 8, 2, 4, 9, 1, 7, 5, 11, 3, 14, 10, 0, 6, 13
  }
  };

        /// <summary>
        /// Same shape as S1; S2 through S8 serve the second through eighth 6-bit groups of the
        /// expanded half.
        /// </summary>
        private sbyte[][] S2=new sbyte[][] { 
    new sbyte[] { 
        15, 1, 8, 14, 6, 11, 3, 4, 9, 7, 2, 13, 12, 0, 5, 10
  }
        , new sbyte[] {
        3, 13, 4, 7, 15, 2, 8, 14, 12, 0, 1, 10, 6, 9, 11, 5
  }
        , new sbyte[] {
        0, 14, 7, 11, 10, 4, 13, 1, 5, 8, 12, 6, 9, 3, 2, 15
  }
        , new sbyte[] {
        13, 8, 10, 1, 3, 15, 4, 2, 11, 6, 7, 12, 0, 5, 14, 9
  }
  };

        private sbyte[][] S3=new sbyte[][] { 
    new sbyte[] { 
        10, 0, 9, 14, 6, 3, 15, 5, 1, 13, 12, 7, 11, 4, 2, 8
  }
        , new sbyte[] {
        13, 7, 0, 9, 3, 4, 6, 10, 2, 8, 5, 14, 12, 11, 15, 1
  }
        , new sbyte[] {
        13, 6, 4, 9, 8, 15, 3, 0, 11, 1, 2, 12, 5, 10, 14, 7
  }
        , new sbyte[] {
        1, 10, 13, 0, 6, 9, 8, 7, 4, 15, 14, 3, 11, 5, 2, 12
  }
  };

        private sbyte[][] S4=new sbyte[][] { 
    new sbyte[] { 
        7, 13, 14, 3, 0, 6, 9, 10, 1, 2, 8, 5, 11, 12, 4, 15
  }
        , new sbyte[] {
        13, 8, 11, 5, 6, 15, 0, 3, 4, 7, 2, 12, 1, 10, 14, 9
  }
        , new sbyte[] {
        10, 6, 9, 0, 12, 11, 7, 13, 15, 1, 3, 14, 5, 2, 8, 4
  }
        , new sbyte[] {
        3, 15, 0, 6, 10, 1, 13, 8, 9, 4, 5, 11, 12, 7, 2, 14
  }
  };

        private sbyte[][] S5=new sbyte[][] { 
    new sbyte[] { 
        2, 12, 4, 1, 7, 10, 11, 6, 8, 5, 3, 15, 13, 0, 14, 9
  }
        , new sbyte[] {
        14, 11, 2, 12, 4, 7, 13, 1, 5, 0, 15, 10, 3, 9, 8, 6
  }
        , new sbyte[] {
        4, 2, 1, 11, 10, 13, 7, 8, 15, 9, 12, 5, 6, 3, 0, 14
  }
        , new sbyte[] {
        11, 8, 12, 7, 1, 14, 2, 13, 6, 15, 0, 9, 10, 4, 5, 3
  }
  };

        private sbyte[][] S6=new sbyte[][] { 
    new sbyte[] { 
        12, 1, 10, 15, 9, 2, 6, 8, 0, 13, 3, 4, 14, 7, 5, 11
  }
        , new sbyte[] {
        10, 15, 4, 2, 7, 12, 9, 5, 6, 1, 13, 14, 0, 11, 3, 8
  }
        , new sbyte[] {
        9, 14, 15, 5, 2, 8, 12, 3, 7, 0, 4, 10, 1, 13, 11, 6
  }
        , new sbyte[] {
        4, 3, 2, 12, 9, 5, 15, 10, 11, 14, 1, 7, 6, 0, 8, 13
  }
  };

        private sbyte[][] S7=new sbyte[][] { 
    new sbyte[] { 
        4, 11, 2, 14, 15, 0, 8, 13, 3, 12, 9, 7, 5, 10, 6, 1
  }
        , new sbyte[] {
        13, 0, 11, 7, 4, 9, 1, 10, 14, 3, 5, 12, 2, 15, 8, 6
  }
        , new sbyte[] {
        1, 4, 11, 13, 12, 3, 7, 14, 10, 15, 6, 8, 0, 5, 9, 2
  }
        , new sbyte[] {
        6, 11, 13, 8, 1, 4, 10, 7, 9, 5, 0, 15, 14, 2, 3, 12
  }
  };

        private sbyte[][] S8=new sbyte[][] { 
    new sbyte[] { 
        13, 2, 8, 4, 6, 15, 11, 1, 10, 9, 3, 14, 5, 0, 12, 7
  }
        , new sbyte[] {
        1, 15, 13, 8, 10, 3, 7, 4, 12, 5, 6, 11, 0, 14, 9, 2
  }
        , new sbyte[] {
        7, 11, 4, 1, 9, 12, 14, 2, 0, 6, 10, 13, 15, 3, 5, 8
  }
        , new sbyte[] {
        2, 1, 14, 7, 4, 10, 8, 13, 15, 12, 9, 0, 3, 5, 6, 11
  }
  };

        /// <summary>
        /// Reorders the 32 S-box output bits: output bit i is taken from sBoxBits[P[i]] before it
        /// is XORed into the left half.
        /// </summary>
        private sbyte[] P = new sbyte[] {
        15, 6, 19, 20, 28, 11, 
        27, 16, 0, 14, 22, 25, 
        4, 17, 30, 9, 1, 7, 
        23, 13, 31, 26, 2, 8, 
        18, 12, 29, 5, 21, 10, 
        3, 24
  };

        /// <summary>
        /// Initial permutation of the 64 bits of each block: bit i of the result comes from input
        /// bit IP[i], so bit 0 is taken from bit 57.
        /// </summary>
        private sbyte[] IP = new sbyte[] {
        57, 49, 41, 33, 25, 17, 9, 1, 
        59, 51, 43, 35, 27, 19, 11, 3, 
        61, 53, 45, 37, 29, 21, 13, 5, 
        63, 55, 47, 39, 31, 23, 15, 7, 
        56, 48, 40, 32, 24, 16, 8, 0, 
        58, 50, 42, 34, 26, 18, 10, 2, 
        60, 52, 44, 36, 28, 20, 12, 4, 
        62, 54, 46, 38, 30, 22, 14, 6
  };

        /// <summary>
        /// Inverse of IP: for every i, IP_1[IP[i]] equals i, so IP followed by IP_1 restores the
        /// original bit order. For example, IP[0] is 57 and IP_1[57] is 0.
        /// </summary>
        private sbyte[] IP_1 = new sbyte[] {
        39, 7, 47, 15, 55, 23, 63, 31, 
        38, 6, 46, 14, 54, 22, 62, 30, 
        37, 5, 45, 13, 53, 21, 61, 29, 
        36, 4, 44, 12, 52, 20, 60, 28, 
        35, 3, 43, 11, 51, 19, 59, 27, 
        34, 2, 42, 10, 50, 18, 58, 26, 
        33, 1, 41, 9, 49, 17, 57, 25, 
        32, 0, 40, 8, 48, 16, 56, 24
  };

        /// <summary>
        /// Left-rotation amount for key rounds 1..16; entry 0 is a placeholder. The amounts sum to
        /// 28, so after round 16 each 28-bit key half is back in its starting position.
        /// GetByteKey's switch hard-codes the same choice of 1 or 2.
        /// </summary>
        private sbyte[] Lsi = new sbyte[] {
        0, 1, 1, 2, 2, 2, 2, 2, 2, 1, 2, 2, 2, 2, 2, 2, 
        1
  };

        /// <summary>
        /// Picks 56 of the 64 key bits. No entry is 7, 15, 23, 31, 39, 47, 55 or 63, so the lowest
        /// bit of every key byte never reaches the round keys.
        /// </summary>
        private sbyte[] PC_1 = new sbyte[] {
        56, 48, 40, 32, 24, 16, 8, 0, 
        57, 49, 41, 33, 25, 17, 9, 1, 
        58, 50, 42, 34, 26, 18, 10, 2, 
        59, 51, 43, 35, 62, 54, 46, 38, 
        30, 22, 14, 6, 61, 53, 45, 37, 
        29, 21, 13, 5, 60, 52, 44, 36, 
        28, 20, 12, 4, 27, 19, 11, 3
  };

        /// <summary>
        /// Picks 48 of the 56 rotated key bits to form one round key; entries below 28 read the
        /// first half and entries 28..55 read the second.
        /// </summary>
        private sbyte[] PC_2 = new sbyte[] {
        13, 16, 10, 23, 0, 4, 2, 27, 
        14, 5, 20, 9, 22, 18, 11, 3, 
        25, 7, 15, 6, 26, 19, 12, 1, 
        40, 51, 30, 36, 46, 54, 29, 39, 
        50, 44, 32, 47, 43, 48, 38, 55, 
        33, 52, 45, 41, 49, 35, 28, 31
  };

        /// <summary>
        /// Undoes DES_Encode for the same key by running the identical round function, taking round
        /// keys from 16 down to 1, and swapping the halves when splitting and joining the block.
        /// The output keeps the padded length, so zero bytes that expandByte added during encoding
        /// remain at the end of the result.
        /// </summary>
        public sbyte[] DES_Decode(sbyte[] sOriginCode, string sKey)
        {
            sbyte[][] tempByteKey = new sbyte[17][];
            int num = 0;
            while (num < 17)
            {
                tempByteKey[num] = new sbyte[48];
                num++;
            }
            // Per-block scratch buffers: tempOriginCode and t1OriginCode hold 64 bits, expandedR
            // 48 and fOutput 32. All are overwritten for every block.
            sbyte[] tempOriginCode = new sbyte[64];
            sbyte[] t1OriginCode = new sbyte[64];
            sbyte[] expandedR = new sbyte[48];
            sbyte[] fOutput = new sbyte[32];
            sbyte[] sBoxBits = new sbyte[48];
            sbyte[] sBoxOutput = new sbyte[8];
            sbyte[][] sBoxInput = new sbyte[9][];
            int num2 = 0;
            while (num2 < 9)
            {
                sBoxInput[num2] = new sbyte[6];
                num2++;
            }
            sbyte[][] L = new sbyte[17][];
            int num3 = 0;
            while (num3 < 17)
            {
                L[num3] = new sbyte[32];
                num3++;
            }
            sbyte[][] R = new sbyte[17][];
            int num4 = 0;
            while (num4 < 17)
            {
                R[num4] = new sbyte[32];
                num4++;
            }
            // A length that is not a multiple of 8 is zero-padded. A length that already is one,
            // including zero, is used as is, and an empty input yields an empty result.
            sbyte[] tempExpandOriginCode = this.expandByte(sOriginCode);
            sbyte[] resultCode = new sbyte[tempExpandOriginCode.Length];
            // Round keys sit in slots 1..16; slot 0 stays zero and is never read, because 17 -
            // round ranges from 16 to 1.
            tempByteKey = this.GetByteKey(sKey);
            int blockStart = 0;
            // Each pass handles one 8-byte block. Nothing carries over between blocks, so equal
            // input blocks give equal output blocks.
            while (blockStart < tempExpandOriginCode.Length)
            {
                int num6 = 0;
                while (num6 < 8)
                {
                    // Unpacks byte num6 into 8 bits, most significant first. The sbyte is
                    // sign-extended to int, but masking with one power of two still leaves only
                    // that bit, so -1 yields eight 1s.
                    tempOriginCode[num6 * 8] = (sbyte)((tempExpandOriginCode[blockStart + num6] & 128) / 128);
                    tempOriginCode[num6 * 8 + 1] = (sbyte)((tempExpandOriginCode[blockStart + num6] & 64) / 64);
                    tempOriginCode[num6 * 8 + 2] = (sbyte)((tempExpandOriginCode[blockStart + num6] & 32) / 32);
                    tempOriginCode[num6 * 8 + 3] = (sbyte)((tempExpandOriginCode[blockStart + num6] & 16) / 16);
                    tempOriginCode[num6 * 8 + 4] = (sbyte)((tempExpandOriginCode[blockStart + num6] & 8) / 8);
                    tempOriginCode[num6 * 8 + 5] = (sbyte)((tempExpandOriginCode[blockStart + num6] & 4) / 4);
                    tempOriginCode[num6 * 8 + 6] = (sbyte)((tempExpandOriginCode[blockStart + num6] & 2) / 2);
                    tempOriginCode[num6 * 8 + 7] = (sbyte)((tempExpandOriginCode[blockStart + num6] & 1) / 1);
                    num6++;
                }
                num6 = 0;
                while (num6 < 64)
                {
                    // Applies IP: t1OriginCode[i] takes input bit IP[i].
                    t1OriginCode[num6] = tempOriginCode[this.IP[num6]];
                    num6++;
                }
                num6 = 0;
                while (num6 < 32)
                {
                    // Unlike DES_Encode, the first half goes to R[0] and the second to L[0].
                    // Encoding outputs IP_1 of L16 followed by R16, so this places the encoder's
                    // final L in R[0] and its final R in L[0]. Each decode round then peels off
                    // one encode round.
                    R[0][num6] = t1OriginCode[num6];
                    L[0][num6] = t1OriginCode[num6 + 32];
                    num6++;
                }
                int round = 1;
                while (round <= 16)
                {
                    num6 = 0;
                    while (num6 < 48)
                    {
                        expandedR[num6] = R[round - 1][this.E[num6]];
                        // Round keys are used in reverse: round 1 takes key 16 and round 16 takes
                        // key 1.
                        expandedR[num6] ^= tempByteKey[17 - round][num6];
                        num6++;
                    }
                    num6 = 0;
                    while (num6 < 6)
                    {
                        // Splits the 48 expanded bits into eight 6-bit groups stored in
                        // sBoxInput[1..8].
                        sBoxInput[1][num6] = expandedR[num6];
                        sBoxInput[2][num6] = expandedR[num6 + 6];
                        sBoxInput[3][num6] = expandedR[num6 + 12];
                        sBoxInput[4][num6] = expandedR[num6 + 18];
                        sBoxInput[5][num6] = expandedR[num6 + 24];
                        sBoxInput[6][num6] = expandedR[num6 + 30];
                        sBoxInput[7][num6] = expandedR[num6 + 36];
                        sBoxInput[8][num6] = expandedR[num6 + 42];
                        num6++;
                    }
                    // Row is bit 0 times 2 plus bit 5; column is bits 1..4 read as binary with bit
                    // 1 highest. For the group 1,0,1,1,0,1 the row is 1 + 2 = 3 and the column is
                    // 0 + 2 + 4 + 0 = 6. Each bit is 0 or 1, so the indices stay within 4 rows and
                    // 16 columns.
                    sBoxOutput[0] = this.S1[(sBoxInput[1][5] + sBoxInput[1][0] * 2) % 4][sBoxInput[1][4] + sBoxInput[1][3] * 2 + sBoxInput[1][2] * 4 + sBoxInput[1][1] * 8];
                    sBoxOutput[1] = this.S2[(sBoxInput[2][5] + sBoxInput[2][0] * 2) % 4][sBoxInput[2][4] + sBoxInput[2][3] * 2 + sBoxInput[2][2] * 4 + sBoxInput[2][1] * 8];
                    sBoxOutput[2] = this.S3[(sBoxInput[3][5] + sBoxInput[3][0] * 2) % 4][sBoxInput[3][4] + sBoxInput[3][3] * 2 + sBoxInput[3][2] * 4 + sBoxInput[3][1] * 8];
                    sBoxOutput[3] = this.S4[(sBoxInput[4][5] + sBoxInput[4][0] * 2) % 4][sBoxInput[4][4] + sBoxInput[4][3] * 2 + sBoxInput[4][2] * 4 + sBoxInput[4][1] * 8];
                    sBoxOutput[4] = this.S5[(sBoxInput[5][5] + sBoxInput[5][0] * 2) % 4][sBoxInput[5][4] + sBoxInput[5][3] * 2 + sBoxInput[5][2] * 4 + sBoxInput[5][1] * 8];
                    sBoxOutput[5] = this.S6[(sBoxInput[6][5] + sBoxInput[6][0] * 2) % 4][sBoxInput[6][4] + sBoxInput[6][3] * 2 + sBoxInput[6][2] * 4 + sBoxInput[6][1] * 8];
                    sBoxOutput[6] = this.S7[(sBoxInput[7][5] + sBoxInput[7][0] * 2) % 4][sBoxInput[7][4] + sBoxInput[7][3] * 2 + sBoxInput[7][2] * 4 + sBoxInput[7][1] * 8];
                    sBoxOutput[7] = this.S8[(sBoxInput[8][5] + sBoxInput[8][0] * 2) % 4][sBoxInput[8][4] + sBoxInput[8][3] * 2 + sBoxInput[8][2] * 4 + sBoxInput[8][1] * 8];
                    num6 = 0;
                    while (num6 < 8)
                    {
                        // Writes each 4-bit S-box value back as 4 bits, most significant first; 13
                        // becomes 1,1,0,1.
                        sBoxBits[num6 * 4] = (sbyte)((sBoxOutput[num6] / 8) % 2);
                        sBoxBits[num6 * 4 + 1] = (sbyte)((sBoxOutput[num6] / 4) % 2);
                        sBoxBits[num6 * 4 + 2] = (sbyte)((sBoxOutput[num6] / 2) % 2);
                        sBoxBits[num6 * 4 + 3] = (sbyte)((sBoxOutput[num6] / 1) % 2);
                        num6++;
                    }
                    num6 = 0;
                    while (num6 < 32)
                    {
                        // Feistel step: the new right half is the old left half XOR the permuted
                        // S-box bits, and the new left half is the old right half. Each round has
                        // its own slot in L and R, so the loop never overwrites a half it still
                        // needs.
                        fOutput[num6] = sBoxBits[this.P[num6]];
                        R[round][num6] = (sbyte)(L[round - 1][num6] ^ fOutput[num6]);
                        L[round][num6] = R[round - 1][num6];
                        num6++;
                    }
                    round++;
                }
                num6 = 0;
                while (num6 < 32)
                {
                    // Rejoins with R[16] first, mirroring the swapped split. By the round-by-round
                    // correspondence, R[16] equals the encoder's initial left half and L[16] its
                    // initial right half, so IP_1 restores the original block.
                    tempOriginCode[num6] = R[16][num6];
                    tempOriginCode[num6 + 32] = L[16][num6];
                    num6++;
                }
                num6 = 0;
                while (num6 < 64)
                {
                    t1OriginCode[num6] = tempOriginCode[this.IP_1[num6]];
                    num6++;
                }
                for (num6 = 0; num6 < 8; num6++)
                {
                    // Packs 8 bits into a byte, most significant first. Bit 7 contributes 128,
                    // which the sbyte cast wraps to -128 in unchecked arithmetic. Adding the lower
                    // bits then gives the same two's-complement pattern, so bits 1,0,0,0,0,0,0,1
                    // give -127.
                    resultCode[blockStart + num6] = (sbyte)(t1OriginCode[num6 * 8] * 128);
                    resultCode[blockStart + num6] = (sbyte)(resultCode[blockStart + num6] + t1OriginCode[num6 * 8 + 1] * 64);
                    resultCode[blockStart + num6] = (sbyte)(resultCode[blockStart + num6] + t1OriginCode[num6 * 8 + 2] * 32);
                    resultCode[blockStart + num6] = (sbyte)(resultCode[blockStart + num6] + t1OriginCode[num6 * 8 + 3] * 16);
                    resultCode[blockStart + num6] = (sbyte)(resultCode[blockStart + num6] + t1OriginCode[num6 * 8 + 4] * 8);
                    resultCode[blockStart + num6] = (sbyte)(resultCode[blockStart + num6] + t1OriginCode[num6 * 8 + 5] * 4);
                    resultCode[blockStart + num6] = (sbyte)(resultCode[blockStart + num6] + t1OriginCode[num6 * 8 + 6] * 2);
                    resultCode[blockStart + num6] = (sbyte)(resultCode[blockStart + num6] + t1OriginCode[num6 * 8 + 7]);
                }
                // Moves to the next block; the padded length keeps blockStart + 7 in range.
                blockStart += 8;
            }
            return resultCode;
        }

        /// <summary>
        /// Encrypts each 8-byte block under the key from sKey. The returned array has the input
        /// length rounded up to a multiple of 8, so 10 bytes in give 16 bytes out. A null
        /// sOriginCode or sKey throws when its Length is read.
        /// </summary>
        public sbyte[] DES_Encode(sbyte[] sOriginCode, string sKey)
        {
            sbyte[][] tempByteKey = new sbyte[17][];
            int num = 0;
            while (num < 17)
            {
                tempByteKey[num] = new sbyte[48];
                num++;
            }
            sbyte[] tempOriginCode = new sbyte[64];
            sbyte[] t1OriginCode = new sbyte[64];
            sbyte[] expandedR = new sbyte[48];
            sbyte[] fOutput = new sbyte[32];
            sbyte[] sBoxBits = new sbyte[48];
            sbyte[] sBoxOutput = new sbyte[8];
            sbyte[][] sBoxInput = new sbyte[9][];
            int num2 = 0;
            while (num2 < 9)
            {
                sBoxInput[num2] = new sbyte[6];
                num2++;
            }
            sbyte[][] L = new sbyte[17][];
            int num3 = 0;
            while (num3 < 17)
            {
                L[num3] = new sbyte[32];
                num3++;
            }
            sbyte[][] R = new sbyte[17][];
            int num4 = 0;
            while (num4 < 17)
            {
                R[num4] = new sbyte[32];
                num4++;
            }
            sbyte[] tempExpandOriginCode = this.expandByte(sOriginCode);
            sbyte[] resultCode = new sbyte[tempExpandOriginCode.Length];
            tempByteKey = this.GetByteKey(sKey);
            int blockStart = 0;
            while (blockStart < tempExpandOriginCode.Length)
            {
                int num6 = 0;
                while (num6 < 8)
                {
                    tempOriginCode[num6 * 8] = (sbyte)((tempExpandOriginCode[blockStart + num6] & 128) / 128);
                    tempOriginCode[num6 * 8 + 1] = (sbyte)((tempExpandOriginCode[blockStart + num6] & 64) / 64);
                    tempOriginCode[num6 * 8 + 2] = (sbyte)((tempExpandOriginCode[blockStart + num6] & 32) / 32);
                    tempOriginCode[num6 * 8 + 3] = (sbyte)((tempExpandOriginCode[blockStart + num6] & 16) / 16);
                    tempOriginCode[num6 * 8 + 4] = (sbyte)((tempExpandOriginCode[blockStart + num6] & 8) / 8);
                    tempOriginCode[num6 * 8 + 5] = (sbyte)((tempExpandOriginCode[blockStart + num6] & 4) / 4);
                    tempOriginCode[num6 * 8 + 6] = (sbyte)((tempExpandOriginCode[blockStart + num6] & 2) / 2);
                    tempOriginCode[num6 * 8 + 7] = (sbyte)((tempExpandOriginCode[blockStart + num6] & 1) / 1);
                    num6++;
                }
                num6 = 0;
                while (num6 < 64)
                {
                    t1OriginCode[num6] = tempOriginCode[this.IP[num6]];
                    num6++;
                }
                num6 = 0;
                while (num6 < 32)
                {
                    // The first 32 permuted bits form L[0] and the last 32 form R[0]. DES_Decode
                    // depends on this exact order, so changing it means changing the split and
                    // join there as well.
                    L[0][num6] = t1OriginCode[num6];
                    R[0][num6] = t1OriginCode[num6 + 32];
                    num6++;
                }
                int round = 1;
                while (round <= 16)
                {
                    num6 = 0;
                    while (num6 < 48)
                    {
                        expandedR[num6] = R[round - 1][this.E[num6]];
                        // Round r uses round key r.
                        expandedR[num6] ^= tempByteKey[round][num6];
                        num6++;
                    }
                    num6 = 0;
                    while (num6 < 6)
                    {
                        sBoxInput[1][num6] = expandedR[num6];
                        sBoxInput[2][num6] = expandedR[num6 + 6];
                        sBoxInput[3][num6] = expandedR[num6 + 12];
                        sBoxInput[4][num6] = expandedR[num6 + 18];
                        sBoxInput[5][num6] = expandedR[num6 + 24];
                        sBoxInput[6][num6] = expandedR[num6 + 30];
                        sBoxInput[7][num6] = expandedR[num6 + 36];
                        sBoxInput[8][num6] = expandedR[num6 + 42];
                        num6++;
                    }
                    sBoxOutput[0] = this.S1[(sBoxInput[1][5] + sBoxInput[1][0] * 2) % 4][sBoxInput[1][4] + sBoxInput[1][3] * 2 + sBoxInput[1][2] * 4 + sBoxInput[1][1] * 8];
                    sBoxOutput[1] = this.S2[(sBoxInput[2][5] + sBoxInput[2][0] * 2) % 4][sBoxInput[2][4] + sBoxInput[2][3] * 2 + sBoxInput[2][2] * 4 + sBoxInput[2][1] * 8];
                    sBoxOutput[2] = this.S3[(sBoxInput[3][5] + sBoxInput[3][0] * 2) % 4][sBoxInput[3][4] + sBoxInput[3][3] * 2 + sBoxInput[3][2] * 4 + sBoxInput[3][1] * 8];
                    sBoxOutput[3] = this.S4[(sBoxInput[4][5] + sBoxInput[4][0] * 2) % 4][sBoxInput[4][4] + sBoxInput[4][3] * 2 + sBoxInput[4][2] * 4 + sBoxInput[4][1] * 8];
                    sBoxOutput[4] = this.S5[(sBoxInput[5][5] + sBoxInput[5][0] * 2) % 4][sBoxInput[5][4] + sBoxInput[5][3] * 2 + sBoxInput[5][2] * 4 + sBoxInput[5][1] * 8];
                    sBoxOutput[5] = this.S6[(sBoxInput[6][5] + sBoxInput[6][0] * 2) % 4][sBoxInput[6][4] + sBoxInput[6][3] * 2 + sBoxInput[6][2] * 4 + sBoxInput[6][1] * 8];
                    sBoxOutput[6] = this.S7[(sBoxInput[7][5] + sBoxInput[7][0] * 2) % 4][sBoxInput[7][4] + sBoxInput[7][3] * 2 + sBoxInput[7][2] * 4 + sBoxInput[7][1] * 8];
                    sBoxOutput[7] = this.S8[(sBoxInput[8][5] + sBoxInput[8][0] * 2) % 4][sBoxInput[8][4] + sBoxInput[8][3] * 2 + sBoxInput[8][2] * 4 + sBoxInput[8][1] * 8];
                    num6 = 0;
                    while (num6 < 8)
                    {
                        sBoxBits[num6 * 4] = (sbyte)((sBoxOutput[num6] / 8) % 2);
                        sBoxBits[num6 * 4 + 1] = (sbyte)((sBoxOutput[num6] / 4) % 2);
                        sBoxBits[num6 * 4 + 2] = (sbyte)((sBoxOutput[num6] / 2) % 2);
                        sBoxBits[num6 * 4 + 3] = (sbyte)((sBoxOutput[num6] / 1) % 2);
                        num6++;
                    }
                    num6 = 0;
                    while (num6 < 32)
                    {
                        fOutput[num6] = sBoxBits[this.P[num6]];
                        R[round][num6] = (sbyte)(L[round - 1][num6] ^ fOutput[num6]);
                        L[round][num6] = R[round - 1][num6];
                        num6++;
                    }
                    round++;
                }
                num6 = 0;
                while (num6 < 32)
                {
                    // Joins L[16] before R[16] without exchanging them; DES_Decode's swapped split
                    // expects exactly this layout.
                    tempOriginCode[num6] = L[16][num6];
                    tempOriginCode[num6 + 32] = R[16][num6];
                    num6++;
                }
                num6 = 0;
                while (num6 < 64)
                {
                    t1OriginCode[num6] = tempOriginCode[this.IP_1[num6]];
                    num6++;
                }
                for (num6 = 0; num6 < 8; num6++)
                {
                    resultCode[blockStart + num6] = (sbyte)(t1OriginCode[num6 * 8] * 128);
                    resultCode[blockStart + num6] = (sbyte)(resultCode[blockStart + num6] + t1OriginCode[num6 * 8 + 1] * 64);
                    resultCode[blockStart + num6] = (sbyte)(resultCode[blockStart + num6] + t1OriginCode[num6 * 8 + 2] * 32);
                    resultCode[blockStart + num6] = (sbyte)(resultCode[blockStart + num6] + t1OriginCode[num6 * 8 + 3] * 16);
                    resultCode[blockStart + num6] = (sbyte)(resultCode[blockStart + num6] + t1OriginCode[num6 * 8 + 4] * 8);
                    resultCode[blockStart + num6] = (sbyte)(resultCode[blockStart + num6] + t1OriginCode[num6 * 8 + 5] * 4);
                    resultCode[blockStart + num6] = (sbyte)(resultCode[blockStart + num6] + t1OriginCode[num6 * 8 + 6] * 2);
                    resultCode[blockStart + num6] = (sbyte)(resultCode[blockStart + num6] + t1OriginCode[num6 * 8 + 7]);
                }
                blockStart += 8;
            }
            return resultCode;
        }

        /// <summary>
        /// Returns the same array when its length is a multiple of 8; the % 8 result is never
        /// negative, so &lt;= 0 means == 0. Otherwise it copies the input into a new zero-filled
        /// array rounded up to the next multiple of 8, so 10 bytes give 16 with six trailing zeros.
        /// </summary>
        private sbyte[] expandByte(sbyte[] sOriginCode)
        {
            if ((sOriginCode.Length % 8) <= 0)
            {
                return sOriginCode;
            }
            sbyte[] expandOriginCode = new sbyte[((sOriginCode.Length / 8) + 1) * 8];
            for (int i = 0; i < sOriginCode.Length; i++)
            {
                expandOriginCode[i] = sOriginCode[i];
            }
            return expandOriginCode;
        }

        /// <summary>
        /// Builds round keys from the first 8 characters of sKey. A shorter key leaves the
        /// remaining key bytes zero, and extra characters are ignored. The result has 17 rows of 48
        /// bits: row r (1..16) is the key for round r and row 0 stays zero.
        /// </summary>
        private sbyte[][] GetByteKey(string sKey)
        {
            int i, j;
            int num3;
            sbyte[][] tempByteKey = new sbyte[17][];
            for (i = 0; i < 17; i++)
            {
                tempByteKey[i] = new sbyte[48];
            }
            sbyte[][] CD1 = new sbyte[17][];
            for (i = 0; i < 17; i++)
            {
                CD1[i] = new sbyte[28];
            }
            sbyte[][] CD2 = new sbyte[17][];
            for (i = 0; i < 17; i++)
            {
                CD2[i] = new sbyte[28];
            }
            sbyte[] CD = new sbyte[56];
            sbyte[] keyBits = new sbyte[64];
            sbyte[] permutedKey = new sbyte[56];
            sbyte[] keyBytes = new sbyte[8];
            sbyte[] chars = new sbyte[sKey.Length];
            for (i = 0; i < sKey.Length; i++)
            {
                // Each char is narrowed to its low 8 bits, so characters above 255 lose their high
                // byte.
                chars[i] = (sbyte)sKey[i];
            }
            for (j = 0; j < chars.Length; j++)
            {
                keyBytes[j] = chars[j];
                // Stops after the eighth byte, so a longer key cannot overrun keyBytes.
                if (j == 7)
                {
                    break;
                }
            }
            for (j = 0; j < 8; j++)
            {
                // Casting to byte turns a negative sbyte into 0..255 so the divisions below
                // extract bits; -95 becomes 161, giving bits 1,0,1,0,0,0,0,1.
                num3 = (byte)keyBytes[j];
                keyBits[8 * j] = (sbyte)((num3 / 128) % 2);
                keyBits[8 * j + 1] = (sbyte)((num3 / 64) % 2);
                keyBits[8 * j + 2] = (sbyte)((num3 / 32) % 2);
                keyBits[8 * j + 3] = (sbyte)((num3 / 16) % 2);
                keyBits[8 * j + 4] = (sbyte)((num3 / 8) % 2);
                keyBits[8 * j + 5] = (sbyte)((num3 / 4) % 2);
                keyBits[8 * j + 6] = (sbyte)((num3 / 2) % 2);
                keyBits[8 * j + 7] = (sbyte)(num3 % 2);
            }
            for (j = 0; j < 56; j++)
            {
                permutedKey[j] = keyBits[this.PC_1[j]];
            }
            // After PC_1, the first 28 bits form one half (CD1) and the last 28 the other (CD2).
            for (j = 0; j < 28; j++)
            {
                CD1[0][j] = permutedKey[j];
                CD2[0][j] = permutedKey[j + 28];
            }
            // num3 is reused as the round number 1..16. Each round rotates both halves relative to
            // the previous round, so the rotations accumulate.
            for (num3 = 1; num3 <= 16; num3++)
            {
                switch (num3)
                {
                    case 1:
                    case 2:
                    case 9:
                    case 16:
                        // Rounds 1, 2, 9 and 16 rotate left by one: entry j takes old entry j+1,
                        // and the old first bit wraps to position 27.
                        for (j = 0; j < 27; j++)
                        {
                            CD1[num3][j] = CD1[num3 - 1][j + this.Lsi[num3]];
                            CD2[num3][j] = CD2[num3 - 1][j + this.Lsi[num3]];
                        }
                        CD1[num3][27] = CD1[num3 - 1][0];
                        CD2[num3][27] = CD2[num3 - 1][0];
                        break;

                    default:
                        // All other rounds rotate left by two: old bits 0 and 1 wrap to positions
                        // 26 and 27.
                        for (j = 0; j < 26; j++)
                        {
                            CD1[num3][j] = CD1[num3 - 1][j + this.Lsi[num3]];
                            CD2[num3][j] = CD2[num3 - 1][j + this.Lsi[num3]];
                        }
                        CD1[num3][26] = CD1[num3 - 1][0];
                        CD2[num3][26] = CD2[num3 - 1][0];
                        CD1[num3][27] = CD1[num3 - 1][1];
                        CD2[num3][27] = CD2[num3 - 1][1];
                        break;
                }
                for (j = 0; j < 28; j++)
                {
                    // Joins the rotated halves and selects 48 bits through PC_2 as this round's
                    // key.
                    CD[j] = CD1[num3][j];
                    CD[j + 28] = CD2[num3][j];
                }
                for (j = 0; j < 48; j++)
                {
                    tempByteKey[num3][j] = CD[this.PC_2[j]];
                }
            }
            return tempByteKey;
        }
    }
}

/*
 * Computes the standard reflected CRC-32 with polynomial 0xEDB88320. Crc32 builds its lookup table
 * per instance and keeps a running register, so bytes, a stream or string characters can be folded
 * in. ComputeChecksum inverts the register in place, while Result only returns the inverted value.
 * Clear restores the start value before reuse. CRC322 holds a static table built on its first call
 * and folds a caller-supplied start value instead of keeping state.
 */
using System;
using System.IO;

namespace station
{
    /// <summary>
    /// Класс предназначен для подсчета 32-битной контрольной суммы (CRC32)
    /// </summary>
    public class Crc32
    {
        //Для подсчета контрольной суммы используется 256 элементную таблицу, элементы которой - 32 битные числа
        private UInt32[] table;
        private UInt32 crc = 0xFFFFFFFF;

        public Crc32()
        {
            UInt32 poly = 0xedb88320;

            table = new UInt32[256];
            UInt32 temp = 0;

            // Each entry is byte i after eight reflected shift-and-xor steps; entry 1, for
            // example, ends as 0x77073096.
            for (int i = 0; i < table.Length; ++i)
            {
                temp = (UInt32)i;
                for (int j = 8; j > 0; --j)
                {
                    if ((temp & 1) == 1)
                    {
                        temp = (temp >> 1) ^ poly;
                    }
                    else
                    {
                        temp >>= 1;
                    }
                }
                table[i] = temp;
            }
        }

        public UInt32 ComputeChecksum(Byte[] bytes)
        {
            for (int i = 0; i < bytes.Length; i++)
            {
                Byte index = (Byte)(((crc) & 0xff) ^ bytes[i]);
                crc = (crc >> 8) ^ table[index];
            }
            // The register is left inverted, so a second call without Clear starts from this
            // result, not from 0xFFFFFFFF.
            crc = ~crc;
            //Вычисление закончено, возвращаем результат
            return crc;
        }

        public void AddString(string s)
        {
            foreach (char c in s)
            {
                UInt16 u = Convert.ToUInt16(c);

                // Each char is fed as two bytes, low byte first, matching its UTF-16 little-endian
                // encoding. No inversion is applied here, so read the value through Result.
                Byte bt2 = (Byte)((0xFF & u) ^ crc);
                crc = (crc >> 8) ^ table[bt2];

                Byte bt1 = (Byte)((0xFF00 & u) >> 8 ^ crc);
                crc = (crc >> 8) ^ table[bt1];
            }
        }

        //Обычно crc передается уже после инвертирования
        public UInt32 Result { get { return ~crc; } }

        /// <summary>
        /// Читает поток по 1000 байт и считает CRC
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public UInt32 ComputeChecksum(Stream stream)
        {
            byte[] bytes = new byte[1000];
            int ret = 0;
            // Only the ret bytes actually read are folded in, so a short final block is handled.
            while ((ret = stream.Read(bytes, 0, bytes.Length)) > 0)
            {
                for (int i = 0; i < ret; i++)
                {
                    Byte index = (Byte)(((crc) & 0xff) ^ bytes[i]);
                    crc = (crc >> 8) ^ table[index];
                }
            }

            crc = ~crc;

            // Rewinds the stream for the caller, which requires a seekable stream.
            stream.Seek(0, SeekOrigin.Begin);

            return crc;
        }

        public void Clear()
        {
            crc = 0xFFFFFFFF;
        }
    }

    internal static class CRC322
    {
        private static long[] gsCRC32_Table = new long[256];
        private static bool gsCRC32_Inited = false;

        public static long s_Crc32(long pStartCRC, int pAddr, long pSize)
        {
            // The table is built once, on the first call.
            if (gsCRC32_Inited == false)
            {
                _InitCrc();
            }
            for (long i = 0; i < pSize; i++)
            {
                // The index is the low byte of the XOR. The same pAddr is folded in pSize times;
                // no memory is read.
                pStartCRC = (gsCRC32_Table[(Byte)(pStartCRC ^ pAddr)] ^ (pStartCRC >> 8));
            }
            return pStartCRC;
        }

        private static void _InitCrc()
        {
            long i; long j;
            int k;
            gsCRC32_Inited = true;
            // Builds the same table as Crc32, held as long values.
            for (k = 0; k < 256; k++)
            {
                j = k;
                for (i = 0; i < 8; i++)
                {
                    if ((j & 1) == 1)
                        j = ((j >> 1) ^ 0xEDB88320L);
                    else
                        j = j >> 1;
                }
                gsCRC32_Table[k] = j;
            }
        }


    }

}

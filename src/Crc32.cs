/*
 * Computes the standard reflected CRC-32 (polynomial 0xEDB88320). The constructor fills a
 * 256-entry lookup table once, and ComputeChecksum feeds each byte through that table, starting
 * from all ones and inverting the final value.
 */
using System;

public class Crc32
{
    // checksumming
    private uint[] table;

    public uint ComputeChecksum(byte[] bytes)
    {
        uint num = uint.MaxValue;
        for (int i = 0; i < bytes.Length; i++)
        {
            byte b = (byte)((num & 0xFF) ^ bytes[i]);
            num = (num >> 8) ^ table[b];
        }
        return ~num;
    }
    public byte[] ComputeChecksumBytes(byte[] bytes)
    {
        // The four bytes come out in the machine's byte order, because BitConverter is used.
        return BitConverter.GetBytes(ComputeChecksum(bytes));
    }

    public Crc32()
    {
        uint poly = 0xEDB88320;
        this.table = new uint[256];
        uint num = 0;
        for (uint i = 0; i < this.table.Length; ++i)
        {
            num = i;
            for (int j = 8; j > 0; --j)
            {
                if ((num & 1) == 1)
                {
                    num = (num >> 1) ^ poly;
                }
                else
                {
                    num = num >> 1;
                }
            }
            this.table[i] = num;
        }
    }
}

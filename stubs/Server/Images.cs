// Stand-in of the app's server: the bytes it generates, the snapshots' small PNG images (drawn
// from the snapshot's id) and the offered app package (deterministic from the settings).
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace ServerStandIn
{
    /// <summary>Generated files: PNG snapshots and the update package.</summary>
    public static class Images
    {
        public const int Width = 64, Height = 48;

        static readonly uint[] CrcTable = MakeCrcTable();
        static string packageKey;
        static byte[] package;

        /// <summary>
        /// A 64×48 RGB PNG: a sky and floor whose colours follow the snapshot id, with a round
        /// shape (the dog's view of a ball) placed by it.
        /// </summary>
        public static byte[] Snapshot(Snapshot shot)
        {
            int seed = 0;
            foreach (char ch in shot.Id)
            {
                seed = seed * 31 + ch;
            }
            seed &= 0x7fffffff;
            int hue = seed % 360;
            int bx = 10 + seed % (Width - 20), by = 10 + (seed / 7) % (Height - 20);
            byte[] raw = new byte[Height * (1 + Width * 3)];
            int i = 0;
            for (int y = 0; y < Height; y++)
            {
                raw[i++] = 0;
                for (int x = 0; x < Width; x++)
                {
                    int dx = x - bx, dy = y - by;
                    int[] c = dx * dx + dy * dy <= 36 ? Hue(hue + 180, 230)
                        : y < Height * 2 / 3 ? Hue(hue, 150 + y * 2) : Hue(hue + 60, 90 + (x + y) % 8 * 4);
                    raw[i++] = (byte)c[0];
                    raw[i++] = (byte)c[1];
                    raw[i++] = (byte)c[2];
                }
            }
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] ihdr = new byte[13];
            BigEndian(ihdr, 0, Width);
            BigEndian(ihdr, 4, Height);
            ihdr[8] = 8;
            ihdr[9] = 2;
            Chunk(png, "IHDR", ihdr);
            MemoryStream z = new MemoryStream();
            using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true))
            {
                zs.Write(raw, 0, raw.Length);
            }
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        /// <summary>A colour of the given hue (degrees) and brightness 0..255.</summary>
        static int[] Hue(int hue, int light)
        {
            hue = ((hue % 360) + 360) % 360;
            light = Math.Clamp(light, 0, 255);
            int sector = hue / 60, f = (hue % 60) * light / 60, low = light / 4;
            int up = low + f * 3 / 4, down = light - f * 3 / 4;
            switch (sector)
            {
                case 0: return new[] { light, up, low };
                case 1: return new[] { down, light, low };
                case 2: return new[] { low, light, up };
                case 3: return new[] { low, down, light };
                case 4: return new[] { up, low, light };
                default: return new[] { light, low, down };
            }
        }

        static void BigEndian(byte[] b, int at, uint v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }

        static void BigEndian(byte[] b, int at, int v)
        {
            BigEndian(b, at, (uint)v);
        }

        static void Chunk(Stream png, string type, byte[] data)
        {
            byte[] head = new byte[8];
            BigEndian(head, 0, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            png.Write(head, 0, 8);
            png.Write(data, 0, data.Length);
            uint crc = 0xffffffff;
            for (int i = 4; i < 8; i++)
            {
                crc = CrcTable[(crc ^ head[i]) & 0xff] ^ (crc >> 8);
            }
            foreach (byte b in data)
            {
                crc = CrcTable[(crc ^ b) & 0xff] ^ (crc >> 8);
            }
            byte[] tail = new byte[4];
            BigEndian(tail, 0, crc ^ 0xffffffff);
            png.Write(tail, 0, 4);
        }

        static uint[] MakeCrcTable()
        {
            uint[] t = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xedb88320 ^ (c >> 1) : c >> 1;
                }
                t[n] = c;
            }
            return t;
        }

        /// <summary>
        /// The offered package: PackageSize bytes, a text line naming the version and then a
        /// pseudo-random stream seeded by it, the same for the same settings.
        /// </summary>
        public static byte[] Package(ServerSettings set)
        {
            string key = set.VersionName + "|" + set.VersionCode + "|" + set.PackageSize;
            lock (CrcTable)
            {
                if (key != packageKey)
                {
                    byte[] bytes = new byte[set.PackageSize];
                    byte[] head = Encoding.UTF8.GetBytes("robot dog app " + set.VersionName + " (" + set.VersionCode + ")\n");
                    Array.Copy(head, bytes, Math.Min(head.Length, bytes.Length));
                    uint x = 2166136261u;
                    foreach (char ch in key)
                    {
                        x = (x ^ ch) * 16777619u;
                    }
                    x = x == 0 ? 1u : x;
                    for (int i = head.Length; i < bytes.Length; i++)
                    {
                        x ^= x << 13;
                        x ^= x >> 17;
                        x ^= x << 5;
                        bytes[i] = (byte)x;
                    }
                    package = bytes;
                    packageKey = key;
                }
                return package;
            }
        }
    }
}

/*
 * Reads, writes and builds .jpnand dump files for the tests: a header of the 12 characters
 * "jpnand.ver01", then start offset and record length as Int64s, then records of an Int64 key
 * followed by raw bytes. Offset turns a block and page into a key, and Pattern and Blocks build
 * recognisable page data keyed that way so that Write can store it and Read can load it back for
 * comparison.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace NAND_Prog.Tests
{
    /// <summary>Reads and writes the .jpnand dumps of the adapter's chip (2048 + 64 bytes a page, 64 pages a block).</summary>
    public static class Jpnand
    {
        public const int PageData = 2048;
        public const int PageFull = 2112;
        public const int Pages = 64;
        public const int BlockCount = 64;

        public static long Offset(int block, int page)
        {
            // Pages count the spare area too, so block 5, page 0 gives (5 * 64 + 0) * 2112 =
            // 675840.
            return ((long)block * Pages + page) * PageFull;
        }

        /// <summary>Data that differs from page to page and is never all 0xFF.</summary>
        public static byte[] Pattern(int block, int page, int size, int seed = 0)
        {
            // The modulus 251 keeps every byte between 0 and 250, so no byte is ever 0xFF; block
            // 1, page 2, i 0, seed 0 gives 31 + 14 = 45.
            return Enumerable.Range(0, size).Select(i => (byte)((block * 31 + page * 7 + i + seed) % 251)).ToArray();
        }

        public static void Write(string path, long startOffset, long portion, IDictionary<long, byte[]> records)
        {
            using (var writer = new BinaryWriter(File.Create(path), Encoding.UTF8))
            {
                writer.Write("jpnand.ver01".ToCharArray());
                writer.Write(startOffset);
                writer.Write(portion);
                // Records go out in ascending key order whatever order the dictionary holds them
                // in.
                foreach (var record in records.OrderBy(x => x.Key))
                {
                    writer.Write(record.Key);
                    // The byte array is written raw, with no length prefix, so Read can only split
                    // records when every value is exactly portion bytes long.
                    writer.Write(record.Value);
                }
            }
        }

        public static Dictionary<long, byte[]> Read(string path, out long startOffset, out long portion)
        {
            var records = new Dictionary<long, byte[]>();
            using (var reader = new BinaryReader(File.OpenRead(path), Encoding.UTF8))
            {
                Assert("jpnand.ver01" == new string(reader.ReadChars(12)));
                startOffset = reader.ReadInt64();
                portion = reader.ReadInt64();
                // Reads key and portion bytes until the stream ends; a repeated key makes
                // Dictionary.Add throw.
                while (reader.BaseStream.Position < reader.BaseStream.Length)
                    records.Add(reader.ReadInt64(), reader.ReadBytes((int)portion));
            }
            return records;
        }

        /// <summary>Records of whole blocks of pattern data.</summary>
        public static Dictionary<long, byte[]> Blocks(IEnumerable<int> blocks, int size, int seed = 0)
        {
            var records = new Dictionary<long, byte[]>();
            foreach (int block in blocks)
                for (int page = 0; page < Pages; page++)
                    records[Offset(block, page)] = Pattern(block, page, size, seed);
            return records;
        }

        private static void Assert(bool condition)
        {
            Xunit.Assert.True(condition, "not a jpnand file");
        }
    }
}

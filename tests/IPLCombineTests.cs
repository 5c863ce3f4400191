/*
 * Checks IPLCombine and IPLtoSteam against two small text IPL files. One test merges them into a
 * single text file; the other splits the placements into binary stream files per map cell and
 * keeps the LODs as text. Each test gets its own random output folder because xUnit builds a new
 * class instance per test.
 */
using System;
using System.IO;
using System.Linq;
using GTAConverter;
using Xunit;

namespace GTAConverter.Tests
{
    public class IPLCombineTests
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "SA");

        // Two text IPLs as the Load button lists them: the second file's LOD links point to its
        // own line 1, the second LOD of the merged list, and to its line 4, listed after the link.
        private IPLCombine Combine()
        {
            string first = Path.GetTempFileName(), second = Path.GetTempFileName();
            // Only lines between inst and end count, so after_end is absent from every expected
            // output.
            File.WriteAllLines(first, new[] {
                "inst",
                "1, lod_a, 0, 10, 20, 30, 0, 0, 0, 1, -1",
                "2, house_a, 0, 11, 21, 31, 0, 0, 0, 1, 0",
                "end",
                "3, after_end, 0, 0, 0, 0, 0, 0, 0, 1, -1" });
            File.WriteAllLines(second, new[] {
                "inst",
                "5, plain_b, 0, 1, 2, 3, 0, 0, 0, 1, -1",
                "6, lod_b, 0, 1000, 1000, 3, 0, 0, 0, 1, -1",
                "7, house_b, 0, 1000, 1000, 4, 0, 0, 0.5, 1, 1 # lod_b",
                "8, house_c, 13, 1, 2, 4, 0, 0, 0, 1, 4",
                "9, lod_c, 13, 1, 2, 3, 0, 0, 0, 1, -1",
                "end" });
            return new IPLCombine(new[] { first, second });
        }

        [Fact]
        public void OneTextFile_PutsLODsFirstAndRewritesLinks()
        {
            Combine().WriteToOneFile(folder, "00_Wholeipl.ipltxt");

            // Expected: all LOD entries first in input order, then a blank line, then the rest.
            // house_c's link 4 becomes 2, the index of lod_c in the merged LOD list; house_b's 1
            // happens to stay 1; the trailing # comment is dropped.
            Assert.Equal("inst\n"
                + "1, lod_a, 0, 10, 20, 30, 0, 0, 0, 1, -1\n"
                + "6, lod_b, 0, 1000, 1000, 3, 0, 0, 0, 1, -1\n"
                + "9, lod_c, 13, 1, 2, 3, 0, 0, 0, 1, -1\n"
                + "\n"
                + "2, house_a, 0, 11, 21, 31, 0, 0, 0, 1, 0\n"
                + "5, plain_b, 0, 1, 2, 3, 0, 0, 0, 1, -1\n"
                + "7, house_b, 0, 1000, 1000, 4, 0, 0, 0.5, 1, 1\n"
                + "8, house_c, 13, 1, 2, 4, 0, 0, 0, 1, 2\n"
                + "end", File.ReadAllText(Path.Combine(folder, "00_Wholeipl.ipltxt")));
        }

        [Fact]
        public void Binary_WritesStreamFilesPerCellAndTheLODsAsText()
        {
            var combiner = Combine();
            new IPLtoSteam(combiner.GetIPLEntrys(), "00_Wholeipl", folder);
            combiner.WriteLODsToFile(folder, "00_Wholeipl.ipltxt");

            // Near the origin: house_a, plain_b and house_c; far away: house_b.
            byte[] near = File.ReadAllBytes(Path.Combine(folder, "00_Wholeipl_stream0.ipl"));
            byte[] far = File.ReadAllBytes(Path.Combine(folder, "00_Wholeipl_stream1.ipl"));
            Assert.Equal(new[] { "00_Wholeipl.ipltxt", "00_Wholeipl_stream0.ipl", "00_Wholeipl_stream1.ipl" },
                Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(x => x, StringComparer.Ordinal));
            Assert.Equal("bnry", new string(near.Take(4).Select(b => (char)b).ToArray()));
            // The header starts with bnry, holds the record count (3) at byte 4 and the offset of
            // the first record (76) at byte 28. Each record that follows is 40 bytes.
            Assert.Equal(new[] { 3, 76 }, new[] { BitConverter.ToInt32(near, 4), BitConverter.ToInt32(near, 28) });
            Assert.Equal(76 + 3 * 40, near.Length);
            // Each record holds the model ID at +28, the interior at +32 and the LOD index at +36.
            // house_a gives 2, 0, 0; plain_b gives 5, 0, -1; house_c gives 8, 13, 2, with its link
            // rewritten into the merged LOD list.
            Assert.Equal(new[] { 2, 0, 0, 5, 0, -1, 8, 13, 2 }, new[] { 104, 108, 112, 144, 148, 152, 184, 188, 192 }.Select(i => BitConverter.ToInt32(near, i)));
            Assert.Equal(76 + 40, far.Length);
            // house_b's 0.5, its ninth text field, sits at +20, after the three position floats
            // and two rotation floats.
            Assert.Equal(0.5f, BitConverter.ToSingle(far, 76 + 20));
            Assert.Equal(new[] { 7, 0, 1 }, new[] { 104, 108, 112 }.Select(i => BitConverter.ToInt32(far, i)));
            Assert.Equal("inst\n"
                + "1, lod_a, 0, 10, 20, 30, 0, 0, 0, 1, -1\n"
                + "6, lod_b, 0, 1000, 1000, 3, 0, 0, 0, 1, -1\n"
                + "9, lod_c, 13, 1, 2, 3, 0, 0, 0, 1, -1\n"
                + "end", File.ReadAllText(Path.Combine(folder, "00_Wholeipl.ipltxt")));
            // An entry at the west edge lands in the first cell, not before it.
            Assert.Equal(0, new IPLEntry(10, -2990, -2990, 0, 0, 0, 0, 1, -1).DeterminStreamFile());
        }

        [Fact]
        public void NoFiles_Throws()
        {
            Assert.Throws<ArgumentException>(() => new IPLCombine(new string[0]));
        }
    }
}

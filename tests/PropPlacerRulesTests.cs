/*
 * Tests the Prop Placer's building blocks: matching placements to IDE entries by model name, the
 * cell index and binary record a LOD entry produces, and NameCutter's shortening rules.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GTAConverter;
using Xunit;

namespace GTAConverter.Tests
{
    public class PropPlacerRulesTests
    {
        private static StreamFile Placement(string name, float x, float y) =>
            new StreamFile(x, y, 5, 0, 0, 0, 1, -1, name);

        [Fact]
        public void AssignStreamPart_RenamesCopiesAndRemoves()
        {
            // As PropPlacer loads them: one LOD entry per IDE record.
            var entries = new[] { "old_name", "unused_a", "unused_b", "lamp" }
                .Select(name => (IMapperEntry)new MapperLODEntry(new MapperIDE(name))).ToList();
            var streams = new List<StreamFile> { Placement("new_name", 1, 1), Placement("LAMP", 2, 2), Placement("new_name", 3, 3) };

            // Placements named new_name match the entry old_name through the rename map, and LAMP
            // matches lamp regardless of case. Entries with no placement are removed and one used
            // twice is copied, so three entries remain in placement order.
            Mapper.AssignStreamPart(streams, entries, new Dictionary<string, string> { { "old_name", "new_name" } });

            Assert.Equal(new[] { "old_name", "lamp", "old_name" }, entries.Select(x => x.ModelName));
            Assert.Equal(new[] { 1f, 2f, 3f }, entries.Select(x => x.Stream.PosX));
        }

        [Fact]
        public void MapperLODEntry_PicksCellAndWritesBinaryRecord()
        {
            var ide = new MapperIDE("lamp") { modelID = 1234 };
            var origin = new MapperLODEntry(ide);
            origin.AddStream(new StreamFile(0, 0, 10, 0.5f, 0, 0, 1, 7, "lamp"));
            // West of the origin, and a row that is pushed from 3 to 2.
            var far = new MapperLODEntry("lamp", Placement("lamp", -1000, 300));

            // Expected indices are written as row times 30 plus column; the origin gives 434,
            // which is 30 times 14 plus 14.
            Assert.Equal(434, origin.DeterminStreamFile());
            Assert.Equal(30 * 15 + 9, far.DeterminStreamFile());
            // The west edge is the row's first cell, not the previous row's last.
            Assert.Equal(30 * 14, new MapperLODEntry("lamp", Placement("lamp", -2990, 0)).DeterminStreamFile());

            var memory = new MemoryStream();
            using (var writer = new BinaryWriter(memory))
                origin.WriteAsBinary(writer);
            byte[] record = memory.ToArray();
            // The model ID comes from the IDE record (1234), and the field at +36 is -1 although
            // the placement's LOD line is 7.
            Assert.Equal(40, record.Length);
            Assert.Equal(10f, System.BitConverter.ToSingle(record, 8));
            Assert.Equal(0.5f, System.BitConverter.ToSingle(record, 12));
            Assert.Equal(new[] { 1234, 0, -1 }, new[] { 28, 32, 36 }.Select(i => System.BitConverter.ToInt32(record, i)));
        }

        [Fact]
        public void NameCutter_DropsUnderscoresThenCharactersNearTheStart()
        {
            var cutter = new NameCutter(19, true);

            // With the flag true, underscores go first. The second name is still 21 characters
            // after that, so o and d near its start are dropped too. A name already within 19
            // characters is kept.
            Assert.Equal("abcdefghijklmnopqr", cutter.CutName("abc_def_ghi_jkl_mno_pqr"));
            Assert.Equal("Raaverylongnamehere", cutter.CutName("Road_a_very_long_name_here"));
            Assert.Equal("short_name", cutter.CutName("short_name"));
            Assert.Equal("acegikmoqsuwyACEGIK", cutter.CutName("abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMN"));
            Assert.Equal("abcd", new NameCutter(4, false).CutName("abcdef"));
        }
    }
}

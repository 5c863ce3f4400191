/*
 * Feeds small inputs to the text parsers for stream (OPL) files, IDE records and Mapper output
 * lists. The tests check which lines survive and how fields map to properties. Within each
 * section, the IDE parser tells a record's kind from its field count.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using GTAConverter;
using GTAConverter.Parsers.Legacy;
using Xunit;

namespace GTAConverter.Tests
{
    public class ParserTests
    {
        [Fact]
        public async Task StreamFileParser_ReadsPlacementsAndDropsOtherLines()
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".opl");
            // Only the full inst line is kept: the version line, the comment and the two-field
            // line are dropped, and the model name loses its surrounding spaces.
            File.WriteAllLines(file, new[] {
                "version 3",
                "# x, y, z",
                "inst",
                "1.5, -2.25, 3, 0, 0, 0.5, 1, building_a , 0, 4, 0, 0",
                "short, line",
                "end" });

            var streams = await StreamFileParser.ParseFile(file);

            var stream = Assert.Single(streams);
            Assert.Equal(1.5f, stream.PosX);
            Assert.Equal(-2.25f, stream.PosY);
            Assert.Equal(0.5f, stream.RotZ);
            Assert.Equal("building_a", stream.modelName);
            Assert.Equal(4, stream.LodLine);
            // A placement compared with a placement, as List.Remove does, is found instead of throwing.
            Assert.True(streams.Remove(stream));
        }

        [Fact]
        public async Task MapperIDE_TellsObjsTobjAndTxdpApartByFieldCount()
        {
            // The three-field objs line is dropped and the indented comment is skipped. For the
            // txdp record, the first field lands in modelName and the second in texture.
            var ides = await MapperIDE.ParseMultipleIDEs(new[] {
                "objs",
                "100, house_a, house_txd, 300, 4",
                "  # 1, 2, 3, 4, 5",
                "102, three_fields, txd",
                "end",
                "tobj",
                "101, lamp, lamp_txd, 100, 0, 20, 6",
                "end",
                "txdp",
                "house_txd, shared_txd",
                "end" });

            Assert.Equal(3, ides.Length);
            Assert.Equal(new[] { "house_a", "lamp", "house_txd" }, ides.Select(x => x.modelName));
            Assert.True(!ides[0].Tobj && !ides[0].Txdp && ides[0].modelID == 100 && ides[0].Drawdistance == 300 && ides[0].Flag == 4);
            Assert.Equal("house_txd", ides[0].texture);
            Assert.True(ides[1].Tobj && ides[1].TimeOn == 20 && ides[1].TimeOff == 6);
            Assert.True(ides[2].Txdp && ides[2].IsUsed);
            Assert.Equal("shared_txd", ides[2].texture);
        }

        [Fact]
        public async Task MapperOutPutEntry_SkipsCommentLines()
        {
            // Leading and trailing spaces are trimmed from each model name.
            var entries = await MapperOutPutEntry.ParseMultipleMapperOutput(new[] { "# models", " house_a ", "lamp" });

            Assert.Equal(new[] { "house_a", "lamp" }, entries.Select(x => x.ModelName));
        }
    }
}

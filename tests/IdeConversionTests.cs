/*
 * Runs the IDE conversion on a small file holding two objs records, a blank line, a comment and a
 * tobj section, then checks the written objs output.
 */
using System;
using System.IO;
using System.Reflection;
using GTAConverter;
using Xunit;

namespace GTAConverter.Tests
{
    public class IdeConversionTests
    {
        [Fact]
        public void ReadEntries_NumbersObjsSkipsBlankAndCommentLinesAndReplacesNonPhysicalModels()
        {
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(root);
            string source = Path.Combine(root, "city.ide");
            // Output records are renumbered from 0, the second field becomes the source file's
            // name city, and 150.6 is rounded to 151.
            File.WriteAllLines(source, new[] {
                "objs",
                "road_a, null, 150.6, 0",
                "",
                "# name, model, distance",
                "lamp_glue, mh_roads, 100, 0",
                "end",
                "tobj",
                "not_enabled, null, 1, 0",
                "end" });
            // Only WriteObjs is enabled, so the tobj section is left out. ReadEntries is reached
            // by reflection, so any exception it throws arrives wrapped in
            // TargetInvocationException.
            var converter = new IDEConverter
            {
                SourceFilePath = source,
                OutFilePath = Path.Combine(root, "out") + Path.DirectorySeparatorChar,
                WriteObjs = true,
                CutLongNames = true
            };

            // Convert first asks about overwriting in a message box, which cannot run here; the
            // conversion itself is ReadEntries.
            typeof(IDEConverter).GetMethod("ReadEntries", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(converter, new object[] { new Progress<int>() });

            // No name needed cutting, so the original names are written.
            Assert.Equal(new[] { "objs", "0, road_a, city, 151, 1", "1, lamp_glue, city, 100, 132", "end" },
                File.ReadAllLines(Path.Combine(root, "out", "city.ide")));
        }
    }
}

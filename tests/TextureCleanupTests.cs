/*
 * Runs Misc.RemoveClutter on texture folders built in a random temporary directory. It runs once
 * copying into a separate target and once in place with a backup, then checks which files and
 * folder names result.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using GTAConverter;
using Xunit;

namespace GTAConverter.Tests
{
    public class TextureCleanupTests
    {
        private static string[] FileNames(string folder) =>
            Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(x => x, StringComparer.Ordinal).ToArray();

        private static string WriteTextures(string folder, params string[] names)
        {
            Directory.CreateDirectory(folder);
            foreach (var name in names)
                File.WriteAllText(Path.Combine(folder, name), name);
            return folder;
        }

        [Fact]
        public async Task IntoAnotherFolder_SkipsBumpMapsAndCutsLongNames()
        {
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string source = WriteTextures(Path.Combine(root, "Textures_of_my_big_city"), "roof.dds");
            string model = WriteTextures(Path.Combine(source, "Model_folder_with_long_name"),
                "wall.dds", "wall_n.dds", "wall_bump_01.dds",
                "a_very_long_texture_name_number_one.dds", "a_very_long_texture_name_number_two.dds");

            // With false and a separate target, the bump maps wall_n and wall_bump_01 are not
            // copied, and the source folder keeps all five files.
            await Misc.RemoveClutter(source, Path.Combine(root, "target"), false);

            // A loose texture in a long-named source folder lands at the target's top.
            Assert.Equal(new[] { "roof.dds" }, FileNames(Path.Combine(root, "target")));

            // The model folder is cut to 19 characters, underscores first.
            Assert.Equal(new[] { "Mdloderwithlongname" },
                Directory.GetDirectories(Path.Combine(root, "target")).Select(Path.GetFileName));
            // Both long texture names cut to the same 26-character stem, so the second gets the
            // suffix _1 instead of replacing the first.
            Assert.Equal(new[] { "a_very_long_texture_name_n.dds", "a_very_long_texture_name_n_1.dds", "wall.dds" },
                FileNames(Path.Combine(root, "target", "Mdloderwithlongname")));
            Assert.Equal(5, Directory.GetFiles(model).Length);
        }

        [Fact]
        public async Task InPlaceWithBackup_DeletesBumpMapsRenamesLongNamesAndKeepsOriginals()
        {
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string source = Path.Combine(root, "textures");
            string model = WriteTextures(Path.Combine(source, "house"),
                "wall.dds", "wall_bump_01.dds", "a_very_long_texture_name_number_one.dds");

            // Source and target are the same folder and the last argument is true. The originals,
            // bump map included, end up in a backup folder beside the source, while the source
            // loses the bump map and has the long name renamed.
            await Misc.RemoveClutter(source, source, true);

            Assert.Equal(new[] { "a_very_long_texture_name_n.dds", "wall.dds" }, FileNames(model));
            // The renamed file keeps its content, which here is its original name.
            Assert.Equal("a_very_long_texture_name_number_one.dds", File.ReadAllText(Path.Combine(model, "a_very_long_texture_name_n.dds")));
            Assert.Equal(new[] { "a_very_long_texture_name_number_one.dds", "wall.dds", "wall_bump_01.dds" },
                FileNames(Path.Combine(root, "backup", "house")));
        }

        [Fact]
        public async Task MissingSourceFolder_Throws()
        {
            string missing = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

            // A missing source folder fails the returned task with DirectoryNotFoundException
            // rather than producing an empty result.
            await Assert.ThrowsAsync<DirectoryNotFoundException>(() => Misc.RemoveClutter(missing, missing + "_out", true));
        }
    }
}

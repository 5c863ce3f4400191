/*
 * Converts map data into new IPL and IDE files. Convert reads four inputs in parallel: the IDE
 * definitions, an IPL entry list, every .opl placement file in StreamFile, and the LodFile
 * placements. It can cut long names, then renumbers the matched IDE records upward from the first
 * record's ID. For each placement file, it attaches matching placements to entries, cloning an
 * entry for each extra match, and turns LOD line references into LOD IDs. It then either writes a
 * binary IPL or collects text lines, and strips the placements and clones again. Afterwards it
 * writes the main text IPL, the LOD IPL and the .ide with the used records sorted by ID, while
 * CurrentID, StartID and the Yes stored in OverwriteOld carry state between steps.
 */
using GTAConverter.Parsers.Legacy;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.IO;

namespace GTAConverter
{
    /// <summary>
    /// Reader settings say where the inputs are and how names are treated; writer settings say
    /// where outputs go. OutputFile has no extension, and the folder that contains it also receives
    /// the per-file IPLs.
    /// </summary>
    class Mapper
    {

        //Reader
        public bool OverwriteOld { get; set; }
        public bool CutLongNames { get; set; }
        public bool CreateModelSubfolder { get; set;  }
        public bool DffTxdList { get; set; }
        public bool WriteEmptyTxd { get; set; }
        /// <summary>
        /// Next ID handed to a new LOD placement; GetLODLines advances it and saves it to the
        /// application settings.
        /// </summary>
        public int StartID { get; set; }
        /// <summary>
        /// Limit handed to the NameCutter that Convert creates; the constructor sets it to 19.
        /// </summary>
        public int MaxNameLength { get; set; }
        public string IplFile { get; set; }
        public string StreamFile { get; set; }
        public string IdeFile { get; set; }
        public string LodFile { get; set; }
        public string ModelPath { get; set; }

        //Writer
        public string OutputFile { get; set; }
        public string TextureOutputPath { get; set; }

        /// <summary>
        /// Next model ID that AssignIDEs gives to an IDE record on its first use; Convert seeds it
        /// from the first parsed IDE record.
        /// </summary>
        private int CurrentID = 0;
        private NameCutter _cutter;

        /// <summary>
        /// Created with a header line by the first AssignIDEs call.
        /// </summary>
        private StringBuilder errorList;

        public Mapper()
        {
            MaxNameLength = 19;
        }

        /// <summary>
        /// Progress is reported at 0, at 40, at 60 after each placement file, then at 80, 90 and
        /// 100. IdeFile must yield at least one record, since its first record seeds CurrentID.
        /// </summary>
        public async Task Convert(Progress<int> progress)
        {
            // Asked once up front; a Yes sets OverwriteOld, so the writers do not ask again.
            if (!ValidateOverwrite())
                return;
            // Created before any name is cut, so entries, placements, IDE records and model
            // folders all go through this one instance.
            _cutter = new NameCutter(MaxNameLength, true);

            IProgress<int> Iprogress = progress;
            Iprogress.Report(0);

            List<IMapperEntry> lods = new List<IMapperEntry>();
            List<string> MainIPL = new List<string>();
            // Maps a LOD placement's index in LodFile to the LOD ID given to it; it is kept across
            // all placement files, so a LOD referenced from several files gets one ID.
            Dictionary<int, int> usedLines = new Dictionary<int, int>();

            // The four inputs are parsed concurrently; only .opl files directly inside the
            // StreamFile directory are read.
            var ideTask = MapperIDE.ParseMultipleIDEs(System.IO.File.ReadAllLines(IdeFile));

            var streamFilesTask = Directory.GetFiles(StreamFile)
                .Where(file => file.EndsWith(".opl"))
                .Select(async (string file) => new { file, streams = await StreamFileParser.ParseFile(file) });
            Task<List<IMapperEntry>> iplTask = MapperOutPutEntry.ParseMultipleMapperOutput(File.ReadAllLines(IplFile));
            Task<List<StreamFile>> lodStreamTask = StreamFileParser.ParseFile(LodFile);
            MapperIDE[] IDE_FILES = await ideTask;
            Dictionary<string, List<StreamFile>> streams = (await Task.WhenAll(streamFilesTask)).ToDictionary(key => key.file, value => value.streams);
            // The LOD placements also act as one more placement file, keyed by LodFile, so entries
            // placed there are handled in the loop below.
            List<StreamFile> allLods = await lodStreamTask; streams.Add(LodFile, allLods);
            var entries = await iplTask;

            Iprogress.Report(40);

            // Deletes any 00_Wholeipl.ipltxt in the folder that contains OutputFile.
            if (File.Exists(Path.Combine(new DirectoryInfo(OutputFile).Parent.FullName, "00_Wholeipl") + ".ipltxt"))
            {
                File.Delete(Path.Combine(new DirectoryInfo(OutputFile).Parent.FullName, "00_Wholeipl") + ".ipltxt");
            }


            // All names are cut before any matching, so entries, placements, IDE records and model
            // folders are compared in their cut form.
            if (CutLongNames)
            {
                foreach (var stream in streams.SelectMany(streamFile => streamFile.Value))
                {
                    stream.CutName(_cutter);
                }
                foreach (var stream in allLods) stream.CutName(_cutter);
                foreach (var entry in entries) entry.CutNames(_cutter);
                foreach (var ide in IDE_FILES) ide.modelName = _cutter.CutName(ide.modelName);

            }

            // AssignIDEs works on copies, so IDE_FILES is replaced after each call to keep the
            // IsUsed flags and new IDs; entries without an IDE record are removed from entries
            // here.
            CurrentID = IDE_FILES[0].modelID;
            IDE_FILES = AssignIDEs(entries, IDE_FILES).ToArray();

            if (DffTxdList) CopyTexturesAndCreateList(entries.ToArray(), await Task.Run(() => LoadModelPaths()));


            foreach (var streamFile in streams)
            {
                // Entries gain a placement for their first match and a clone per further match, so
                // the entry list can grow here.
                await Task.Run(() => AssignStreamPart(entries, streamFile.Value));
                Iprogress.Report(60);


                // LODs are resolved only for entries that now carry a placement, and the new LOD
                // entries receive their IDs right after.
                GetLODLines(entries, lods, allLods, usedLines, IDE_FILES);
                IDE_FILES = AssignIDEs(lods, IDE_FILES).ToArray();

                var file = new FileInfo(streamFile.Key);
                // Files whose name contains "stream" become their own binary IPL; placements from
                // other files, LodFile included, become text lines for the main IPL.
                if (file.Name.Contains("stream"))
                    WriteEntryOutput(entries.Where(x => x.HasStream).ToList(), Path.GetFileNameWithoutExtension(file.Name));
                if(!file.Name.Contains("stream"))
                {
                    foreach (var entry in entries.Where(x => x.HasStream)) MainIPL.Add(entry.ToString());
                }
                // Placements are removed so the next file starts from entries without one.
                foreach (var entry in entries.Where(x => x.HasStream))
                    entry.RemoveStream();

                // Clones sit at the end and share their original's model name, so trailing entries
                // are dropped until the last name is unique again; this undoes exactly the clones
                // only when each original model name occurs once.
                while (entries.Count(x => x.ModelName == entries.Last().ModelName) != 1)
                {
                    entries.RemoveAt(entries.Count - 1);
                }
            }

            var mainfile = new FileInfo(LodFile);
            // The main IPL takes LodFile's name, e.g. lod_city.opl gives lod_city.ipl in the
            // folder containing OutputFile.
            WriteEntryOutput_MainFile(lods, MainIPL, Path.GetFileNameWithoutExtension(mainfile.Name));


            Iprogress.Report(80);
            WriteLodOutput(lods);

            List<MapperIDE> ideFiles = new List<MapperIDE>();
            List<MapperIDE> usedIdeFiles = new List<MapperIDE>();

            ideFiles.AddRange(IDE_FILES);

          
                ideFiles = ideFiles.OrderBy(x => x.modelID).ToList();
                // Only records marked used are written; txdp records start marked.
                usedIdeFiles = ideFiles.FindAll(x => x.IsUsed);
                usedIdeFiles = usedIdeFiles.OrderBy(x => x.modelID).ToList();
            
            

            if (!new FileInfo(OutputFile).Directory.Exists)
                Directory.CreateDirectory(new FileInfo(OutputFile).DirectoryName);


            // File.Create replaces an earlier .ide; objs lines carry ID, name, texture, draw
            // distance and flag, tobj lines add the two times, and txdp lines carry only name and
            // texture.
            using (StreamWriter sw = new StreamWriter(File.Create(OutputFile + ".ide")))
            {
                await sw.WriteLineAsync("objs");

                // For example a record with ID 1500, name house01, texture house_txd, distance 300
                // and flag 0 is written as "1500, house01, house_txd, 300, 0".
                foreach (var entry in usedIdeFiles.Where(x => x.Tobj == false && x.Txdp == false))
                    await sw.WriteLineAsync(entry.modelID + ", " + entry.modelName + ", " + entry.texture + ", " + entry.Drawdistance +", " + entry.Flag);

                await sw.WriteLineAsync("end");

                await sw.WriteLineAsync("tobj");

                foreach (var entry in usedIdeFiles.Where(x => x.Tobj == true && x.Txdp == false))
                    await sw.WriteLineAsync(entry.modelID + ", " + entry.modelName + ", " + entry.texture + ", " + entry.Drawdistance + ", " + entry.Flag + ", " + entry.TimeOn + ", " + entry.TimeOff);


                await sw.WriteLineAsync("end");

                await sw.WriteLineAsync("txdp");
                foreach (var entry in usedIdeFiles.Where(x => x.Tobj == false && x.Txdp == true))
                    await sw.WriteLineAsync(entry.modelName + ", " + entry.texture);

                await sw.WriteLineAsync("end");
            }
          

            Iprogress.Report(90);

            bool debug = true;

            if (errorList != null && !debug)
            {
                MessageBoxResult result = MessageBox.Show(errorList.ToString() + "Copy to clipboard?", "Error", MessageBoxButton.YesNoCancel);
                if (result == MessageBoxResult.Yes)
                {
                    System.Windows.Clipboard.SetText(errorList.ToString());
                }
            }

            Iprogress.Report(100);
        }

        /// <summary>
        /// Groups model names under a texture folder for the dff/txd list; ToString gives e.g.
        /// "city_txd: house01,house02," with a trailing comma.
        /// </summary>
        private class Texture
        {
            public string texture;
            public List<string> model = new List<string>();

            public override string ToString()
            {
                StringBuilder b = new StringBuilder();
                b.Append(texture + ": ");
                foreach (string s in model)
                    b.Append(s + ",");

                return b.ToString();
            } 
        }

        /// <summary>
        /// Pairs each model folder's full path with the name used for matching: the folder name,
        /// cut like the model names when CutLongNames is set.
        /// </summary>
        private async Task<Tuple<string, string>[]> LoadModelPaths()
        {
            var entries = new List<Tuple<string, string>>();

            // Only direct subfolders of ModelPath count as model folders.
            foreach (var folder in await Task.Run(() => Directory.GetDirectories(ModelPath)))
            {
                var info = new DirectoryInfo(folder);
                if (CutLongNames)
                    entries.Add(Tuple.Create(folder, _cutter.CutName(info.Name)));
                else
                    entries.Add(Tuple.Create(folder, info.Name));
            }

            return entries.ToArray();
        }

        /// <summary>
        /// Wipes and recreates TextureOutputPath. Then, for each entry whose model folder is found,
        /// copies its .dds files except normal/bump maps into the entry's texture folder, and
        /// writes the dff/txd list to txdpath.
        /// </summary>
        private void CopyTexturesAndCreateList(IMapperEntry[] entries, Tuple<string, string>[] folders)
        {
            string root = TextureOutputPath;
            // OutputFile loses its last four characters before the suffix is added, e.g.
            // "out/city_main" becomes "out/city_dff_txd.ide"; OutputFile needs at least four
            // characters.
            string txdpath = OutputFile.Substring(0, OutputFile.Length - 4) + "dff_txd.ide";
                List<Texture> textures = new List<Texture>();
            // Textures already copied, by target folder and original name.
            HashSet<string> copied = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            // The whole texture output folder is deleted first, so the File.Exists checks below
            // only see files copied in this run.
            if (Directory.Exists(root))
                Directory.Delete(root, true);

            Directory.CreateDirectory(root);

            foreach (var entry in entries)
            {
                string to;
                if (CreateModelSubfolder)
                    to = Path.Combine(root, entry.TextureName, entry.ModelName);
                else
                    to = Path.Combine(root, entry.TextureName);


                // Matches the folder's possibly cut name case-insensitively; an entry without a
                // model folder gets no texture folder and no list entry.
                var folder = folders.ToList().Find(x => x.Item2.Equals(entry.ModelName, StringComparison.CurrentCultureIgnoreCase));

                if (folder == null)
                {
                    continue;
                }

                var from = folder.Item1;
                // Only .dds files directly inside the model folder are taken, without normal or
                // bump maps.
                var textureFiles = Directory.GetFiles(from, "*.dds").Where(x => BumpChecker(x)).ToArray();

                // With WriteEmptyTxd, a model with no usable textures still gets an empty folder
                // and a list entry.
                if(textureFiles.Length > 0 || WriteEmptyTxd)
                {
                    if (!Directory.Exists(to))
                        Directory.CreateDirectory(to);

                    // The texture name is matched case-sensitively here, unlike the model folder
                    // names.
                    Texture e = textures.Find(x => x.texture.Equals(entry.TextureName));

                    if(e != null)
                        e.model.Add(entry.ModelName);
                    else
                    {
                        Texture e2 = new Texture();
                        e2.model.Add(entry.ModelName);
                        e2.texture = entry.TextureName;
                        textures.Add(e2);
                    }

                    NameCutter Cutter = new NameCutter(26, false);

                    foreach (var texture in textureFiles)
                    {
                        string newName;
                        var file = new FileInfo(texture);
                        var orgName = file.Name;
                        // A model sharing the texture folder does not copy the same texture again.
                        if (!copied.Add(Path.Combine(to, orgName)))
                            continue;

                        // Stems longer than 26 characters are shortened. If the shortened name
                        // already exists, the first 25 characters of the original name plus the
                        // first free number are used instead, e.g. with "..._1.dds" present the
                        // copy becomes "..._2.dds".
                        if (file.Name.Length - file.Extension.Length > 26)
                        {
                            newName = Cutter.CutName(file.Name);
                            int i = 1;
                            if (File.Exists(Path.Combine(to, newName + file.Extension)))
                            {
                                while (File.Exists(Path.Combine(to, orgName.Substring(0, 25) + string.Format("_{0}{1}", i, file.Extension))))
                                    i++;

                                newName = orgName.Substring(0, 25);
                                newName += string.Format("_{0}", i);
                            }
                            newName += file.Extension;
                        }
                        else
                        {
                            newName = file.Name;
                        }


                        // An existing target is never overwritten; that copy is skipped.
                        if (!File.Exists(Path.Combine(to, newName)))
                            file.CopyTo(Path.Combine(to, newName));
                    }
                }
            }

            // One line per texture folder, listing every model that uses it.
            File.WriteAllLines(txdpath, textures.Select(x => x.ToString()));
        }

        /// <summary>
        /// Returns false for textures to skip: names ending in _n.dds or containing _bump_01,
        /// compared case-sensitively.
        /// </summary>
        private bool BumpChecker(string texture_name)
        {
            if (texture_name.EndsWith("_n.dds") || texture_name.Contains("_bump_01")) return false;
            else return true;
        }



        /// <summary>
        /// Writes one text line per LOD entry to OutputFile_LOD.ipl, replacing any earlier file;
        /// nothing is written when ValidateOverwrite declines.
        /// </summary>
        private void WriteLodOutput(List<IMapperEntry> lods)
        {
            if (!new FileInfo(OutputFile).Directory.Exists)
                Directory.CreateDirectory(new FileInfo(OutputFile).DirectoryName);

            if (ValidateOverwrite())
            {
                using (StreamWriter sw = new StreamWriter(File.Create(OutputFile + "_LOD.ipl")))
                {
                    foreach (var entry in lods)
                        sw.WriteLine(entry.ToString());
                }
            }
        }

        /// <summary>
        /// Writes a text IPL into the folder containing OutputFile: an inst line, the LOD entries,
        /// a line holding one space, the collected entry lines and end. An existing file is
        /// replaced.
        /// </summary>
        private void WriteEntryOutput_MainFile(List<IMapperEntry> lods, List<string> entries, string fileName)
        {
            if (!new FileInfo(OutputFile).Directory.Exists)
                Directory.CreateDirectory(new FileInfo(OutputFile).DirectoryName);

            if (ValidateOverwrite())
            {
                using (StreamWriter sw = new StreamWriter(File.Create(Path.Combine(new DirectoryInfo(OutputFile).Parent.FullName, fileName) + ".ipl")))
                {
                    sw.WriteLine("inst");

                    foreach (var entry in lods)
                        sw.WriteLine(entry.ToString());

                    sw.WriteLine(" ");

                    foreach (var entry in entries)
                        sw.WriteLine(entry.ToString());

                    sw.WriteLine("end");


                }
            }
        } 

        /// <summary>
        /// Appends entry lines to fileName.ipl in the folder containing OutputFile, creating the
        /// file if absent; no inst or end lines are added.
        /// </summary>
        private void WriteEntryOutput_Text(List<IMapperEntry> entries, string fileName)
        {
            if (!new FileInfo(OutputFile).Directory.Exists)
                Directory.CreateDirectory(new FileInfo(OutputFile).DirectoryName);

            if (ValidateOverwrite())
            {
                using (StreamWriter sw = new StreamWriter(File.Open(Path.Combine(new DirectoryInfo(OutputFile).Parent.FullName, fileName) + ".ipl", FileMode.Append)))
                {
                    foreach (var entry in entries)
                        sw.WriteLine(entry.ToString());
                }
            }
        }
        /// <summary>
        /// Writes a binary IPL named fileName.ipl in the folder containing OutputFile, replacing
        /// any existing file of that name.
        /// </summary>
        private void WriteEntryOutput(List<IMapperEntry> entries, string fileName)
        {
            if (!new FileInfo(OutputFile).Directory.Exists)
                Directory.CreateDirectory(new FileInfo(OutputFile).DirectoryName);

            if (ValidateOverwrite())
            {

                var path = Path.Combine(new DirectoryInfo(OutputFile).Parent.FullName, fileName) + ".ipl";

                using (BinaryWriter writer = new BinaryWriter(File.Open(path, FileMode.Create)))
                {
                    // The header is 76 bytes: four bytes for "bnry" under BinaryWriter's default
                    // UTF-8 encoding, the entry count, five zero ints, the value 76 and eleven
                    // zero ints.
                    writer.Write("bnry".ToCharArray());
                    writer.Write(entries.Count);

                    for (int i = 0; i < 5; i++)
                        writer.Write(0);

                    writer.Write(76);

                    for (int i = 0; i < 11; i++)
                        writer.Write(0);

                    // Each record holds position, rotation X, Y, Z and W, model ID, a zero int and
                    // the LOD ID stored in LodLine by GetLODLines, or -1.
                    foreach (var e in entries)
                    {

                        writer.Write(e.Stream.PosX);
                        writer.Write(e.Stream.PosY);
                        writer.Write(e.Stream.PosZ);

                        writer.Write(e.Stream.RotX);
                        writer.Write(e.Stream.RotY);
                        writer.Write(e.Stream.RotZ);
                        writer.Write(e.Stream.RotW);

                        writer.Write(e.ModelID);
                        writer.Write(0);
                        writer.Write(e.LodLine);

                    }
                }               
            }

           
        }

        /// <summary>
        /// LodLine enters as an index into allPlacements and leaves as a LOD ID or -1. For example,
        /// with StartID 500, two entries both pointing at index 12 create one LOD entry: 12 maps to
        /// 500, both entries get 500, and StartID becomes 501.
        /// </summary>
        private void GetLODLines(List<IMapperEntry> entries, List<IMapperEntry> lods, List<StreamFile> allPlacements, Dictionary<int, int> usedLines, MapperIDE[] ide)
        {
            

            foreach (var entry in entries.Where(x => x.HasStream))
            {
                // LOD == FFFFFF
                if (entry.LodLine == -1)
                {

                }
                // NEW LOD
                else if (!usedLines.ContainsKey(entry.LodLine))
                {
                    // LodLine must lie inside the range of allPlacements.
                    var placement = allPlacements[entry.LodLine];

                    var ent = ide.FirstOrDefault(x => x.modelName.Equals(placement.modelName, StringComparison.CurrentCultureIgnoreCase));

                    // A LOD whose model has no IDE record is not created, and the entry is written
                    // without a LOD.
                    if (ent == null)
                    {
                        entry.LodLine = -1;
                        continue;
                    }

                    lods.Add(new MapperLODEntry(placement.modelName, placement));
                    usedLines.Add(entry.LodLine, StartID);

                    entry.LodLine = StartID;

                    StartID++;
                }
                // NORMAL LOD
                else
                {
                    entry.LodLine = usedLines[entry.LodLine];
                }
            }

            // StartID is saved so that a later run continues LOD numbering from here.
            GTAConverter.Properties.Settings.Default.textBox_MAPPER_LOD_ID = StartID;
            GTAConverter.Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Attaches placements that compare equal to the entry's model name. len is read once, so
        /// clones appended for extra matches are not scanned again; an entry with three matches
        /// keeps the first and gains two clones at the end holding the other two.
        /// </summary>
        private static async Task AssignStreamPart(List<IMapperEntry> entries, List<StreamFile> streams)
        {
            await Task.Run(() => {
                int len = entries.Count;
                for (int i = 0; i < len; i++)
                {

                    var stms = streams.FindAll(x => x.Equals(entries[i].ModelName)).ToArray();

                    if (stms.Length == 0)
                        continue;

                    entries[i].AddStream(stms[0]);

                    for (int j = 1; j < stms.Length; j++)
                    {
                        entries.Add(new MapperOutPutEntry(entries[i] as MapperOutPutEntry));
                        entries.Last().AddStream(stms[j]);
                    }
                }
            });
        }
        /// <summary>
        /// LOD variant: names first pass through renames, entries with no matching placement are
        /// removed (i and len step back so the next entry is not skipped), and extra matches become
        /// MapperLODEntry clones.
        /// </summary>
        public static void AssignStreamPart(List<StreamFile> streams, List<IMapperEntry> entries, Dictionary<string,string> renames)
        {
            int len = entries.Count;
            for (int i = 0; i < len; i++)
            {
                string name = entries[i].ModelName;
                if (renames.ContainsKey(name))
                    name = renames[name];

                var stms = streams.FindAll(x => x.Equals(name));

                if (stms.Count == 0)
                {
                    entries.Remove(entries[i]);
                    i--;
                    len--;
                    continue;
                }

                entries[i].AddStream(stms[0]);

                for (int j = 1; j < stms.Count; j++)
                {
                    entries.Add(new MapperLODEntry(entries[i] as MapperLODEntry));
                    entries.Last().AddStream(stms[j]);
                }
            }
        }

        /// <summary>
        /// Links each entry to an IDE record by model name, case-insensitively; entries without a
        /// match are removed from the caller's list. The records are copies, so the caller must
        /// keep the returned list.
        /// </summary>
        private List<MapperIDE> AssignIDEs(List<IMapperEntry> entries, MapperIDE[] IDE_FILES)
        {
            List<MapperIDE> IDEs = IDE_FILES.Select(ide => ide.DeepCopy()).ToList();

            List<IMapperEntry> entriesToRemove = new List<IMapperEntry>();

            if (errorList == null)
            {
                errorList = new StringBuilder();
                errorList.Append("IDE Mapping Errors\n");
            }

            foreach (var entry in entries)
            {
                MapperIDE ide = IDEs.Find(x => x.Equals(entry.ModelName));

                if (ide != null)
                {
                    // A record is numbered only on its first use, and later uses share that ID.
                    // For example, CurrentID 1000 and entries A, B, A give A 1000 and B 1001. When
                    // CurrentID is 0, it is seeded from the first record and the current record
                    // keeps its own ID. Txdp records start used, so they are never renumbered.
                    if (CurrentID == 0)
                        CurrentID = IDEs[0].modelID;
                    else if(!ide.IsUsed)
                    {
                        ide.modelID = CurrentID;
                        CurrentID++;
                    }

                    ide.IsUsed = true;

                    entry.AddIDE(ide);
                }
                else
                {
                    entriesToRemove.Add(entry);
                }
            }

            // Removal waits until after the loop, because changing a List while a foreach
            // enumerates it throws.
            foreach (var entry in entriesToRemove)
                entries.Remove(entry);

            return IDEs;
        }

        /// <summary>
        /// Returns true when overwriting is already agreed or no .ide exists yet; otherwise it asks
        /// and stores the answer in OverwriteOld.
        /// </summary>
        private bool ValidateOverwrite()
        {
            // OutputFile carries no extension; the .ide written beside the IPLs stands for them.
            if (OverwriteOld || !File.Exists(OutputFile + ".ide"))
                return true;

            // After a Yes no later call asks again; after a No each call asks again.
            return OverwriteOld = MessageBox.Show("OutFile already exists! Overwrite?", "File exists", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
        }
    }
}

using GTAConverter.Properties;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

namespace GTAConverter
{
    class IDEConverter
    {
        public bool overwriteOld { get; set; }
        public bool? CutLongNames { get; set; }
        public string OutFilePath { get; set; }
        public string SourceFilePath { get; set; }
        public bool? WriteObjs { get; set; }
        public bool? WriteTobj { get; set; }
        public bool? WriteTxdp { get; set; }
        public bool? Write2dfx { get; set; }
        public bool? WriteAnime { get; set; }
        public bool? WriteMlo { get; set; }

        public ushort MaxNameLength { get; set; }
        public uint IdStart { get; set; }
        /// <summary>
        /// Query the duration for tobj objects (<seealso cref="WriteTobj"/>) [Min/Max/Centre]
        /// </summary>
        public int[] TobjFrom { get; set; }
        /// <summary>
        /// Random Times in day for Tobj to turn Off/On<br/>
        /// 
        /// The randomly chosen values will be <br/>
        /// x : x &lt;=<seealso cref="TobjFrom"/> &lt; <seealso cref="Tobjvariaton"/> <br/>
        /// and <br/>
        /// x: x &gt; <seealso cref="TobjFrom"/> + <seealso cref="Tobjvariaton"/> &lt;= <seealso cref="TobjFrom"/>
        /// <br/>
        /// including Boundary checks. 
        /// <br/>
        /// 
        /// Same happens to the input, store the Times off/on in [Min/Max/Centre] Arrays
        /// </summary>
        public int[] TobjTo { get; set; }
        /// <summary>
        /// Determines Variation for tobj On/Off times on/off
        /// </summary>
        public int Tobjvariaton { get; set; }

        private List<string> allLinesBuffer = new List<string>();
        private List<string> longLinesBuffer = new List<string>();
        private List<string> shortLinesBuffer = new List<string>();

        private uint currentID;
        private NameCutter _cutter;
        /// <summary>
        /// The seed is the milliseconds elapsed today, so repeated runs give different tobj times.
        /// </summary>
        private Random rnd = new Random((int)DateTime.Now.TimeOfDay.TotalMilliseconds);

        public IDEConverter()
        {
            // Convert makes the cutter again, so a MaxNameLength set afterwards is used.
            MaxNameLength = 19;
            _cutter = new NameCutter(MaxNameLength, true);
        }

        public void Convert(Progress<int> progressHandler)
        {
            IProgress<int> progress = progressHandler;
            
            progress.Report(0);

            // is outfile inuse or does it already exist? -> ask to overwrite
            if (!ValidateOverwrite())
                return;

            // set start ID
            currentID = IdStart;
            _cutter = new NameCutter(MaxNameLength, true);

            // open source stream and filter relevant info
            // respecting options selected
            ReadEntries(progress);
        }

        private delegate void LineHandler(string[] lineSplit);

        /// <summary>
        /// Lines outside an enabled section are skipped until a matching header turns on writeMode.
        /// Inside a section every line goes to the current handler until "end".
        /// </summary>
        private void ReadEntries(IProgress<int> progress)
        {
            // read all objs
            LineHandler handler = new LineHandler(AddTOBJ);
            
            using (StreamReader reader = new StreamReader(File.OpenRead(SourceFilePath)))
            {
                string line;
                bool writeMode = false;
                // main page lines
                while ((line = reader.ReadLine()) != null)
                {
                    // when not already in a section
                    // check if a section starting is it
                    if (!writeMode)
                    {
                        if (WriteObjs != null && WriteObjs.Value && line.StartsWith("objs"))
                        {
                            // check turn handler to add objs to prepare the assignement 
                            handler = new LineHandler(AddOBJ);
                            // Add the header
                            shortLinesBuffer.Add("objs");
                            allLinesBuffer.Add("objs");
                            // turn on Write Mode
                            writeMode = true;
                        }
                        else if (WriteTobj != null && WriteTobj.Value && line.StartsWith("tobj"))
                        {
                            // check turn handler to add tobj
                            shortLinesBuffer.Add("tobj");
                            allLinesBuffer.Add("tobj");

                            handler = new LineHandler(AddTOBJ);
                            writeMode = true;
                        }
                        else if (WriteTxdp != null && WriteTxdp.Value && line.StartsWith("txdp"))
                        {
                            // turn handle only for txdp since it is only 2 columns
                            shortLinesBuffer.Add("txdp");
                            allLinesBuffer.Add("txdp");
                            handler = new LineHandler(Addtxdp);
                            writeMode = true;
                        }
                        else if (WriteAnime != null && WriteAnime.Value && line.StartsWith("anim"))
                        {
                            // Anim rows are written under an "objs" header, so they reach the
                            // output as plain objects.
                            handler = new LineHandler(AddAnimasOBJ);
                            shortLinesBuffer.Add("objs");
                            allLinesBuffer.Add("objs");
                            writeMode = true;
                        }
                    }
                    // if already in a section & last line
                    // if end -> write section end. skip all after
                    else if (line.StartsWith("end"))
                    {
                        // "end" gets its own handler so the section terminator lands in both
                        // buffers.
                        handler = new LineHandler(EndLine);
                        handler(line.Split(','));
                        writeMode = false;
                    }
                    // in written section. with options turned on.
                    // write trimmed line/fix names; blank and comment lines are skipped
                    else if (line.Trim().Length > 0 && !line.TrimStart().StartsWith("#"))
                        handler(line.Split(','));
                }
                progress.Report(70);
                WriteAll();
                // currentID has already been incremented past the last entry, so the saved value
                // is the next free ID.
                Settings.Default.lastAssignedID = currentID;
                Settings.Default.Save();
                progress.Report(100);
            }
        }

        private void WriteAll()
        {

            if (!Directory.Exists(OutFilePath))
                Directory.CreateDirectory(OutFilePath);
            

            // The file name is appended directly, so OutFilePath must already end with a directory
            // separator.
            OutFilePath += new FileInfo(SourceFilePath).Name;

            // Cutting four characters assumes a three-letter extension such as ".ide" on the
            // source name.
            string shortNamePath = OutFilePath.Substring(0, OutFilePath.Length - 4) + "_shrt.ide";
            string longNamePath = OutFilePath.Substring(0, OutFilePath.Length - 4) + "_long_name.ide";
            if (File.Exists(shortNamePath))
                File.Delete(shortNamePath);
            if (File.Exists(longNamePath))
                File.Delete(longNamePath);
            if (File.Exists(OutFilePath))
                File.Delete(OutFilePath);

            // The shortened lines are written only when cutting is on and at least one name
            // actually changed. Otherwise the original names are kept.
            if (CutLongNames != null && CutLongNames.Value && longLinesBuffer.Count > 0)
            {
                using (StreamWriter writeLine = new StreamWriter(File.Create(OutFilePath)))
                    foreach (var line in shortLinesBuffer)
                        writeLine.WriteLine(line);
            }
            else
            {
                using (StreamWriter writeLine = new StreamWriter(File.Create(OutFilePath)))
                    foreach (var line in allLinesBuffer)
                        writeLine.WriteLine(line);
            }
        }

        /// <summary>
        /// Both buffers get one entry per call, so the last index in each refers to the same row.
        /// The AddXXX handlers depend on this.
        /// </summary>
        private void InitialEntry(string name)
        {
            string shortend = _cutter.CutName(name.Trim());

            // name was shortened
            if (!shortend.Equals(name))
                longLinesBuffer.Add(name + ", " + shortend);

            allLinesBuffer.Add(name);

            shortLinesBuffer.Add(shortend);
        }

        private void EndLine(string[] lineSplit)
        {
            allLinesBuffer.Add(lineSplit[0]);

            shortLinesBuffer.Add(lineSplit[0]);
        }

        private void AddOBJ(string[] lineSplit)
        {

            string dffFileName = new FileInfo(SourceFilePath).Name;
            dffFileName = dffFileName.Substring(0, dffFileName.Length - 4);

            //initializes Entry -> writes name and shortened name, in respective Lists
            InitialEntry(lineSplit[0]);

            // Determines Flags .. 1 for road, and 132 for glue/alpha/graffiti/decal

            int drawflags = 0;
            // The checks run in order and later matches win. "road_decal" ends with 132, not 1.
            if (allLinesBuffer[allLinesBuffer.Count - 1].ToLower().Contains("ground") || allLinesBuffer[allLinesBuffer.Count - 1].ToLower().Contains("road"))
                drawflags = 1;
            // All three tests use the original name, so a keyword that the cutter removes is
            // still seen.
            if (allLinesBuffer[allLinesBuffer.Count - 1].ToLower().Contains("glue") || allLinesBuffer[allLinesBuffer.Count - 1].ToLower().Contains("alpha"))
                drawflags = 132;
            if (allLinesBuffer[allLinesBuffer.Count - 1].ToLower().Contains("graffiti") || allLinesBuffer[allLinesBuffer.Count - 1].ToLower().Contains("decal"))
                drawflags = 132;

            lineSplit[1] = _cutter.CutName(lineSplit[1].Trim());
            var nonPhysicalDffs = new List<string> {
                "brook_new_roads", "brook_roads",
                "east_brownstones", "east_freeway", "east_ltrain", "east_rooftops",
                "jersey_highway", "jersey_lodpulsky", "jersey_roads",
                "mh_buildings", "mh_cp_pave", "mh_emissive_lods", "mh_emissive_north",  "mh_emissive_south", "mh_lods", "mh_roads",
                "queens_w_alley",
                "tree_lods", "null",
            };
            string shortenedOutputDff = lineSplit[1].Trim();
            // These model names are replaced by the source file name, without its extension, as
            // the output model.
            if(nonPhysicalDffs.Contains(shortenedOutputDff))
            {
                shortenedOutputDff = dffFileName;
            }

            // The draw distance is rounded to an integer, so "150.6" becomes 151.
            shortLinesBuffer[shortLinesBuffer.Count - 1] = $"{currentID}, {shortLinesBuffer[shortLinesBuffer.Count - 1]}, {shortenedOutputDff}, {(int)Math.Round(float.Parse(lineSplit[2].Trim()))}, {drawflags}";


            // Add to long name buffer also, just in case
            allLinesBuffer[allLinesBuffer.Count - 1] = $"{currentID}, {allLinesBuffer[allLinesBuffer.Count - 1]}, {shortenedOutputDff}, {(int)Math.Round(float.Parse(lineSplit[2].Trim()))}, {drawflags}";

            currentID++;

        }

        private void AddAnimasOBJ(string[] lineSplit)
        {
            string dffFileName = new FileInfo(SourceFilePath).Name;
            dffFileName = dffFileName.Substring(0, dffFileName.Length - 4);

            InitialEntry(lineSplit[0]);

            lineSplit[1] = _cutter.CutName(lineSplit[1].Trim());

            // Anim rows take their distance from the fourth column. The flag check is
            // case-sensitive and gives 8 for glue or alpha names.
            shortLinesBuffer[shortLinesBuffer.Count - 1] = $"{currentID}, {shortLinesBuffer[shortLinesBuffer.Count - 1]}, {(lineSplit[1].Trim().Equals("null") ? dffFileName : lineSplit[1].Trim())}, {lineSplit[3].Trim()}, {(shortLinesBuffer[shortLinesBuffer.Count - 1].Contains("glue") || shortLinesBuffer[shortLinesBuffer.Count - 1].Contains("alpha") ? 8 : 0)}";

            allLinesBuffer[allLinesBuffer.Count - 1] = $"{currentID}, {allLinesBuffer[allLinesBuffer.Count - 1]}, {(lineSplit[1].Trim().Equals("null") ? dffFileName : lineSplit[1].Trim())}, {lineSplit[3].Trim()}, {(allLinesBuffer[allLinesBuffer.Count - 1].Contains("glue") || allLinesBuffer[allLinesBuffer.Count - 1].Contains("alpha") ? 8 : 0)}";
            currentID++;
        }

        private void AddTOBJ(string[] lineSplit)
        {
            string dffFileName = new FileInfo(SourceFilePath).Name;
            dffFileName = dffFileName.Substring(0, dffFileName.Length - 4);

            InitialEntry(lineSplit[0]);
            

            // time on, time off
            lineSplit[1] = _cutter.CutName(lineSplit[1].Trim());
            // One random on/off pair is drawn per tobj entry.
            int[] TimeOnOff = this.GetTobjTimes();

            // writes dff from user input, if "null" -> uses dffFileName
            shortLinesBuffer[shortLinesBuffer.Count - 1] = $"{currentID}, {shortLinesBuffer[shortLinesBuffer.Count - 1]}, {(lineSplit[1].Trim().Equals("null") ? dffFileName : lineSplit[1].Trim())}, {(int)Math.Round(float.Parse(lineSplit[2].Trim()))}, 132, {TimeOnOff[0]}, {TimeOnOff[1]}";
            allLinesBuffer[allLinesBuffer.Count - 1] = $"{currentID}, {allLinesBuffer[allLinesBuffer.Count - 1]}, {(lineSplit[1].Trim().Equals("null") ? dffFileName : lineSplit[1].Trim())}, {(int)Math.Round(float.Parse(lineSplit[2].Trim()))}, 132, {TimeOnOff[0]}, {TimeOnOff[1]}";
            currentID++;
        }

        private void Addtxdp(string[] lineSplit)
        {
            lineSplit[0] = _cutter.CutName(lineSplit[0].Trim());
            lineSplit[1] = _cutter.CutName(lineSplit[1].Trim());
            shortLinesBuffer.Add($"{lineSplit[0].Trim()}, {lineSplit[1].Trim()}");
            allLinesBuffer.Add($"{lineSplit[0].Trim()}, {lineSplit[1].Trim()}");
        }

        private int[] GetTobjTimes()
        {
            int[] rands = new int[2];
            // The centre is kept within [Min, Max] after the variation is applied. With {0,12,24}
            // and variation 3, Next(9,15) gives 9 to 14, because the upper bound is exclusive.
            int maxMin = ( TobjFrom[1] - Tobjvariaton < TobjFrom[0] )? TobjFrom[0] : TobjFrom[1] - Tobjvariaton;
            int minMax = ( TobjFrom[1] + Tobjvariaton > TobjFrom[2] )? TobjFrom[2] : TobjFrom[1] + Tobjvariaton;
            rands[0] = rnd.Next(maxMin, minMax);

            maxMin = ( TobjTo[1] - Tobjvariaton < TobjTo[0] )? TobjTo[0] : TobjTo[1] - Tobjvariaton;
            minMax = ( TobjTo[1] + Tobjvariaton > TobjTo[2] )? TobjTo[2] : TobjTo[1] + Tobjvariaton;
            rands[1] = rnd.Next(maxMin, minMax);

            return rands;
        }

        private bool ValidateOverwrite()
        {
            // This returns true unless the output exists, overwriting is off and the user
            // declines.
            return !( !overwriteOld && File.Exists(OutFilePath + new FileInfo(SourceFilePath).Name) && MessageBox.Show("OutFile already exists! Overwrite?", "File exists", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes );
        }
    }
}

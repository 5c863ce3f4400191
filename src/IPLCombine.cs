/*
 * Merges several text instance files into one. The constructor reads every file, works out which
 * entries other entries use as their LOD, and splits entries into a combined LOD list and a list
 * of the rest. An entry's last field is the zero-based index of its LOD among the entry lines of
 * its own file. After merging, that index is rewritten to point into the combined LOD list. The
 * write methods then put all LODs first in the inst block, so those indices match their output
 * positions. Construct first; the write methods and GetIPLEntrys only read the lists the
 * constructor filled.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace GTAConverter
{
    class IPLCombine
    {
        /// <summary>
        /// LOD entries from all source files, appended file by file in reading order; an entry's
        /// index in this list is the LOD index written for the entries that link to it.
        /// </summary>
        private List<IPLEntry> LODs = new List<IPLEntry>();
        /// <summary>
        /// Entries that are not LODs, plus every entry whose HasLOD is set, so an entry that is a
        /// LOD and also has a LOD sits in both lists.
        /// </summary>
        private List<IPLEntry> NonLODs = new List<IPLEntry>();
        /// <summary>
        /// Entries of the file being read; replaced for each file, because OriginLine values
        /// restart at zero in every file.
        /// </summary>
        private List<IPLEntry> Temp;
     
        /// <summary>
        /// Throws ArgumentException on a null or empty array; a file that cannot be opened or a
        /// field that does not parse makes File.Open or a Parse call throw, which stops the whole
        /// merge.
        /// </summary>
        public IPLCombine(string[] SourceFiles)
        {
            if (SourceFiles == null || SourceFiles.Length == 0)
                throw new ArgumentException("No Files Selected");
            foreach (string file in SourceFiles)
            {
                // Number of LODs taken from earlier files; passed to AssingNewLODLine as the
                // search start, so a LOD index only matches LODs of the same file.
                int SavedLods = this.LODs.Count;
                using (var reader = new StreamReader(File.Open(file, FileMode.Open)))
                {
                    // Counts entry lines only, so the first entry of each file gets OriginLine 0.
                    int LineCount = 0;
                    string line;
                    Temp = new List<IPLEntry>();
                    while ((line = reader.ReadLine()) != null)
                    {
                        string[] parts = line.Split(',');

                        // Only lines with exactly 11 comma-separated fields are entries; header
                        // lines such as inst are skipped without being counted.
                        if (parts.Length == 11)
                        {
                            // Cuts a trailing # comment off the LOD field before it is parsed.
                            if (parts[10].Contains('#'))
                                parts[10] = parts[10].Substring(0, parts[10].IndexOf('#'));
                            parts[10] = parts[10].TrimEnd();
                            parts[1] = parts[1].Trim();
                            // A value of -1 means the entry links to no LOD.
                            int LODLine = int.Parse(parts[10]);
                            if (LODLine > -1)
                            {
                                // Only earlier lines are searched here; a LOD that appears after
                                // the entry linking to it is marked below, once the file is read.
                                for (int i = 0; i < Temp.Count; i++)
                                {
                                    if (Temp[i].OriginLine == LODLine)
                                    {
                                        Temp[i].MarkAsLOD();
                                        break;
                                    }
                                }
                            }

                            // Fields are parsed with en-US culture so a dot is always the decimal
                            // separator, whatever the machine locale; parts[2] is the interior.
                            this.Temp.Add(new IPLEntry(int.Parse(parts[0]), parts[1], Convert.ToSingle(double.Parse(parts[3],
                                    NumberStyles.Any, System.Globalization.CultureInfo.GetCultureInfo("en-US"))), Convert.ToSingle(double.Parse(parts[4],
                                    NumberStyles.Any, System.Globalization.CultureInfo.GetCultureInfo("en-US"))), Convert.ToSingle(double.Parse(parts[5],
                                    NumberStyles.Any, System.Globalization.CultureInfo.GetCultureInfo("en-US"))), Convert.ToSingle(double.Parse(parts[6],
                                    NumberStyles.Any, System.Globalization.CultureInfo.GetCultureInfo("en-US"))), Convert.ToSingle(double.Parse(parts[7],
                                    NumberStyles.Any, System.Globalization.CultureInfo.GetCultureInfo("en-US"))), Convert.ToSingle(double.Parse(parts[8],
                                    NumberStyles.Any, System.Globalization.CultureInfo.GetCultureInfo("en-US"))), Convert.ToSingle(double.Parse(parts[9],
                                    NumberStyles.Any, System.Globalization.CultureInfo.GetCultureInfo("en-US"))), LODLine, LineCount) { Interior = int.Parse(parts[2]) });
                        }
                        else
                        {
                            // An end line stops reading this file; anything after it is ignored.
                            if (parts[0].Equals("end"))
                            {
                                break;//end of string 
                            }
                            // Cancels the increment below, so a non-entry line leaves the count
                            // unchanged; for example inst followed by two entries gives OriginLine
                            // 0 and 1.
                            LineCount--;//dont count lines which are valid but not real entrys (start of the file)
                        }
                        LineCount++;
                    }
                }
                // A LOD listed after the entry that links to it is marked here, once the file is read.
                foreach (IPLEntry item in Temp)
                {
                    // Find returns null when no entry has that index, and the null-conditional
                    // call then does nothing.
                    if (item.LODLINE > item.OriginLine)
                        Temp.Find(x => x.OriginLine == item.LODLINE)?.MarkAsLOD();
                }

                // This must run before the next loop, because AssingNewLODLine searches LODs for
                // this file's entries starting at SavedLods.
                foreach (IPLEntry item in Temp)
                {
                    if (item.IsLOD)
                        this.LODs.Add(item);
                }
                foreach (IPLEntry item in Temp)
                {
                    // LODLINE is rewritten on the shared object, so an entry held in both lists
                    // shows the new index in both output blocks.
                    if (item.HasLOD)
                    {
                        item.LODLINE = AssingNewLODLine(item, SavedLods);
                        this.NonLODs.Add(item);
                    }
                    else
                    {
                        if (!item.IsLOD)
                            this.NonLODs.Add(item);
                    }
                }
            }
        }
        


        /// <summary>
        /// Writes all LODs first, then a blank line and the other entries, between inst and end.
        /// The folder is created if it is missing, and an existing file is overwritten. A null name
        /// or folder throws ArgumentNullException.
        /// </summary>
        public void WriteToOneFile(string TargetFolder, string TargetFilename)
        {
            if (TargetFilename == null)
                throw new ArgumentNullException("FileName is NULL");
            if (TargetFolder == null)
                throw new ArgumentNullException("TargetFolder is NULL");//throw exception
            if (!Directory.Exists(TargetFolder))
                Directory.CreateDirectory(TargetFolder);

            using (var writer = new StreamWriter(File.Open(Path.Combine(TargetFolder, TargetFilename), FileMode.Create)))
            {
                writer.Write("inst\n");

                foreach (IPLEntry item in LODs)
                {
                    writer.Write(item.ID);
                    writer.Write(", ");
                    writer.Write(item.Name);
                    writer.Write(", ");
                    writer.Write(item.Interior);
                    writer.Write(", ");
                    writer.Write(item.PosX);
                    writer.Write(", ");
                    writer.Write(item.PosY);
                    writer.Write(", ");
                    writer.Write(item.PosZ);
                    writer.Write(", ");
                    writer.Write(item.RotX);
                    writer.Write(", ");
                    writer.Write(item.RotY);
                    writer.Write(", ");
                    writer.Write(item.RotZ);
                    writer.Write(", ");
                    writer.Write(item.RotW);
                    writer.Write(", ");
                    writer.Write(item.LODLINE);
                    writer.Write('\n');
                }

                writer.Write("\n");
                foreach (IPLEntry item in NonLODs)
                {
                    writer.Write(item.ID);
                    writer.Write(", ");
                    writer.Write(item.Name);
                    writer.Write(", ");
                    writer.Write(item.Interior);
                    writer.Write(", ");
                    writer.Write(item.PosX);
                    writer.Write(", ");
                    writer.Write(item.PosY);
                    writer.Write(", ");
                    writer.Write(item.PosZ);
                    writer.Write(", ");
                    writer.Write(item.RotX);
                    writer.Write(", ");
                    writer.Write(item.RotY);
                    writer.Write(", ");
                    writer.Write(item.RotZ);
                    writer.Write(", ");
                    writer.Write(item.RotW);
                    writer.Write(", ");
                    writer.Write(item.LODLINE);
                    writer.Write('\n');
                }

                writer.Write("end");
            }
        }
        /// <summary>
        /// Writes only the LOD block, with the LOD fields as the constructor left them; unlike
        /// WriteToOneFile it does not create a missing target folder.
        /// </summary>
        public void WriteLODsToFile(string TargetFolder, string TargetFilename)
        {
            if (TargetFilename == null)
                throw new ArgumentNullException("FileName is NULL");
            if (TargetFolder == null)
                throw new ArgumentNullException("TargetFolder is NULL");//throw exception

            using (var writer = new StreamWriter(File.Open(System.IO.Path.Combine(TargetFolder, TargetFilename), FileMode.Create)))
            {
                writer.Write("inst\n");

                foreach (IPLEntry item in LODs)
                {
                    writer.Write(item.ID);
                    writer.Write(", ");
                    writer.Write(item.Name);
                    writer.Write(", ");
                    writer.Write(item.Interior);
                    writer.Write(", ");
                    writer.Write(item.PosX);
                    writer.Write(", ");
                    writer.Write(item.PosY);
                    writer.Write(", ");
                    writer.Write(item.PosZ);
                    writer.Write(", ");
                    writer.Write(item.RotX);
                    writer.Write(", ");
                    writer.Write(item.RotY);
                    writer.Write(", ");
                    writer.Write(item.RotZ);
                    writer.Write(", ");
                    writer.Write(item.RotW);
                    writer.Write(", ");
                    writer.Write(item.LODLINE);
                    writer.Write('\n');
                }

                writer.Write("end");
            }
        }

        /// <summary>
        /// Returns the list itself, not a copy, so changes made by the caller alter what
        /// WriteToOneFile later writes.
        /// </summary>
        public List<IPLEntry> GetIPLEntrys()
        {
            return NonLODs;
        }
        /// <summary>
        /// Returns the position in LODs of the LOD whose OriginLine equals the sender's old index,
        /// searching only from Offset onward. For example, with 4 LODs from earlier files and a
        /// match at this file's second LOD, it returns 5. Returns -1 when nothing matches, and that
        /// value is then written as the entry's LOD field.
        /// </summary>
        int AssingNewLODLine(IPLEntry sender, int Offset)
        {
            for (int i = Offset; i < this.LODs.Count; i++)
            {
                if (this.LODs[i].OriginLine == sender.LODLINE)
                    return i;
            }

            return -1;
        }
    }
}

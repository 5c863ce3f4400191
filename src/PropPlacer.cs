/*
 * Builds placement files from IDE definitions and OPL placement lines. Every Convert overload
 * checks the output settings, loads the IDE entries into outPutList as MapperLODEntry objects, and
 * passes the parsed OPL lines with RenameList to Mapper.AssignStreamPart. It then writes the
 * result, reporting progress at 30, 80 and 100. The output is either a text .ipl with placements
 * between inst and end, or, in binary mode, a base file holding only inst and end plus one binary
 * stream file per non-empty bucket out of 900.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace GTAConverter
{
	class PropPlacer
	{
		/// <summary>
		/// Filled by the load methods and never cleared in this class, so a second Convert on the
		/// same instance adds to the entries from the first call.
		/// </summary>
		readonly List<IMapperEntry> outPutList = new List<IMapperEntry>();
		public Dictionary<string, string> RenameList;
		/// <summary>
		/// DetermineOverwrite also sets this after the user answers its prompt.
		/// </summary>
		public bool overweriteOld { get; set; }
		public bool writeAsBinary { get; set; }
		public string outPutFileName { get; set; }
		public string outPutDirectory { get; set; }

		public async Task Convert(string IDE, string OPL, Progress<int> progress)
		{
			// The output settings are checked before the inputs, so a missing folder or file name
			// is reported first.
			CheckParams();
			if (IDE == null)
				throw new ArgumentNullException("IDE", "No IDE File Provided");
			if (OPL == null)
				throw new ArgumentNullException("OPL", "No OPL File Provided");

			IProgress<int> Iprogress = progress;
			await LoadSingleIDEfile(IDE);
			Iprogress.Report(30);
			await MatchStreams(File.ReadAllLines(OPL));
			Iprogress.Report(80);
			WriteOutPut();
			Iprogress.Report(100);
		}
		public async Task Convert(string[] IDE, string OPL, Progress<int> progress)
		{
			CheckParams();
			if (IDE == null)
				throw new ArgumentNullException("IDE", "No IDE File Provided");
			if (OPL == null)
				throw new ArgumentNullException("OPL", "No OPL File Provided");

			IProgress<int> Iprogress = progress;
			await LoadMultipleIDEfiles(IDE);
			Iprogress.Report(30);
			await MatchStreams(File.ReadAllLines(OPL));
			Iprogress.Report(80);
			WriteOutPut();
			Iprogress.Report(100);
		}
		/// <summary>
		/// With several OPL files, all their lines are joined in array order and matched in one
		/// pass.
		/// </summary>
		public async Task Convert(string IDE, string[] OPL, Progress<int> progress)
		{
			CheckParams();
			if (IDE == null)
				throw new ArgumentNullException("IDE", "No IDE File Provided");
			if (OPL == null)
				throw new ArgumentNullException("OPL", "No OPL File Provided");

			IProgress<int> Iprogress = progress;
			await LoadSingleIDEfile(IDE);
			Iprogress.Report(30);
			List<string> lines = new List<string>();
			foreach (string file in OPL)
				lines.AddRange(File.ReadAllLines(file));

			await MatchStreams(lines.ToArray());
			Iprogress.Report(80);
			WriteOutPut();
			Iprogress.Report(100);
		}
		public async Task Convert(string[] IDE, string[] OPL, Progress<int> progress)
		{
			CheckParams();
			if (IDE == null)
				throw new ArgumentNullException("IDE", "No IDE File Provided");
			// Only this overload also rejects an empty OPL array, and it reports that case as
			// ArgumentNullException.
			if (OPL == null || OPL.Length == 0)
				throw new ArgumentNullException("OPL", "No OPL File Provided");

			IProgress<int> Iprogress = progress;
			await LoadMultipleIDEfiles(IDE);
			Iprogress.Report(30);
			List<string> lines = new List<string>();
			foreach (string file in OPL)
				lines.AddRange(File.ReadAllLines(file));

			await MatchStreams(lines.ToArray());
			Iprogress.Report(80);
			WriteOutPut();
			Iprogress.Report(100);
		}

		private void CheckParams()
		{
			if (outPutDirectory == null)
				throw new ArgumentNullException("outPutDirectory", "No Directory Selected");
			if (outPutFileName == null)
				throw new ArgumentNullException("outPutFileName", "No Filename Provided");
		}

		private async Task LoadMultipleIDEfiles(string[] IDE)
		{
			List<MapperIDE> ides = new List<MapperIDE>();
			// All parse tasks are started before any is awaited, but each file is still read
			// synchronously on the calling thread. Awaiting in array order keeps the entries in
			// file order.
			var tasks = new Task<MapperIDE[]>[IDE.Length];
			for (int i = 0; i < IDE.Length; i++)
				tasks[i] = MapperIDE.ParseMultipleIDEs(File.ReadAllLines(IDE[i]));
			foreach (var task in tasks)
				ides.AddRange(await task);
			foreach (MapperIDE ide in ides)
				outPutList.Add(new MapperLODEntry(ide));
		}
		private async Task LoadSingleIDEfile(string IDE)
		{
			foreach (MapperIDE ide in await MapperIDE.ParseMultipleIDEs(File.ReadLines(IDE).ToArray()))
				outPutList.Add(new MapperLODEntry(ide));
		}
		private async Task MatchStreams(string[] OPLLines)
		{
			// Parsing runs on the thread pool, and lines without exactly 12 fields are dropped.
			var streams = await Task.Run(() => StreamFile.ParseMultipleStreams(OPLLines));
			Mapper.AssignStreamPart(streams, outPutList, RenameList);
		}

		private bool DetermineOverwrite(string TargetFile)
		{
			// Returns true without asking when overwriting is on or the file is new. A Yes answer
			// sets overweriteOld, so later files in the run are overwritten silently; a No leaves
			// it false, and each further existing file asks again.
			if (overweriteOld || !File.Exists(TargetFile))
				return true;
			else
			{
				return overweriteOld = MessageBox.Show("OutFile already exists! Overwrite?", "File exists", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
			}
		}

		private void WriteOutPut()
		{
			if (!Directory.Exists(outPutDirectory))
				Directory.CreateDirectory(outPutDirectory);

			// Write Base File (2dFx is not supported because it also requires
			// ModelHashkey and return probaly is not nessecary at all
			if (DetermineOverwrite(Path.Combine(outPutDirectory, outPutFileName + ".ipl")))
			{
				using (StreamWriter writer = new StreamWriter(File.Open(Path.Combine(outPutDirectory, outPutFileName + ".ipl"), FileMode.Create)))
				{
					// The base file is always written, so in binary mode it holds only inst and
					// end.
					writer.WriteLine("inst");
					// Text mode writes the placement lines into the base file, between its inst and end.
					if (!writeAsBinary)
						foreach (MapperLODEntry entry in outPutList)
							writer.WriteLine(entry.ToString());
					writer.WriteLine("end");
				}
			}

			// Write Stream Files as Binary
			if (writeAsBinary)
			{
				// One list per bucket index returned by DeterminStreamFile, which has to be
				// between 0 and 899.
				List<IMapperEntry>[] streamLines = new List<IMapperEntry>[900];
				for (int i = 0; i < streamLines.Length; i++)
				{
					//Create a List<> for every Stream-File (Some stay empty)
					streamLines[i] = new List<IMapperEntry>();
				}
				foreach (MapperLODEntry LODline in outPutList)
				{
					//Reads the position of the LOD-Entry and determines the
					//Streamfile by comparing its position
					streamLines[LODline.DeterminStreamFile()].Add(LODline);
				}

				//After every LOD-Entry is saved to its fitting list write a file for every list
				int f = 0;
				for (int i = 0; i < streamLines.Length; i++)
					if (streamLines[i].Count != 0)
					{
						// f counts only non-empty buckets, so the files are numbered _stream0,
						// _stream1 and so on, in bucket order but without gaps.
						string FinalFile = Path.Combine(outPutDirectory, outPutFileName + "_stream" + f.ToString() + ".ipl");
						if (DetermineOverwrite(FinalFile))
						{
							using (BinaryWriter writer = new BinaryWriter(File.Open(FinalFile, FileMode.Create)))
							{
								// Same header layout as StreamFileOld: tag, count, five zeros, 76
								// and eleven zeros.
								writer.Write("bnry".ToCharArray());
								writer.Write(streamLines[i].Count);
								for (int j = 0; j < 5; j++)
									writer.Write(0); //5 Zeroes
								writer.Write(76); //Second DataValue
								for (int j = 0; j < 11; j++)
									writer.Write(0); //11 Zeroes
                                                     //From here Write every LOD-Line to the File
								foreach (MapperLODEntry line in streamLines[i])
								{
									line.WriteAsBinary(writer);
								}
							}
						}
						// f advances even when the user declines to overwrite, so skipping one
						// file does not renumber the files after it.
						f++; //changes the extension of the next file
					}
			}
		}
	}
}

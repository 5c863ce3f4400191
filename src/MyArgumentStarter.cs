/*
 * Runs a single conversion from command-line arguments with fixed options and then shuts the WPF
 * application down. Each method builds and configures one converter object, runs it with a fresh
 * Progress<int>, and calls Application.Current.Shutdown once it returns. Only the paths, the
 * output name and the start ID come from the arguments.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows;

namespace GTAConverter
{
	public class myArgumentStarter
	{
		/// <summary>
		/// Recreated by each method. No handler is attached to it here.
		/// </summary>
		public Progress<int> progressHandler;
		/// <summary>
		/// Command-line mapping entry. The application shuts down when the conversion finishes.
		/// async void, like the other entries: a failure goes to the dispatcher and ends the
		/// program instead of leaving it running.
		/// </summary>
		public async void StartMapping(string IDEFile, string ObjList, string WplFolder, string MainWPLfile, string Modelpath, string OutputDir)
		{
			progressHandler = new Progress<int>();
			Mapper mapp = new Mapper
			{
				IdeFile = IDEFile,
				IplFile = ObjList,
				LodFile = MainWPLfile,
				StreamFile = WplFolder,
				ModelPath = Modelpath,
				CreateModelSubfolder = false,
				OutputFile = OutputDir,
				TextureOutputPath = OutputDir + @"\txd",
				OverwriteOld = true,
				CutLongNames = true,
				DffTxdList = true,
				WriteEmptyTxd = false,
				StartID = 0
			};

			// ConfigureAwait(true) resumes on the captured UI context, so Shutdown runs on the
			// dispatcher thread.
			await mapp.Convert(progressHandler).ConfigureAwait(true);
			Application.Current.Shutdown();
		}
		/// <summary>
		/// Runs synchronously, unlike the other entries, and throws ArgumentException when the
		/// source file does not exist.
		/// </summary>
		public void ConvertIDE(string SourceFile, string Outputpath, int StartID)
		{
			if (!File.Exists(SourceFile))
				throw new ArgumentException("Source File does not exist");

			progressHandler = new Progress<int>();
			IDEConverter ideConverter = new IDEConverter
			{
				OutFilePath = Outputpath,
				SourceFilePath = SourceFile,
				WriteObjs = true,
				WriteTobj = true,
				WriteAnime = false,
				Write2dfx = false,
				WriteMlo = false,
				WriteTxdp = true,
				CutLongNames = true,
				overwriteOld = true
			};
			// A StartID of 0 falls back to the next free ID saved by the last conversion. A
			// negative StartID throws OverflowException.
			if (Convert.ToUInt32(StartID) != 0)
				ideConverter.IdStart = Convert.ToUInt32(StartID);
			else
				ideConverter.IdStart = Convert.ToUInt32(Properties.Settings.Default.lastAssignedID);
			ideConverter.TobjFrom = new int[] {
				18,
				21,
				23
			};
			ideConverter.TobjTo = new int[] {
				5,
				8,
				9
			};
			ideConverter.Tobjvariaton = 0;
			ideConverter.Convert(progressHandler);

			Application.Current.Shutdown();
		}

		public async void CopyTxds(string SourcePath, string Outpath)
		{
			// Passes false, so no backup folder is made. Equal paths are cleaned in place, and
			// different paths are copied.
			await Misc.RemoveClutter(SourcePath, Outpath, false);
			Application.Current.Shutdown();
		}

		/// <summary>
		/// Ide and OplPath are folders. Every file below each of them, at any depth, goes to the
		/// overload that takes two arrays, and that overload throws if the OPL folder holds no
		/// files.
		/// </summary>
		public async void Propplace(string Ide, string OplPath, string Outpath, string Name)
		{
			// RenameList starts empty, so Mapper.AssignStreamPart receives no renames.
			PropPlacer placer = new PropPlacer
			{
				overweriteOld = true,
				writeAsBinary = true,
				outPutDirectory = Outpath,
				outPutFileName = Name,
				RenameList = new Dictionary<string, string>()
			};
			bool Renamelist = false;
			if (Renamelist)
			{
				using (FileStream SourceStream = new FileStream(Properties.Settings.Default.label_PROPS_RenameList, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, true))
				{
					using (StreamReader reader = new StreamReader(SourceStream))
					{
						string line = await reader.ReadLineAsync();
						string[] split = line.Split(';');
						if (split.Length == 2)
							placer.RenameList.Add(split[0], split[1]);
					}
				}
			}

			progressHandler = new Progress<int>();
			await placer.Convert(Directory.GetFiles(Ide, "*", SearchOption.AllDirectories), Directory.GetFiles(OplPath, "*", SearchOption.AllDirectories), progressHandler);
			Application.Current.Shutdown();
		}
	}
}

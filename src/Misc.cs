/*
 * Cleans a folder tree of files: files matched by BumpChecker are dropped, and files whose names,
 * without extension, are longer than 26 characters get shortened names. RemoveClutter can first
 * clone the source into a "backup" folder beside it. It then either rewrites the source in place
 * or copies the result into a separate target tree, recreating the subfolders and shortening long
 * folder names with a NameCutter.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace GTAConverter
{
	public static class Misc
	{
		public static async Task RemoveClutter(string sourceDirectory, string targetDirectory, bool backup)
		{
			if (!Directory.Exists(sourceDirectory))
				throw new DirectoryNotFoundException("Source Directory does not Exist:" + sourceDirectory);

			//Create a backup of the original Directory in the Parent Folder "backup"
			if (backup)
			{
				var dirInf = new DirectoryInfo(sourceDirectory);
				// Any existing backup folder is removed first, because CloneDirectory copies
				// without overwriting and would throw on files that are already there.
				if (Directory.Exists(Path.Combine(dirInf.Parent.FullName, "backup")))
					Directory.Delete(Path.Combine(dirInf.Parent.FullName, "backup"), true);
				await Task.Run(() => CloneDirectory(sourceDirectory, Path.Combine(dirInf.Parent.FullName, "backup")));
			}

			// The paths are compared as plain strings, so the same folder written with a trailing
			// separator or in different case takes the copying path.
			if (sourceDirectory.Equals(targetDirectory))
				await Task.Run(() => SameDirectoryClutter(sourceDirectory));
			else
				await Task.Run(() => DifferentDirectoryClutter(sourceDirectory, targetDirectory));
		}

		public static void SameDirectoryClutter(string sourceDirectory)
		{
			if (!Directory.Exists(sourceDirectory))
				throw new DirectoryNotFoundException("Source Directory does not Exist");

			// The file list is taken before anything changes, so renamed files are not visited a
			// second time.
			string[] list = Directory.GetFiles(sourceDirectory, "*", SearchOption.AllDirectories);
			foreach (var item in list)
			{
				var fileInfo = new FileInfo(item);
				if (!BumpChecker(fileInfo.Name))
				{
					fileInfo.Delete();
					continue;
				}

				// Only the name without extension is measured. For example, a 30-character base
				// name keeps its first 26 characters; if that name is taken, it becomes name_1,
				// name_2 and so on, using the first one that is free.
				if (fileInfo.Name.Length - fileInfo.Extension.Length > 26)
				{
					string shortenedFilename = fileInfo.Name.Substring(0, 26);
					int i = 1;
					if (File.Exists(Path.Combine(fileInfo.Directory.FullName, shortenedFilename + fileInfo.Extension)))
					{
						while (File.Exists(Path.Combine(fileInfo.Directory.FullName, shortenedFilename + $"_{i}{fileInfo.Extension}")))
							i++;
						shortenedFilename += $"_{i}";
					}
					shortenedFilename += fileInfo.Extension;
					fileInfo.MoveTo(Path.Combine(fileInfo.Directory.FullName, shortenedFilename));
				}
			}
		}

		public static void DifferentDirectoryClutter(string sourceDir, string targetDir)
		{
			NameCutter cutter = new NameCutter(26, false);
			NameCutter folderNameCutter = new NameCutter(19, true);
			if (!Directory.Exists(sourceDir))
				throw new DirectoryNotFoundException("Source Directory does not Exist");

			string[] list = Directory.GetFiles(sourceDir, "*", SearchOption.AllDirectories);
			foreach (var item in list)
			{
				// The relative folder keeps its trailing separator: source C:\src and file
				// C:\src\cars\a.dds give "cars\". This relies on the source path having no
				// trailing separator.
				var fileInfo = new FileInfo(item);

				//Create Shortened Folderpfad
				string sourceRelDir = item.Substring(sourceDir.Length + 1, item.Length - sourceDir.Length - fileInfo.Name.Length - 1);
				// A file directly in the source folder has no folder to cut and goes to the target's top.
				// Otherwise only the last folder name is checked, but the whole relative path, minus its
				// trailing separator, is cut.
				if (sourceRelDir.Length > 0 && Path.GetFileName(fileInfo.DirectoryName).Length > 19)
				{
					sourceRelDir = folderNameCutter.CutName(sourceRelDir.Substring(0, sourceRelDir.Length - 1));
				}
				string targetSubFolder = Path.Combine(targetDir, sourceRelDir);
				string targetFilename;


				// Files rejected by BumpChecker are simply not copied, and the source is left
				// untouched.
				if (!BumpChecker(fileInfo.Name))
				{
					continue;
				}
				else if (fileInfo.Name.Length - fileInfo.Extension.Length > 26)
				{
					//File gets copied to new Folder with cropped Filename
					targetFilename = cutter.CutName(fileInfo.Name);
					int i = 1;
					// Collisions are checked in the target folder, so a second long name with the
					// same first 26 characters gets _1.
					if (File.Exists(Path.Combine(targetSubFolder, targetFilename + fileInfo.Extension)))
					{
						while (File.Exists(Path.Combine(targetSubFolder, targetFilename + $"_{i}{fileInfo.Extension}")))
							i++;
						targetFilename += $"_{i}";
					}
					targetFilename += fileInfo.Extension;
				}
				else
				{
					targetFilename = fileInfo.Name;
				}


				//Folder and File is copied to the new Folder now
				if (!Directory.Exists(targetSubFolder))
					Directory.CreateDirectory(targetSubFolder);
				// An existing target file is never overwritten.
				if (!File.Exists(Path.Combine(targetSubFolder, targetFilename)))
					fileInfo.CopyTo(Path.Combine(targetSubFolder, targetFilename));
			}
		}

		/// <summary>
		/// Recursively copies every file and subfolder. FileInfo.CopyTo throws if a file of the
		/// same name already exists in the destination.
		/// </summary>
		private static void CloneDirectory(string sourcePath, string destPath)
		{
			DirectoryInfo dir = new DirectoryInfo(sourcePath);
			if (!dir.Exists)
				throw new DirectoryNotFoundException("Source does not Exist");

			if (!Directory.Exists(destPath))
				Directory.CreateDirectory(destPath);

			foreach (FileInfo fileInfo in dir.GetFiles())
			{
				fileInfo.CopyTo(Path.Combine(destPath, fileInfo.Name));
			}
			foreach (DirectoryInfo dirInfo in dir.GetDirectories())
			{
				CloneDirectory(dirInfo.FullName, Path.Combine(destPath, dirInfo.Name));
			}
		}

		private static bool BumpChecker(string textureName)
		{
			// Returns false for names ending in _n.dds or containing _bump_01; the callers then
			// delete or skip those files.
			if (textureName.EndsWith("_n.dds") || textureName.Contains("_bump_01"))
				return false;

			return true;
		}
	}
}

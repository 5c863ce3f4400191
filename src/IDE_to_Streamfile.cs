/*
 * Sorts object placements into 900 buckets by position and writes each non-empty bucket as a
 * binary stream file. IPLtoSteam either parses a comma-separated text file itself or takes a ready
 * list of IPLEntry objects. It places each entry in one StreamFileOld, chosen by
 * IPLEntry.DeterminStreamFile, whose index has the form 30 * row + column, then asks every bucket
 * to write itself. Only written files use up a number, so the output files are numbered
 * consecutively with no gaps for empty buckets.
 */
using System.Collections.Generic;
using System.IO;
using System;

namespace GTAConverter
{
	class IPLtoSteam
	{
		/* Readaten geparst in eine neue Klasse
		* danach eine Liste mit allen Objekten
		* Die Liste wir in 900 Listen sortiert
		*/

		string TargetFolder;
		/// <summary>
		/// Parsed placements. The second constructor replaces this list with the caller's list.
		/// </summary>
		List<IPLEntry> IPLEntrys = new List<IPLEntry>();
		/// <summary>
		/// One bucket per index. Every slot stays null until Order or the second constructor fills
		/// it.
		/// </summary>
		StreamFileOld[] StreamFiles = new StreamFileOld[900];

		public IPLtoSteam(string _TargetFolder, string _SourceFile)
		{
			if (_TargetFolder == null || _SourceFile == null)
				throw new ArgumentNullException();
			if (_TargetFolder.Length == 0 || _SourceFile.Length == 0)
				throw new ArgumentException("strings are empty");
			TargetFolder = _TargetFolder;

			using (StreamReader reader = new StreamReader(File.Open(_SourceFile, FileMode.Open)))
			{
				// The first line is read here and thrown away, so parsing starts at the second
				// line.
				string line = reader.ReadLine();
				while ((line = reader.ReadLine()) != null)
				{
					string[] data = line.Split(',');
					// Single-field lines such as "inst" or "end" are skipped. Other lines need at
					// least 11 fields; field 1 is ignored and field 2 is the interior.
					if (data.Length != 1)
						IPLEntrys.Add(new IPLEntry(
							int.Parse(data[0]),
							Convert.ToSingle(double.Parse(data[3], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.GetCultureInfo("en-US"))),
							Convert.ToSingle(double.Parse(data[4], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.GetCultureInfo("en-US"))),
							Convert.ToSingle(double.Parse(data[5], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.GetCultureInfo("en-US"))),
							Convert.ToSingle(double.Parse(data[6], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.GetCultureInfo("en-US"))),
							Convert.ToSingle(double.Parse(data[7], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.GetCultureInfo("en-US"))),
							Convert.ToSingle(double.Parse(data[8], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.GetCultureInfo("en-US"))),
							Convert.ToSingle(double.Parse(data[9], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.GetCultureInfo("en-US"))),
							int.Parse(data[10])) { Interior = int.Parse(data[2]) });
				}
			}

			// Order must run before writing: it allocates the buckets that the loop below calls
			// into and creates the target folder that the files are opened in.
			Order();

			int fileNo = 0;
			for (int i = 0; i < StreamFiles.Length; i++)
			{
				// The prefix is the source name up to its first dot, so "city.ipl" gives
				// city_stream0.ipl, city_stream1.ipl and so on. fileNo only advances when
				// WriteToFile reports that it wrote a file.
				if (StreamFiles[i].WriteToFile(fileNo, TargetFolder, Path.GetFileName(_SourceFile).Split(new char[] { '.' })[0]))
					fileNo++;
			}
		}

		/// <summary>
		/// Orders the parsed Data from the OldIPL.
		/// </summary>
		private void Order()
		{
			// All 900 buckets are created, even the empty ones, because the caller calls
			// WriteToFile on every slot.
			for (int i = 0; i < StreamFiles.Length; i++)
				StreamFiles[i] = new StreamFileOld();
			foreach (IPLEntry entry in IPLEntrys)
			{
				StreamFiles[entry.DeterminStreamFile()].addFile(entry);
			}
			if (!Directory.Exists(TargetFolder))
				Directory.CreateDirectory(TargetFolder);
		}

		/// <summary>
		/// Builds the same output from entries already in memory, using an explicit file prefix.
		/// Unlike the file constructor, it does not check its arguments.
		/// </summary>
		public IPLtoSteam(List<IPLEntry> _Entrys, string _TargetFileName, string _TargetFolder)
		{
			IPLEntrys = _Entrys;
			TargetFolder = _TargetFolder;

			for (int i = 0; i < StreamFiles.Length; i++)
				StreamFiles[i] = new StreamFileOld();
			foreach (IPLEntry entry in IPLEntrys)
			{
				StreamFiles[entry.DeterminStreamFile()].addFile(entry);
			}
			if (!System.IO.Directory.Exists(TargetFolder))
				System.IO.Directory.CreateDirectory(TargetFolder);

			int fileNo = 0;
			for (int i = 0; i < StreamFiles.Length; i++)
			{
				if (StreamFiles[i].WriteToFile(fileNo, TargetFolder, _TargetFileName))
					fileNo++;
			}
		}
	}

	/// <summary>
	/// Collects the entries of one bucket and writes them out in the binary stream layout.
	/// </summary>
	class StreamFileOld
	{
		List<IPLEntry> IPLs = new List<IPLEntry>();

		public void addFile(IPLEntry Entry)
		{
			IPLs.Add(Entry);
		}

		public bool WriteToFile(int StreamNum, string _Path, string Filename)
		{
			char[] head = "bnry".ToCharArray();
			int count = IPLs.Count;
			bool written = false;
			// An empty bucket writes nothing and returns false, so the caller does not use up a
			// file number for it.
			if (count != 0)
			{
				written = true;

				_Path = Path.Combine(_Path, Filename + "_stream" + StreamNum.ToString() + ".ipl");
				using (BinaryWriter writer = new BinaryWriter(File.Open(_Path, FileMode.Create)))
				{
					// Header: four tag characters, the entry count, five zeros, the value 76 and
					// eleven zeros. That makes 76 bytes in all before the first entry.
					writer.Write(head);
					writer.Write(count);
					for (int i = 0; i < 5; i++)
						writer.Write(0);
					writer.Write(76);
					for (int i = 0; i < 11; i++)
						writer.Write(0);
					foreach (IPLEntry entry in IPLs)
					{
						// Each entry takes 40 bytes: seven floats, followed by ID, interior and
						// LOD line as ints.
						writer.Write(entry.PosX);
						writer.Write(entry.PosY);
						writer.Write(entry.PosZ);
						writer.Write(entry.RotX);
						writer.Write(entry.RotY);
						writer.Write(entry.RotZ);
						writer.Write(entry.RotW);
						writer.Write(entry.ID);
						writer.Write(entry.Interior);
						writer.Write(entry.LODLINE);
					}
				}
			}
			return written;
		}
	}

	/// <summary>
	/// One placement: position, a four-component rotation, model ID, interior and LOD reference.
	/// Name, OriginLine and HasLOD are set only by the longer constructor, and IsLOD only by
	/// MarkAsLOD.
	/// </summary>
	class IPLEntry
	{
		public string Name;
		/// <summary>
		/// Set by the readers from the placement's third field; the constructors leave it 0.
		/// </summary>
		public int Interior = 0;
		public int LODLINE;
		public int ID;
		public int OriginLine;
		public float PosX;
		public float PosY;
		public float PosZ;
		public float RotX;
		public float RotY;
		public float RotZ;
		public float RotW;
		public bool IsLOD = false;
		public bool HasLOD = false;

		public IPLEntry(int _ID, float _PosX, float _PosY, float _PosZ, float _RotX, float _RotY, float _RotZ, float _RotW, int _LODLINE)
		{
			ID = _ID;
			PosX = _PosX;
			PosY = _PosY;
			PosZ = _PosZ;
			RotW = _RotW;
			RotX = _RotX;
			RotY = _RotY;
			RotZ = _RotZ;
			LODLINE = _LODLINE;
		}

		public IPLEntry(int _ID, string _Name, float _PosX, float _PosY, float _PosZ, float _RotX, float _RotY, float _RotZ, float _RotW, int _LODLINE, int _OriginLine)
		{
			ID = _ID;
			Name = _Name;
			PosX = _PosX;
			PosY = _PosY;
			PosZ = _PosZ;
			RotW = _RotW;
			RotX = _RotX;
			RotY = _RotY;
			RotZ = _RotZ;
			OriginLine = _OriginLine;
			LODLINE = _LODLINE;

			// A LOD line of -1 leaves HasLOD false.
			if (_LODLINE != -1)
				HasLOD = true;
		}

		public void MarkAsLOD()
		{
			IsLOD = true;
		}

		/// <summary>
		/// Returns the Filenumber where this line belongs to
		/// </summary>
		/// <returns></returns>
		public int DeterminStreamFile()
		{
			//Rechnung Ergebnis% 2 nicht 0 = 50 mehr (negativ minus)

			float x = PosX;
			float y = PosY;
			// Each coordinate is first shifted by 50 when its remainder passes the halfway mark. A
			// negative value always has a remainder of zero or below, so it is always raised by
			// 50; for example, -180 becomes -130.
			if (x < 0)
			{
				if (x % 100 < 50)
					x += 50;
			}
			else if (x > 0)
				if (x % 100 > 50)
					x -= 50;
			if (y < 0)
			{
				if (y % 100 < 50)
					y += 50;
			}
			else if (y > 0)
				if (y % 100 > 50)
					y -= 50;

			// Convert.ToInt32 rounds to the nearest integer, with halves going to even: 250 gives
			// 2.5, which becomes 2, and 130 gives 1.3, which becomes 1.
			int first = Convert.ToInt32(x / 100);
			int second = Convert.ToInt32(y / 100);

			// Odd column values are pushed east and odd row values inward (toward zero), making
			// both even before halving, so the west edge stays in column 0.
			if (first % 2 != 0)
				first++;
			if (second % 2 != 0)
				if (second < 0)
					second++;
				else
					second--;

			// Worked example: PosX 180 becomes 130, rounds to 1 and is bumped to 2, and GetMulti
			// gives 15. PosY -180 becomes -130, rounds to -1 and moves to 0, and GetMulti gives
			// 14. The index is 30 * 14 + 15 = 435.
			int re = 30 * GetMulti(second);
			re += GetMulti(first);
			return re;
		}
		/// <summary>
		/// Maps an even number n to 14 + n/2 by stepping two at a time toward zero; for example, -4
		/// gives 12 and 6 gives 17. The loop ends only when it reaches exactly zero, so
		/// DeterminStreamFile makes both values even first.
		/// </summary>
		private int GetMulti(int Num)
		{
			int re = 0;
			if (Num < 0)
			{
				while (Num != 0)
				{
					re -= 1;
					Num += 2;
				}
			}
			else if (Num > 0)
			{
				while (Num != 0)
				{
					re += 1;
					Num -= 2;
				}
			}
			return 14 + re;
		}
	}
}

/*
 * Holds one placement parsed from a 12-field comma-separated OPL line: position, rotation, LOD
 * line and model name. ParseMultipleStreams filters and converts many lines at once, and Equals
 * lets a placement be matched against a model name string.
 */
using System.Linq;
using System.Collections.Generic;
using System;

namespace GTAConverter
{
	public class StreamFile
	{
		/// <summary>
		/// A public field so that CutName can shorten it after parsing. Apart from LodLine, the
		/// other values are fixed once constructed.
		/// </summary>
		public string modelName;
		public float PosX { get; }
		public float PosY { get; }
		public float PosZ { get; }
		public float RotX { get; }
		public float RotY { get; }
		public float RotZ { get; }
		public float RotW { get; }
		public int LodLine { get; set; }

		public StreamFile(float posX, float posY, float posZ, float rotX, float rotY, float rotZ, float rotW, int lodLine, string modelName)
		{
			this.PosX = posX;
			this.PosY = posY;
			this.PosZ = posZ;

			this.RotX = rotX;
			this.RotY = rotY;
			this.RotZ = rotZ;
			this.RotW = rotW;

			this.LodLine = lodLine;
			this.modelName = modelName;
		}

		/// <summary>
		/// Uses fields 0 to 6 as floats, field 7 as the trimmed model name and field 9 as the LOD
		/// line; fields 8, 10 and 11 are ignored. Numbers follow en-US rules, so the decimal mark
		/// is a dot.
		/// </summary>
		public StreamFile(string[] data)
		{
			if (data.Length != 12)
				throw new ArgumentException("Data provided is not a StreamLine");
			PosX = float.Parse(data[0], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.GetCultureInfo("en-US"));
			PosY = float.Parse(data[1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.GetCultureInfo("en-US"));
			PosZ = float.Parse(data[2], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.GetCultureInfo("en-US"));

			RotX = float.Parse(data[3], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.GetCultureInfo("en-US"));
			RotY = float.Parse(data[4], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.GetCultureInfo("en-US"));
			RotZ = float.Parse(data[5], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.GetCultureInfo("en-US"));
			RotW = float.Parse(data[6], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.GetCultureInfo("en-US"));

			LodLine = int.Parse(data[9]);
			modelName = data[7].Trim();
		}

		public override bool Equals(object obj)
		{
			// A string is compared with the model name, ignoring case; anything else by reference.
			return obj is string name ? name.Equals(modelName, StringComparison.CurrentCultureIgnoreCase) : base.Equals(obj);
		}

		public void CutName(NameCutter cutter)
		{
			modelName = cutter.CutName(modelName);
		}

		/// <summary>
		/// Lines with any other field count, such as inst or end, are dropped here, so they never
		/// reach the throwing constructor.
		/// </summary>
		public static List<StreamFile> ParseMultipleStreams(IEnumerable<string> lines)
		{
			return lines.Select(line => line.Split(','))
				.Where(split => split.Length == 12)
				.Select(split => new StreamFile(split))
				.ToList();
		}
	}
}

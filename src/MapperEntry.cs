using System.IO;
using System;

namespace GTAConverter
{
	public abstract class MapperEntry : IMapperEntry
	{
		/// <summary>
		/// Part of a MapperEntry. Holds information mainly read from the IDE-file.
		/// Exception are the ModelLOD properties that are determined during the
		/// Mapping process by referring to the OBJS-list.
		/// </summary>
		protected MapperIDE idePart;
		/// <summary>
		/// Part of a MapperEntry. Holds information from the OPL-File.
		/// This includes its position, rotation and the LOD-line.
		/// </summary>
		protected StreamFile streamPart;
		/// <summary>
		/// Written as the third column of every text placement line; copies made with the
		/// MapperOutPutEntry copy constructor keep the same value.
		/// </summary>
		protected int zero = 0;

		/// <summary>
		/// Determines if an entry has a reference in the Stream-files
		/// </summary>
		public bool HasStream
		{
			get => streamPart != null;
		}

		/// <summary>
		/// Get the Name of the model that is assigned to this LOD
		/// </summary>
		public string ModelName
		{
			get => idePart.modelName;
		}

		public string TextureName
		{
			get => idePart.texture;
		}

		/// <summary>
		/// Get the index in the LOD-file that is related to this Entry
		/// </summary>
		/// <returns>LOD-LINE</returns>
		public int LodLine
		{
			// Throws when no stream is attached, unlike the setter, which silently ignores the
			// value in that case.
			get
			{
				return streamPart.LodLine;
			}
			set
			{
				if (streamPart != null)
					streamPart.LodLine = value;
			}
		}

		public int ModelID
		{
			get => idePart.modelID;
		}

		public StreamFile Stream
		{
			get => streamPart;
		}

		/// <summary>
		/// Create a String that corresponds to one lin in a puropser-ipl file.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Eleven comma-separated fields: id, name, the zero column, position xyz, rotation
			// xyzw and the LOD line. Needs both the IDE part and the stream part set.
			return string.Format("{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {10}",
				idePart.modelID, idePart.modelName, zero,
				streamPart.PosX, streamPart.PosY, streamPart.PosZ,
				streamPart.RotX, streamPart.RotY, streamPart.RotZ, streamPart.RotW, streamPart.LodLine);
		}

		public override bool Equals(object obj)
		{
			// A plain string matches by model name (case-sensitive); so do the two known entry
			// types. Any other type gives false, and a null obj throws.
			if ((obj.GetType().Equals(typeof(string)) && idePart.modelName.Equals((string)obj)))
				return true;
			else if ((obj.GetType().Equals(typeof(MapperOutPutEntry)) || obj.GetType().Equals(typeof(MapperLODEntry))) && idePart.modelName.Equals((obj as MapperEntry).idePart.modelName))
				return true;
			else
				return false;
		}
		/// <summary>
		/// Only the IDE model name is cut; the name held by an attached stream stays as it was.
		/// </summary>
		public void CutNames(NameCutter cutter)
		{
			idePart.modelName = cutter.CutName(idePart.modelName);
		}
		public void AddStream(StreamFile stream)
		{
			streamPart = stream;
		}

		public void AddIDE(MapperIDE ide)
		{
			idePart = ide;
		}

		public void RemoveStream()
		{
			streamPart = null;
		}
	}
}

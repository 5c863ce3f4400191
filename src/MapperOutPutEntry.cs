/*
 * Builds mapper entries that carry only a model name, one entry per line of a name list.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GTAConverter
{
	class MapperOutPutEntry : MapperEntry
	{
		public MapperOutPutEntry(string modelName)
		{
			idePart = new MapperIDE(modelName.Trim());
		}

		public MapperOutPutEntry(MapperOutPutEntry other)
		{
			idePart = other.idePart;
			zero = other.zero;
		}

		public static async Task<List<IMapperEntry>> ParseMultipleMapperOutput(string[] lines)
		{
			return await Task.Run(() =>
			{
				List<IMapperEntry> re = new List<IMapperEntry>();
				// Lines are checked for # before they are trimmed, so an indented comment line or
				// an empty line still becomes an entry.
				foreach (string line in lines)
					if (!line.StartsWith("#"))
						re.Add(new MapperOutPutEntry(line.Trim()));
				return re;
			});
		}
	}
}

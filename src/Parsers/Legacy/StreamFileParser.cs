using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace GTAConverter.Parsers.Legacy
{
    /// <summary>
    /// Reads the placements of one text stream (OPL) file.
    /// </summary>
    public static class StreamFileParser
    {
        public static async Task<List<StreamFile>> ParseFile(string path)
        {
            return StreamFile.ParseMultipleStreams(await Task.Run(() => File.ReadAllLines(path)));
        }
    }
}

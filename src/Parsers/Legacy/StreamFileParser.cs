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
        public static Task<List<StreamFile>> ParseFile(string path)
        {
            // Reading and parsing both run off the caller's thread, so Mapper's files are parsed
            // concurrently and not on the UI thread.
            return Task.Run(() => StreamFile.ParseMultipleStreams(File.ReadAllLines(path)));
        }
    }
}

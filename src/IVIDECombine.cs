using System.Collections.Generic;
using System.IO;

namespace GTAConverter
{
    class IVIDECombine
    {
        public void CombineIVIDE(string SourceFileA, string SourceFileB) 
        {
            // Both sources are opened with FileMode.Open, so a missing file throws here before any
            // list is built. Both readers are closed when the method returns or throws.
            using StreamReader streamA = new StreamReader(File.Open(SourceFileA, FileMode.Open));
            using StreamReader streamB = new StreamReader(File.Open(SourceFileB, FileMode.Open));


            List<string> allLines = new List<string>();
            List<string> longNameLines = new List<string>();
            List<string> allLinesH = new List<string>();
            List<string> shortLines = new List<string>();
            List<string> shortLinesH = new List<string>();

            return;
        }
    }
}

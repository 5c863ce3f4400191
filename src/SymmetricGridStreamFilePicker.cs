using GTAConverter;

namespace GTAConverter
{
    /// <summary>
    /// This Class contains functions to calculate the associated IPL Streamindex.
    /// The terrain is devided into a symmetrical grid of quadratic divisions (of size <seealso cref="SegmentSize"/> ). The terrains side length is two times <seealso cref="MaxCoordinate"/> ( <seealso cref="MaxCoordinate"/> in NEGATIVE x-&gt; / y ^ to POSITIVE x-&gt; / y ^).
    /// </summary>
    public class SymmetricGridStreamFilePicker : IStreamFilePicker
    {
        /// <summary>
        /// Max (positive/Negative) terrein Coordinate for x and y.
        /// Side length = 2 * MaxCoordinate
        /// </summary>
        public int MaxCoordinate { get; private set; }
        /// <summary>
        /// How many segments there are in a row.
        /// </summary>
        public int Segments { get; private set; }

        /// <summary>
        /// <para> Size of a quadratic segment </para>
        /// <para> a x and y width/height</para>
        /// </summary>
        public float SegmentSize { get; private set; }


        /// <summary>
        /// <para> This Class contains functions to calculate the associated IPL-Streamindex.</para>
        /// <para> The terrain is devided into a symmetrical grid of quadratic divisions (of size <seealso cref="SegmentSize"/> ). The terrains side length is two times <paramref name="maxCoordinate"/> ( <paramref name="maxCoordinate"/> in NEGATIVE x-&gt; / y ^ to POSITIVE x-&gt; / y ^).</para>
        /// </summary>
        /// <param name="maxCoordinate">
        /// <para>Max (positive/Negative) terrein Coordinate for x and y.</para>
        /// Side length = 2 * MaxCoordinate
        /// </param>
        /// <param name="segments">The terrain is devided into a symmetrical grid of quadratic divisions.</param>
        public SymmetricGridStreamFilePicker(int maxCoordinate, int segments)
        {
            MaxCoordinate = maxCoordinate;
            Segments = segments;
            // Example: maxCoordinate 3000 and 30 segments give a segment size of 200.
            SegmentSize = (float)(maxCoordinate * 2) / segments;
        }

        public int GetStreamFileIndex(StreamFile coordinates)
        {
            // Coordinates are shifted so the grid starts at 0 instead of -MaxCoordinate.
            float x = coordinates.PosX + MaxCoordinate;
            float y = coordinates.PosY + MaxCoordinate;

            // Using Ceiling then minus 1 puts an exact boundary in the lower cell. With size 200,
            // x=200 gives cell 0 and x=100 also gives cell 0.
            var xSegment = (int)System.Math.Ceiling(x / SegmentSize) - 1;
            var ySegment = (int)System.Math.Ceiling(y / SegmentSize) - 1;
            // x exactly at -MaxCoordinate gives Ceiling(0)-1 = -1, which is raised to 0 here; a
            // position past MaxCoordinate stays in the last segment.
            xSegment = System.Math.Min(Segments - 1, System.Math.Max(0, xSegment));
            ySegment = System.Math.Min(Segments - 1, System.Math.Max(0, ySegment));
            // Row-major index. Position (-2900, 100) with size 200 gives cells 0 and 15, so the
            // index is 0+15*30 = 450.
            return xSegment + ySegment * Segments;
        }
    }
}

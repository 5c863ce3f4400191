/*
 * Represents one LOD placement: an IDE part holding the model name plus a placement from the LOD
 * file. It renders itself as a text IPL line or a binary record whose LOD field is always -1, and
 * derives a stream-file grid index from its X and Y position.
 */
using System.IO;

namespace GTAConverter
{
    public class MapperLODEntry : MapperEntry
    {
        public IStreamFilePicker StreamFilePicker { get; private set; } = new SymmetricGridStreamFilePicker(3000, 50);

        public MapperLODEntry(string modelName, StreamFile stream)
        {
            idePart = new MapperIDE(modelName.Trim());
            streamPart = stream;
        }

        /// <summary>
        /// Copies only the IDE part; the placement is attached later through AddStream.
        /// </summary>
        public MapperLODEntry(MapperLODEntry other)
        {
            idePart = other.idePart;
        }
        public MapperLODEntry(MapperIDE idePart)
        {
            this.idePart = idePart;
        }

        /// <summary>
        /// Text line: ID, name, the zero field, position, rotation X, Y, Z and W, and -1 for no
        /// LOD.
        /// </summary>
        public override string ToString()
        {
            return $"{idePart.modelID}, {idePart.modelName}, {zero}, {streamPart.PosX}, {streamPart.PosY}, {streamPart.PosZ}, {streamPart.RotX}, {streamPart.RotY}, {streamPart.RotZ}, {streamPart.RotW}, {-1}";
        }

        /// <summary>
        /// Same record layout that Mapper.WriteEntryOutput writes, with -1 in the LOD field.
        /// </summary>
        public void WriteAsBinary(BinaryWriter writer)
        {
            writer.Write(streamPart.PosX);
            writer.Write(streamPart.PosY);
            writer.Write(streamPart.PosZ);

            writer.Write(streamPart.RotX);
            writer.Write(streamPart.RotY);
            writer.Write(streamPart.RotZ);
            writer.Write(streamPart.RotW);

            writer.Write(idePart.modelID);
            writer.Write(zero);
            writer.Write(-1);
        }

        public int DeterminStreamFile_broken()
        {
            return StreamFilePicker.GetStreamFileIndex(streamPart);
        }
        /// <summary>
        /// Turns X and Y into even multiples of a hundred units and returns 30 * GetMulti(y) +
        /// GetMulti(x). In C# a negative remainder is zero or negative, so negative coordinates
        /// always gain 50. For example, X 1234 and Y -460 give b = -410, x = 12 and y = -4, so 30 *
        /// 12 + 20 = 380.
        /// </summary>
        public int DeterminStreamFile()
        {
            int x, y;

            float a = streamPart.PosX, b = streamPart.PosY;

            if (a < 0)
            {
                if (a % 100 < 50)
                    a += 50;
            }
            else if (a > 0)
                if (a % 100 > 50)
                    a -= 50;

            if (b < 0)
            {
                if (b % 100 < 50)
                    b += 50;
            }
            else if (b > 0)
                if (b % 100 > 50)
                    b -= 50;

            x = System.Convert.ToInt32(a / 100);
            y = System.Convert.ToInt32(b / 100);

            // Odd cell numbers are pushed to the even neighbour. X rounds east, so the west edge
            // stays in column 0; Y rounds toward zero.
            if (x % 2 != 0)
                x++;

            if (y % 2 != 0)
                if (y < 0) y++;
                else y--;


            int erg = 30 * GetMulti(y);

            erg += GetMulti(x);

            return erg;
        }

        /// <summary>
        /// Returns 14 + Num / 2 by stepping Num toward zero in twos, e.g. 12 gives 20 and -4 gives
        /// 12; Num must be even, as DeterminStreamFile ensures, or the loop never reaches zero.
        /// </summary>
        private int GetMulti(int Num)
        {

            int erg = 0;

            if (Num < 0)
            {
                while (Num != 0)
                {
                    erg--;
                    Num += 2;
                }
            }
            else if (Num > 0)
            {
                while (Num != 0)
                {
                    erg++;
                    Num -= 2;
                }
            }

            return 14 + erg;
        }
    }
}

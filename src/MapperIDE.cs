/*
 * Holds one IDE definition line as parsed by ParseMultipleIDEs. This is an objs record with ID,
 * model name, texture, draw distance and flag, or a tobj record that adds two times, or a txdp
 * record with only a model name and texture. Mapper matches records to entries by name through
 * Equals, renumbers copies made by DeepCopy, and writes the used records back out by type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace GTAConverter
{
    public class MapperIDE
    {

        public string modelName;

        public int modelID { get; set; }
        public string texture { get; }
        public int Drawdistance { get; }
        public int Flag { get; }
        public bool IsUsed { get; set; }
        public bool Txdp { get; set; }
        public bool Tobj { get; set; }
        public int TimeOn { get; }
        public int TimeOff { get; }

        public MapperIDE(string modelName)
        {
            this.modelName = modelName;
        }

        /// <summary>
        /// Fields are read by position; int.Parse accepts the spaces left around comma-split
        /// fields, such as " 300". A txdp record starts used with ID 0, so it is always written and
        /// never renumbered.
        /// </summary>
        public MapperIDE(string[] data, bool IsTxdp, bool IsTobj)
        {
            Txdp = IsTxdp;
            Tobj = IsTobj;

            if (!IsTxdp)
            {
                modelID = int.Parse(data[0]);
                modelName = data[1].Trim();
                texture = data[2].Trim();
                Drawdistance = int.Parse(data[3]);
                Flag = int.Parse(data[4]);
                IsUsed = false;

                if (IsTobj)
                {
                    TimeOn = int.Parse(data[5]);
                    TimeOff = int.Parse(data[6]);
                }
                else
                {
                    TimeOn = 0;
                    TimeOff = 0;
                }
            
            }
            if (IsTxdp && !IsTobj)
            {
                modelID = 0;
                modelName = data[0].Trim();
                texture = data[1].Trim();
                Drawdistance = 0;
                Flag = 0;
                IsUsed = true;
            }

        }
        /// <summary>
        /// MemberwiseClone gives a new object with the same field values, so changing modelID or
        /// IsUsed on the copy leaves the source record unchanged.
        /// </summary>
        public MapperIDE DeepCopy()
        {
            return MemberwiseClone() as MapperIDE;
        }

        /// <summary>
        /// Compares against a model-name string, case-insensitively; anything else by reference.
        /// </summary>
        public override bool Equals(Object obj)
        {
            return obj is string name ? name.Equals(modelName, StringComparison.CurrentCultureIgnoreCase) : base.Equals(obj);
        }

        /// <summary>
        /// Parses on the thread pool. Lines starting with # after leading spaces are skipped, and
        /// section lines such as objs or end split into one field and are ignored. For example,
        /// "1500, house01, house_txd, 300, 0" has five fields and becomes an objs record.
        /// </summary>
        public async static Task<MapperIDE[] > ParseMultipleIDEs(string[] data)
        {
            return await Task.Run(() =>
            {
                List<MapperIDE> ides = new List<MapperIDE>();
                foreach(string s  in data)
                {
                    if (s.TrimStart().StartsWith("#"))
                    {
                        continue;
                    }
                    var ed = s.Split(',').ToArray();
                    // The field count picks the type: more than 6 is tobj, 5–6 is objs, exactly 2
                    // is txdp. Other lines, blank lines included, are ignored.
                    if (ed.Length > 6)
                        ides.Add(new MapperIDE(ed, false, true));
                    else if (ed.Length > 4)
                        ides.Add(new MapperIDE(ed, false, false));
                    else if (ed.Length == 2)
                        ides.Add(new MapperIDE(ed, true, false));
                }
                return ides.ToArray();
            });
        }

    }
}

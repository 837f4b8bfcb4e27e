/*
 * Holds the parts for random role names. Each row reads its id, six counts and six text parts from
 * fixed tab-separated columns, and the provider keys rows by ID.
 */
namespace Shark
{
    /// <summary>
    /// The parts of random role names, rows from 0. Row 0 also holds how many rows of each part there are.
    /// </summary>
    public class FB_RoleName : IDataUnit
    {
        public int ID;
        public int SurnnameNum;
        public int MaleNameNum;
        public int FemaleNameNum;
        public int PreSymbolNum;
        public int MidSymbolNum;
        public int PostSymbolNum;
        public string Surnname;
        public string MaleName;
        public string FemaleName;
        public string PreSymbol;
        public string MidSymbol;
        public string PostSymbol;

        /// <summary>
        /// Columns 1 to 6 are parsed with int.Parse and columns 7 to 12 are kept as raw text. A
        /// line with fewer than thirteen tab-separated columns throws IndexOutOfRangeException, and
        /// a non-numeric count throws FormatException, which stops the whole table load.
        /// </summary>
        public void Load(string dataRow)
        {
            string[] part = dataRow.Split('\t');
            ID = int.Parse(part[0]);
            SurnnameNum = int.Parse(part[1]);
            MaleNameNum = int.Parse(part[2]);
            FemaleNameNum = int.Parse(part[3]);
            PreSymbolNum = int.Parse(part[4]);
            MidSymbolNum = int.Parse(part[5]);
            PostSymbolNum = int.Parse(part[6]);
            Surnname = part[7];
            MaleName = part[8];
            FemaleName = part[9];
            PreSymbol = part[10];
            MidSymbol = part[11];
            PostSymbol = part[12];
        }

        public int GetId()
        {
            return ID;
        }
    }

    public class FB_RoleNameProvider : DataInstance<FB_RoleName>
    {
    }
}

namespace Shark
{
    /// <summary>A game function; UnlockParam is the mission whose completion unlocks it.</summary>
    public class FB_FunctionBase : IDataUnit
    {
        public int ID, UnlockParam;
        /// <summary>The mission flag of the function's "new" badge and whether it shows one (the menus).</summary>
        public int MFId;
        public bool IsShowNewIcon;
        public void Load(string row) { FBRow r = new FBRow(row); ID = r.Int(); UnlockParam = r.Int(); MFId = r.Int(); IsShowNewIcon = r.Bool(); }
        public int GetId() { return ID; }
    }
    public class FB_FunctionBaseProvider : DataInstance<FB_FunctionBase> { }
}

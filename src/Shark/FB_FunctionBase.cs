namespace Shark
{
    /// <summary>A game function; UnlockParam is the mission whose completion unlocks it.</summary>
    public class FB_FunctionBase : IDataUnit
    {
        public int ID, UnlockParam;
        public void Load(string row) { FBRow r = new FBRow(row); ID = r.Int(); UnlockParam = r.Int(); }
        public int GetId() { return ID; }
    }
    public class FB_FunctionBaseProvider : DataInstance<FB_FunctionBase> { }
}

namespace Shark
{
    /// <summary>
    /// Client settings by id (40101: login auto-enter seconds, 40104: create-role auto-create seconds).
    /// </summary>
    public class FB_ClientConfig : IDataUnit
    {
        public int ID;
        public int Param;

        public void Load(string dataRow)
        {
            string[] part = dataRow.Split('\t');
            ID = int.Parse(part[0]);
            Param = int.Parse(part[1]);
        }

        public int GetId()
        {
            return ID;
        }
    }

    public class FB_ClientConfigProvider : DataInstance<FB_ClientConfig>
    {
    }
}

namespace Shark
{
    /// <summary>
    /// The UI parts a class hides on the create-role screen: paths under "UI Root", split by '|'.
    /// </summary>
    public class FB_UISpecialHide : IDataUnit
    {
        public int ID;
        private string[] m_HidePath;

        public int HidePathLength { get { return m_HidePath.Length; } }

        public string GetHidePath(int i)
        {
            return m_HidePath[i];
        }

        public void Load(string dataRow)
        {
            string[] part = dataRow.Split('\t');
            ID = int.Parse(part[0]);
            m_HidePath = part[1].Split('|');
        }

        public int GetId()
        {
            return ID;
        }
    }

    public class FB_UISpecialHideProvider : DataInstance<FB_UISpecialHide>
    {
    }
}

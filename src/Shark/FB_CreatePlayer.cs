namespace Shark
{
    /// <summary>
    /// A class and sex that can be created. Ids come in pairs (id male, id + 1 female) of one MenPai.
    /// Sex: 1 male, 2 female. -1 in a sound or hide column means none.
    /// </summary>
    public class FB_CreatePlayer : IDataUnit
    {
        public int ID;
        public int MenPai;
        public int Sex;
        public int SoundID;
        public int BloodSoundID;
        public int UISpecialHideID;

        public void Load(string dataRow)
        {
            string[] part = dataRow.Split('\t');
            ID = int.Parse(part[0]);
            MenPai = int.Parse(part[1]);
            Sex = int.Parse(part[2]);
            SoundID = int.Parse(part[3]);
            BloodSoundID = int.Parse(part[4]);
            UISpecialHideID = int.Parse(part[5]);
        }

        public int GetId()
        {
            return ID;
        }
    }

    public class FB_CreatePlayerProvider : DataInstance<FB_CreatePlayer>
    {
    }
}

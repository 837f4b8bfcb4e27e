namespace Games.GlobeDefine
{
    public partial class GameDefine_Globe
    {
        /// <summary>Scene ids; the login scene is 0.</summary>
        public enum SCENE_DEFINE
        {
            SCENE_LOGIN = 0,
        }

        public enum SCENE_TYPE
        {
            SCENETYPE_NORMAL = 1,
            SCENETYPE_COPYSCENE = 2,
        }
    }

    public static class GlobeVar
    {
        /// <summary>True until GameManager.InitGame has run once.</summary>
        public static bool s_FirstInitGame = true;
    }
}

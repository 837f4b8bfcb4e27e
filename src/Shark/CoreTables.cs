using System.Collections.Generic;

namespace Shark
{
    /// <summary>Column parsing shared by the table rows: arrays are '|'-separated.</summary>
    internal static class TabRow
    {
        public static string[] Split(string row) { return row.Split('\t'); }
        public static int Int(string s) { return string.IsNullOrEmpty(s) ? 0 : int.Parse(s); }
        public static float Float(string s) { return string.IsNullOrEmpty(s) ? 0f : float.Parse(s, System.Globalization.CultureInfo.InvariantCulture); }
        public static List<float> Floats(string s)
        {
            List<float> list = new List<float>();
            if (!string.IsNullOrEmpty(s)) foreach (string p in s.Split('|')) list.Add(Float(p));
            return list;
        }
    }

    /// <summary>A screen: its view path under Resources, its logic class and its kind (0 base, 1 pop, 2 tip, 3 message box).</summary>
    public class FB_UIInfo : IDataUnit
    {
        public int ID;
        public string Path;
        public string Logic;
        public int Type;
        public void Load(string row) { string[] p = TabRow.Split(row); ID = TabRow.Int(p[0]); Path = p[1]; Logic = p[2]; Type = TabRow.Int(p[3]); }
        public int GetId() { return ID; }
    }
    public class FB_UIInfoProvider : DataInstance<FB_UIInfo> { }

    /// <summary>Client strings; {0}, {1}... take the arguments.</summary>
    public class FB_ClientDictionary : IDataUnit
    {
        public int ID;
        public string Content;
        public void Load(string row) { string[] p = TabRow.Split(row); ID = TabRow.Int(p[0]); Content = p[1].Replace("\\n", "\n"); }
        public int GetId() { return ID; }
    }
    public class FB_ClientDictionaryProvider : DataInstance<FB_ClientDictionary> { }

    public class FB_SceneClass : IDataUnit
    {
        public int SceneID;
        public int Type;
        public float WaitMoment;
        public void Load(string row) { string[] p = TabRow.Split(row); SceneID = TabRow.Int(p[0]); Type = TabRow.Int(p[1]); WaitMoment = TabRow.Float(p[2]); }
        public int GetId() { return SceneID; }
    }
    public class FB_SceneClassProvider : DataInstance<FB_SceneClass> { }

    /// <summary>Copy-scene cooldown: the mission data slot holding the last entry time (-1 none) and the cooldown in seconds.</summary>
    public class CopySceneLimit : IDataUnit
    {
        public int ID;
        public int CoolDownTimeMDID;
        public int CoolDownTime;
        public int SceneId;
        public void Load(string row) { string[] p = TabRow.Split(row); ID = TabRow.Int(p[0]); CoolDownTimeMDID = TabRow.Int(p[1]); CoolDownTime = TabRow.Int(p[2]); SceneId = p.Length > 3 ? TabRow.Int(p[3]) : 0; }
        public int GetId() { return ID; }
    }
    public class FB_CopySceneLimit : CopySceneLimit { }
    public class FB_CopySceneLimitProvider : DataInstance<FB_CopySceneLimit> { }

    public class FB_RoleBaseAttr : IDataUnit
    {
        public int ID;
        public int CharModelID;
        public string Name;
        public int Type;
        public int Id { get { return ID; } }
        public void Load(string row) { string[] p = TabRow.Split(row); ID = TabRow.Int(p[0]); CharModelID = TabRow.Int(p[1]); Name = p.Length > 2 ? p[2] : ""; Type = p.Length > 3 ? TabRow.Int(p[3]) : 0; }
        public int GetId() { return ID; }
    }
    public class FB_RoleBaseAttrProvider : DataInstance<FB_RoleBaseAttr> { }

    public class FB_CharModel : IDataUnit
    {
        public int ID;
        public float ModelHeight;
        public void Load(string row) { string[] p = TabRow.Split(row); ID = TabRow.Int(p[0]); ModelHeight = TabRow.Float(p[1]); }
        public int GetId() { return ID; }
    }
    public class FB_CharModelProvider : DataInstance<FB_CharModel> { }

    public class FB_CameraEffect : IDataUnit
    {
        public int ID;
        public int Type;
        private List<float> m_ParamList;
        public int ParamListLength { get { return m_ParamList.Count; } }
        public float GetParamList(int i) { return m_ParamList[i]; }
        public void Load(string row) { string[] p = TabRow.Split(row); ID = TabRow.Int(p[0]); Type = TabRow.Int(p[1]); m_ParamList = TabRow.Floats(p[2]); }
        public int GetId() { return ID; }
    }
    public class FB_CameraEffectProvider : DataInstance<FB_CameraEffect> { }
}

namespace hotfix.FB
{
    /// <summary>List helpers for array columns read through GetX(i) and XLength.</summary>
    public static class FBTools
    {
        public static List<float> GetListFloat(System.Func<int, float> get, int length)
        {
            List<float> list = new List<float>(length);
            for (int i = 0; i < length; i++) list.Add(get(i));
            return list;
        }

        public static List<int> GetListInt(System.Func<int, int> get, int length)
        {
            List<int> list = new List<int>(length);
            for (int i = 0; i < length; i++) list.Add(get(i));
            return list;
        }
    }
}

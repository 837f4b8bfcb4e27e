using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class BitOperator
{
    public static bool GetBitFlag(int value, int bit) { return (value & (1 << bit)) != 0; }
    public static int SetBitFlag(int value, int bit, bool flag) { return flag ? value | (1 << bit) : value & ~(1 << bit); }
    /// <summary>Bit index of a byte array bit set (bit i is bit i%8 of byte i/8); out of range reads false.</summary>
    public static bool GetBitFlag(byte[] bits, int index) { return bits != null && index >= 0 && index / 8 < bits.Length && (bits[index / 8] & (1 << (index % 8))) != 0; }
    public static void SetBitFlag(byte[] bits, int index, bool flag)
    {
        if (flag) bits[index / 8] |= (byte)(1 << (index % 8));
        else bits[index / 8] &= (byte)~(1 << (index % 8));
    }
}

/// <summary>Pooled lists: Get a cleared list, Recycle it when done.</summary>
public static class MyListPool<T>
{
    private static readonly Stack<List<T>> m_Pool = new Stack<List<T>>();
    public static List<T> Get() { return m_Pool.Count > 0 ? m_Pool.Pop() : new List<T>(); }
    public static void Recycle(List<T> list)
    {
        if (list == null) return;
        list.Clear();
        if (!m_Pool.Contains(list)) m_Pool.Push(list);
    }
}

public static class MyStrBuilder
{
    private static readonly Stack<StringBuilder> m_Pool = new Stack<StringBuilder>();
    public static StringBuilder Get() { return m_Pool.Count > 0 ? m_Pool.Pop() : new StringBuilder(); }
    public static void Recycle(StringBuilder sb)
    {
        if (sb == null) return;
        sb.Length = 0;
        if (!m_Pool.Contains(sb)) m_Pool.Push(sb);
    }
}

/// <summary>
/// Server time in milliseconds since DateTime's year 1 (ticks / 10000). Until the server sends its
/// time, the local clock is used.
/// </summary>
public static class ServerTimeHelper
{
    private static long m_OffsetMs;
    private static long LocalMs { get { return DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond; } }
    public static long CurServerTime { get { return LocalMs + m_OffsetMs; } }
    public static void SetServerTime(long serverMs) { m_OffsetMs = serverMs - LocalMs; }
}

/// <summary>The player's settings, kept in PlayerPrefs.</summary>
public static class PlayerPreferenceData
{
    public static void Init()
    {
        if (!PlayerPrefs.HasKey("SettingTexture")) SettingTexture = 1;
        if (!PlayerPrefs.HasKey("GameFrameQuality")) GameFrameQuality = (int)EGameQualitySetting.VeryHigh;
    }

    /// <summary>The settings' "weather off" switch (WeatherManager).</summary>
    public static bool ShutWeatherMgr { get { return GetBool("ShutWeatherMgr", false); } set { SetBool("ShutWeatherMgr", value); } }

    public static bool AutoCombatWhenAFK
    {
        get { return PlayerPrefs.GetInt("AutoCombatWhenAFK", 1) == 1; }
        set { PlayerPrefs.SetInt("AutoCombatWhenAFK", value ? 1 : 0); }
    }

    /// <summary>Render-texture quality: 0/1 large, 2 small.</summary>
    public static int SettingTexture
    {
        get { return PlayerPrefs.GetInt("SettingTexture", 1); }
        set { PlayerPrefs.SetInt("SettingTexture", value); }
    }

    /// <summary>An EGameQualitySetting value.</summary>
    public static int GameFrameQuality
    {
        get { return PlayerPrefs.GetInt("GameFrameQuality", 0); }
        set { PlayerPrefs.SetInt("GameFrameQuality", value); }
    }

    /// <summary>1: music on.</summary>
    public static int SystemMusic
    {
        get { return PlayerPrefs.GetInt("SystemMusic", 1); }
        set { PlayerPrefs.SetInt("SystemMusic", value); }
    }

    public static float BGMVolume
    {
        get { return PlayerPrefs.GetFloat("BGMVolume", 1f); }
        set { PlayerPrefs.SetFloat("BGMVolume", value); }
    }

    public static bool SelectGameFrameQualityLow { get { return GetBool("SelectGameFrameQualityLow", false); } set { SetBool("SelectGameFrameQualityLow", value); } }
    public static bool SelectGameFrameQualityMiddle { get { return GetBool("SelectGameFrameQualityMiddle", false); } set { SetBool("SelectGameFrameQualityMiddle", value); } }
    public static bool SelectGameFrameQualityHigh { get { return GetBool("SelectGameFrameQualityHigh", false); } set { SetBool("SelectGameFrameQualityHigh", value); } }
    public static bool SelectGameFrameQualityVeryHigh { get { return GetBool("SelectGameFrameQualityVeryHigh", false); } set { SetBool("SelectGameFrameQualityVeryHigh", value); } }

    /// <summary>The account last typed on the login screen (editor and custom-account builds).</summary>
    public static string LastAccount
    {
        get { return PlayerPrefs.GetString("LastAccount", ""); }
        set { PlayerPrefs.SetString("LastAccount", value); }
    }

    public static bool IsFirstLogin { get { return GetBool("IsFirstLogin", true); } set { SetBool("IsFirstLogin", value); } }
    public static bool IsAgreeGameAgreement { get { return GetBool("IsAgreeGameAgreement", false); } set { SetBool("IsAgreeGameAgreement", value); } }

    private static bool GetBool(string key, bool def) { return PlayerPrefs.GetInt(key, def ? 1 : 0) == 1; }
    private static void SetBool(string key, bool value) { PlayerPrefs.SetInt(key, value ? 1 : 0); }
}

/// <summary>Client strings from table FB_ClientDictionary; {0}, {1}... take the arguments.</summary>
public static partial class StrDictionary
{
    public static string GetClientDictionaryString(int id, params object[] args)
    {
        Shark.FB_ClientDictionary row = Shark.FB_ClientDictionaryProvider.Instance.GetDataById(id);
        if (row == null)
        {
            LogModule.ErrorLog("StrDictionary: no string " + id);
            return "";
        }
        return args != null && args.Length > 0 ? string.Format(row.Content, args) : row.Content;
    }
}

public static partial class Utils
{
    /// <summary>Scene types of the other world (FB_SceneClass.Type) and of ShenYu (the main screen's menus block some buttons there).</summary>
    public const int SCENETYPE_OTHERWORLD = 9, SCENETYPE_SHENYU = 10;
    /// <summary>Dictionary id of the "not in the other world" tip.</summary>
    public const int TIP_IN_OTHER_WORLD = 40513;

    /// <summary>The activity is not switched off by the server.</summary>
    public static bool IsActCanOpen(int actId) { return !GameManager.gameManager.ServerCfg.ClosedActivityIds.Contains(actId); }

    public static bool IsInOtherWorld(bool showTip = false)
    {
        Shark.FB_SceneClass scene = Shark.FB_SceneClassProvider.Instance.GetDataById(GameManager.gameManager.RunningScene);
        bool inside = scene != null && scene.Type == SCENETYPE_OTHERWORLD;
        if (inside && showTip) MessageTipManager.ShowTips(TIP_IN_OTHER_WORLD);
        return inside;
    }

    public static bool IsInShenYu(int sceneClassId)
    {
        Shark.FB_SceneClass scene = Shark.FB_SceneClassProvider.Instance.GetDataById(sceneClassId);
        return scene != null && scene.Type == SCENETYPE_SHENYU;
    }

    /// <summary>Common strings read once the tables are loaded.</summary>
    public static readonly Dictionary<int, string> CommonStr = new Dictionary<int, string>();

    public static void InitCommonStr()
    {
        CommonStr.Clear();
        foreach (Shark.FB_ClientDictionary row in Shark.FB_ClientDictionaryProvider.Instance.ListData) CommonStr[row.ID] = row.Content;
    }

    public static void StopSceneMusic() { }

    /// <summary>Big-number formats: 万 (10^4), 亿 (10^8), 万亿 (10^12), 亿亿 (10^16).</summary>
    public static string Wan = "{0}万", Yi = "{0}亿", WanYi = "{0}万亿", YiYi = "{0}亿亿";

    /// <summary>The colour tag of an item or pet name by quality (1 white .. 6 red).</summary>
    public static string GetFellowNameColor(int quality)
    {
        switch (quality)
        {
            case 2: return "[5FFFB9]";
            case 3: return "[4FC3FF]";
            case 4: return "[E15BFF]";
            case 5: return "[FF9A3C]";
            case 6: return "[FF5D6B]";
            default: return "[FFFFFF]";
        }
    }

    /// <summary>A ShenQiRenZhu condition count: in 亿 from 10^8, in 万 from 10^5, else the number.</summary>
    public static string GetShenQiRenZhuTagString(long num)
    {
        if (num >= 100000000) return string.Format(Yi, num / 100000000);
        if (num >= 100000) return string.Format(Wan, num / 10000);
        return num.ToString();
    }

    /// <summary>Screens with an unusual aspect: anchors are not limited to the safe area.</summary>
    public static bool IsExternScreenNotLimit()
    {
        return false;
    }
}

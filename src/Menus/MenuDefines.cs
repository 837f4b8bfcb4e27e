using System.Collections.Generic;

/// <summary>Function-open bits (PlayerData.FunctionOpen) the activity bar names; -100: none.</summary>
public enum EFunctionOpenID { }

/// <summary>Function-open bits by name (GameMenuItem's clicks).</summary>
public enum EFunctionOpenIndex
{
    EBit_EFunctionOpen_FateDie_ShenBing = 120,
    EBit_EFunctionOpen_EquipWash_ZiLinHuPo = 121,
}

/// <summary>Mission flags (bits the server keeps per player). 400..799 are the "new" badges of functions.</summary>
public enum EMissionFlagId
{
    EId_Range_Start = 400,
    EId_Range_End = 799,
    EId_ChongZhiHuoDong_ShouChongHuoDong = 820,
    EMFI_LevelRewardReceived = 821,
    EMFI_CrossServerLastTimeClear = 822,
}

/// <summary>The player's mission flags.</summary>
public partial class MissionContainer
{
    private readonly HashSet<int> m_MissionFlags = new HashSet<int>();
    public bool GetMissionFlagById(EMissionFlagId id) { return m_MissionFlags.Contains((int)id); }
    public void SetMissionFlagById(int id, bool value) { if (value) m_MissionFlags.Add(id); else m_MissionFlags.Remove(id); }
}

/// <summary>Screen ids of FB_UIInfo that the menus open by name.</summary>
public enum EUIType
{
    EUIType_Help = 600,
    EUIType_ChenHaoFuliUI = 601,
    EUIType_ChenHaoFuliUI_Ope = 602,
    EUIType_OperatingActivityMall = 603,
    EUIType_HelpMain = 604,
    EUIType_ShouChongMain = 605,
    EUIType_FuLi_ShouChongHD_FuJian = 606,
    EUIType_Popular_Main = 607,
    EUIType_Popular = 608,
    EUIType_FlyAndRide = 609,
    EUIType_Raffle = 610,
    EUIType_ShenBingLuoPan = 611,
    EUIType_ShiJinReimburse = 612,
    EUIType_Pvp = 613,
    EUIType_MonthCard = 614,
    EUIType_ChatUrlTip = 615,
}

/// <summary>FB_TopRightMenu / FB_TopLeftMenu ids with special looks.</summary>
public enum EFunctionType
{
    EFunctionType_FirstRecharge = 10,
    EFunctionType_KaiFuPaiHang = 18,
    EFunctionType_FirstRechargeNew = 57,
    EFunctionType_FengHuangZhanJia_Juese = 58,
}

public enum EActivityId
{
    EId_GongYongHuoDong_ShouChongHuoDong_Main = 61,
    EId_GongYongHuoDong_DengLuHaoLi_Main = 62,
}

public enum EECopySceneLimitType { EECopySceneLimitType_FengHuangZhanJiaFuBen_ZhuJue = 301 }
public enum ECopySceneType { ECopySceneType_UrgentTask = 7 }
public enum ESceneId { EId_TwoDirectionCopyScene_Qun_FangZhu_Diao_Xia_Mo_Wangc = 520 }
public enum EMissionChangeScene { EMissionChangeScene_SuDiSuo = 1 }
public enum EAudioDefine { EAudio_Screen_KuohanYuhua = 109 }

/// <summary>Dictionary ids passed to tips (const ints, as MessageTipManager.ShowTips takes).</summary>
public static class StrDictionaryKey
{
    public const int EKey_Pvp_CallPvpNpc_Msg = 40510, EKey_Pvp_CallPvpNpc_Title = 40511, EKey_DashMotivateSys_UrgentFuBen = 40512;
}

public static class PvPContestData
{
    public const int PVP_ACTIVITY_BASE_ID = 60;
}

/// <summary>The offline-reward screen shows its details when opened from a menu.</summary>
public static class UIOfflineReward
{
    public static bool showInfo;
}

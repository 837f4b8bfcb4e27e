// Mission enums and constants; their values are used by the mission tables
// (src/Resources/Tables/FB_Mission*.txt) and the game server.

namespace Games.Mission { }
namespace Games.SceneInstanceRules { }

/// <summary>Mission kinds (FB_MissionBase.MissionType). EMT_Mission is the main line.</summary>
public enum EMission_Type
{
    E_TYPE_MAIN = 0,
    EMT_Mission = E_TYPE_MAIN,
    E_TYPE_BRANCH = 1,
    E_TYPE_COPY_MAP = 2,
}

public enum EMission_State
{
    E_STATE_CAN_ACCEPT = 0,
    E_STATE_ACCEPTED = 1,
    E_STATE_FINISH = 2,
    E_STATE_FAIL = 3,
}

/// <summary>What a mission asks for (FB_MissionBase.LogicType); LogicID is the row of its logic table.</summary>
public enum EMission_Logic_Type
{
    E_LOGIC_NORMAL = 0,
    E_LOGIC_EXPLORE = 1,
    E_LOGIC_LEVEL = 2,
    E_LOGIC_ENTER_AREA = 3,
    E_LOGIC_ENTER_COPY_MAP = 4,
    E_LOGIC_TRANSMIT_NPC = 5,
    E_Logic_KillMonster = 6,
    E_LOGIC_GEN_LOOT_ITEM = 7,
    E_LOGIC_COLLECT_ITEM = 8,
    E_LOGIC_USE_ITEM = 9,
    E_LOGIC_FINISH_GUIDE = 10,
    E_LOGIC_SCRIPT_TASK = 11,
}

/// <summary>Slots of MissionUnit.Param (17 slots; slot 16 is the submit select count). Slot 4 holds a packed
/// position (scene * 1000000 + x * 1000 + z) for random collect points and script kill tasks.</summary>
public enum EMission_Param_Index
{
    EMPI_TaskScriptType = 0,
    EMPI_MissionType = 1,
    EMPI_CompleteFlag = 2,
    EMPI_CurProcess = 3,
    EMPI_NExtPointToTargetSceneID = 4,
    EMPI_TargetProcess = 5,
    EMPI_NewTargetProcess = 6,
    EMPI_DestinationNpcId = 7,
    EMPI_TargetNpcId = 8,
    EMPI_HaveCollectedItemNum = 9,
    EMPI_CopySceneId = 10,
    EMPI_IndexOfMissionCollect = 11,
    EMPI_Count = 17,
}

public enum EScript_Logic_Type
{
    E_1MIN = 0,
    E_FLY = 1,
    E_TARGET_102_KILL_MONSTER = 102,
    E_TARGET_103_COLLECT_ITEM = 103,
    E_TARGET_104_COLLECT_ITEM = 104,
    E_Target105_Itemshop = 105,
    E_Target106_Rebuildskill = 106,
    E_Target107_Useitem = 107,
    E_Target109_Kill_Monster = 109,
    E_TARGET_110_ENTER_COPYSCENE = 110,
}

/// <summary>Round configs (FB_MissionBase.SubId; -1 for a mission outside rounds).</summary>
public enum EMission_Round_Id
{
    EMRI_Daily = 1,
    EMRI_Guild = 2,
    EMRI_Passion = 3,
    EMI_DailyPuzzle = 4,
    EMI_DailyStdPuzzle = 5,
}

public enum EMission_Round_Type
{
    EMRT_RoundEnd = 1,
    EMRT_PetMaxAndExIsMillion = 2,
    EMRT_PerfectCollect = 3,
}

public enum EMission_LootItem_Type { E_TYPE_LOOT_NPC = 0, E_TYPE_LOOT_SHOP = 1, E_TYPE_LOOT_AUCTION = 2 }
public enum EMission_Complete_State { EMCS_COMPLETE = 1 }
/// <summary>Up to this level the daily round does not auto-walk while the main line waits on a level.</summary>
public enum EMission_Restraint_Level { EMRL_Limit_Level = 60 }
public enum EMission_Main_102_Cpt { M102_Cpt_Close = 0 }
public enum EMission_Dim { EMD_NONE = 0 }
public enum EMission_Random_Pos { EMRP_InValid = -1 }
public enum EMission_Mission_Progress { EMMP_PROCESSING = 0 }
/// <summary>Index into FB_MissionBase.PassMissionCostList.</summary>
public enum EMissionCost { E_YuanBao = 0 }
public enum EScenePathData { OneThousand = 1000, OneMillion = 1000000 }

/// <summary>Tracker tabs of the mission screen.</summary>
public enum MissionType { Main = 0, Other = 1, Group = 2, Daily = 3 }

public enum EMCType { MCType_MainMission_065 = 65, MCType_MainMission_102 = 102, MCType_MainMission_155 = 155 }
public enum EMCLimit { LM_2ND_Class_3058 = 3058, LM_2NDplus_Class_3062 = 3062 }
public enum EMCTeam { MCTeam_NewTeam = 1 }
public enum EMCFunctionType { MCFT_EquipSmelt = 20 }
/// <summary>FB_MissionBase.OpenUIID values with their own handling; any other id is a UIInfo id.</summary>
public enum EMCUIType
{
    MCUI_Artifact = 10001, MCUI_DiamondStrength, MCUI_Activity, MCUI_Team, MCUI_Legacy, MCUI_MultAccAttr,
    MCUI_WorldBoss, MCUI_RingTask, MCUI_Destiny, MCUI_Inherit, MCUI_Shop, MCUI_Shop_Ex,
}

public enum ESpecialMissionId { SM_ZENTA = 9001, SM_FINISHED_DAILY_MISSION = 9002 }
/// <summary>Item ids the reward list shows for money, exp and boss fragments.</summary>
public enum ESpecialItemId { ITEM_EXP = 1, ITEM_MONEY_BAIDAN = 2, ITEM_BOSS_FRAGMENT = 3 }
public enum ESpecialDiamondId { DIAMOND_STRONG_102500054 = 102500054 }
public enum ESpecialHuoDongId { ACTIVITY_MAIN_TAB_TiLiQuanKui = 1 }
public enum ESpecialMessageTipType { Type_Mission = 1 }
public enum EStory_Id { SI_CLEM_EXPLORE = 1208 }
public enum EGetItemType { EGIType_Jinglingshijie = 1, EGIType_Marry_ShoppMall = 2 }
/// <summary>FB_ClientConfig ids; ECCi_Mission_Type + mission type holds the type's sort order.</summary>
public enum EClientConfig_Id { ECCi_Mission_Type = 100 }
public enum EArtifactId { BTZJ_212 = 212 }

/// <summary>Client string ids (FB_ClientDictionary) the mission code shows.</summary>
public enum EStringTable
{
    EString_EXPLORE_COMPLETE = 5001,
    EST_MISSION_CONDITION_POWER = 5002,
    EST_UNLOCK_MAIN_MISSION_HINT = 5003,
    EST_RICHANG_MISSSION_HINT = 5004,
    EST_MissionSkipNotice = 5005,
    EST_MissionSkipInfo = 5006,
    EST_MissionSkipFail = 5007,
    EST_NoLevelMission = 5008,
    EST_MissionDimension = 5009,
    EST_ChatUrlTrackTip = 5010,
    ESTSectionEnterError = 5011,
}

public partial class ConstantConfig
{
    /// <summary>Round markers of an accept: -1 is "no round"; a callback key is missionId + round * EN_ID_Multi_Factor.</summary>
    public enum EMission_Round
    {
        EN_No_Round = -1,
        EN_Invalid_Mission_Value = -1,
        EN_Invalid_Round_Value = -1,
        EN_ID_Multi_Factor = 100000,
    }
    public enum EYuanShenMoneyType { MoneyType_YuanShenExp = 4 }
    public enum EMenpaiMoneyQuan { MoneyQuan_menpai = 5 }
}

namespace Shark
{
    public class Scene
    {
        public enum SceneID { _EnterCutScene = 99 }
    }
}

/// <summary>Fly-bus routes: the missions that ride one, and each route's points (the last is the stop).</summary>
public static class BusConst
{
    public static int[] MissionIds = new int[0];
    public static UnityEngine.Vector3[][] BusPos = new UnityEngine.Vector3[0][];
}

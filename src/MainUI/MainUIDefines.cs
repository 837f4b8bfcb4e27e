using UnityEngine;

/// <summary>Called with a main-screen sub-panel once it is loaded.</summary>
public delegate void LoadCallBack(GameObject go);

/// <summary>The main screen's regions (a region root and its dictionary each).</summary>
public enum EMainUIAchorType
{
    Type_TopLeft,
    Type_Top,
    Type_TopRight,
    Type_Left,
    Type_Center,
    Type_BottomLeft,
    Type_Bottom,
    TYpe_BottomRight,
}

/// <summary>
/// Keys of the main screen's widgets in their region dictionaries. The fixed values are the raw ids
/// NewMianUIControlLogic uses; the region tweens are recorded under the anchor ids.
/// </summary>
public enum MainPanelEnum
{
    ChatRoom = 1,
    MissionShortCut,
    FreeVipTipUI,
    FindExpBallBtn,
    XianShiMiaoSha2UI,
    ChatUI,
    PlayerExpRoot,
    SystemNoticeUI,
    AutoFindWayUI,
    AutoCambatPanel,
    LimitActivityRoot,
    MarryRoot,
    Ride,
    FlyTakeOff,
    PhoneInfo,
    JoyStickRoot,
    NoticeUI,
    TargetInfoBoard,
    AutoEquipUI = 91,
    BottomLeftAnchor = 184,
    FlyRoot = 189,
    SkillRoot = 190,
    CollectItemUI = 191,
    EventQueueUI = 193,
    ProgressBarUI = 196,
    LeftAnchor = 198,
    TopAnchor = 200,
    TopActivityAnchor = 201,
    TopLeftAnchor = 206,
    TopRightAnchor = 207,
    BossAttentionUI = 240,
    BottomMissionDesc = 307,
    NpcPaoPao = 339,
    KuaFuActivity = 453,
    PassiveSkillUI = 475,
}

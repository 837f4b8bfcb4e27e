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
/// NewMianUIControlLogic uses: the top-left sliding root (206) and the
/// region widgets the novice layout parks (198, 184, 207, 200, 201).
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
    BottomLeftMenu = 184,
    FlyRoot = 189,
    SkillRoot = 190,
    CollectItemUI = 191,
    EventQueueUI = 193,
    ProgressBarUI = 196,
    LeftMenu = 198,
    TopActivity = 200,
    TopNotice = 201,
    TopLeftAnchor = 206,
    TopRightMenu = 207,
    BossAttentionUI = 240,
    BottomMissionDesc = 307,
    NpcPaoPao = 339,
    KuaFuActivity = 453,
    PassiveSkillUI = 475,
}

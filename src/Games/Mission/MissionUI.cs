using System;
using System.Collections;
using System.Collections.Generic;
using Games.LogicObj;
using Shark;
using UnityEngine;

// Screens, dialogs and stories the mission flows use. Screens the client has no view for are
// asked for by id through UIManager; with no FB_UIInfo row the ask fails and the flow goes on.

public static partial class UIInfo
{
    public const int MissionTracUI = 6001, MissionComplete = 6002, EndStoryUI = 6003, FunctionOpenTipsUI = 6004, NpcDialogUI = 6010, MissionOptionBox = 6011;
    public const int Schools = 6020, GuildNumUpgradeUI = 6021, HUDChatTip = 6022, ArtifactUI = 6023, DiamondStrength = 6024, ActivityMainUI = 6025,
        SocialUI = 6026, LegacyUI = 6027, MultAccAttrUI = 6028, WorldBossUI = 6029, ContinualTaskUI = 6030, DestinyUI = 6031, ExcellentGiftShopUI = 6032,
        ChatViewUI = 6033, AuctionUI = 6034, ShopUI = 6035, ExcellentViewUI = 6036;
}

public partial class UIManager
{
    /// <summary>Tabs (or other ints) a screen takes when it opens: for the next screen, and per screen id.</summary>
    public static readonly List<int> CacheUIInfo = new List<int>();
    public static readonly Dictionary<int, int> CacheUIInfoToUI = new Dictionary<int, int>();
    public static void AddCacheUIInfo(int info) { CacheUIInfo.Add(info); }
    public static void AddCacheUIInfoToUI(int uiId, int info) { CacheUIInfoToUI[uiId] = info; }
    public static void ClearAllCacheUI() { CacheUIInfo.Clear(); CacheUIInfoToUI.Clear(); }
    public static void ClosePopUIRoot() { foreach (int id in OpenOfKind(KIND_POP)) CloseUI(id); }
}

/// <summary>
/// The OK/Cancel box with a "don't ask again" check (UI MissionOptionBox): OK gets the check's
/// value (bool), Cancel null.
/// </summary>
public class MissionOptionBoxLogic : ComponentBase
{
    private static string s_Title, s_Text;
    private static MessageBoxLogic.OnOKClickParam s_OnOK;
    private static MessageBoxLogic.OnCancelClickParam s_OnCancel;
    private UIToggle m_Check;

    public static void Open(string text, string title, MessageBoxLogic.OnOKClickParam ok, MessageBoxLogic.OnCancelClickParam cancel)
    {
        s_Text = text; s_Title = title; s_OnOK = ok; s_OnCancel = cancel;
        UIManager.ShowUI(UIInfo.MissionOptionBox);
    }

    public override void Awake()
    {
        AttributeList attr = GetAttrList();
        attr.m_lstLabel[0].text = s_Title ?? "";
        attr.m_lstLabel[1].text = s_Text ?? "";
        m_Check = attr.m_lstGameObj[0].GetComponent<UIToggle>();
        attr.m_lstUIButton[0].onClick.Add(new EventDelegate(() => Close(true)));
        attr.m_lstUIButton[1].onClick.Add(new EventDelegate(() => Close(false)));
    }

    private void Close(bool ok)
    {
        bool check = m_Check != null && m_Check.value;
        MessageBoxLogic.OnOKClickParam onOK = s_OnOK;
        MessageBoxLogic.OnCancelClickParam onCancel = s_OnCancel;
        s_OnOK = null; s_OnCancel = null;
        UIManager.CloseUI(UIInfo.MissionOptionBox);
        if (ok && onOK != null) onOK(check);
        if (!ok && onCancel != null) onCancel(null);
    }
}

public partial class MessageBoxLogic
{
    public static void OpenOptionOkCancelBox(string text, string optionText, OnOKClickParam ok, OnCancelClickParam cancel, string title, NGUIText.Alignment align)
    {
        MissionOptionBoxLogic.Open(text, title, ok, cancel);
    }
}

/// <summary>
/// The NPC dialog (UI NpcDialogUI): the NPC's name, the mission in hand's text, and one option per
/// mission the NPC completes or offers; an offered one accepts, a finished one submits.
/// </summary>
public class DialogCore
{
    public delegate void StoryDialogCallBack(object param);
    public MissionUnit CurMissionUnit { get; set; }
    public Obj_NPC CurNpc;
    public readonly List<MissionUnit> Options = new List<MissionUnit>();

    /// <summary>A story dialog; with no story rows here, the callback runs at once with its param.</summary>
    public void SetStoryDialog(Obj_NPC npc, int storyId, StoryDialogCallBack callback, object param, bool showDialogue = true)
    {
        LogModule.DebugLog("DialogCore: story dialog " + storyId);
        if (callback != null) callback(param);
    }

    public void ShowNpcDialog(Obj_NPC npc)
    {
        CurNpc = npc;
        Options.Clear();
        List<MissionUnit> list = GameManager.gameManager.MissionManager.GetNpcMissionList(npc);
        MissionUnit cur = CurMissionUnit;
        if (cur != null) { int i = list.FindIndex(u => u.MissionId == cur.MissionId); if (i > 0) { list.Insert(0, list[i]); list.RemoveAt(i + 1); } }
        Options.AddRange(list);
        MyListPool<MissionUnit>.Recycle(list);
        CurMissionUnit = null;
        if (UIManager.GetUIByUIInfo(UIInfo.NpcDialogUI) != null) Refresh();
        else UIManager.ShowUI(UIInfo.NpcDialogUI);
    }

    /// <summary>The submit dialog of an item mission: one option that submits it.</summary>
    public void ShowItemSumbitDialog(MissionUnit unit)
    {
        CurNpc = null;
        Options.Clear();
        Options.Add(unit);
        if (UIManager.GetUIByUIInfo(UIInfo.NpcDialogUI) != null) Refresh();
        else UIManager.ShowUI(UIInfo.NpcDialogUI);
    }

    public void Refresh()
    {
        NpcDialogLogic view = ComponentFactory.Inst.GetComponent<NpcDialogLogic>(UIManager.GetUIByUIInfo(UIInfo.NpcDialogUI));
        if (view != null) view.Refresh();
    }

    public static string OptionText(MissionUnit unit)
    {
        FB_MissionDictionary dict = FB_MissionDictionaryProvider.Instance.GetDataById(unit.MissionId);
        string name = dict != null ? dict.MissionName : unit.MissionId.ToString();
        EMission_State state = GameManager.gameManager.MissionManager.IsHaveMission(unit.MissionId) ? GameManager.gameManager.MissionManager.GetMissionState(unit.MissionId) : EMission_State.E_STATE_CAN_ACCEPT;
        return (state == EMission_State.E_STATE_FINISH ? "[完成] " : state == EMission_State.E_STATE_ACCEPTED ? "[进行中] " : "[接受] ") + name;
    }

    /// <summary>An option: accept what can be accepted, submit what is finished; the dialog closes.</summary>
    public void OnOption(int index)
    {
        if (index < 0 || index >= Options.Count) return;
        MissionUnit unit = Options[index];
        MissionManager missions = GameManager.gameManager.MissionManager;
        UIManager.CloseUI(UIInfo.NpcDialogUI);
        if (!missions.IsHaveMission(unit.MissionId) || missions.GetMissionState(unit.MissionId) == EMission_State.E_STATE_FAIL)
        {
            FB_MissionBase row = FB_MissionBaseProvider.Instance.GetDataById(unit.MissionId);
            missions.Mission_Accept(unit.MissionId, null, row != null && row.SubId > 0 ? row.SubId : (int)ConstantConfig.EMission_Round.EN_No_Round);
        }
        else if (missions.GetMissionState(unit.MissionId) == EMission_State.E_STATE_FINISH)
            missions.Mission_Submit(unit.MissionId, null, -1, false, unit.Param[16] > 0 ? unit.Param[16] : 1);
    }
}

/// <summary>The NPC dialog view: labels 0 name, 1 text; buttons 0..3 the options, 4 close.</summary>
public class NpcDialogLogic : ComponentBase
{
    private AttributeList m_Attr;

    public override void Awake()
    {
        m_Attr = GetAttrList();
        for (int i = 0; i < 4; i++) { int index = i; m_Attr.m_lstUIButton[i].onClick.Add(new EventDelegate(() => Singleton<DialogCore>.Instance.OnOption(index))); }
        m_Attr.m_lstUIButton[4].onClick.Add(new EventDelegate(() => UIManager.CloseUI(UIInfo.NpcDialogUI)));
        Refresh();
    }

    public void Refresh()
    {
        DialogCore core = Singleton<DialogCore>.Instance;
        FB_RoleBaseAttr role = core.CurNpc != null ? FB_RoleBaseAttrProvider.Instance.GetDataById(core.CurNpc.BaseAttr.RoleBaseID) : null;
        m_Attr.m_lstLabel[0].text = role != null ? role.Name : "";
        MissionUnit first = core.Options.Count > 0 ? core.Options[0] : null;
        FB_MissionDictionary dict = first != null ? FB_MissionDictionaryProvider.Instance.GetDataById(first.MissionId) : null;
        bool held = first != null && GameManager.gameManager.MissionManager.IsHaveMission(first.MissionId);
        m_Attr.m_lstLabel[1].text = dict == null ? "" : held ? MissionManager.RegexStringWithoutColor(MissionManager.RegexMissionString(first.MissionId)) : dict.MissionName;
        for (int i = 0; i < 4; i++)
        {
            bool show = i < core.Options.Count;
            m_Attr.m_lstUIButton[i].gameObject.SetActive(show);
            if (show) m_Attr.m_lstUIButton[i].transform.Find("Label").GetComponent<UILabel>().text = DialogCore.OptionText(core.Options[i]);
        }
    }
}

/// <summary>Stories (cut-scenes); with no story rows here, Play calls back at once with the caller's param and select count 1.</summary>
public class StoryManager
{
    public delegate void StoryCallBack(object param, int nSelectNum);
    public bool IsStoryRes { get; set; }

    public void Play(int storyId, StoryCallBack callback, object param = null)
    {
        LogModule.DebugLog("StoryManager: story " + storyId);
        if (callback != null) callback(param, 1);
    }

    public IEnumerator WaitForSeconds(int seconds)
    {
        IsStoryRes = true;
        yield return new WaitForSeconds(seconds);
        IsStoryRes = false;
    }
}

/// <summary>Item pick-up in progress (the submit walk waits for it).</summary>
public class DropItemManager { public bool IsPicking; }

public static class MiniMapData
{
    /// <summary>The "perfect idle" spot of the mini map: its first row.</summary>
    public static FB_MiniMap GetPerfectGuaJiMiniMapData() { List<FB_MiniMap> rows = FB_MiniMapProvider.Instance.ListData; return rows.Count > 0 ? rows[0] : null; }
}

public static class TargetItemData
{
    /// <summary>Arrival callback: selects the monster (role id args[0]) nearest the player and fights.</summary>
    public static void AutoSelectMonsterOnEnd(params object[] args)
    {
        Obj_MainPlayer player = Singleton<ObjManager>.Instance.MainPlayer;
        if (player == null || args.Length < 1) return;
        Obj_Character monster = Singleton<ObjManager>.Instance.FindMonsterInSceneByRoleBaseId(Convert.ToInt32(args[0]));
        if (monster != null) player.OnSelectTarget(monster);
        player.EnterAutoCombat();
    }
}

/// <summary>The mission-complete screen (UI MissionComplete): labels 0 the mission's name, 1 its rewards; button 0 closes.</summary>
public class MissionCompleteLogic : ComponentBase
{
    public FB_MissionBase Mission;

    public override void Awake()
    {
        GetAttrList().m_lstUIButton[0].onClick.Add(new EventDelegate(() => UIManager.CloseUI(UIInfo.MissionComplete)));
    }

    public void InitMissionComplete(FB_MissionBase mission, bool showDialogue, Obj_NPC npc)
    {
        Mission = mission;
        AttributeList attr = GetAttrList();
        FB_MissionDictionary dict = FB_MissionDictionaryProvider.Instance.GetDataById(mission.Id);
        attr.m_lstLabel[0].text = dict != null ? dict.MissionName : mission.Id.ToString();
        List<IdAndCount> rewards = GameManager.gameManager.MissionManager.GetMissionBonus(mission);
        List<string> parts = rewards.ConvertAll(r =>
        {
            FB_CommonItem item = FB_CommonItemProvider.Instance.GetDataById(r.Id);
            string name = r.Id == (int)ESpecialItemId.ITEM_EXP ? "经验" : r.Id == (int)ESpecialItemId.ITEM_MONEY_BAIDAN ? "绑定银两" : item != null ? item.Name : r.Id.ToString();
            return name + "x" + r.Count;
        });
        MyListPool<IdAndCount>.Recycle(rewards);
        attr.m_lstLabel[1].text = string.Join(" ", parts);
    }
}

public static class ShopHelper
{
    public static void OpenShopBuyItemById(int itemId) { UIManager.ShowUI(UIInfo.ShopUI, null, itemId); }
    /// <summary>Guild shops need a guild.</summary>
    public static bool HaveEnoughGuildLevel(FB_GetPathBase path) { return GameManager.gameManager.PlayerDataPool.GuildId >= 0; }
}

public static class DiamondStrengthDef { public enum DiamondCompundPanelActiveTab { DiamondStrength = 0, EquipShop = 1 } }
public class EquipCompoundPanel { public static int EquipJumpParam; }
public class DestinyUI { public static int jumpId; }
public class ArtifactUILogic { public static void OnOpenUI(bool bSuccess, object[] param) { } }
public class WorldBossUILogic { public static void OnItemBtnClick(bool bSuccess, object[] param) { } }

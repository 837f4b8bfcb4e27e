/*
 * The tracker list is rebuilt from nothing on every refresh, never patched. Start subscribes to
 * the two mission events and builds the list once. Refresh gathers the unfiltered held missions
 * and adds an acceptable main mission only when none of them is main. It then sorts them, destroys
 * the old grid and builds one child per mission with its labels, a click handler and, where
 * allowed, a skip button. A click stores the item's world position in MissionManager and starts
 * that mission's path search.
 */
using System.Collections.Generic;
using Shark;
using UnityEngine;

/// <summary>
/// The mission tracker (main screen, left): one item per tracked mission - the held ones, and the
/// next main mission while none is held - with its title, its follow text, a hint and, for a round
/// mission that can be skipped, its paid-skip button; it refreshes on Event_UpdateMissionShortcut and
/// a param change, and a click walks the mission's path.
/// </summary>
public partial class MissionCSStage
{
    private GameObject m_Grid;
    public readonly List<MissionUnit> Tracked = new List<MissionUnit>();

    public override void Start()
    {
        // OnDestroy must pass these same handlers to UnRegisterEvent. OnParam adapts the int event
        // to a plain Refresh.
        CEventManager.Instance.RegisterEvent(EEventType.Event_UpdateMissionShortcut, Refresh);
        CEventManager.Instance.RegisterEvent<int>(EEventType.Event_UpdateMissionParam, OnParam);
        Refresh();
    }

    public override void OnDestroy()
    {
        CEventManager.Instance.UnRegisterEvent(EEventType.Event_UpdateMissionShortcut, Refresh);
        CEventManager.Instance.UnRegisterEvent<int>(EEventType.Event_UpdateMissionParam, OnParam);
    }

    /// <summary>
    /// The mission id is ignored: any param change rebuilds the whole list.
    /// </summary>
    private void OnParam(int missionId) { Refresh(); }

    public static string Title(MissionUnit unit)
    {
        FB_MissionBase row = FB_MissionBaseProvider.Instance.GetDataById(unit.MissionId);
        FB_MissionDictionary dict = FB_MissionDictionaryProvider.Instance.GetDataById(unit.MissionId);
        // A mission with no dictionary row shows its id as its name.
        string name = dict != null ? dict.MissionName : unit.MissionId.ToString();
        // Without a base row the name is shown plain. A main mission gets the main colour and tag.
        // Any other mission gets the common colour, tagged as daily when its SubId is the daily
        // round (1) and as side otherwise, and "[-]" closes the colour.
        if (row == null) return name;
        if (row.MissionType == (int)EMission_Type.E_TYPE_MAIN) return MissionManager.m_MainMissionColor + "[主线]" + name + "[-]";
        return MissionManager.m_DicMissionColor + (row.SubId == (int)EMission_Round_Id.EMRI_Daily ? "[日常]" : "[支线]") + name + "[-]";
    }

    /// <summary>The follow text; a mission to accept names its accept NPC.</summary>
    public static string Text(MissionUnit unit)
    {
        // Only a mission still to accept gets the NPC text; every other state uses
        // MissionManager's follow text.
        if (unit.State != EMission_State.E_STATE_CAN_ACCEPT) return GameManager.gameManager.MissionManager.GetMissionFollowFormatTxt(unit);
        FB_MissionBase row = FB_MissionBaseProvider.Instance.GetDataById(unit.MissionId);
        // A missing base row or NPC row leaves the NPC name empty rather than failing.
        FB_RoleBaseAttr npc = row != null ? FB_RoleBaseAttrProvider.Instance.GetDataById(row.AcceptDataID) : null;
        return MissionManager.m_DicMissionColor + "找" + (npc != null ? npc.Name : "") + "接取[-]";
    }

    public void Refresh()
    {
        // Nothing is built when this stage has no GameObject.
        if (gameObject == null) return;
        MissionManager missions = GameManager.gameManager.MissionManager;
        Tracked.Clear();
        foreach (MissionUnit unit in missions.Missions.MissionDict.Values)
            if (!MissionManager.IsMissionNeedFilter(unit.MissionId)) Tracked.Add(unit);
        // The main-mission lookup runs only when MissionCache exists and no tracked mission is of
        // the main type. Only the first id of the acceptable list is shown.
        if (missions.MissionCache != null && !Tracked.Exists(u => missions.GetMissionType(u.MissionId) == (int)EMission_Type.E_TYPE_MAIN))
        {
            List<int> canAccept = missions.MissionCache.GetMissionCanAccept((int)EMission_Type.E_TYPE_MAIN);
            if (canAccept.Count > 0) Tracked.Add(new MissionUnit(canAccept[0]));
            // The list comes from MyListPool and goes back to it here, so canAccept must not be
            // kept past this point.
            MyListPool<int>.Recycle(canAccept);
        }
        Tracked.Sort((a, b) =>
        {
            // The higher type sort value comes first because b's value is subtracted from a's. For
            // example, a with sort 1 and b with sort 3 give d = 2, which puts b before a. Equal
            // sort values order by ascending mission id, so 1002 comes before 1005.
            int d = MissionManager.GetMissionTypeSort(missions.GetMissionType(b.MissionId)) - MissionManager.GetMissionTypeSort(missions.GetMissionType(a.MissionId));
            return d != 0 ? d : a.MissionId - b.MissionId;
        });

        // Destroy takes effect only at the end of the frame, so the old grid is first hidden and
        // detached to keep it out of view and out of this object's children in the meantime.
        if (m_Grid != null) { m_Grid.SetActive(false); m_Grid.transform.SetParent(null, false); Object.Destroy(m_Grid); }
        m_Grid = new GameObject("Grid");
        m_Grid.transform.SetParent(gameObject.transform, false);
        for (int i = 0; i < Tracked.Count; i++)
        {
            MissionUnit unit = Tracked[i];
            GameObject item = new GameObject("Mission_" + unit.MissionId);
            item.transform.SetParent(m_Grid.transform, false);
            // Items stack downward 60 units apart: the third item (i = 2) sits at y = -120.
            item.transform.localPosition = new Vector3(0, -60 * i, 0);
            AddLabel(item, "Title", Title(unit));
            AddLabel(item, "Text", Text(unit));
            // A hint label is added only for a positive tip string id.
            if (unit.CommonTipStrId > 0) AddLabel(item, "Hint", StrDictionary.GetClientDictionaryString_WithNameSex(unit.CommonTipStrId));
            // The unit is marked clean because its item now shows its current state.
            unit.IsDirty = false;
            // The lambda captures this iteration's own unit variable, so each item opens its own
            // mission.
            UIEventListener.Get(item).onClick = go => OnItemClick(unit, go);
            FB_MissionBase row = FB_MissionBaseProvider.Instance.GetDataById(unit.MissionId);
            // A skip button needs a base row, a round (SubId above 0, which excludes -1), a
            // positive YuanBao cost at index 0 of PassMissionCostList, and the mission actually
            // held. The unheld main mission added above therefore never gets one.
            if (row != null && row.SubId > 0 && row.GetPassMissionCostList((int)EMissionCost.E_YuanBao) > 0 && missions.IsHaveMission(unit.MissionId))
            {
                GameObject skip = new GameObject("SkipBtn");
                skip.transform.SetParent(item.transform, false);
                skip.AddComponent<UILabel>().text = "快速完成(" + row.GetPassMissionCostList((int)EMissionCost.E_YuanBao) + ")";
                UIEventListener.Get(skip).onClick = go => missions.MissionSkip(unit.MissionId);
            }
        }
    }

    /// <summary>
    /// Each label is a named child of the item with its text set at once.
    /// </summary>
    private static void AddLabel(GameObject parent, string name, string text)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.AddComponent<UILabel>().text = text;
    }

    private void OnItemClick(MissionUnit unit, GameObject item)
    {
        MissionManager missions = GameManager.gameManager.MissionManager;
        // The item's world position is stored before the search starts. The unit is then looked up
        // again by id so that a held mission's current unit is used, falling back to the tracked
        // unit, such as the unaccepted main mission built with new MissionUnit.
        missions.LastMissionItemPos = item.transform.position;
        missions.OnMissionPathSearch(missions.GetMissionUnit(unit.MissionId) ?? unit, false, true);
    }
}

/*
 * MoveTo on the main player stores a horizontal target and either hands it to an enabled
 * NavMeshAgent or leaves Update to step the transform each frame; in both cases Update ends the
 * move and fires the arrival callback exactly once. AutoSearch.BuildPath builds on MoveTo for
 * points of the running scene: on arrival it clears its own state, then runs the one-shot
 * OnArriveScene and the caller's callback. At scene load, GroupPointManager creates the scene's
 * hidden collect points and has ObjManager build the NPCs and their head marks. It then
 * regenerates the points of accepted missions. Collect groups stay shown while any mission holds
 * them, and the auto search picks the nearest shown point. The remaining partials are flags, small
 * lookups and adapters over PlayerData and the tables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Games.GlobeDefine;
using Games.Item;
using Games.LogicObj;
using Shark;
using UnityEngine;

// Members the mission code (Shark/MissionManager.cs) calls on classes outside it, each in a
// partial of its own class.

namespace Games.LogicObj
{
    public partial class BaseAttr
    {
        private int m_Level;
        /// <summary>For the main player, the level the server gave PlayerData.</summary>
        public int Level
        {
            // For the main player, while a GameManager exists, the level comes from PlayerData, so
            // values written through the setter are stored but not read back. m_Level serves every
            // other character.
            get { return IsMainPlayer && GameManager.gameManager != null ? GameManager.gameManager.PlayerDataPool.AttrData.Level : m_Level; }
            set { m_Level = value; }
        }
        public bool IsMainPlayer;
        /// <summary>
        /// Alias over RoleBaseID; both names read and write the same field.
        /// </summary>
        public int m_nRoleBaseID { get { return RoleBaseID; } set { RoleBaseID = value; } }
    }

    public partial class Obj_Character
    {
        /// <summary>
        /// Alias returning the same BaseAttr instance.
        /// </summary>
        public BaseAttr m_BaseAttr { get { return BaseAttr; } }
        /// <summary>The mark over the head: "!" a mission to accept, "?" one to submit, "..." one under way; "" none.</summary>
        public string MissionBoard = "";
    }

    /// <summary>An NPC or monster of the scene (FB_SceneNpc row), with the missions it hands out.</summary>
    public partial class Obj_NPC
    {
        public int SceneNpcId;
        /// <summary>
        /// InitSceneNpcs fills this with the ids of missions whose AcceptDataID equals this NPC's
        /// role id.
        /// </summary>
        public List<int> m_listMissionID = new List<int>();
    }

    /// <summary>
    /// The main player's moving (auto path: straight to the point at MoveSpeed), target selection
    /// (an NPC opens its dialog) and auto combat.
    /// </summary>
    public partial class Obj_MainPlayer
    {
        /// <summary>
        /// Units per second: used with Time.deltaTime in the manual step and as the agent's speed.
        /// </summary>
        public const float MoveSpeed = 6f;
        public bool IsAutoCombat;
        public int BloodAwakenId;
        public Obj_Character SelectTarget;
        private bool m_Moving;
        private Vector3 m_MoveTarget;
        private float m_StopRange;
        private Action m_OnArrive;

        /// <summary>
        /// Marks the attributes as the main player's, so Level reads from PlayerData.
        /// </summary>
        public Obj_MainPlayer() { BaseAttr.IsMainPlayer = true; }
        public int MenPai { get { return GameManager.gameManager.PlayerDataPool.AttrData.MenPai; } }
        public bool IsMoving { get { return m_Moving; } }

        private UnityEngine.AI.NavMeshAgent Agent
        {
            // Null when there is no agent or it is disabled; MoveTo and Update then move the
            // transform directly.
            get { UnityEngine.AI.NavMeshAgent agent = gameObject != null ? gameObject.GetComponent<UnityEngine.AI.NavMeshAgent>() : null; return agent != null && agent.enabled ? agent : null; }
        }

        /// <summary>Walks to the point (by the NavMeshAgent when the player has one) and calls onArrive within stopRange of it.</summary>
        public void MoveTo(Vector3 target, float stopRange, Action onArrive)
        {
            // The target takes the player's current height, so the manual movement stays
            // horizontal and the arrival check ignores y.
            m_MoveTarget = new Vector3(target.x, transform.position.y, target.z);
            m_StopRange = stopRange;
            m_OnArrive = onArrive;
            m_Moving = true;
            // HasUpdateTimer keeps later moves from creating a second timer.
            if (!HasUpdateTimer) CreateUpdateTimer(UpdateTimerType.FRAME);
            UnityEngine.AI.NavMeshAgent agent = Agent;
            // The agent's stopping distance matches stopRange, so both movement modes stop at the
            // same ring.
            if (agent != null) { agent.speed = MoveSpeed; agent.stoppingDistance = stopRange; agent.SetDestination(m_MoveTarget); }
        }

        public void StopMove()
        {
            m_Moving = false;
            // Dropping the callback means a stopped move never reports arrival.
            m_OnArrive = null;
            UnityEngine.AI.NavMeshAgent agent = Agent;
            if (agent != null) agent.ResetPath();
        }

        public override void Update()
        {
            if (!m_Moving) return;
            Vector3 to = m_MoveTarget - transform.position;
            // Distances are measured on the ground plane only.
            to.y = 0;
            UnityEngine.AI.NavMeshAgent agent = Agent;
            if (agent != null)
            {
                // While the agent still has a path the move is running and nothing is decided yet.
                if (agent.hasPath) return;
                // A tolerance of 0.1 beyond stopRange is allowed before the move counts as lost; a
                // lost move ends through StopMove, so onArrive never runs.
                if (to.magnitude > m_StopRange + 0.1f) { StopMove(); return; }   // the path was taken over (joystick, tap)
            }
            else if (to.magnitude > m_StopRange)
            {
                // The step is capped at the distance left to the stop ring, so the player never
                // overshoots. At speed 6 and 0.016 s the step is 0.096, unless less than that
                // remains.
                float step = Mathf.Min(MoveSpeed * Time.deltaTime, to.magnitude - m_StopRange);
                transform.position = transform.position + to.normalized * step;
                // The 0.001 slack absorbs float error, so reaching the ring counts as arrival in
                // the same frame. A player already inside the ring skips the step and arrives at
                // once.
                if ((m_MoveTarget - transform.position).magnitude > m_StopRange + 0.001f) return;
            }
            m_Moving = false;
            Action arrive = m_OnArrive;
            // The callback is cleared before it runs, so a callback that starts a new MoveTo keeps
            // the new callback.
            m_OnArrive = null;
            if (arrive != null) arrive();
        }

        /// <summary>Selecting an NPC opens its dialog.</summary>
        public void OnSelectTarget(Obj_Character target)
        {
            SelectTarget = target;
            Obj_NPC npc = target as Obj_NPC;
            // Monsters and other characters are only stored as the target; a non-monster NPC also
            // opens its dialog.
            if (npc != null && !npc.IsMonster) Singleton<DialogCore>.Instance.ShowNpcDialog(npc);
        }

        public void ChangeScene(CG_WorldTrans msg) { NetworkSystem.Instance.SendMessage(msg); }
        public void EnterAutoCombat() { IsAutoCombat = true; GameManager.gameManager.SetAutocombat(true); }
        /// <summary>
        /// Acts only when auto combat was on, so calling it when idle sends nothing to GameManager.
        /// </summary>
        public void BreakCombatToPathSearch() { if (IsAutoCombat) { IsAutoCombat = false; GameManager.gameManager.SetAutocombat(false); } }
        public void UseItem(CItem item) { LogModule.DebugLog("use item " + item.ItemId); }
        public bool IsInTeamShip() { return false; }
        public bool IsTeamLeader() { return false; }
    }

    public partial class Obj_NPC
    {
        /// <summary>A monster (FB_RoleBaseAttr.Type 1) is fought, not talked to.</summary>
        public bool IsMonster;
    }

    /// <summary>A mission scene effect object: playing or stopped.</summary>
    public class Obj_MissionSceneEffectClient : ComponentBase
    {
        public bool IsPlaying;
        /// <summary>
        /// Play also activates the GameObject, while Stop only clears the flag and leaves the
        /// object active.
        /// </summary>
        public void Play() { IsPlaying = true; if (gameObject != null) gameObject.SetActive(true); }
        public void Stop() { IsPlaying = false; }
    }
}

public partial class ObjFactory
{
    public T CheckAndCreateObj<T>(GameObject go, bool bInit) where T : ComponentBase, new() { return ComponentFactory.Inst.CheckAndCreateComponent<T>(go, bInit); }
}

/// <summary>The scene's NPCs and monsters (from FB_SceneNpc), their head marks and lookups by role.</summary>
public partial class ObjManager
{
    public Obj_MainPlayer m_MainPlayer { get { return MainPlayer; } }
    private readonly List<Obj_NPC> m_SceneNpcs = new List<Obj_NPC>();

    /// <summary>Builds the NPCs of the scene; each offers the missions whose accept NPC it is.</summary>
    public void InitSceneNpcs(int sceneId)
    {
        // Entries that are null or have no GameObject are removed first, so only live objects
        // reach Destroy below.
        m_SceneNpcs.RemoveAll(n => n == null || n.gameObject == null);
        foreach (Obj_NPC old in m_SceneNpcs) UnityEngine.Object.Destroy(old.gameObject);
        m_SceneNpcs.Clear();
        foreach (FB_SceneNpc row in FB_SceneNpcProvider.Instance.ListData)
        {
            // Only rows of the requested scene are built.
            if (row.SceneID != sceneId) continue;
            FB_RoleBaseAttr role = FB_RoleBaseAttrProvider.Instance.GetDataById(row.DataID);
            // The name falls back to the DataID when the role row is missing.
            GameObject go = new GameObject("Npc_" + row.Id + "_" + (role != null ? role.Name : row.DataID.ToString()));
            go.transform.position = new Vector3(row.PosX, row.PosY, row.PosZ);
            Obj_NPC npc = ComponentFactory.Inst.CheckAndCreateComponent<Obj_NPC>(go);
            npc.SceneNpcId = row.Id;
            // NPCs from the scene table are registered under the negated row id, so row 12 is
            // stored as -12 in the server-id dictionary.
            npc.ServerID = -row.Id;
            npc.BaseAttr.RoleBaseID = row.DataID;
            // A missing role row makes the NPC a talking NPC, not a monster.
            npc.IsMonster = role != null && role.Type == 1;
            // Scans the whole mission table for each NPC.
            foreach (FB_MissionBase m in FB_MissionBaseProvider.Instance.ListData)
                if (m.AcceptDataID == row.DataID) npc.m_listMissionID.Add(m.Id);
            // UpdateNpcMissionBoard finds this child by the name "Board" to write the head mark.
            GameObject board = new GameObject("Board");
            board.transform.SetParent(go.transform, false);
            board.AddComponent<UILabel>();
            m_SceneNpcs.Add(npc);
            AddObj(npc);
        }
        // Head marks are set once here, after all NPCs exist; later changes need another call.
        UpdateNpcMissionBoard();
    }

    public void UpdateNpcMissionBoard()
    {
        if (GameManager.gameManager == null || GameManager.gameManager.MissionManager == null) return;
        MissionManager missions = GameManager.gameManager.MissionManager;
        foreach (Obj_NPC npc in m_SceneNpcs)
        {
            if (npc == null || npc.gameObject == null) continue;
            // The checks run in order, so an NPC with a mission to submit shows "?" even when it
            // also offers or runs others.
            npc.MissionBoard = missions.IsHaveMissionCompleted(npc) ? "?" : missions.IsHaveMissionAccepted(npc) ? "!" : missions.IsHaveMissionDosing(npc) ? "..." : "";
            Transform board = npc.transform.Find("Board");
            UILabel label = board != null ? board.GetComponent<UILabel>() : null;
            if (label != null) label.text = npc.MissionBoard;
        }
    }

    public Obj_Character FindObjCharacterInSceneByRoleBaseId(int roleBaseId)
    {
        // Returns the first match in list order, monsters included.
        foreach (Obj_NPC npc in m_SceneNpcs) if (npc != null && npc.gameObject != null && npc.BaseAttr.RoleBaseID == roleBaseId) return npc;
        return null;
    }

    public Obj_Character FindMonsterInSceneByRoleBaseId(int roleBaseId)
    {
        Obj_Character best = null;
        float bestDist = float.MaxValue;
        foreach (Obj_NPC npc in m_SceneNpcs)
        {
            if (npc == null || npc.gameObject == null || !npc.IsMonster || npc.BaseAttr.RoleBaseID != roleBaseId) continue;
            // Without a main player every distance is 0, so the first matching monster is kept,
            // because later ones are never strictly nearer.
            float dist = MainPlayer != null ? Vector3.Distance(MainPlayer.transform.position, npc.transform.position) : 0;
            if (dist < bestDist) { best = npc; bestDist = dist; }
        }
        return best;
    }

    public GameObject CreateMissionSceneEffectObj(int effectId)
    {
        GameObject go = new GameObject("MissionSceneEffect_" + effectId);
        // The effect object is played as soon as it is created.
        ComponentFactory.Inst.CheckAndCreateComponent<Obj_MissionSceneEffectClient>(go).Play();
        return go;
    }
}

/// <summary>A point of a scene to walk to, and the monsters to look for there.</summary>
public class AutoSearchPoint
{
    public int SceneId, MissionId;
    public float PosX, PosY, PosZ;
    public bool UseShoe;
    /// <summary>How the path changes scene (EMissionChangeScene), set by the menus' "go to the NPC".</summary>
    public int ChangeSenceType;
    public List<int> MonsterIds = new List<int>();

    /// <summary>
    /// The fourth parameter is not stored; y defaults to the ground at 0.
    /// </summary>
    public AutoSearchPoint(int sceneId, float x, float z, int unknown = 0, int missionId = -1, float y = 0f, bool useShoe = false)
    {
        SceneId = sceneId; PosX = x; PosZ = z; MissionId = missionId; PosY = y; UseShoe = useShoe;
    }

    /// <summary>
    /// Copies the list, so later changes to the caller's list do not reach this point.
    /// </summary>
    public void InitMonsterSearch(List<int> monsterIds) { MonsterIds = new List<int>(monsterIds); }
    public void InitMonsterSearch(int monsterId) { MonsterIds = new List<int> { monsterId }; }
}

/// <summary>
/// Auto path: walks the main player to a point of the current scene and calls the arrival callback
/// with its arguments. A point of another scene has no path here.
/// </summary>
public partial class AutoSearch
{
    public delegate void AutoSearchCallBack(params object[] args);
    public AutoSearchPoint CurPoint;
    public bool IsInBus { get; set; }
    public int SceneDelegateParam;
    public Action<int> OnArriveScene;

    public void BuildPath(AutoSearchPoint point, bool useMount, bool useFly = false, float stopRange = 2.0f, AutoSearchCallBack callback = null, params object[] args)
    {
        Obj_MainPlayer player = Singleton<ObjManager>.Instance.MainPlayer;
        // A missing player ends the call silently; a point in another scene only logs an error,
        // and in both cases the search state is left untouched.
        if (player == null || player.gameObject == null) return;
        if (point.SceneId != GameManager.gameManager.RunningScene)
        {
            LogModule.ErrorLog("AutoSearch: no path from scene " + GameManager.gameManager.RunningScene + " to scene " + point.SceneId);
            return;
        }
        CurPoint = point;
        IsAutoSearching = true;
        LogModule.DebugLog("AutoSearch: to (" + point.PosX + ", " + point.PosZ + ") of scene " + point.SceneId);
        // Arrival clears the search state before any callback runs, so a callback may start a new
        // search.
        player.MoveTo(new Vector3(point.PosX, point.PosY, point.PosZ), stopRange, () =>
        {
            IsAutoSearching = false;
            CurPoint = null;
            LogModule.DebugLog("AutoSearch: arrived");
            // OnArriveScene fires once: it is cleared before it is called with SceneDelegateParam.
            if (OnArriveScene != null) { Action<int> arrive = OnArriveScene; OnArriveScene = null; arrive(SceneDelegateParam); }
            if (callback != null) callback(args);
        });
    }

    /// <summary>A fly-bus run along route busIndex ends at the point.</summary>
    public void BuildFlyBus(int busIndex, AutoSearchPoint point, AutoSearchCallBack callback, params object[] args)
    {
        IsInBus = true;
        // Runs as a fly path with stop range 0. The wrapped callback clears IsInBus before calling
        // the caller's callback.
        BuildPath(point, false, true, 0f, a => { IsInBus = false; if (callback != null) callback(a); }, args);
    }

    public void Stop()
    {
        IsAutoSearching = false;
        IsInBus = false;
        CurPoint = null;
        // Clearing OnArriveScene here, and the player's callback through StopMove, means neither
        // arrival callback runs after a stop.
        OnArriveScene = null;
        Obj_MainPlayer player = Singleton<ObjManager>.Instance.MainPlayer;
        if (player != null) player.StopMove();
    }
}

/// <summary>Collect points of the scene (FB_SceneGroupPoint), shown while a mission collects from their group.</summary>
public partial class GroupPointManager
{
    private readonly List<GameObject> m_Points = new List<GameObject>();
    private readonly Dictionary<int, int> m_ActiveByMission = new Dictionary<int, int>();

    /// <summary>At scene load end: the scene's collect points and NPCs, the held missions' points shown.</summary>
    private void InitMissionScene()
    {
        int sceneId = GameManager.gameManager.RunningScene;
        m_Points.Clear();
        foreach (FB_SceneGroupPoint row in FB_SceneGroupPointProvider.Instance.ListData)
        {
            if (row.SceneID != sceneId) continue;
            // Names carry the group and row id; ShowGroup and the auto search match on the prefix
            // "GroupPoint_<group>_". The trailing underscore keeps group 1 from matching group 12,
            // and random points never match.
            GameObject go = new GameObject("GroupPoint_" + row.GroupPointID + "_" + row.Id);
            go.transform.position = new Vector3(row.PosX, 0, row.PosZ);
            // Points start hidden; a mission has to activate its group to show them.
            go.SetActive(false);
            m_Points.Add(go);
            SceneGroupPoints.Add(row.Id);
        }
        // NPCs are rebuilt before the missions' points are regenerated.
        Singleton<ObjManager>.Instance.InitSceneNpcs(sceneId);
        MissionManager missions = GameManager.gameManager.MissionManager;
        foreach (MissionUnit unit in missions.Missions.MissionDict.Values)
        {
            FB_MissionBase row = FB_MissionBaseProvider.Instance.GetDataById(unit.MissionId);
            // Only accepted missions with a base row regenerate their points.
            if (row != null && unit.State == EMission_State.E_STATE_ACCEPTED) missions.GenGroupPoint(unit, row);
        }
        missions.OnChangeScene();
    }

    private static int GroupOf(int missionId)
    {
        FB_MissionBase row = FB_MissionBaseProvider.Instance.GetDataById(missionId);
        // Only collect-item missions have a group; any other mission gives -1.
        FB_MissionCollectItem collect = row != null && row.LogicType == (int)EMission_Logic_Type.E_LOGIC_COLLECT_ITEM ? FB_MissionCollectItemProvider.Instance.GetDataById(row.LogicID) : null;
        return collect != null ? collect.GroupPointID : -1;
    }

    private void ShowGroup(int groupId, bool show)
    {
        foreach (GameObject go in m_Points) if (go != null && go.name.StartsWith("GroupPoint_" + groupId + "_")) go.SetActive(show);
    }

    public void ActiveMissionGroupPoint(int missionId)
    {
        int group = GroupOf(missionId);
        // A mission without a group (-1) changes nothing.
        if (group < 0) return;
        // Records which group this mission holds, so deactivating it later can tell whether other
        // missions still need that group.
        m_ActiveByMission[missionId] = group;
        ShowGroup(group, true);
    }

    public void DeAvctiveMissionGroupPoint(int missionId)
    {
        int group;
        if (!m_ActiveByMission.TryGetValue(missionId, out group)) return;
        m_ActiveByMission.Remove(missionId);
        // The group is hidden only when no other mission still holds it. For example, with
        // missions 5 and 6 both on group 3, deactivating 5 leaves group 3 shown.
        if (!m_ActiveByMission.ContainsValue(group)) ShowGroup(group, false);
    }

    /// <summary>A random-position point (packed in the mission's Param[4]: scene*1000000 + x*1000 + z).</summary>
    public void AddRandomGroupPoint(MissionUnit unit)
    {
        int packed = unit.Param[(int)EMission_Param_Index.EMPI_NExtPointToTargetSceneID];
        // For example, packed 2012034 belongs to scene 2; a point for any other scene is ignored.
        if (packed / (int)EScenePathData.OneMillion != GameManager.gameManager.RunningScene) return;
        // Any earlier random point of this mission is removed first, so each mission has at most
        // one.
        DestoryRandomGroupPoint(unit.MissionId);
        GameObject go = new GameObject("RandomGroupPoint_" + unit.MissionId);
        // With packed 2012034: 2012034 % 1000000 = 12034, divided by 1000 gives x = 12, and
        // 2012034 % 1000 gives z = 34. Coordinates are whole units.
        go.transform.position = new Vector3(packed % (int)EScenePathData.OneMillion / (int)EScenePathData.OneThousand, 0, packed % (int)EScenePathData.OneThousand);
        m_Points.Add(go);
    }

    public void DestoryRandomGroupPoint(int missionId)
    {
        // Random points are found by name only.
        GameObject go = m_Points.Find(p => p != null && p.name == "RandomGroupPoint_" + missionId);
        if (go == null) return;
        m_Points.Remove(go);
        UnityEngine.Object.Destroy(go);
    }

    /// <summary>Walks to the nearest shown point of the group (the server counts the pick-ups).</summary>
    public void AutoSearchByCollectItemId(bool useShoe, bool mount, int groupPointId, int count)
    {
        Obj_MainPlayer player = Singleton<ObjManager>.Instance.MainPlayer;
        // A count of zero or less starts no search.
        if (player == null || count <= 0) return;
        GameObject best = null;
        // Only shown points of the group qualify; distances are recomputed for each comparison.
        foreach (GameObject go in m_Points)
            if (go != null && go.activeSelf && go.name.StartsWith("GroupPoint_" + groupPointId + "_")
                && (best == null || Vector3.Distance(go.transform.position, player.transform.position) < Vector3.Distance(best.transform.position, player.transform.position)))
                best = go;
        if (best == null) return;
        Vector3 p = best.transform.position;
        // Walks to the point on the ground (y 0) with no mission id and a 0.5 stop range.
        GameManager.gameManager.AutoSearch.BuildPath(new AutoSearchPoint(GameManager.gameManager.RunningScene, p.x, p.z, 0, -1, 0, useShoe), mount, false, 0.5f);
    }
}

/// <summary>Trigger areas of enter-area missions held in the scene.</summary>
public partial class AreaItemManager
{
    /// <summary>
    /// Adding a mission already present changes nothing.
    /// </summary>
    public void AddAreaItem(int missionId) { if (!SceneAreaItems.Contains(missionId)) SceneAreaItems.Add(missionId); }
    public void RemoveAreaItem(int missionId) { SceneAreaItems.Remove(missionId); }
}

/// <summary>Mission guides: the guide each mission activated, and the limits reached (accept or complete of a mission).</summary>
public partial class GuideManager
{
    /// <summary>
    /// Maps mission id to guide type; a new activation for the same mission replaces the old one.
    /// </summary>
    public readonly Dictionary<int, int> MissionGuides = new Dictionary<int, int>();
    public readonly List<KeyValuePair<GameDefine_Globe.EGuideActiveType, int>> LimitChanges = new List<KeyValuePair<GameDefine_Globe.EGuideActiveType, int>>();
    /// <summary>
    /// Changes are appended in order and duplicates are kept.
    /// </summary>
    public void OnGuideLimitChange(GameDefine_Globe.EGuideActiveType type, int param) { LimitChanges.Add(new KeyValuePair<GameDefine_Globe.EGuideActiveType, int>(type, param)); }
    public void ActiveMissionGuide(int guideTypeId, int missionId) { MissionGuides[missionId] = guideTypeId; }
    public void DisposeMissionGuide(int missionId) { MissionGuides.Remove(missionId); }
}

namespace Games.GlobeDefine
{
    public partial class GameDefine_Globe
    {
        public enum EGuideActiveType { GuideActive_AcceptMission = 1, GuideActive_CompleteMission = 2 }
    }
}

public partial class FittingManager { public bool IsFitting; }

/// <summary>The camera distance missions 77/78 set and restore.</summary>
public partial class CameraLogic
{
    public float MarkedDistance = 10f;
    /// <summary>
    /// MarkDistance must run before ResetBloodDistance; otherwise the reset restores the initial
    /// 10.
    /// </summary>
    public void MarkDistance() { MarkedDistance = Distance; }
    public void SetCameraDistance(float distance) { Distance = distance; }
    public void ResetBloodDistance() { Distance = MarkedDistance; }
}

public partial class AuctionManager { public int GotoItemId; }

public partial class GfxLogicBrige { public int CurMainMissionId = -1; }

public partial class PlayerData
{
    public bool SetCameraDisByMission, FinishSpecMission;
    public float CombatPowerDelayTime;
    /// <summary>0: the normal dimension.</summary>
    public int DimensionId;
    /// <summary>Below 0: no guild.</summary>
    public long GuildId = -1;
    public int JumpToActivityId;
    public Vector3 ChatUrlPosition;
    public int ChangeJobLevel;
    public ItemPack TmpBackPack = new ItemPack();
    public PlayerBaseAttr m_MainPlayerBaseAttr = new PlayerBaseAttr();
    public PlayerBaseAttr MainPlayerBaseAttr { get { return m_MainPlayerBaseAttr; } }
    public InlayInfo InlayData = new InlayInfo();
    public MissionSection MissionSectionData = new MissionSection();
    public YuanShenInfo YuanShenData = new YuanShenInfo();

    public class PlayerBaseAttr
    {
        /// <summary>The role's name (GC_EnterGame).</summary>
        public string RoleName = "";
        /// <summary>
        /// Both values are read live from PlayerData on each access.
        /// </summary>
        public int Level { get { return GameManager.gameManager.PlayerDataPool.AttrData.Level; } }
        public int ChangeJobLevel { get { return GameManager.gameManager.PlayerDataPool.ChangeJobLevel; } }
    }
    public class InlayInfo { public int CurrentItemId; }
    public class MissionSection { public int MissionSectionProc; }
    public class YuanShenInfo { public int ShowExpId; public int GetYuanShenShowExpId() { return ShowExpId; } }
}

namespace Games.Player
{
    public partial class PlayerMoney
    {
        /// <summary>
        /// Regular and bound YuanBao are kept apart; bound YuanBao reads MONEY_BANDGOLD.
        /// </summary>
        public long GetMoney_YuanBao() { return GetMoney(MONEYTYPE.MONEY_YUANBAO); }
        public long GetMoney_BindYuanBao() { return GetMoney(MONEYTYPE.MONEY_BANDGOLD); }
    }
}

namespace Games.Item
{
    public partial class CItem
    {
        /// <summary>Seconds until the item can be used again (no item has a cooldown here).</summary>
        public float GetItemCDTimeLeft() { return 0f; }
    }

    public partial class ItemPack
    {
        public const int CAPACITY = 100;
        public List<CItem> ItemList { get { return GetList(); } }
        /// <summary>
        /// Free slots: 93 items leave 7. The result goes negative if the list holds more than 100
        /// items.
        /// </summary>
        public int GetCanContainerSize() { return CAPACITY - GetList().Count; }
    }
}

namespace Games.Scene
{
    public partial class ActiveScene
    {
        private GameObject m_MissionSceneEffect;
        /// <summary>The parent of the mission scene effects.</summary>
        public GameObject MissionSceneEffect { get { if (m_MissionSceneEffect == null) m_MissionSceneEffect = new GameObject("MissionSceneEffect"); return m_MissionSceneEffect; } }
        /// <summary>The ground under a point: the ground plane, y 0.</summary>
        public static Vector3 GetTerrainPosition(Vector3 pos) { return new Vector3(pos.x, 0, pos.z); }
    }
}

public static partial class StrDictionary
{
    /// <summary>A client string with the player's name for "#N".</summary>
    public static string GetClientDictionaryString_WithNameSex(int id, params object[] args) { return GetClientString_WithNameSex(GetClientDictionaryString(id, args)); }
    public static string GetClientString_WithNameSex(string text)
    {
        Obj_MainPlayer player = Singleton<ObjManager>.Instance.MainPlayer;
        // Null text gives "". Every "#N" becomes the main player's GameObject name, or is removed
        // when there is no player.
        return text == null ? "" : text.Replace("#N", player != null && player.gameObject != null ? player.gameObject.name : "");
    }
}

public static partial class Utils
{
    /// <summary>A server direction (radians, 0 along +z) as a rotation.</summary>
    public static Quaternion DirServerToClient(float dir) { return Quaternion.Euler(0, dir * Mathf.Rad2Deg, 0); }
}

public partial class UpAndRedPointManager
{
    public ESelectType SelectType { get; set; }
    /// <summary>Held missions that give exp towards a level (not themselves level missions).</summary>
    public List<int> GetLevelMissionList()
    {
        // A new list is built on each call: every held mission whose base row exists and is not of
        // the level logic type, sorted by ascending id.
        List<int> ret = new List<int>();
        foreach (MissionUnit unit in GameManager.gameManager.MissionManager.Missions.MissionDict.Values)
        {
            FB_MissionBase row = FB_MissionBaseProvider.Instance.GetDataById(unit.MissionId);
            if (row != null && row.LogicType != (int)EMission_Logic_Type.E_LOGIC_LEVEL) ret.Add(unit.MissionId);
        }
        ret.Sort();
        return ret;
    }
}

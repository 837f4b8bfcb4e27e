/*
 * Builds the main screen's layout and routes events to it. Awake binds seven regions, records
 * where each anchor sits for ResetAnchor, fills the region dictionaries keyed by MainPanelEnum
 * values, and takes the centre templates. It then opens the sub-panels and menus and registers the
 * event handlers last; OnDestroy removes the same handlers. GetObjByAnchor finds a widget by
 * region and key. AddCallBackFunc and InvokeLoadCallBack share m_LoadingCallBacks and m_Loaded, so
 * each sub-panel is loaded once and every caller gets the object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The main screen's own part: binds the view (region roots, their tweens and dictionaries, the
/// centre templates), loads the sub-panels, and registers the events that drive the show, close,
/// slide and fade methods of the other two parts.
/// </summary>
public partial class NewMianUIControlLogic : ComponentBase
{
	/// <summary>
	/// For the seven bound regions these hold each anchor's "Tween" child, not the anchor itself.
	/// m_CenterRoot is the "Center" child found directly and has no tween.
	/// </summary>
	private GameObject m_TopLeftRoot, m_TopRoot, m_TopRightRoot, m_LeftRoot, m_CenterRoot, m_BottomLeftRoot, m_BottomRoot, m_BottomRightRoot;
	/// <summary>
	/// Keys are MainPanelEnum values cast to int. A key not added gives null from GetObjByAnchor.
	/// </summary>
	private readonly Dictionary<int, GameObject> m_TopLeftDict = new Dictionary<int, GameObject>();
	private readonly Dictionary<int, GameObject> m_TopDict = new Dictionary<int, GameObject>();
	private readonly Dictionary<int, GameObject> m_TopRightDict = new Dictionary<int, GameObject>();
	private readonly Dictionary<int, GameObject> m_LeftDict = new Dictionary<int, GameObject>();
	private readonly Dictionary<int, GameObject> m_CenterDict = new Dictionary<int, GameObject>();
	private readonly Dictionary<int, GameObject> m_BottomLeftDict = new Dictionary<int, GameObject>();
	private readonly Dictionary<int, GameObject> m_BottomDict = new Dictionary<int, GameObject>();
	private readonly Dictionary<int, GameObject> m_BottomRightDict = new Dictionary<int, GameObject>();

	/// <summary>
	/// BindRegion takes each of these from the region's "Tween" child.
	/// </summary>
	private TweenPosition m_TopTweenPosition, m_TopRightTweenPosition, m_TopLeftTweenPosition, m_BottomTweenPosition,
		m_BottomLeftTweenPosition, m_BottomRightTweenPosition, m_LeftTweenPostion;
	private TweenPosition m_KuaFuActivityLeftTween, m_KuaFuActivityTopRightTween, m_KuaFuActivityBottomTween, m_KuaFuActivityBottomRightTween;

	/// <summary>
	/// These are the children of "Templates", found once in Awake.
	/// </summary>
	private GameObject m_Center_CollectItemUI, m_Center_EventQueueUI, m_Center_ProgressBarUI, m_Center_NpcPaoPao,
		m_Center_PassiveSkillUI, m_Center_KuaFuActivity, m_Bottom_MissionDesc;
	private GameObject m_progressBarGo;

	private UIPanel m_Panel;
	/// <summary>Alpha step per frame of the mask fades, and the delay before the minimap tip.</summary>
	private float m_CloseDuration = 0.1f;
	/// <summary>
	/// m_TopOut is 1000 units up. ShowKuaFuActivityUI moves the hidden KuaFu panel there as well as
	/// deactivating it.
	/// </summary>
	private Vector3 m_ClosePos = new Vector3(0f, -10000f, 0f);
	private Vector3 m_TopOut = new Vector3(0f, 1000f, 0f);
	private bool m_bIsClose, m_bIsTweenEnd = true, m_IsShowKuaFuUI;
	private bool defaultVisible = true;

	/// <summary>Region anchors and where the layout put them (ResetAnchor puts them back).</summary>
	private readonly Dictionary<Transform, Vector3> m_AnchorPos = new Dictionary<Transform, Vector3>();
	/// <summary>Sub-panel loads: the callbacks waiting for a key, and the keys already loaded.</summary>
	private readonly Dictionary<int, List<LoadCallBack>> m_LoadingCallBacks = new Dictionary<int, List<LoadCallBack>>();
	/// <summary>
	/// Once a key is here, AddCallBackFunc runs new callbacks at once instead of queueing them.
	/// </summary>
	private readonly Dictionary<int, GameObject> m_Loaded = new Dictionary<int, GameObject>();

	/// <summary>
	/// The regions must be bound before the dictionary adds, which read the roots. Every child
	/// named here must exist, or the Find(...).gameObject calls throw NullReferenceException.
	/// </summary>
	public override void Awake()
	{
		m_Panel = gameObject.GetComponent<UIPanel>();
		m_TopLeftRoot = BindRegion("TopLeft", out m_TopLeftTweenPosition);
		m_TopRoot = BindRegion("Top", out m_TopTweenPosition);
		m_TopRightRoot = BindRegion("TopRight", out m_TopRightTweenPosition);
		m_LeftRoot = BindRegion("Left", out m_LeftTweenPostion);
		m_BottomLeftRoot = BindRegion("BottomLeft", out m_BottomLeftTweenPosition);
		m_BottomRoot = BindRegion("Bottom", out m_BottomTweenPosition);
		m_BottomRightRoot = BindRegion("BottomRight", out m_BottomRightTweenPosition);
		// Top-left maps id 206 to the sliding root itself. The other regions map their ids to
		// named children of their roots.
		m_TopLeftDict.Add((int)MainPanelEnum.TopLeftAnchor, m_TopLeftRoot);
		m_TopDict.Add((int)MainPanelEnum.TopActivity, m_TopRoot.transform.Find("Activity").gameObject);
		m_TopDict.Add((int)MainPanelEnum.TopNotice, m_TopRoot.transform.Find("Notice").gameObject);
		m_TopRightDict.Add((int)MainPanelEnum.TopRightMenu, m_TopRightRoot.transform.Find("Menu").gameObject);
		m_LeftDict.Add((int)MainPanelEnum.LeftMenu, m_LeftRoot.transform.Find("Menu").gameObject);
		m_BottomLeftDict.Add((int)MainPanelEnum.BottomLeftMenu, m_BottomLeftRoot.transform.Find("Menu").gameObject);
		m_CenterRoot = gameObject.transform.Find("Center").gameObject;
		Transform templates = gameObject.transform.Find("Templates");
		m_Center_CollectItemUI = templates.Find("CollectItemUI").gameObject;
		m_Center_EventQueueUI = templates.Find("EventQueueUI").gameObject;
		m_Center_ProgressBarUI = templates.Find("ProgressBarUI").gameObject;
		m_Bottom_MissionDesc = templates.Find("MissionDesc").gameObject;
		m_Center_NpcPaoPao = templates.Find("NpcPaoPao").gameObject;
		m_Center_PassiveSkillUI = templates.Find("PassiveSkillUI").gameObject;
		m_Center_KuaFuActivity = templates.Find("KuaFuActivity").gameObject;

		_OpenChatRoom(); _OpenMissionShortCut(); _OpenFreeVipTipUI(); _OpenFindExpBallBtn(); _OpenXianShiMiaoSha2UI();
		_OpenChatUI(); _OpenPlayerExpRoot(); _OpenSystemNoticeUI(); _OpenAutoFindWayUI(); _OpenAutoCambatPanel();
		_OpenLimitActivityRoot(); _OpenCenterMarryUI(); _OpenBottomLeftRide(); _OpenFlyTakeOff(); _OpenPhoneInfo();
		_OpenJoyStickRoot(); _OpenFlyRoot(); _OpenSkillRoot(); _OpenNoticeUI(); _OpenTargetInfoBoard();
		InitCenter();
		_OpenGameMenus();
		InitGreenHandUI();
		// Registration comes last, so handlers such as ShowKuaFuActivityUI only run once the
		// dictionaries are filled.
		RegisterEvents(true);
	}

	public override void OnDestroy()
	{
		// This passes false to the same method, so every handler added in Awake is removed with
		// the same delegate.
		RegisterEvents(false);
	}

	/// <summary>A region: its anchor (placed by the layout) and the sliding root under it, parent of its widgets.</summary>
	private GameObject BindRegion(string name, out TweenPosition tween)
	{
		// The position is recorded before any layout change, so ResetAnchor can restore it.
		Transform anchor = gameObject.transform.Find(name);
		m_AnchorPos[anchor] = anchor.localPosition;
		Transform root = anchor.Find("Tween");
		tween = root.GetComponent<TweenPosition>();
		return root.gameObject;
	}

	private void RegisterEvents(bool on)
	{
		CEventManager ev = CEventManager.Instance;
		// Both lambdas capture on, so one list of calls both registers and unregisters. There are
		// two lambdas because the handler types differ (Action and Action<int>); for example,
		// MoveSpecialForMainUI is passed once under each type.
		Action<EEventType, Action> reg = (e, handler) => { if (on) ev.RegisterEvent(e, handler); else ev.UnRegisterEvent(e, handler); };
		Action<EEventType, Action<int>> regInt = (e, handler) => { if (on) ev.RegisterEvent(e, handler); else ev.UnRegisterEvent(e, handler); };
		reg(EEventType.Event_MainPlayerDie, MoveUIByDead);
		reg(EEventType.Event_MainPlayerRelive, ResetSpecialForMainUI);
		reg(EEventType.Event_MoveSpecialForMainUI, MoveSpecialForMainUI);
		regInt(EEventType.Event_MoveSpecialForMainUITime, MoveSpecialForMainUI);
		regInt(EEventType.Event_MoveSpecialForMainUI_CopyScene, MoveSpecialForMainUI_CopyScene);
		reg(EEventType.Event_ResetSpecialForMainUI, ResetSpecialForMainUI);
		regInt(EEventType.Event_ResetSpecialForMainUITime, ResetSpecialForMainUI);
		reg(EEventType.Event_DestinyCopySceneCollectEnd, OnDestinyCopySceneCollectEnd);
		reg(EEventType.Event_MainUIMaskFaceIn, MainUIMaskFaceIn);
		reg(EEventType.Event_FlyStateChange, ShowFlyRoot);
		reg(EEventType.Event_ShowSkillRoot, ShowSkillRoot);
		reg(EEventType.Event_CloseSkillRoot, CloseSkillRoot);
		reg(EEventType.Event_ShowAutoEquip, ShowAutoEquip);
		reg(EEventType.Event_CloseAutoEquip, CloseAutoEquip);
		reg(EEventType.Event_ShowBossAttention, ShowBossAttention);
		reg(EEventType.Event_CloseBossAttention, CloseBossAttention);
		reg(EEventType.Event_ShowEventQueue, ShowEventQueue);
		reg(EEventType.Event_CloseEventQueue, CloseEventQueue);
		reg(EEventType.Event_ShowNpcPaoPao, ShowNpcPaoPao);
		reg(EEventType.Event_CloseNpcPaoPao, CloseNpcPaoPao);
		reg(EEventType.Event_ShowBottomMission, ShowBottomMission);
		reg(EEventType.Event_CloseBottomMission, CloseBottomMission);
		reg(EEventType.Event_ShowPassiveSkillPanel, ShowPassiveSkillPanel);
		reg(EEventType.Event_ClosePassiveSkillPanel, ClosePassiveSkillPanel);
		// These take Action, bool and object payloads, which the two lambdas cannot carry, so each
		// direction is written out separately.
		if (on)
		{
			ev.RegisterEvent<Action>(EEventType.Event_MainUIMaskFaceOut, MainUIMaskFaceOut);
			ev.RegisterEvent<bool>(EEventType.Event_ShowProgressBar, DisposeProgressBarIsShow);
			ev.RegisterEvent<bool>(EEventType.Event_ShowKuaFuActivityUI, ShowKuaFuActivityUI);
			ev.RegisterEvent<object>(EEventType.Event_OpenFuncInit, OnFunctionOpen);
		}
		else
		{
			ev.UnRegisterEvent<Action>(EEventType.Event_MainUIMaskFaceOut, MainUIMaskFaceOut);
			ev.UnRegisterEvent<bool>(EEventType.Event_ShowProgressBar, DisposeProgressBarIsShow);
			ev.UnRegisterEvent<bool>(EEventType.Event_ShowKuaFuActivityUI, ShowKuaFuActivityUI);
			ev.UnRegisterEvent<object>(EEventType.Event_OpenFuncInit, OnFunctionOpen);
		}
	}

	/// <summary>A function opened: the novice layout gives way to the full one once bit 57 is on.</summary>
	private void OnFunctionOpen(object data)
	{
		// This tests bit 57 of the function-open flags on every open event. ShowCommonUI therefore
		// runs again on each later event while the bit stays set.
		if (BitOperator.GetBitFlag(GameManager.gameManager.PlayerDataPool.FunctionOpen, 57)) ShowCommonUI();
	}

	/// <summary>The KuaFu activity panel replaces the centre widgets while it shows.</summary>
	private void ShowKuaFuActivityUI(bool show)
	{
		// The flag is set even if the panel lookup below fails. The KuaFuActivity key must be in
		// the centre dictionary, since the result is used without a null check.
		m_IsShowKuaFuUI = show;
		GameObject go = GetObjByAnchor(EMainUIAchorType.Type_Center, (int)MainPanelEnum.KuaFuActivity);
		go.transform.localPosition = show ? Vector3.zero : m_TopOut;
		go.SetActive(show);
	}

	private GameObject GetObjByAnchor(EMainUIAchorType type, int id)
	{
		Dictionary<int, GameObject> dict;
		// The default branch covers TYpe_BottomRight and any value outside the enum.
		switch (type)
		{
			case EMainUIAchorType.Type_TopLeft: dict = m_TopLeftDict; break;
			case EMainUIAchorType.Type_Top: dict = m_TopDict; break;
			case EMainUIAchorType.Type_TopRight: dict = m_TopRightDict; break;
			case EMainUIAchorType.Type_Left: dict = m_LeftDict; break;
			case EMainUIAchorType.Type_Center: dict = m_CenterDict; break;
			case EMainUIAchorType.Type_BottomLeft: dict = m_BottomLeftDict; break;
			case EMainUIAchorType.Type_Bottom: dict = m_BottomDict; break;
			default: dict = m_BottomRightDict; break;
		}
		GameObject go;
		return dict.TryGetValue(id, out go) ? go : null;
	}

	/// <summary>Drops the "(Clone)" Instantiate adds, so paths in the main screen read as in the view.</summary>
	private void ResetObjName(GameObject go)
	{
		// "ChatUI(Clone)" becomes "ChatUI". Replace removes every occurrence, not just a trailing
		// one.
		go.name = go.name.Replace("(Clone)", "");
	}

	/// <summary>Puts the region anchors back where the layout placed them; bForce also snaps the
	/// sliding roots home.</summary>
	private void ResetAnchor(bool bForce)
	{
		// Only the seven anchors from BindRegion are recorded, so the centre is never moved here.
		// With bForce, each anchor's "Tween" child returns to zero.
		foreach (KeyValuePair<Transform, Vector3> kv in m_AnchorPos)
		{
			kv.Key.localPosition = kv.Value;
			if (bForce) kv.Key.Find("Tween").localPosition = Vector3.zero;
		}
	}

	/// <summary>
	/// True when the key is loading (the callback is queued) or loaded (it runs at once); false when
	/// the caller must start the load, the key now counting as loading with the callback queued.
	/// </summary>
	private bool AddCallBackFunc(int key, LoadCallBack delfunc)
	{
		// Example for key 5: the first call finds nothing, creates the list, queues the callback
		// and returns false, so the caller starts the load. A second call before the load ends
		// queues its callback and returns true. InvokeLoadCallBack then runs both. Any later call
		// runs its callback immediately.
		GameObject go;
		if (m_Loaded.TryGetValue(key, out go))
		{
			if (delfunc != null) delfunc(go);
			return true;
		}
		List<LoadCallBack> list;
		bool loading = m_LoadingCallBacks.TryGetValue(key, out list);
		if (!loading) m_LoadingCallBacks[key] = list = new List<LoadCallBack>();
		// A null callback still marks the key as loading, so the next caller will not start a
		// second load.
		if (delfunc != null) list.Add(delfunc);
		return loading;
	}

	private void InvokeLoadCallBack(int key, GameObject go)
	{
		// The object is stored before the callbacks run. A callback that calls AddCallBackFunc for
		// the same key then runs at once instead of queueing on a list already taken. If nothing
		// was queued, the object is still recorded.
		m_Loaded[key] = go;
		List<LoadCallBack> list;
		if (!m_LoadingCallBacks.TryGetValue(key, out list)) return;
		// The list is removed before it is walked, so the key no longer counts as loading while
		// its callbacks run.
		m_LoadingCallBacks.Remove(key);
		foreach (LoadCallBack cb in list) cb(go);
	}
}

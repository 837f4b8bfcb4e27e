/*
 * Routes game events by id to registered handlers that take zero to three arguments. Handlers are
 * kept as plain Delegates, one list per event id, in registration order. Fire matches the passed
 * values to each handler's own parameter list by reflection and invokes it dynamically, so any
 * FireEvent overload can reach any handler registered for that id.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>Every event id the game's files use.</summary>
public enum EEventType
{
    /// <summary>
    /// Members take implicit values in declaration order, so inserting one renumbers all that
    /// follow it.
    /// </summary>
    Event_AddItem,
    Event_BlessingRoleRed,
    Event_ChatWindowControl,
    Event_CheckAllRedPoint,
    Event_CheckUnLockWing,
    Event_CloseChatPanel_Shot,
    Event_CloseChatingSetPanel,
    Event_CloseHpEffect,
    Event_ClosePlacard,
    Event_CloseProgresSlider,
    Event_CloseQualitySetPanel,
    Event_CloseServerUI,
    Event_CommunityActivity,
    Event_ControlMenuEffect,
    Event_ControlMenuEffect_Blood,
    Event_ControlMenuEffect_ZhanJiaCS,
    Event_CreateCharError_SameName,
    Event_ExShopBuyTab,
    Event_FirstFunOpenTower,
    Event_FlyShowSkyUI,
    Event_FuLiPos,
    Event_GetNewPetSkill,
    Event_HideBottomMissionDesc,
    Event_InheritBtnOnClick,
    Event_InitActivityItemList,
    Event_InitAutoEquip,
    Event_InitBossAttention,
    Event_InitEndStoryUI,
    Event_InitMiniMapTip,
    Event_LoadingBegin,
    Event_MissionChange,
    Event_MissionComplete,
    Event_MoveSpecialForCreateRoleUICanSetTime,
    Event_NewFirstRechargeUIModelUpdate,
    Event_NewFirstSwitchTab,
    Event_OnDiamondTabSelect,
    Event_OnGCServerConfigBack,
    Event_OnLeftMenuClose,
    Event_OnLeftMenuOpen,
    Event_OnMainChatClose,
    Event_OnMenuClose,
    Event_OnMenuOpen,
    Event_OnOpenRechargeUI,
    Event_OpenFuncInit,
    Event_OpenRechargeUI,
    Event_OpenSkillEffectRoot,
    Event_RecyleActivityMenu,
    Event_ResetMoveSpecialForCreateRoleUICanSetTime,
    Event_SelectShutWeatherMgr,
    Event_SetActivityRedPointFlag,
    Event_SetDiamondCompoundPanelActiveTab,
    Event_SetMissionListSelect,
    Event_SetOtherMissionParam,
    Event_SetRechargeTipsLabel,
    Event_SetWeatherSystemState,
    Event_ShowActivateWingPanel,
    Event_ShowBottomMissionDesc,
    Event_ShowGetNewModelUI,
    Event_ShowRedPointOnFantacyWingTabBtn,
    Event_ShowRedPointOnWingBtn,
    Event_ShowSpecialTipItem,
    Event_SpecialBeginWeatherToMOV,
    Event_SpecialFinalWeatherToMOV,
    Event_StartSDKLogin,
    Event_StopAcRedBagEffect,
    Event_SwitchPanel,
    Event_TopRightDropListBtn,
    Event_UpdateActivityMenu,
    Event_UpdateActivityMenuRedPoint,
    Event_UpdateBottomMenuRedPoint,
    Event_UpdateGuildDinnerStageCount,
    Event_UpdateMissionList,
    Event_UpdateMissionParam,
    Event_UpdateMissionSectionReward,
    Event_UpdateMissionShortcut,
    Event_UpdatePreActivityMenu,
    Event_UpdateRechargeFirstBuyFlag,
    Event_UpdateShouHuInfo,
    Event_UpdateTopRightMenu,
    Event_UpdateWingChange,
    Event_UpdateWingPromoteItemCost,
    Event_UpdateWingPromoteLevel,
    Event_UpdateWingPromoteProgress,
    Event_UpdateYuanBao,
    Event_WingPanelPlayBreakEffect,
    // The main screen (NewMianUIControlLogic): what slides, fades, shows and closes its widgets.
    Event_MainPlayerDie,
    Event_MainPlayerRelive,
    Event_MoveSpecialForMainUI,
    Event_MoveSpecialForMainUITime,
    Event_MoveSpecialForMainUI_CopyScene,
    Event_ResetSpecialForMainUI,
    Event_ResetSpecialForMainUITime,
    Event_DestinyCopySceneCollectEnd,
    Event_MainUIMaskFaceOut,
    Event_MainUIMaskFaceIn,
    Event_ShowProgressBar,
    Event_ShowKuaFuActivityUI,
    Event_FlyStateChange,
    Event_ShowSkillRoot,
    Event_CloseSkillRoot,
    Event_ShowAutoEquip,
    Event_CloseAutoEquip,
    Event_ShowBossAttention,
    Event_CloseBossAttention,
    Event_ShowEventQueue,
    Event_CloseEventQueue,
    Event_ShowNpcPaoPao,
    Event_CloseNpcPaoPao,
    Event_ShowBottomMission,
    Event_CloseBottomMission,
    Event_ShowPassiveSkillPanel,
    Event_ClosePassiveSkillPanel,
}

/// <summary>
/// Event hub: handlers of 0 to 3 arguments per event id. Registering the same handler twice keeps
/// one entry. A fire passes as many of its arguments as the handler takes.
/// </summary>
public class CEventManager
{
    public static readonly CEventManager Instance = new CEventManager();
    /// <summary>
    /// A list is created on the first registration for an id and is never removed from the
    /// dictionary, only emptied.
    /// </summary>
    private readonly Dictionary<EEventType, List<Delegate>> m_Handlers = new Dictionary<EEventType, List<Delegate>>();

    private void Add(EEventType e, Delegate handler)
    {
        if (handler == null) return;
        List<Delegate> list;
        if (!m_Handlers.TryGetValue(e, out list)) m_Handlers[e] = list = new List<Delegate>();
        // Delegate equality compares target and method, so registering the same method on the same
        // object again is ignored. A lambda created anew each time counts as a distinct handler.
        if (!list.Contains(handler)) list.Add(handler);
    }

    private void Remove(EEventType e, Delegate handler)
    {
        List<Delegate> list;
        // Removing a handler that was never registered, or from an event with no list, does
        // nothing.
        if (handler != null && m_Handlers.TryGetValue(e, out list)) list.Remove(handler);
    }

    public void RegisterEvent(EEventType e, Action handler) { Add(e, handler); }
    public void RegisterEvent<T>(EEventType e, Action<T> handler) { Add(e, handler); }
    public void RegisterEvent<T1, T2>(EEventType e, Action<T1, T2> handler) { Add(e, handler); }
    public void RegisterEvent<T1, T2, T3>(EEventType e, Action<T1, T2, T3> handler) { Add(e, handler); }
    public void UnRegisterEvent(EEventType e, Action handler) { Remove(e, handler); }
    public void UnRegisterEvent<T>(EEventType e, Action<T> handler) { Remove(e, handler); }
    public void UnRegisterEvent<T1, T2>(EEventType e, Action<T1, T2> handler) { Remove(e, handler); }
    public void UnRegisterEvent<T1, T2, T3>(EEventType e, Action<T1, T2, T3> handler) { Remove(e, handler); }

    /// <summary>Marks an event whose handlers stay for the whole run (WeatherManager's); this hub drops no handlers, so there is nothing more to keep.</summary>
    public void AddResidentEventList(EEventType e) { }

    public void FireEvent(EEventType e) { Fire(e); }
    public void FireEvent(EEventType e, object arg) { Fire(e, arg); }
    public void FireEvent<T>(EEventType e, T arg) { Fire(e, arg); }
    /// <summary>The one-argument form with an extra value the listeners do not take.</summary>
    public void FireEvent<T>(EEventType e, T arg, object extra) { Fire(e, arg); }
    public void FireEvent<T1, T2>(EEventType e, T1 arg1, T2 arg2) { Fire(e, arg1, arg2); }
    public void FireEvent<T1, T2, T3>(EEventType e, T1 arg1, T2 arg2, T3 arg3) { Fire(e, arg1, arg2, arg3); }
    /// <summary>
    /// The fourth value reaches no handler, since registration allows at most three parameters.
    /// </summary>
    public void FireEvent<T1, T2, T3, T4>(EEventType e, T1 arg1, T2 arg2, T3 arg3, T4 arg4) { Fire(e, arg1, arg2, arg3, arg4); }

    private void Fire(EEventType e, params object[] args)
    {
        List<Delegate> list;
        if (!m_Handlers.TryGetValue(e, out list) || list.Count == 0) return;
        // The loop walks a copy, so a handler may register or unregister during the fire. A
        // handler removed mid-fire still runs this time.
        foreach (Delegate handler in list.ToArray())
        {
            // Values are matched by position to the handler's own parameters, and any extra values
            // are dropped.
            ParameterInfo[] ps = handler.Method.GetParameters();
            object[] call = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
                call[i] = i < args.Length && args[i] != null ? args[i] : (ps[i].ParameterType.IsValueType ? Activator.CreateInstance(ps[i].ParameterType) : null);
            // An exception thrown inside a handler is logged with its inner exception, and the
            // remaining handlers still run.
            try { handler.DynamicInvoke(call); }
            catch (TargetInvocationException ex) { LogModule.ErrorLog(e + ": " + ex.InnerException); }
        }
    }
}

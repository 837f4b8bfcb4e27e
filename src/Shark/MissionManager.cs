/*
 * Client-side mission controller that keeps the player's missions in a MissionContainer, sends
 * accept, submit, abandon and skip requests to the server, and reacts when the server's answers
 * arrive through AddMission, SetMissionState, SetMissionParam, SetMissionCommitFlag and
 * DelMission. Each of those update methods changes the container first and only then refreshes NPC
 * mission boards and fires UI events, so listeners read the new state. Optional callbacks passed
 * to the request methods are parked in three dictionaries and run once when the matching
 * notification comes back. The four static config tables are loaded by the constructor, which must
 * run before static helpers such as IsMissionNeedFilter read them. The remaining code chooses an
 * auto-path target, NPC dialog, story or UI panel for each mission logic type, builds tracking
 * text by expanding #F, #P and #C markers, and assembles reward lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using hotfix.FB;
using Games.Item;
using System.Text.RegularExpressions;
using UnityEngine;
using Games.LogicObj;
using Games.Mission;
using Games.Network;
using Games.Scene;
using Games.GlobeDefine;
using Games.SceneInstanceRules;

namespace Shark
{
    /// <summary>
    /// Several methods reach the manager through GameManager.gameManager.MissionManager rather than
    /// this, so they act on whatever instance that property currently holds.
    /// </summary>
    public class MissionManager
    {
        private const int MISSION_FIRST = 1;
        /// <summary>
        /// SyncMissionDict replaces this object with a new container, so code that stored the old
        /// reference keeps reading a snapshot that is no longer updated.
        /// </summary>
        public MissionContainer Missions = new MissionContainer();
        /// <summary>
        /// Created lazily by the first SyncMissionDict call. SetMissionCommitFlag dereferences it
        /// when bCommited is true, so a full sync has to arrive before the first commit
        /// notification.
        /// </summary>
        public MissionCache MissionCache;

        /// <summary>
        /// NGUI-style color tags in "[rrggbb]" form; text they open is closed with "[-]".
        /// m_DoneMissionColor prefixes finished-mission text and m_ParamColor wraps "done/total"
        /// counters in RegexParamColor.
        /// </summary>
        public const string m_MainMissionColor = "[f5de98]";
        public const string m_DicMissionColor = "[ffffff]";
        public const string m_DoneMissionColor = "[5FFFB9]";
        public const string m_ParamColor = "[53c7ff]";

        /// <summary>
        /// Callback shape for accept, submit and abandon notifications; it receives the mission id
        /// taken from the server notification.
        /// </summary>
        public delegate void MissionDelegate(int nMissionId);

        /// <summary>
        /// Keyed by a combined id: mission id plus round config id times EN_ID_Multi_Factor, with
        /// the invalid markers mapped to 0. OnMissionAccepted builds the same key, runs the
        /// delegate once and removes it.
        /// </summary>
        private Dictionary<int, MissionDelegate> m_MissionAcceptDelegates = new Dictionary<int, MissionDelegate>();
        /// <summary>
        /// Keyed by plain mission id. Only the first delegate registered for an id is kept; later
        /// ones are ignored until OnMissionSumbit fires and removes the entry.
        /// </summary>
        private Dictionary<int, MissionDelegate> m_MissionSubmitDelegates = new Dictionary<int, MissionDelegate>();
        /// <summary>
        /// Keyed by plain mission id with the same first-wins rule; drained by OnMissionAbandon.
        /// </summary>
        private Dictionary<int, MissionDelegate> m_MissionAbandonDelegates = new Dictionary<int, MissionDelegate>();

        public bool DoubleExpOption = false;
        /// <summary>
        /// Once the player ticks the checkbox in the skip confirmation box, MissionSkip stops
        /// asking for daily (DailyMissionSkipOption) or guild (GuildMissionSkipOption) round skips
        /// and sends the request directly.
        /// </summary>
        public bool DailyMissionSkipOption = false;
        public bool GuildMissionSkipOption = false; 

        /// <summary>
        /// Set by Mission_Skip and cleared in AutoPathFindToAccept's normal path. While true, the
        /// E_TARGET_110_ENTER_COPYSCENE case of OnMissionScriptAcceptedClick does nothing.
        /// </summary>
        public bool IsStopAutoOnAccept = false;

        /// <summary>
        /// Static, so every instance shares the same tables; each constructor call reloads all four
        /// from their providers.
        /// </summary>
        static private Dictionary<int, FB_MissionBase> missionBaseData = null;
        static private Dictionary<int, FB_MissionLimit> missionLimitData = null;
        static private Dictionary<int, FB_MissionDictionary> missionDic = null;
        static private Dictionary<int, FB_MissionRoundConfig> roundConfigs = null;

        // 星空任务特效
        private Dictionary<int, GameObject> m_MissionSceneEffectDict = new Dictionary<int, GameObject>();
        // 主线任务id
        public int CurMainMissionId = -1;

        // 正在重新查找的NPC
        private int m_nIsSelectingId = -1;

        //点击transmit造成Tips弹出次数控制
        public bool IsBagfullTipsShow { get; set; }
        
       
        /// <summary>
        /// Loads the base, limit, dictionary and round-config tables into the static fields; almost
        /// every lookup below goes through these dictionaries.
        /// </summary>
        public MissionManager()
        {
            missionBaseData = FB_MissionBaseProvider.Instance.GetData();
            missionLimitData = FB_MissionLimitProvider.Instance.GetData();
            missionDic = FB_MissionDictionaryProvider.Instance.GetData();
            roundConfigs = FB_MissionRoundConfigProvider.Instance.GetData();

            // Starts false; OnAutoSearchFinish_CollectItem sets it after the first bag-full tip,
            // and that tip is suppressed while it stays true.
            IsBagfullTipsShow = false;
        }
        
        #region 任务特效
        /// <summary>
        /// Only drops the dictionary entries; the effect GameObjects are not destroyed here, so a
        /// later AddEffect for the same id spawns a new object.
        /// </summary>
        public void ClearMissionSceneEffect()
        {
            m_MissionSceneEffectDict.Clear();
        }

        /// <summary>
        /// Replays an effect already spawned for this id, or spawns it, parents it under the active
        /// scene's MissionSceneEffect node and records it, so at most one object exists per effect
        /// id.
        /// </summary>
        public void AddEffect(int nMissionSceneEffectId)
        {
            Obj_MissionSceneEffectClient objEffect = null;
            GameObject objGo;
            if (m_MissionSceneEffectDict.TryGetValue(nMissionSceneEffectId, out objGo))
            {
                // CheckAndCreateObj returns the Obj_MissionSceneEffectClient component on the
                // existing GameObject so Play can restart it without spawning again.
                objEffect = ObjFactory.Inst.CheckAndCreateObj<Obj_MissionSceneEffectClient>(objGo, true);
                objEffect.Play();
            }
            else
            {
                objGo = Singleton<ObjManager>.Instance.CreateMissionSceneEffectObj(nMissionSceneEffectId);
                // Without an active scene the new object stays unparented but is still recorded,
                // so RemoveEffect can find and destroy it later.
                if (GameManager.gameManager.ActiveScene != null)
                {
                    objGo.transform.parent = GameManager.gameManager.ActiveScene.MissionSceneEffect.transform;
                }

                m_MissionSceneEffectDict.Add(nMissionSceneEffectId, objGo);
            }
        }

        /// <summary>
        /// Stops the effect component, forgets the id and destroys the GameObject; an id that was
        /// never added is ignored.
        /// </summary>
        public void RemoveEffect(int nMissionSceneEffectId)
        {
            GameObject objGo;
            if (m_MissionSceneEffectDict.TryGetValue(nMissionSceneEffectId, out objGo))
            {
                Obj_MissionSceneEffectClient objEffect = ObjFactory.Inst.CheckAndCreateObj<Obj_MissionSceneEffectClient>(objGo, true);
                objEffect.Stop();
                m_MissionSceneEffectDict.Remove(nMissionSceneEffectId);

                GameObject.Destroy(objGo);
            }
        }
        #endregion

        /// <summary>
        /// Order matters: the unit is stored before OnMissionAccepted runs, because that method
        /// looks it up with GetMissionUnit to create group points, area items and accept-time auto
        /// pathing.
        /// </summary>
        public void AddMission(SMDMissionUnit vMissionUnit)
        {
            Missions.AddMissionUnit(vMissionUnit);
            OnMissionAccepted(vMissionUnit.MissionId);
            OnMissionChanged();

            FB_MissionBase vMissionBase;
            // Accepting a main-line mission makes it the current main mission and mirrors the id
            // into GfxLogicBrige.
            if (missionBaseData.TryGetValue(vMissionUnit.MissionId, out vMissionBase) == true)
            {
                if (vMissionBase.MissionType == (int)EMission_Type.E_TYPE_MAIN)
                {
                    CurMainMissionId = vMissionUnit.MissionId;
                    GfxLogicBrige.Instance.CurMainMissionId = CurMainMissionId;
                }
            }

            // These two specific mission ids switch the weather system off when accepted.
            if (vMissionUnit.MissionId == 66 || vMissionUnit.MissionId == 78)
            {
                CEventManager.Instance.FireEvent<bool>(EEventType.Event_SetWeatherSystemState, false);
            }
        }

        /// <summary>
        /// Removes the unit and refreshes the shortcut and list; abandon callbacks are not run here
        /// but in OnMissionAbandon.
        /// </summary>
        public void DelMission(int nMissionId)
        {
            Missions.DelMissionUnit(nMissionId);
            OnMissionChanged();

            CEventManager.Instance.FireEvent(EEventType.Event_UpdateMissionShortcut);
            CEventManager.Instance.FireEvent(EEventType.Event_UpdateMissionList);
        }

        /// <summary>
        /// The container is updated before OnMissionStateChange, which may start the can-complete
        /// flow when the new state is E_STATE_FINISH; nSelectNum is carried through to that flow.
        /// </summary>
        public void SetMissionState(int nMissionId, int nMissionState, int nSelectNum = 1)
        {
            Missions.SetMissionState(nMissionId, nMissionState);
            OnMissionChanged();

            OnMissionStateChange(nMissionId, nMissionState, nSelectNum);
        }

        public EMission_State GetMissionState(int nMissionId)
        {
            return Missions.GetMissionState(nMissionId);
        }

        /// <summary>
        /// OnMissionParamChange reads the new parameter values back from the unit, so the container
        /// must be written first.
        /// </summary>
        public void SetMissionParam(int nMissionId, int nParamIndex, int nParamValue)
        {
            Missions.SetMissionParam(nMissionId, nParamIndex, nParamValue);
            OnMissionChanged();

            OnMissionParamChange(nMissionId);
        }

        /// <summary>
        /// Handles a full mission snapshot from the server: the whole container is rebuilt, the
        /// cache is created on first use and synced with the commit list, and the current main
        /// mission id is derived only if it is still unknown (-1).
        /// </summary>
        public void SyncMissionDict(SMDMission smdMissions)
        {

            if (this.MissionCache == null)
            {
                MissionCache = new MissionCache();
            }
            Missions = new MissionContainer(smdMissions);

            this.MissionCache.SyncServerMissionCommit();

            OnMissionChanged();

            // With missions held, the first main-line mission met in dictionary enumeration order
            // becomes current. With none held, the predecessor of the first acceptable main
            // mission is used, so if mission 105 is acceptable and its PreMission is 104,
            // CurMainMissionId becomes 104 and OnMainMissionPathSearch can later follow its
            // NextMissionID.
            if (this.CurMainMissionId == -1)
            {
                if (Missions.MissionDict.Count > 0)
                {
                    Dictionary<int, MissionUnit>.Enumerator Iter = Missions.MissionDict.GetEnumerator();

                    while (Iter.MoveNext())
                    {
                        FB_MissionBase vMissionBase;
                        if (missionBaseData.TryGetValue(Iter.Current.Key, out vMissionBase) == true)
                        {
                            if (vMissionBase.MissionType == (int)EMission_Type.E_TYPE_MAIN)
                            {
                                CurMainMissionId = Iter.Current.Key;
                                GfxLogicBrige.Instance.CurMainMissionId = CurMainMissionId;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    List<int> vCanAcceptList = this.MissionCache.GetMissionCanAccept((int)EMission_Type.E_TYPE_MAIN);
                    if (vCanAcceptList.Count > 0)
                    {
                        int nFirstMissionId = vCanAcceptList[0];
                        FB_MissionLimit vLimit = FB_MissionLimitProvider.Instance.GetDataById(nFirstMissionId);
                        if (vLimit != null)
                        {
                            // A PreMission of -1 means no predecessor, and CurMainMissionId then
                            // stays -1.
                            if (vLimit.PreMission != -1)
                            {
                                CurMainMissionId = vLimit.PreMission;
                                GfxLogicBrige.Instance.CurMainMissionId = CurMainMissionId;
                            }
                        }
                    }
                    // The list came from MyListPool, so it is handed back here and must not be
                    // used afterwards.
                    MyListPool<int>.Recycle(vCanAcceptList);
                }
            }
        }

        /// <summary>
        /// Param must be a boxed int; the accept request is only sent if the mission is not already
        /// in the committed set.
        /// </summary>
        public void AcceptFirstMission(object Param)
        {
            int nMissionId = (int)Param;
            if (!IsMissionHaveDone(nMissionId))
            {
                Mission_Accept(nMissionId);
            }
        }

        /// <summary>
        /// When the server confirms a commit, the mission leaves the cache's pending-commit set and
        /// the submit flow (callbacks, next-mission chaining, completion UI) runs; a false flag
        /// only updates the container.
        /// </summary>
        public void SetMissionCommitFlag(int nMissionId, bool bCommited, bool showDialogue)
        {
            Missions.SetMissionCommit(nMissionId, bCommited);
            OnMissionChanged();
            if (bCommited == true)
            {
                this.MissionCache.RemoveCommitMission(nMissionId);
                OnMissionSumbit(nMissionId, showDialogue);
            }
        }

        /// <summary>
        /// Story and dialog callbacks deliver the id as object; Convert.ToInt32 accepts a boxed int
        /// or a numeric string.
        /// </summary>
        public void Mission_Accept_Auto(object nMissionId)
        {
            Mission_Accept(Convert.ToInt32(nMissionId));
        }

        /// <summary>
        /// Sends the accept request and, if given, registers a one-shot delegate. The key drops
        /// invalid markers to 0: for mission 12 with no round the key is 12, while a round config 3
        /// gives 12 + 3 × EN_ID_Multi_Factor.
        /// </summary>
        public void Mission_Accept(int nMissionId, MissionDelegate acceptDelegate = null,
            int nRoundConfigId = (int)ConstantConfig.EMission_Round.EN_No_Round, int nSelectNum = 1)
        {
            CG_MissionAccept vMsg = new CG_MissionAccept();
            vMsg.missionId = nMissionId;
            vMsg.roundId = nRoundConfigId;
            vMsg.selectNum = nSelectNum;
            NetworkSystem.Instance.SendMessage(vMsg);

            int nAcceptMissionId = nMissionId == (int)ConstantConfig.EMission_Round.EN_Invalid_Mission_Value ? 0 : nMissionId;
            int nAcceptMissionRoundConfigId = nRoundConfigId == (int)ConstantConfig.EMission_Round.EN_Invalid_Round_Value ? 0 : nRoundConfigId;
            // OnMissionAccepted zeroes the mission part of the key for any mission with a round
            // config, so for round missions a delegate registered here only fires if the request
            // carried mission id 0 or EN_Invalid_Mission_Value.
            int nAcceptId = nAcceptMissionId + nAcceptMissionRoundConfigId
                * (int)ConstantConfig.EMission_Round.EN_ID_Multi_Factor;
            // An existing entry for the same key is kept and the new delegate is dropped.
            if (acceptDelegate != null && !m_MissionAcceptDelegates.ContainsKey(nAcceptId))
            {
                m_MissionAcceptDelegates.Add(nAcceptId, acceptDelegate);
            }
        }

        /// <summary>
        /// Callback form used by PlayStoryDiaLog after the pre-submit story dialog.
        /// </summary>
        private void Mission_Sumbit_Auto(object nMissionId)
        {
            Mission_Submit(Convert.ToInt32(nMissionId));
        }

        /// <summary>
        /// Arrival callback for the fly bus built in AutoPathFindToAccept; the first argument
        /// carries the mission id and an empty argument list is ignored.
        /// </summary>
        private void Mission_Submit_Bus(params object[] objs)
        {
            if (objs.Length < 1)
            {
                return;
            }

            int nMissionId = Convert.ToInt32(objs[0]);
            Mission_Submit(nMissionId);

        }

        /// <summary>
        /// Sends the completion request with the chosen reward count, bind id and double-exp flag,
        /// then keeps the first submit delegate registered for this id until OnMissionSumbit runs
        /// it.
        /// </summary>
        public void Mission_Submit(int nMissionId, MissionDelegate submitDelegate = null, long nBindId = -1, bool bDoubleExp = false, int nSelectNum = 1)
        {
            CG_MissionComplete vMsg = new CG_MissionComplete();
            vMsg.selectNum = nSelectNum;
            vMsg.missionId = nMissionId;
            vMsg.bindId = nBindId; 

            vMsg.doubleExp = bDoubleExp;

            NetworkSystem.Instance.SendMessage(vMsg);

            if (submitDelegate != null && !m_MissionSubmitDelegates.ContainsKey(nMissionId))
            {
                m_MissionSubmitDelegates.Add(nMissionId, submitDelegate);
            }

            //提交交星骸任务时请求一次隐藏物品功能数据
            if (nMissionId == 82)
            {
                // Submitting this mission also sends a CG_PlayJump_Ask request.
                CG_PlayJump_Ask playerMsg = new CG_PlayJump_Ask();
               NetworkSystem.Instance.SendMessage(playerMsg);
            }
        }

        /// <summary>
        /// Sends the abandon request; the delegate runs from OnMissionAbandon when the server
        /// confirms.
        /// </summary>
        public void Mission_Abandon(int nMissionId, MissionDelegate abandonDelegate = null)
        {
            CG_MissionAbandon vMsg = new CG_MissionAbandon();
            vMsg.missionId = nMissionId;
            NetworkSystem.Instance.SendMessage(vMsg);

            if (abandonDelegate != null && !m_MissionAbandonDelegates.ContainsKey(nMissionId))
            {
                m_MissionAbandonDelegates.Add(nMissionId, abandonDelegate);
            }
        }

        /// <summary>
        /// Raises IsStopAutoOnAccept before sending, so the next mission's copy-scene auto entry is
        /// held back until AutoPathFindToAccept clears the flag.
        /// </summary>
        public void Mission_Skip(int nMissionId, int nIndex)
        {
            IsStopAutoOnAccept = true;
            CG_MissionSkip vMsg = new CG_MissionSkip();
            vMsg.MissionId = nMissionId;
            vMsg.Index = nIndex;
            NetworkSystem.Instance.SendMessage(vMsg);
        }

        /// <summary>
        /// Level changes can change which missions NPCs offer, so NPC mission boards and the
        /// shortcut are refreshed.
        /// </summary>
        public void OnLevelUp()
        {
            Singleton<ObjManager>.Instance.UpdateNpcMissionBoard();
            CEventManager.Instance.FireEvent(EEventType.Event_UpdateMissionShortcut);
        }

        //原身等级改变条件变化
        public void OnYuanShenLevelUp()
        {
            Singleton<ObjManager>.Instance.UpdateNpcMissionBoard();
            CEventManager.Instance.FireEvent(EEventType.Event_UpdateMissionShortcut);
        }

        /// <summary>
        /// Item limits in CanAcceptMission depend on backpack counts, so boards are refreshed when
        /// items change.
        /// </summary>
        public void OnItemChange()
        {
            Singleton<ObjManager>.Instance.UpdateNpcMissionBoard();
        }

        public void OnMissionChanged()
        {
            Singleton<ObjManager>.Instance.UpdateNpcMissionBoard();
        }

        /// <summary>
        /// Mission display depends on the running scene (copy-scene filtering, enter-area targets),
        /// so list, shortcut and section reward views are told to refresh.
        /// </summary>
        public void OnChangeScene()
        {
            CEventManager.Instance.FireEvent(EEventType.Event_UpdateMissionShortcut);
            CEventManager.Instance.FireEvent(EEventType.Event_UpdateMissionList);
            CEventManager.Instance.FireEvent(EEventType.Event_UpdateMissionSectionReward);
        }

        /// <summary>
        /// Runs after a new unit is stored. Mission 77 saves the current camera distance and sets
        /// it to 14; mission 78 restores it and clears the flag, so the two ids bracket a span with
        /// a fixed camera distance. Those camera steps run even if the id is missing from the base
        /// table.
        /// </summary>
        public void OnMissionAccepted(int nMissionId)
        {
            if (nMissionId == 77)
            {
                GameManager.gameManager.PlayerDataPool.SetCameraDisByMission = true;
                CameraLogic.Instance.MarkDistance();
                CameraLogic.Instance.SetCameraDistance(14.0f);
            }

            if (nMissionId == 78)
            {
                CameraLogic.Instance.ResetBloodDistance();

                GameManager.gameManager.PlayerDataPool.SetCameraDisByMission = false;
            }

            FB_MissionBase vMissionBase;
            // Ids missing from the base table stop here: no accept delegate, events, effects or
            // auto pathing.
            if (missionBaseData.TryGetValue(nMissionId, out vMissionBase) == false)
            {
                return;
            }

            // Delegate key as in Mission_Accept, except any mission with a round config uses only
            // the round part: SubId 3 gives 3 × EN_ID_Multi_Factor whatever the mission id.
            int nStaticId = nMissionId == -1 ? 0 : nMissionId;
            int nRoundConfigId = vMissionBase.SubId == (int)ConstantConfig.EMission_Round.EN_Invalid_Round_Value ? 0 : vMissionBase.SubId;
            if (nRoundConfigId > 0)
            {
                nStaticId = 0;
            }
            int nDelegateId = nStaticId + nRoundConfigId * (int)ConstantConfig.EMission_Round.EN_ID_Multi_Factor;
            if (m_MissionAcceptDelegates != null && m_MissionAcceptDelegates.ContainsKey(nDelegateId))
            {
                // The delegate is invoked before removal, so it runs exactly once per matching
                // accept notification.
                m_MissionAcceptDelegates[nDelegateId](nMissionId);
                m_MissionAcceptDelegates.Remove(nDelegateId);
            }

            // Fired with -1 before the shortcut and list refresh.
            CEventManager.Instance.FireEvent<int>(EEventType.Event_SetOtherMissionParam, -1);

            CEventManager.Instance.FireEvent(EEventType.Event_UpdateMissionShortcut);
            CEventManager.Instance.FireEvent(EEventType.Event_UpdateMissionList);

            // A missing dictionary row skips everything below: bottom description, accept effect,
            // group points, story or auto pathing and the guide hook.
            FB_MissionDictionary vDictionary = FB_MissionDictionaryProvider.Instance.GetDataById(nMissionId);
            if (vDictionary == null)
            {
                return;
            }

            //引导框显示
            if (vDictionary.BottomDict != -1 && !Singleton<FittingManager>.Instance.IsFitting)
            {
                // Skipped while a FittingManager fitting is in progress; OnMissionSumbit hides the
                // description under the same conditions.
                CEventManager.Instance.FireEvent<int>(EEventType.Event_ShowBottomMissionDesc,nMissionId);
            }

            // SceneEffectIdApt names the effect and EftTypeApt decides whether
            // MissionSceneEffectOpt opens or closes it.
            if (vDictionary.SceneEffectIdApt != -1)
            {
                MissionSceneEffectOpt(vDictionary.SceneEffectIdApt, vDictionary.EftTypeApt);
            }

            MissionUnit vUnit = GetMissionUnit(nMissionId);

            // Group points and area triggers need the stored unit; without it the step is skipped.
            if (vUnit != null)
            {
                GenGroupPoint(vUnit, vMissionBase);
                if (vMissionBase.LogicType == (int)EMission_Logic_Type.E_LOGIC_ENTER_AREA)
                {
                    GameManager.gameManager.AreaItemManager.AddAreaItem(nMissionId);
                }
            }

            // With a mid-mission story, AutoPathFindToAccept runs as the dialog's callback with
            // the mission id; otherwise it runs at once. The target NPC passed to the dialog may
            // be null if that NPC is not in the scene.
            if (vMissionBase.MidMissionStoryID != -1)
            {
                FB_RoleBaseAttr vNpcData = FB_RoleBaseAttrProvider.Instance.GetDataById(vMissionBase.AcceptDataID);
                if (vNpcData != null)
                {
                    Obj_NPC objTarget = Singleton<ObjManager>.GetInstance().
                        FindObjCharacterInSceneByRoleBaseId(vNpcData.Id) as Obj_NPC;
                    Singleton<DialogCore>.Instance.SetStoryDialog(objTarget, vMissionBase.MidMissionStoryID,AutoPathFindToAccept, nMissionId);                                  
                }
            }
            else
            {
                AutoPathFindToAccept(nMissionId);
            }

            GameManager.gameManager.GuideManager.OnGuideLimitChange(GameDefine_Globe.EGuideActiveType.GuideActive_AcceptMission, nMissionId);
        }
        /// <summary>
        /// Used both directly and as a story callback, so it takes the id as object. Only two
        /// mission ids map to a FunctionBase row (74 to 10, 104 to 17); any other id looks up -1.
        /// </summary>
        public void FunctionOpen(object vDataObj, int nSelectNum = 1)
        {
            int nMissionId = int.Parse(vDataObj.ToString());

            int nFuncBaseID = -1;
            if (nMissionId == 74)
                nFuncBaseID = 10;
            if (nMissionId == 104)
                nFuncBaseID = 17;

            FB_FunctionBase vData = FB_FunctionBaseProvider.Instance.GetDataById(nFuncBaseID);

            // The function row is passed in the event once the tips UI has loaded; the event
            // carries null when no row was found.
            UIManager.ShowUI(UIInfo.FunctionOpenTipsUI, ((bSync, vParams) =>
            {
                CEventManager.Instance.FireEvent<FB_FunctionBase>(EEventType.Event_OpenFuncInit, vData);
            }));
        }

        /// <summary>
        /// Submit delegates run first, even for ids missing from the base table. After that, the
        /// two function-unlock missions branch off, and every other mission may chain to its next
        /// mission and shows either the completion panel or the chapter-end screen.
        /// </summary>
        public void OnMissionSumbit(int nMissionId, bool showDialogue)
        {
            if (m_MissionSubmitDelegates != null && m_MissionSubmitDelegates.ContainsKey(nMissionId))
            {
                m_MissionSubmitDelegates[nMissionId](nMissionId);
                m_MissionSubmitDelegates.Remove(nMissionId);
            }
            FB_MissionBase vMissionBase;
            if (missionBaseData.TryGetValue(nMissionId, out vMissionBase) == true)
            {
                // Mission 79 sets FinishSpecMission on the player data as well as taking the
                // normal submit path.
                if (nMissionId == 79)
                {
                    GameManager.gameManager.PlayerDataPool.FinishSpecMission = true;
                }
                // Mission 104 plays its story movie with FunctionOpen as the callback, and mission
                // 74 opens its function tip at once; both skip next-mission chaining and
                // completion UI.
                if (nMissionId == 104)
                {
                    int StoryMovId = vMissionBase.StoryMovId;
                    if (StoryMovId != -1)
                    {
                        Singleton<StoryManager>.Instance.Play(StoryMovId, FunctionOpen, nMissionId);
                    }
                }
                else if (nMissionId == 74)
                {
                    FunctionOpen(nMissionId);
                }
                else
                {
                    Obj_NPC vSelectNpc = null;
                    // NextMissionID -1 means no chain. For auto-accept chains the next mission is
                    // accepted through its pre-mission story dialog; if the next mission has no
                    // such story, nothing is accepted here.
                    if (vMissionBase.NextMissionID != -1)
                    {
                        if(vMissionBase.IsAutoAptMission)
                        {
                            FB_MissionBase vNextMissionBase;
                            if (missionBaseData.TryGetValue(vMissionBase.NextMissionID, out vNextMissionBase) == true)
                            {
                                if (vNextMissionBase.PreMissionStoryID != -1)
                                {
                                    Singleton<DialogCore>.Instance.SetStoryDialog(
                                        null, vNextMissionBase.PreMissionStoryID, Mission_Accept_Auto, vMissionBase.NextMissionID, showDialogue);
                                }
                            }
                        }
                        else
                        {
                            // Non-auto chains open the completing NPC's dialog for the next
                            // mission, but only if that NPC is in the scene and offers that
                            // mission under CanAcceptMission.
                            FB_RoleBaseAttr vNpcData = FB_RoleBaseAttrProvider.Instance.GetDataById(vMissionBase.CompleteDataID);
                            if (vNpcData != null)
                            {
                                Obj_NPC objTarget = Singleton<ObjManager>.GetInstance().
                                    FindObjCharacterInSceneByRoleBaseId(vNpcData.Id) as Obj_NPC;
                                if (objTarget != null)
                                {
                                    if (GameManager.gameManager.MissionManager.IsNpcMissionCanAccepted(
                                        objTarget, vMissionBase.NextMissionID))
                                    {
                                        // CurMissionUnit is set before ShowNpcDialog so the dialog
                                        // opens on the next mission; the unit is new and not
                                        // stored in the container.
                                        Singleton<DialogCore>.Instance.CurMissionUnit = new MissionUnit(vMissionBase.NextMissionID);
                                        Singleton<DialogCore>.Instance.ShowNpcDialog(objTarget);
                                        vSelectNpc = objTarget;
                                    }
                                }
                            }
                        }
                    }                

                    // The completion panel receives the base row, the dialog flag and the NPC
                    // picked above, which is null when no dialog was opened.
                    if (vMissionBase.IsMissionComplete == true)
                    {
                        // Sets a 0.5 combat power delay on the player data before the completion
                        // panel is shown.
                        GameManager.gameManager.PlayerDataPool.CombatPowerDelayTime = 0.5f;
                        UIManager.ShowUI(UIInfo.MissionComplete, ((bSync, vPavam) =>
                         {
                             GameObject objUI = UIManager.GetUIByUIInfo(UIInfo.MissionComplete);
                             MissionCompleteLogic missionCompleteLogic = ComponentFactory.Inst.CheckAndCreateComponent<MissionCompleteLogic>(objUI);
                             missionCompleteLogic.InitMissionComplete(vMissionBase, showDialogue, vSelectNpc);
                         }));
                    }
                    else
                    {
                        // Chapter-ending missions, except SM_ZENTA, clear cached UI, popups and
                        // tips and open the end-story screen. The extra arguments are read back by
                        // OpenUIOnCall_MissionChap at indices 0 to 3 in this exact order.
                        if (vMissionBase.ChapterStringID != -1)
                        {
                            if (vMissionBase.Id != (int)ESpecialMissionId.SM_ZENTA)
                            {
                                UIManager.ClearAllCacheUI();
                                UIManager.ClosePopUIRoot();
                                UIManager.CloseAllTipUI();  //任务完成

                                UIManager.ShowUI(UIInfo.EndStoryUI, OpenUIOnCall_MissionChap, vMissionBase.ChapterStringID, vSelectNpc, nMissionId, vMissionBase.ChapterNameStringID);
                            }
                        }
                    }
                }
                
                // Guide cleanup and the complete-mission guide trigger run for every mission found
                // in the base table, after whichever branch above was taken.
                GameManager.gameManager.GuideManager.DisposeMissionGuide(nMissionId);
                GameManager.gameManager.GuideManager.OnGuideLimitChange(GameDefine_Globe.EGuideActiveType.GuideActive_CompleteMission, nMissionId);
                
                if (nMissionId == (int)EMCType.MCType_MainMission_102)
                {
                    // The schools panel opens only when the EMDI_ID_Upgrage_Guild_Count mission
                    // data value is 0.
                    if (GameManager.gameManager.MissionManager.Missions.GetMissionDataById(EMissionDataId.EMDI_ID_Upgrage_Guild_Count) == 0)
                    {
                        UIManager.CloseAllTipUI();
                        UIManager.ShowUI(UIInfo.Schools, null);
                    }
                }

                // 155外务阁提升界面
                if (nMissionId == (int)EMCType.MCType_MainMission_155)
                {
                    if (GameManager.gameManager.MissionManager.Missions.GetMissionDataById(EMissionDataId.EMDI_ID_Upgrage_Guild_Count) == 0)
                    {
                        // 升级
                        UIManager.ShowUI(UIInfo.GuildNumUpgradeUI, null);
                    }
                }

                    // 隐藏底部任务描述
                FB_MissionDictionary dictionary = FB_MissionDictionaryProvider.Instance.GetDataById(nMissionId);
                // Mirrors the show step in OnMissionAccepted: the bottom description is hidden
                // only when the row has one and no fitting is in progress.
                if (dictionary != null && dictionary.BottomDict != -1 && !Singleton<FittingManager>.Instance.IsFitting)
                {
                    CEventManager.Instance.FireEvent<int>(EEventType.Event_HideBottomMissionDesc, nMissionId);
                }
            }
        }

        /// <summary>
        /// param follows the ShowUI argument order in OnMissionSumbit: [0] chapter string id, [1]
        /// NPC or null, [2] mission id, [3] chapter name string id.
        /// </summary>
        private void OpenUIOnCall_MissionChap(bool bSucc, object[] param)
        {
            UIManager.CloseUI(UIInfo.HUDChatTip);    // 进结束界面关闭聊天Tips
            int nChapterID = (int)param[0];
            int nChapterNameID = (int)param[3];
            int nMissionId = (int)param[2];
            Obj_NPC npc = param[1] as Obj_NPC;
            CEventManager.Instance.FireEvent<int, int, int,Obj_NPC>(EEventType.Event_InitEndStoryUI, nChapterID, nChapterNameID, nMissionId,npc);
        }

        /// <summary>
        /// Runs the abandon delegate once, refreshes the views, then removes the mission's group
        /// points and area trigger. Auto pathing stops unless the mission is a copy-map mission;
        /// guide cleanup runs even for ids missing from the base table.
        /// </summary>
        public void OnMissionAbandon(int nMissionId)
        {
            if (m_MissionAbandonDelegates != null && m_MissionAbandonDelegates.ContainsKey(nMissionId))
            {
                m_MissionAbandonDelegates[nMissionId](nMissionId);
                m_MissionAbandonDelegates.Remove(nMissionId);
            }

            CEventManager.Instance.FireEvent(EEventType.Event_UpdateMissionShortcut);
            CEventManager.Instance.FireEvent(EEventType.Event_UpdateMissionList);

            FB_MissionBase vMissionBase;
            if (missionBaseData.TryGetValue(nMissionId, out vMissionBase) == true)
            {
                DelGroupPoint(vMissionBase);
                if (vMissionBase.LogicType == (int)EMission_Logic_Type.E_LOGIC_ENTER_AREA)
                {
                    GameManager.gameManager.AreaItemManager.RemoveAreaItem(nMissionId);
                }

                if (!IsCopyMission(nMissionId))
                {
                    GameManager.gameManager.AutoSearch.Stop();
                }
            }

            GameManager.gameManager.GuideManager.DisposeMissionGuide(nMissionId);
        }

        /// <summary>
        /// Runs when a mission reaches E_STATE_FINISH. Both the base and dictionary rows are
        /// required; it applies the completion scene effect, removes group points and area
        /// triggers, then heads for submission, either directly or after a completion story.
        /// </summary>
        public void OnMissionCanCompleted(int nMissionId, int nSelectNum = 1)
        {
            FB_MissionBase vMissionBase;
            if (missionBaseData.TryGetValue(nMissionId, out vMissionBase) == false)
            {
                return;
            }

            FB_MissionDictionary vDictionary;
            if (missionDic.TryGetValue(nMissionId, out vDictionary) == false)
            {
                return;
            }

            if (vDictionary.SceneEffectIdCpt != -1)
            {
                MissionSceneEffectOpt(vDictionary.SceneEffectIdCpt, vDictionary.EftTypeCpt);
            }

            DelGroupPoint(vMissionBase);

            if (vMissionBase.LogicType == (int)EMission_Logic_Type.E_LOGIC_ENTER_AREA)
            {
                if (GameManager.gameManager.AreaItemManager != null)
                {
                    GameManager.gameManager.AreaItemManager.RemoveAreaItem(nMissionId);
                }
            }

            int nCompleteStory = vMissionBase.StoryMovId;
            // Missions 74 and 104 are excluded because their story or tip runs when the mission is
            // submitted, in OnMissionSumbit.
            if (nCompleteStory != -1 && nMissionId != 74 && nMissionId != 104)
            {
                Singleton<StoryManager>.Instance.Play(nCompleteStory, AutoPathFindToSumbit, nMissionId);
            }
            else
            {
                AutoPathFindToSumbit(nMissionId, nSelectNum);
            }

            // For mission 1208, network message processing is paused, a story plays whose callback
            // ResetMsgState resumes it, and the player is sent to the cut-scene scene. Messages
            // stay unprocessed until that story callback fires.
            if (nMissionId == 1208)
            {
                Games.Network.NetworkSystem.Instance.CanProcessMsg = false;
                Singleton<StoryManager>.Instance.Play((int)EStory_Id.SI_CLEM_EXPLORE, ResetMsgState);
                CG_WorldTrans vMsg = new CG_WorldTrans();
                vMsg.SceneId = (int)Scene.SceneID._EnterCutScene;
                Singleton<ObjManager>.Instance.MainPlayer.ChangeScene(vMsg);
            }
        }

        /// <summary>
        /// Story callback signature; the arguments are ignored.
        /// </summary>
        private void ResetMsgState(object obj, int nParam = 1)
        {
            Games.Network.NetworkSystem.Instance.CanProcessMsg = true;
        }

        /// <summary>
        /// Accept-time auto pathing. The id is read through ToString, so a boxed int or a numeric
        /// string both work. While a low-level main mission is pending, daily round missions only
        /// flag the main mission instead of moving the player.
        /// </summary>
        private void AutoPathFindToAccept(object missionIdObj)
        {
            int nMissionId = int.Parse(missionIdObj.ToString());
            FB_MissionDictionary vDictionary;
            if (missionDic.TryGetValue(nMissionId, out vDictionary) == false)
            {
                return;
            }
            FB_MissionBase vMissionBase;
            if (missionBaseData.TryGetValue(nMissionId, out vMissionBase) == false)
            {
                return;
            }

            if( IsMainMissionLimitAutoSearch() && vMissionBase.SubId == (int)EMission_Round_Id.EMRI_Daily)
            {
                SetMainMissionDirty();
            }
            else
            {
                // Pathing happens only when the dictionary enables auto find path and the mission
                // does not need a transmit.
                if (vDictionary.IsAutoFindPath && vMissionBase.IsNeedTransmit == false)
                {
                    MissionUnit vUnit = GameManager.gameManager.MissionManager.GetMissionUnit(nMissionId);

                    // A unit still marked as can-accept or failed is marked accepted locally, so
                    // OnMissionAcceptedClick routes it to the accepted-mission paths.
                    if (vUnit.State == EMission_State.E_STATE_CAN_ACCEPT || vUnit.State == EMission_State.E_STATE_FAIL)
                    {
                        vUnit.State = EMission_State.E_STATE_ACCEPTED;
                    }

                    // Missions listed in BusConst.MissionIds ride a fly bus instead, unless they
                    // complete automatically, in which case the normal accepted click handles
                    // them.
                    int nFlyBusIndex = GetFlyBusIndex(nMissionId);
                    if (nFlyBusIndex == -1 || IsMissionAutoComplete(vUnit))
                    {
                        GameManager.gameManager.MissionManager.OnMissionAcceptedClick(vUnit, false, false);
                    }
                    else
                    {
                        // The destination is the last waypoint of that mission's bus route; when
                        // the route finishes, Mission_Submit_Bus receives the mission id and
                        // submits the mission.
                        Vector3 vPos = BusConst.BusPos[nFlyBusIndex][BusConst.BusPos[nFlyBusIndex].Length - 1];

                        float x = vPos.x;
                        float y = vPos.y;
                        float z = vPos.z;
                        int nCSceneId = GameManager.gameManager.RunningScene;
                        AutoSearchPoint vPoint = new AutoSearchPoint(nCSceneId, x, z, 0, vUnit.MissionId, y, false);
                        GameManager.gameManager.AutoSearch.BuildFlyBus(nFlyBusIndex, vPoint, Mission_Submit_Bus, nMissionId);
                    }
                }

                // Cleared only on this path, so after a skip the flag stays set while the
                // daily-restriction branch above is taken.
                IsStopAutoOnAccept = false;
            }
        }

        /// <summary>
        /// Submission-time routing after a mission can complete. The id is cast directly, so it
        /// must be a boxed int. The order is: last-round missions, then auto-complete missions,
        /// then the daily restriction, then a coroutine that walks to the submit NPC.
        /// </summary>
        private void AutoPathFindToSumbit(object nMissionIdObj,int nSelectNum = 1)
        {
            //65号任务特判
            int nMissionId = (int)nMissionIdObj;
            // Mission 065 first asks the server to place the player at a fixed point and moves the
            // local model there on the terrain at once, facing server direction 0, with the
            // auto-pathing camera; the normal flow below then continues.
            if (nMissionId == (int)EMCType.MCType_MainMission_065)
            {
                CG_RequestSetScenePos vMsg = new CG_RequestSetScenePos();
                vMsg.PosX = 190.05f;
                vMsg.PosZ = 158.77f;
                NetworkSystem.Instance.SendMessage(vMsg);

                //传送装置特殊处理:传送迅速
                Obj_MainPlayer objPlayer = Singleton<ObjManager>.Instance.MainPlayer;
                if (objPlayer != null)
                {
                    Vector3 newPos = ActiveScene.GetTerrainPosition(new Vector3(vMsg.PosX, 0, vMsg.PosZ));
                    objPlayer.gameObject.transform.localPosition = newPos;
                    objPlayer.gameObject.transform.rotation = Utils.DirServerToClient(0f);
                    CameraLogic.Instance.StartAutoPathingCamera();
                }
            }

            FB_MissionDictionary vDictionary;
            if (missionDic.TryGetValue(nMissionId, out vDictionary) == false)
            {
                return;
            }
            FB_MissionBase vMissionBase;
            if (missionBaseData.TryGetValue(nMissionId, out vMissionBase) == false)
            {
                return;
            }

            // Last-round entries are not submitted here. When the task script param equals
            // EMRT_PetMaxAndExIsMillion, the player is pathed to the perfect-guaji map point, and
            // ShowRoundRewardUI opens when that scene is reached.
            if (IsLastRoundMission(nMissionId))
            {
                if (IsMainMissionLimitAutoSearch() && vMissionBase.SubId == (int)EMission_Round_Id.EMRI_Daily)
                {
                    SetMainMissionDirty();
                }

                if (Missions.GetMissionParam(nMissionId, (int)EMission_Param_Index.EMPI_TaskScriptType) == 
                    (int)EMission_Round_Type.EMRT_PetMaxAndExIsMillion)
                {
                    FB_MiniMap vMiniMapData = MiniMapData.GetPerfectGuaJiMiniMapData();

                    if (vMiniMapData != null)
                    {
                        AutoSearchPoint vPoint = new AutoSearchPoint(vMiniMapData.Scene, vMiniMapData.PosX, vMiniMapData.PosZ, -1);

                        GameManager.gameManager.AutoSearch.BuildPath(vPoint,
                            true, true, 0.0f, TargetItemData.AutoSelectMonsterOnEnd, vMiniMapData.NpcID);
                        // Set after BuildPath so that the arrival delegate receives this mission
                        // id.
                        GameManager.gameManager.AutoSearch.SceneDelegateParam = nMissionId;
                        GameManager.gameManager.AutoSearch.OnArriveScene = ShowRoundRewardUI;

                    }
                }
            }
            else if (IsMissionAutoComplete(GetMissionUnit(nMissionId)))
            {
                // Auto-complete missions submit straight away, or after their pre-submit story,
                // with the caller's select count.
                AutoSubmitMission(vMissionBase, nSelectNum);
            }
            else
            {
                if (IsMainMissionLimitAutoSearch() && vMissionBase.SubId == (int)EMission_Round_Id.EMRI_Daily)
                {
                    SetMainMissionDirty();
                }
                else
                {
                    Obj_MainPlayer objPlayer = Singleton<ObjManager>.Instance.MainPlayer;
                    // Walking to the submit NPC is deferred to a coroutine that first waits out
                    // dimension time and item pickup.
                    if (vDictionary.IsCAutoFindPath && objPlayer != null)
                    {
                         StartCoroutineManager.inst.StartCoroutine(AutoPathFindToSumbitIEnumerator(nMissionId));
                    }
                }
            }
        }

        /// <summary>
        /// Linear search; the returned index also selects the route in BusConst.BusPos, which is
        /// indexed in parallel. Returns -1 when the mission has no bus.
        /// </summary>
        private int GetFlyBusIndex(int nMissionId)
        {
            for(int i=0;i< BusConst.MissionIds.Length; i++)
            {
                if (BusConst.MissionIds[i] == nMissionId)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Round missions mark their final entry by setting the EMPI_MissionType param to
        /// EMRT_RoundEnd.
        /// </summary>
        public bool IsLastRoundMission(int nMissionId)
        {
            int nType = Missions.GetMissionParam(nMissionId, (int)EMission_Param_Index.EMPI_MissionType);
            return nType == (int)EMission_Round_Type.EMRT_RoundEnd;
        }

        /// <summary>
        /// Returns true only when the player exists, is at or below EMRL_Limit_Level, and the first
        /// main mission met in enumeration is not an accepted level-gated one. Callers use true to
        /// stop daily round missions from auto pathing and to flag the main mission instead.
        /// </summary>
        public bool IsMainMissionLimitAutoSearch()
        {
            Obj_MainPlayer vMainPlayer = Singleton<ObjManager>.Instance.m_MainPlayer;

            if (vMainPlayer == null)
            {
                return false;
            }

            if (vMainPlayer.BaseAttr.Level > (int)EMission_Restraint_Level.EMRL_Limit_Level)
            {
                return false;
            }

            foreach (MissionUnit vUnit in Missions.MissionDict.Values)
            {
                if(vUnit!=null)
                {
                    FB_MissionBase vMissionBase;
                    if (missionBaseData.TryGetValue(vUnit.MissionId, out vMissionBase) == true)
                    {
                        if (vMissionBase.MissionType == (int)EMission_Type.E_TYPE_MAIN)
                        {
                            return !IsLevelLimitMainMission(vUnit);
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first held unit whose base row has this SubId, in dictionary enumeration
        /// order, or null.
        /// </summary>
        public MissionUnit GetRoundMission(int nMissionRoundConfigId)
        {
            foreach (MissionUnit vUnit in Missions.MissionDict.Values)
            {
                if (vUnit != null)
                {
                    FB_MissionBase vMissionBase;
                    if (missionBaseData.TryGetValue(vUnit.MissionId, out vMissionBase) == true)
                    {
                        if (vMissionBase.SubId == nMissionRoundConfigId)
                        {
                            return vUnit;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// With a pre-submit story the submission waits for the coroutine and the dialog callback,
        /// which submits with the default select count; otherwise the request goes out at once with
        /// nSelectNum.
        /// </summary>
        private void AutoSubmitMission(FB_MissionBase vMissionBase,int nSelectNum = 1)
        {
            if (vMissionBase.BeforeMissionStoryID != -1)
            {
                StartCoroutineManager.inst.StartCoroutine(PlayStoryDiaLog(vMissionBase));
            }
            else
            {
                Mission_Submit(vMissionBase.Id, null, -1, false, nSelectNum);
            }
        }

        /// <summary>
        /// Waits one frame. Inside a dimension (DimensionId != 0) it also waits DelayAffterCommit
        /// milliseconds plus one second, so 2000 gives 3.0 s, and then polls each frame until the
        /// dimension is left before showing the story; the dialog callback submits the mission.
        /// </summary>
        IEnumerator PlayStoryDiaLog(FB_MissionBase vMissionBase)
        {
            yield return new WaitForEndOfFrame();

            if (GameManager.gameManager.PlayerDataPool.DimensionId != 0)
            {
                if (vMissionBase != null && vMissionBase.DelayAffterCommit != -1)
                {
                    yield return new WaitForSeconds(vMissionBase.DelayAffterCommit / 1000.0f +1.0f);
                }
            }

            while (GameManager.gameManager.PlayerDataPool.DimensionId != 0)
            {
                yield return new WaitForEndOfFrame();
            }

            Singleton<DialogCore>.Instance.SetStoryDialog(null, vMissionBase.BeforeMissionStoryID, Mission_Sumbit_Auto, vMissionBase.Id, true);

        }

        /// <summary>
        /// Same waiting as PlayStoryDiaLog, but it also waits while drops are being picked up. The
        /// unit is looked up again afterwards because it may have been removed during the wait; if
        /// it is gone, nothing happens.
        /// </summary>
        IEnumerator AutoPathFindToSumbitIEnumerator(int nMissionId)
        {
            yield return new WaitForEndOfFrame();

            if (GameManager.gameManager.PlayerDataPool.DimensionId != 0)
            {
                FB_MissionBase vMissionBase;
                if (missionBaseData.TryGetValue(nMissionId, out vMissionBase) == true)
                {
                    if (vMissionBase.DelayAffterCommit != -1)
                    {
                        yield return new WaitForSeconds(vMissionBase.DelayAffterCommit / 1000.0f + 1.0f);
                    }
                }
            }

            while (GameManager.gameManager.PlayerDataPool.DimensionId != 0 || Singleton<DropItemManager>.Instance.IsPicking)
            {
                yield return new WaitForEndOfFrame();
            }

            MissionUnit unit = GameManager.gameManager.MissionManager.GetMissionUnit(nMissionId);
            if (unit != null)
            {
                GameManager.gameManager.MissionManager.OnMissionCompletedClick(unit, false);
            }

        }


        #region 任务特效

        /// <summary>
        /// Shared by the accept (Apt) and can-complete (Cpt) hooks.
        /// </summary>
        public void MissionSceneEffectOpt(int nEffectId, int nOpt)
        {
            // 0 关闭特效
            if (nOpt == (int)EMission_Main_102_Cpt.M102_Cpt_Close)
            {
                RemoveEffect(nEffectId);
            }
            // 其他 开启特效
            else
            {
                AddEffect(nEffectId);
            }
        }
        #endregion

        /// <summary>
        /// Refreshes the shortcut and list on every state change. E_STATE_FINISH also announces
        /// completion and starts the can-complete flow, and afterwards the daily and main-mission
        /// hints are updated.
        /// </summary>
        public void OnMissionStateChange(int nMissionId, int nMissionState, int nSelectNum = 1)
        {
            CEventManager.Instance.FireEvent(EEventType.Event_UpdateMissionShortcut);
            CEventManager.Instance.FireEvent(EEventType.Event_UpdateMissionList);

            if (nMissionState == (int)EMission_State.E_STATE_FINISH)
            {
                CEventManager.Instance.FireEvent<int>(EEventType.Event_MissionComplete, nMissionId);
                OnMissionCanCompleted(nMissionId,nSelectNum);
            }

            FB_MissionBase vMissionBase;
            if (missionBaseData.TryGetValue(nMissionId, out vMissionBase) == true)
            {
                if (IsMainMissionLimitAutoSearch() && vMissionBase.SubId == (int)EMission_Round_Id.EMRI_Daily)
                {
                    SetMainMissionDirty();
                }

                // A main mission that is now waiting on the player's level flags the daily round
                // mission with a hint.
                if (IsLevelLimitMainMission(GetMissionUnit(nMissionId)))
                {
                    SetRichangDirty();
                }
            }
        }

        /// <summary>
        /// Reacts to a progress update, reading values already written to the unit. &amp;&amp;
        /// binds tighter than ||, so auto combat starts on completion for collect-item missions, or
        /// for script tasks whose script type is 109 kill monster.
        /// </summary>
        public void OnMissionParamChange(int nMissionId)
        {
            CEventManager.Instance.FireEvent(EEventType.Event_UpdateMissionList);

            FB_MissionBase vMissionBase;
            if (missionBaseData.TryGetValue(nMissionId, out vMissionBase) == true)
            {
                MissionUnit vUnit = GetMissionUnit(nMissionId);
                if (vUnit != null)
                {
                    if (vUnit.Param[(int)EMission_Param_Index.EMPI_CompleteFlag] == (int)EMission_Complete_State.EMCS_COMPLETE)
                    {
                        if (vMissionBase.LogicType == (int)EMission_Logic_Type.E_LOGIC_COLLECT_ITEM ||
                        vMissionBase.LogicType == (int)EMission_Logic_Type.E_LOGIC_SCRIPT_TASK &&
                        vUnit != null && vUnit.Param[(int)EMission_Param_Index.EMPI_TaskScriptType] ==
                        (int)EScript_Logic_Type.E_Target109_Kill_Monster)
                        {
                            if (Singleton<ObjManager>.GetInstance().MainPlayer != null)
                            {
                                Singleton<ObjManager>.GetInstance().MainPlayer.EnterAutoCombat();
                                GameManager.gameManager.GroupPointsManager.DeAvctiveMissionGroupPoint(nMissionId);
                            }
                        }
                    }

                    // Progress tips skip copy-map missions. By operator precedence, the script
                    // type 104 test stands alone inside the parentheses, so it does not also
                    // require the script-task logic type.
                    if (vUnit.Param[(int)EMission_Param_Index.EMPI_CurProcess] > 0)
                    {
                        //副本任务不要飘tip
                        if (vMissionBase.MissionType != (int)EMission_Type.E_TYPE_COPY_MAP && 
                            (vMissionBase.LogicType == (int)EMission_Logic_Type.E_Logic_KillMonster || vMissionBase.LogicType == (int)EMission_Logic_Type.E_LOGIC_GEN_LOOT_ITEM
                            || vMissionBase.LogicType == (int)EMission_Logic_Type.E_LOGIC_SCRIPT_TASK &&
                            vUnit.Param[(int)EMission_Param_Index.EMPI_TaskScriptType] == (int)EScript_Logic_Type.E_TARGET_102_KILL_MONSTER ||
                            vUnit.Param[(int)EMission_Param_Index.EMPI_TaskScriptType] == (int)EScript_Logic_Type.E_TARGET_104_COLLECT_ITEM))
                        {
                            FB_MissionDictionary vDictionary;
                            if (missionDic.TryGetValue(nMissionId, out vDictionary) == true)
                            {
                                // A tip is shown only when the follow text has #F or #P markers,
                                // since only then does GetParamString produce changing numbers.
                                if (vDictionary.FollowText.Contains("#F") || vDictionary.FollowText.Contains("#P"))
                                {
                                    CEventManager.Instance.FireEvent<ESpecialMessageTipType, string>(EEventType.Event_ShowSpecialTipItem, ESpecialMessageTipType.Type_Mission, GetParamString(nMissionId));
                                }
                            }
                        }
                       
                        // Both the positive and the zero progress branches fire the update; a
                        // negative value fires nothing here, though the target-process check below
                        // may still fire, so listeners can get the event twice in one call.
                        CEventManager.Instance.FireEvent<int>(EEventType.Event_UpdateMissionParam, nMissionId);
                    }
                    else if (vUnit.Param[(int)EMission_Param_Index.EMPI_CurProcess] == 0)
                    {
                        CEventManager.Instance.FireEvent<int>(EEventType.Event_UpdateMissionParam, nMissionId);
                    }

                    if (vUnit.Param[(int)EMission_Param_Index.EMPI_TargetProcess] > 0 || vUnit.Param[(int)EMission_Param_Index.EMPI_NewTargetProcess] > 0)
                    {
                        CEventManager.Instance.FireEvent<int>(EEventType.Event_UpdateMissionParam, nMissionId);
                    }
                }
            }
        }

        /// <summary>
        /// Builds an NPC's dialog list in two passes: held missions this NPC completes (accepted or
        /// finished), then missions this NPC offers that pass CanAcceptMission, as new units not
        /// stored in the container. The list comes from MyListPool, like the other pooled lists in
        /// this class that are returned with Recycle.
        /// </summary>
        public List<MissionUnit> GetNpcMissionList(Obj_NPC objNpc)
        {
            List<MissionUnit> ret = MyListPool<MissionUnit>.Get();
            Dictionary<int, MissionUnit>.Enumerator Iter = this.Missions.MissionDict.GetEnumerator();
            int nMissionId;
            MissionUnit vUnit;
            FB_MissionBase vMissionBase;
            while (Iter.MoveNext())
            {
                nMissionId = Iter.Current.Key;
                vUnit = Iter.Current.Value;
                if (missionBaseData.TryGetValue(nMissionId, out vMissionBase) == false)
                {
                    continue;
                }
                int nCompleteDataId = GetMissionCompletedNpcId(vUnit, vMissionBase);
                if (objNpc.BaseAttr.RoleBaseID == nCompleteDataId)
                {
                    EMission_State missionState = GetMissionState(nMissionId);
                    if (missionState == EMission_State.E_STATE_ACCEPTED || missionState == EMission_State.E_STATE_FINISH)
                    {
                        ret.Add(this.Missions.MissionDict[nMissionId]);
                    }
                }
            }

            for (int i = 0; i < objNpc.m_listMissionID.Count; ++i)
            {
                int nAcceptMissionId = objNpc.m_listMissionID[i];
                if (missionBaseData.TryGetValue(nAcceptMissionId, out vMissionBase) == false)
                {
                    continue;
                }
                if (objNpc.BaseAttr.RoleBaseID == vMissionBase.AcceptDataID)
                {
                    if (CanAcceptMission(nAcceptMissionId))
                    {
                        ret.Add(new MissionUnit(nAcceptMissionId));
                    }
                }
            }

            // Sorted by GetMissionTypeSort in descending order, so a type configured with 3 comes
            // before one configured with 1; List.Sort does not keep the order of equal entries.
            ret.Sort(CompleteMissionItemCompare);
            return ret;
        }

        /// <summary>
        /// Returns the first finished mission completed at this NPC that has a pre-submit story, so
        /// the caller can play the story before submitting.
        /// </summary>
        public MissionUnit GetMissionCompletedAndHasStoryDialog(Obj_NPC vNpc)
        {
            Dictionary<int, MissionUnit>.KeyCollection.Enumerator Iter = this.Missions.MissionDict.Keys.GetEnumerator();
            while (Iter.MoveNext())
            {
                int nMissionId = Iter.Current;
                FB_MissionBase vMissionBase;
                if (missionBaseData.TryGetValue(nMissionId, out vMissionBase) == false)
                {
                    continue;
                }
                MissionUnit vUnit = GetMissionUnit(nMissionId);
                if (vUnit == null)
                {
                    continue;
                }
                int nCompleteDataId = GetMissionCompletedNpcId(vUnit, vMissionBase);

                if (vNpc.BaseAttr.RoleBaseID == nCompleteDataId)
                {
                    if (vUnit.State == EMission_State.E_STATE_FINISH && vMissionBase.BeforeMissionStoryID != -1)
                    {
                        return vUnit;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns a new unit for the first mission this NPC offers that can be accepted and has a
        /// pre-accept story.
        /// </summary>
        public MissionUnit GetMissionCanAcceptAndHasStoryDialog(Obj_NPC oNpc)
        {
            for (int i = 0; i < oNpc.m_listMissionID.Count; ++i)
            {
                int missionID = oNpc.m_listMissionID[i];
                FB_MissionBase vMissionBase;
                if (missionBaseData.TryGetValue(missionID, out vMissionBase) == true)
                {
                    if (vMissionBase.AcceptDataID == oNpc.BaseAttr.RoleBaseID)
                    {
                        if (CanAcceptMission(missionID))
                        {
                            if (vMissionBase.PreMissionStoryID != -1)
                            {
                                return new MissionUnit(missionID);
                            }

                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Last-round entries are skipped, so the NPC is not marked as having a submittable mission
        /// for the round reward step.
        /// </summary>
        public bool IsHaveMissionCompleted(Obj_NPC oNpc)
        {
            Dictionary<int, MissionUnit>.Enumerator Iter = this.Missions.MissionDict.GetEnumerator();
            while (Iter.MoveNext())
            {
                int nMissionId = Iter.Current.Key;
                if (Iter.Current.Value == null)
                {
                    continue;
                }
                FB_MissionBase vMissionBase;
                if (missionBaseData.TryGetValue(nMissionId, out vMissionBase) == false)
                {
                    continue;
                }

                int nCompleteDataId = GetMissionCompletedNpcId(Iter.Current.Value, vMissionBase);

                if (oNpc.BaseAttr.RoleBaseID == nCompleteDataId)
                {
                    if (IsLastRoundMission(nMissionId))
                    {
                        continue;
                    }

                    EMission_State missionState = GetMissionState(nMissionId);
                    if (missionState == EMission_State.E_STATE_FINISH)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// True if any held mission that this NPC completes is still in the accepted state.
        /// </summary>
        public bool IsHaveMissionDosing(Obj_NPC oNpc)
        {
            Dictionary<int, MissionUnit>.Enumerator Iter = this.Missions.MissionDict.GetEnumerator();
            while (Iter.MoveNext())
            {
                int nMissionId = Iter.Current.Key;
                MissionUnit vUnit = Iter.Current.Value;
                FB_MissionBase vMissionBase;
                if (missionBaseData.TryGetValue(nMissionId, out vMissionBase) == false)
                {
                    continue;
                }
                EMission_State missionState = GetMissionState(nMissionId);
                int nCompleteDataId = GetMissionCompletedNpcId(vUnit, vMissionBase);
                if (oNpc.BaseAttr.RoleBaseID == nCompleteDataId)
                {
                    if (missionState == EMission_State.E_STATE_ACCEPTED)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Script tasks choose their completing NPC per run: the destination param is a scene NPC
        /// id that resolves to a role base id, giving -1 when that row is missing. Other missions
        /// use the fixed CompleteDataID.
        /// </summary>
        public int GetMissionCompletedNpcId(MissionUnit vUnit, FB_MissionBase vMissionBase)
        {
            if (vMissionBase.LogicType == (int)EMission_Logic_Type.E_LOGIC_SCRIPT_TASK)
            {
                FB_SceneNpc npc = FB_SceneNpcProvider.Instance.GetDataById(vUnit.Param[(int)EMission_Param_Index.EMPI_DestinationNpcId]);
                if (npc != null)
                    return npc.DataID;
            }
            else
            {
                return vMissionBase.CompleteDataID;
            }
            return -1;
        }

        /// <summary>
        /// Same resolution as GetMissionCompletedNpcId, using the target NPC param or the fixed
        /// TargetDataID.
        /// </summary>
        public int GetMissionTargetNpcId(MissionUnit vUnit, FB_MissionBase vMissionBase)
        {
            if (vMissionBase.LogicType == (int)EMission_Logic_Type.E_LOGIC_SCRIPT_TASK)
            {
                FB_SceneNpc npc = FB_SceneNpcProvider.Instance.GetDataById(vUnit.Param[(int)EMission_Param_Index.EMPI_TargetNpcId]);
                if (npc != null)
                    return npc.DataID;
            }
            else
            {
                return vMissionBase.TargetDataID;
            }
            return -1;
        }

        /// <summary>
        /// True if this NPC offers any mission that passes CanAcceptMission; drives the NPC's
        /// acceptable-mission marker.
        /// </summary>
        public bool IsHaveMissionAccepted(Obj_NPC oNpc)
        {
            int missionID = -1;
            FB_MissionBase vMissionBase = null;
            for (int i = 0; i < oNpc.m_listMissionID.Count; ++i)
            {
                missionID = oNpc.m_listMissionID[i];
                if (missionBaseData.TryGetValue(missionID, out vMissionBase) == true)
                {
                    if (vMissionBase != null)
                    {
                        if (vMissionBase.AcceptDataID == oNpc.m_BaseAttr.m_nRoleBaseID)
                        {
                            if (CanAcceptMission(missionID))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Like IsHaveMissionAccepted but for one id; the NPC must both list the mission and be its
        /// accept NPC.
        /// </summary>
        public bool IsNpcMissionCanAccepted(Obj_NPC oNpc, int nMissionId)
        {
            for (int i = 0; i < oNpc.m_listMissionID.Count; ++i)
            {
                int missionID = oNpc.m_listMissionID[i];
                if (missionID == nMissionId)
                {
                    FB_MissionBase vMissionBase;
                    if (missionBaseData.TryGetValue(missionID, out vMissionBase) == true)
                    {
                        if (vMissionBase.AcceptDataID == oNpc.BaseAttr.RoleBaseID)
                        {
                            if (CanAcceptMission(missionID))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Only checks that the id is held, whatever its state; negative ids are always false.
        /// </summary>
        public bool IsHaveMission(int nMissionID)
        {
            if (nMissionID < 0)
            {
                return false;
            }
            return this.Missions.MissionDict.ContainsKey(nMissionID);
        }

        public bool IsMissionHaveDone(int nMissionId)
        {
            return Missions.IsMissionCommit(nMissionId);
        }

       

        /// <summary>
        /// True if the special finished-daily marker mission is either held or already committed.
        /// </summary>
        public bool IsDailyBranchMissionHave()
        {
            int nMissionID = (int)ESpecialMissionId.SM_FINISHED_DAILY_MISSION;
            if (IsHaveMission(nMissionID))
            {
                return true;
            }

            return Missions.IsMissionCommit(nMissionID);
        }

        /// <summary>
        /// Checks run in order and the first failure wins. Failed missions that are still held may
        /// be accepted again. A mission with no limit row passes at once. LowLevel does not apply
        /// to main-line missions. Non-loop missions can be done only once. The predecessor must be
        /// committed. With ItemNeed set, ItemCount 3 and two in the bag, the result is false.
        /// </summary>
        public bool CanAcceptMission(int nMissionID)
        {
            Obj_MainPlayer vMainPlayer = Singleton<ObjManager>.Instance.m_MainPlayer;
            PlayerData vPlayerData = GameManager.gameManager.PlayerDataPool;

            FB_MissionBase vMissionBase;
            if (missionBaseData.TryGetValue(nMissionID, out vMissionBase) == false)
            {
                return false;
            }
         
            if (IsHaveMission(nMissionID) && this.GetMissionState(nMissionID) != EMission_State.E_STATE_FAIL)
            {
                return false;
            }

            FB_MissionLimit vMissionLimit;
            if (missionLimitData.TryGetValue(vMissionBase.LimitID, out vMissionLimit) == false)
            {
                return true;
            }

            int nLevel = vPlayerData.m_MainPlayerBaseAttr.Level;
            if (vMissionLimit.LowLevel > nLevel && vMissionBase.MissionType != (int)EMission_Type.E_TYPE_MAIN)
            {
                return false;
            }

            if ((vMissionLimit.IsLoop == false) && (IsMissionHaveDone(nMissionID) == true))
            {
                return false;
            }

            if (-1 != vMissionLimit.PreMission)
            {
                if (IsMissionHaveDone(vMissionLimit.PreMission) == false)
                {
                    return false;
                }
            }

            if (-1 != vMissionLimit.ItemNeed)
            {
                if (vPlayerData.BackPack.GetItemCountByDataId(vMissionLimit.ItemNeed) < vMissionLimit.ItemCount)
                {
                    return false;
                }
            }
            //处理转职问题 - 添加限制
            if (vMissionLimit.Id == (int)EMCLimit.LM_2ND_Class_3058)
            {
                if (vPlayerData.m_MainPlayerBaseAttr.ChangeJobLevel < 6)
                {
                    return false;
                }
            }

            if (vMissionLimit.Id == (int)EMCLimit.LM_2NDplus_Class_3062)
            {
                if (vPlayerData.m_MainPlayerBaseAttr.ChangeJobLevel < 7)
                {
                    return false;
                }
            }

            return true;
        }

        public MissionUnit GetMissionUnit(int nMissionId)
        {
            MissionUnit vUnit = null;
            if (this.Missions.MissionDict.TryGetValue(nMissionId, out vUnit))
            {
                return vUnit;
            }
            return null;
        }

        /// <summary>
        /// Returns the first held enter-area mission whose target matches both the scene and the
        /// area. The scan stops with -1 at the first enter-area mission that has no enter-area row,
        /// and ids missing from the base table are logged and skipped.
        /// </summary>
        public int GetMissionByArea(int sceneId, int areaId)
        {
            Dictionary<int, MissionUnit>.KeyCollection.Enumerator Iter = this.Missions.MissionDict.Keys.GetEnumerator();

            while (Iter.MoveNext())
            {
                int nMissionId = Iter.Current;

                if (missionBaseData.ContainsKey(nMissionId))
                {
                    FB_MissionBase vMissionBase = missionBaseData[nMissionId];

                    if (vMissionBase.LogicType == (int)EMission_Logic_Type.E_LOGIC_ENTER_AREA)
                    {
                        FB_MissionEnterArea vMissionData = FB_MissionEnterAreaProvider.Instance.GetDataById(vMissionBase.LogicID);
                        if (vMissionData == null)
                        {
                            return -1;
                        }

                        if (areaId == vMissionData.TargetAreaId && vMissionData.TargetSceneID == sceneId)
                        {
                            return nMissionId;
                        }
                    }
                }
                else
                {
                    LogModule.ErrorLog(string.Format("任务id:{0},在MissionBase表中未配置.", nMissionId));
                }
            }

            return -1;
        }

        /// <summary>
        /// Pooled list of accepted enter-area missions whose target scene is the running scene.
        /// </summary>
        public List<int> GetMissionsEnterArea()
        {
            List<int> missionsList = MyListPool<int>.Get();
            Dictionary<int, MissionUnit>.ValueCollection.Enumerator Iter = this.Missions.MissionDict.Values.GetEnumerator();

            while (Iter.MoveNext())
            {
                MissionUnit missionUnit = Iter.Current;
                if (missionUnit == null)
                {
                    continue;
                }
                if (missionUnit.State != EMission_State.E_STATE_ACCEPTED)
                {
                    continue;
                }
                FB_MissionBase vMissionBase;
                if (missionBaseData.TryGetValue(missionUnit.MissionId, out vMissionBase) == false)
                {
                    continue;
                }
                if (vMissionBase.LogicType != (int)EMission_Logic_Type.E_LOGIC_ENTER_AREA)
                {
                    continue;
                }
                FB_MissionEnterArea vMissionData = FB_MissionEnterAreaProvider.Instance.GetDataById(vMissionBase.LogicID);
                if (vMissionData == null)
                {
                    continue;
                }
                if (vMissionData.TargetSceneID != GameManager.gameManager.RunningScene)
                {
                    continue;
                }
                missionsList.Add(missionUnit.MissionId);
            }

            return missionsList;
        }



        public int GetMissionType(int missionId)
        {
            FB_MissionBase vMissionBase;
            if (missionBaseData.TryGetValue(missionId, out vMissionBase) == true)
            {
                return vMissionBase.MissionType;
            }
            return -1;
        }

        /// <summary>
        /// Pooled list of held units whose base row has the given type, in dictionary enumeration
        /// order.
        /// </summary>
        public List<MissionUnit> GetMissionsByType(EMission_Type eMissionType)
        {
            List<MissionUnit> ret = MyListPool<MissionUnit>.Get();
            MissionUnit missionUnit;

            foreach (KeyValuePair<int, MissionUnit> kv in Missions.MissionDict)
            {
                missionUnit = kv.Value;
                if (missionUnit != null)
                {
                    FB_MissionBase vMissionBase;
                    if (missionBaseData.TryGetValue(missionUnit.MissionId, out vMissionBase) == true)
                    {
                        if (vMissionBase.MissionType == (int)eMissionType)
                        {
                            ret.Add(missionUnit);
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Accepted missions show the expanded follow text with colored counters. Finished ones get
        /// the done color prefix, and last-round entries show the explore-complete string instead.
        /// Any other state, or a missing dictionary row, yields an empty string.
        /// </summary>
        public string GetMissionFollowFormatTxt(MissionUnit unit)
        {
            string strFollow = "";

            FB_MissionDictionary vDictionary;
            if (missionDic.TryGetValue(unit.MissionId, out vDictionary) == false)
            {
                return string.Empty;
            }

            switch (unit.State)
            {
                case EMission_State.E_STATE_ACCEPTED:
                    {
                        strFollow = RegexParamColor(GetParamString(unit.MissionId));
                    }
                    break;
                case EMission_State.E_STATE_FINISH:
                    {
                        string strDesc;
                        if (IsLastRoundMission(unit.MissionId))
                        {
                            strDesc = StrDictionary.GetClientDictionaryString_WithNameSex((int)EStringTable.EString_EXPLORE_COMPLETE);
                        }
                        else
                        {
                            strDesc = RegexParamColor(GetParamString(unit.MissionId));
                        }

                        strFollow = m_DoneMissionColor + strDesc;
                    }
                    break;
            }

            return strFollow;
        }

        public string GetChatMissionFollowFormatTxt(int nMissionId)
        {
            string strFollow = "";

            FB_MissionDictionary vDictionary;
            if (missionDic.TryGetValue(nMissionId, out vDictionary) == false)
            {
                return string.Empty;
            }

            strFollow = RegexParamColor(GetParamString(nMissionId));

            return strFollow;
        }

        /// <summary>
        /// Thin wrapper over the static RegexMissionString.
        /// </summary>
        public string GetParamString(int nMissionId)
        {

            return RegexMissionString(nMissionId);
        }

        public int GetCurrentMissionCount()
        {
            return this.Missions.MissionDict.Count;
        }
        /// <summary>
        /// With main missions held, paths to the first one unless IsMainMission is false and the
        /// daily branch marker is present, or the mission is level-gated. With none held and the
        /// current main mission committed, its NextMissionID is accepted if CanAcceptMission allows
        /// it.
        /// </summary>
        public void OnMainMissionPathSearch(bool IsMainMission = false)
        {
            List<MissionUnit> mainMissions = GetMissionsByType(EMission_Type.E_TYPE_MAIN);

            if (mainMissions.Count > 0)
            {
                // 如果今日已完成过支线任务, 则不再自动进入主线任务
                if (!IsMainMission)
                {
                    if (IsDailyBranchMissionHave())
                    {
                        // Early returns recycle the pooled list themselves, because the final
                        // recycle below is not reached on these paths.
                        MyListPool<MissionUnit>.Recycle(mainMissions);
                        return;
                    }
                }
                MissionUnit missionUnit = mainMissions[0];

                FB_MissionBase vMissionBase;
                if (missionBaseData.TryGetValue(missionUnit.MissionId, out vMissionBase) == false)
                {
                    MyListPool<MissionUnit>.Recycle(mainMissions);
                    return;
                }

                if (vMissionBase.LogicType != (int)EMission_Logic_Type.E_LOGIC_LEVEL)
                {
                    OnMissionPathSearch(missionUnit);
                }
            }
            else
            {
                if (IsMissionHaveDone(this.CurMainMissionId))
                {
                    // Reads the table with the indexer, so CurMainMissionId must have a base row
                    // at this point.
                    int nNextMissionId = missionBaseData[this.CurMainMissionId].NextMissionID;
                    if (CanAcceptMission(nNextMissionId) == true)
                    {
                        Mission_Accept(nNextMissionId);                      
                    }
                }
            }

            MyListPool<MissionUnit>.Recycle(mainMissions);
        }

        /// <summary>
        /// Entry point for clicks on the tracking UI. Dimension locks and the guild requirement are
        /// checked first, then routing follows the unit's state. Returns the opened UI id for
        /// accepted missions that open a panel, otherwise -1.
        /// </summary>
        public int OnMissionPathSearch(MissionUnit unit, bool bUseShoe = false, bool bClickByUI = false)
        {
            if (IsMissionCanClick(unit.MissionId, bClickByUI) == false)
            {
                return -1;
            }
            else if (!CheckGuildMission(unit.MissionId))
            {
                return -1;
            }
            
            switch (unit.State)
            {
                case EMission_State.E_STATE_CAN_ACCEPT:
                    return OnMissionCanAcceptClick(unit, bUseShoe);
                case EMission_State.E_STATE_ACCEPTED:
                    return OnMissionAcceptedClick(unit, bUseShoe);
                case EMission_State.E_STATE_FINISH:
                    return OnMissionCompletedClick(unit, bUseShoe);
                case EMission_State.E_STATE_FAIL:
                    return OnMissionFailedClick(unit, bUseShoe);
            }
            return -1;
        }

        /// <summary>
        /// Guild round missions need GuildId &gt;= 0; otherwise a tip is shown and the click is
        /// rejected.
        /// </summary>
        private bool CheckGuildMission(int MissionId)
        {
            if (missionBaseData.TryGetValue(MissionId, out FB_MissionBase vMissionBase))
            {
                if (vMissionBase.SubId == (int)EMission_Round_Id.EMRI_Guild)
                {
                    if (GameManager.gameManager.PlayerDataPool.GuildId < 0)
                    {
                        MessageTipManager.ShowTips(2003095);
                        return false;
                    }
                }  
            }
            return true;
        }

        /// <summary>
        /// Uses the dictionary indexers, so both table rows must exist for the unit's id, or
        /// KeyNotFoundException is thrown. Paths to the accept NPC and selects it on arrival, and
        /// always returns -1.
        /// </summary>
        private int OnMissionCanAcceptClick(MissionUnit unit, bool bUseShoe)
        {
            FB_MissionDictionary vDictionary = missionDic[unit.MissionId];
            FB_MissionBase vMissionBase = missionBaseData[unit.MissionId];
            if (vDictionary.IsCanFindPath == true)
            {
                float x = vMissionBase.AccepteNpcPosX;
                float y = vMissionBase.AccepteNpcPosY;
                float z = vMissionBase.AccepteNpcPosZ;
                int nCSceneId = vMissionBase.AccepteNpcSceneID;
                int nNpcId = vMissionBase.AcceptDataID;
                FB_RoleBaseAttr vNpcData = FB_RoleBaseAttrProvider.Instance.GetDataById(nNpcId);
                if (vNpcData != null)
                {
                    AutoSearchPoint vPoint = new AutoSearchPoint(nCSceneId, x, z, 0, unit.MissionId, y, bUseShoe);
                    GameManager.gameManager.AutoSearch.BuildPath(vPoint, vMissionBase.IsUseMount,
                        vMissionBase.IsUseFlyPath, 2.0f, OnAutoSearchFinish_SelectNpc, vNpcData.Id, unit);
                }
            }
            return -1;
        }

        private int OnMissionFailedClick(MissionUnit vUnit, bool bUseShoe)
        {
            FB_MissionBase vMissionBase;
            FB_MissionDictionary vDictionary;
            if (missionBaseData.TryGetValue(vUnit.MissionId, out vMissionBase) == false
                || missionDic.TryGetValue(vUnit.MissionId, out vDictionary) == false)
            {
                return -1;
            }

            // Failed round missions are re-requested straight away with their round config id.
            // Non-round ones walk back to the accept NPC like a can-accept mission.
            if (vMissionBase.SubId != -1)
            {
                Mission_Accept(vMissionBase.Id, null, vMissionBase.SubId);
            }
            else
            {
                if (vDictionary.IsCanFindPath == true)
                {
                    float x = vMissionBase.AccepteNpcPosX;
                    float y = vMissionBase.AccepteNpcPosY;
                    float z = vMissionBase.AccepteNpcPosZ;
                    int nCSceneId = vMissionBase.AccepteNpcSceneID;
                    int nNpcId = vMissionBase.AcceptDataID;
                    FB_RoleBaseAttr vNpcData = FB_RoleBaseAttrProvider.Instance.GetDataById(nNpcId);
                    if (vNpcData != null)
                    {
                        AutoSearchPoint vPoint = new AutoSearchPoint(nCSceneId, x, z, 0, vUnit.MissionId, y, bUseShoe);
                        GameManager.gameManager.AutoSearch.BuildPath(vPoint, vMissionBase.IsUseMount,
                            vMissionBase.IsUseFlyPath, 2.0f, OnAutoSearchFinish_SelectNpc, vNpcData.Id, vUnit);
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Accepted-mission click. A mission with OpenUIID opens that panel, sometimes preparing
        /// the panel's state first, and returns the UI id. Otherwise, when path finding is enabled,
        /// the action is chosen by logic type and -1 is returned. bOnClick is passed through only
        /// to script tasks.
        /// </summary>
        public int OnMissionAcceptedClick(MissionUnit unit, bool bUseShoe = false, bool bOnClick = true)
        {
            FB_MissionBase vMissionBase;
            FB_MissionDictionary vDictionary;
            if (missionBaseData.TryGetValue(unit.MissionId, out vMissionBase) == false
                || missionDic.TryGetValue(unit.MissionId, out vDictionary) == false)
            {
                return -1;
            }

            int nOpenUIID = vMissionBase.OpenUIID;
            if (nOpenUIID != -1)
            {
                // 需要打开界面的某些界面
                switch (nOpenUIID)
                {
                    case (int)EMCUIType.MCUI_Artifact:
                        {
                            // 特殊处理跳转至“选择副本界面”
                            GameManager.gameManager.PlayerDataPool.ArtifactData.ShowArtifactId = -1;
                            UIManager.ShowUI(UIInfo.ArtifactUI, ArtifactUILogic.OnOpenUI, vMissionBase.UIParam);
                        }
                        break;
                    case (int)EMCUIType.MCUI_DiamondStrength:
                        {
                            if (vMissionBase.UIParam == (int)ESpecialDiamondId.DIAMOND_STRONG_102500054)
                            {
                                UIManager.ShowUI(UIInfo.DiamondStrength, (bSync, vParam) =>
                                { 
                                    GameManager.gameManager.PlayerDataPool.InlayData.CurrentItemId = vMissionBase.UIParam;
                                    // 钻石强化界面
                                    CEventManager.Instance.FireEvent<int>(EEventType.Event_SetDiamondCompoundPanelActiveTab, (int)DiamondStrengthDef.DiamondCompundPanelActiveTab.DiamondStrength);
                                });
                            }
                            else
                            {
                                // Jump key for the equipment shop tab: sect number times 1000 plus
                                // UIParam, so MenPai 20 with UIParam 5 gives 20005.
                                EquipCompoundPanel.EquipJumpParam = GameManager.gameManager.PlayerDataPool.AttrData.MenPai * 1000 + vMissionBase.UIParam;

                                UIManager.ShowUI(UIInfo.DiamondStrength, (bSync, vParam) =>
                                {
                                    // 装备商店界面
                                    CEventManager.Instance.FireEvent<int>(EEventType.Event_SetDiamondCompoundPanelActiveTab, (int)DiamondStrengthDef.DiamondCompundPanelActiveTab.EquipShop);
                                });
                            }
                        }
                        break;
                    case (int)EMCUIType.MCUI_Activity:
                        {
                            UIManager.ShowUI(UIInfo.ActivityMainUI, (bSync, vParam) =>
                           {
                               GameManager.gameManager.PlayerDataPool.JumpToActivityId = vMissionBase.UIParam;
                               // 活动界面
                               CEventManager.Instance.FireEvent<int>(EEventType.Event_InitActivityItemList, (int)ESpecialHuoDongId.ACTIVITY_MAIN_TAB_TiLiQuanKui);
                           });
                        }
                        break;
                    case (int)EMCUIType.MCUI_Team:
                        {
                            if (vMissionBase.UIParam == (int)EMCTeam.MCTeam_NewTeam)
                            {
                                UIManager.ShowUI(UIInfo.SocialUI, (bSyn, bSuccess) =>
                                {
                                    // 打开组队界面并初始化组队标签 特殊需求
                                    UIManager.AddCacheUIInfo((int)EMCTeam.MCTeam_NewTeam);
                                }); 
                            }
                        }
                        break;
                    case (int)EMCUIType.MCUI_Legacy:
                        {
                            UIManager.AddCacheUIInfoToUI(UIInfo.LegacyUI, vMissionBase.UIParam);
                            UIManager.ShowUI(UIInfo.LegacyUI, (bSyn, bSuccess) =>
                            {
                            });
                        }
                        break;
                    case (int)EMCUIType.MCUI_MultAccAttr:
                        {
                            // 打开经验面板
                            UIManager.ShowUI(UIInfo.MultAccAttrUI, null);
                        }
                        break;
                    case (int)EMCUIType.MCUI_WorldBoss:
                        {
                            // 世界boss
                            UIManager.ShowUI(UIInfo.WorldBossUI, WorldBossUILogic.OnItemBtnClick, vMissionBase.UIParam);
                        }
                        break;
                    case (int)EMCUIType.MCUI_RingTask:
                        {
                            UIManager.ShowUI(UIInfo.ContinualTaskUI, (bSync, vParam) =>
                            {
                                // 每日委托
                                CEventManager.Instance.FireEvent<int>(EEventType.Event_OnDiamondTabSelect, vMissionBase.UIParam);
                            });
                        }
                        break;
                    case (int)EMCUIType.MCUI_Destiny:
                        {
                            // UIParam packs two values: 3000012 sets jumpId to 3, and 12 is cached
                            // for the Destiny UI after it loads.
                            DestinyUI.jumpId = vMissionBase.UIParam / 1000000;

                            // 缘分U面
                            UIManager.ShowUI(UIInfo.DestinyUI, (bSync, vParam) =>
                            {
                                UIManager.AddCacheUIInfoToUI(UIInfo.DestinyUI, vMissionBase.UIParam % 1000000);
                            });
                        }
                        break;
                    case (int)EMCUIType.MCUI_Inherit:
                        {
                            CEventManager.Instance.FireEvent(EEventType.Event_InheritBtnOnClick);

                            // Fires the inherit click event and starts StoryManager's
                            // WaitForSeconds(10) coroutine.
                            StartCoroutineManager.inst.StartCoroutine(Singleton<StoryManager>.Instance.WaitForSeconds(10));
                        }
                        break;
                    case (int)EMCUIType.MCUI_Shop:
                        {
                            ShopHelper.OpenShopBuyItemById(vMissionBase.UIParam);
                        }
                        break;
                    case (int)EMCUIType.MCUI_Shop_Ex:
                        {
                            //新商店界面
                            UIManager.ShowUI(UIInfo.ExcellentGiftShopUI,(bSync, vParam) =>
                            {
                                // 跳转页签
                                CEventManager.Instance.FireEvent<int>(EEventType.Event_OnDiamondTabSelect, vMissionBase.UIParam);
                            });
                        }
                        break;
                    default:
                        // Any other OpenUIID is used directly as the UI id to show.
                        UIManager.ShowUI(nOpenUIID, null);
                        break;
                }
                return nOpenUIID;
            }
            else
            {
                if (vDictionary.IsCanFindPath == true)
                {
                    float x = vMissionBase.TargetNpcPosX;
                    float z = vMissionBase.TargetNpcPosZ;
                    float y = vMissionBase.TargetNpcPosY;
                    int nCSceneId = vMissionBase.TargetNpcSceneID;

                    int nNpcId = vMissionBase.TargetDataID;

                    AutoSearchPoint vPoint = null;
                    FB_RoleBaseAttr vNpcData = null;
                    // The NPC row is resolved only when a target NPC is configured; the
                    // copy-scene, kill-monster and loot cases do nothing without it.
                    if (nNpcId != -1)
                    {
                        vNpcData = FB_RoleBaseAttrProvider.Instance.GetDataById(nNpcId);
                    }
                    switch (vMissionBase.LogicType)
                    {
                        case (int)EMission_Logic_Type.E_LOGIC_LEVEL:
                            List<int> vLevelMissionList = GameManager.gameManager.UpAndRedPointManager.GetLevelMissionList();
                            if (vLevelMissionList.Count > 0)
                            {
                                // The chat view is anchored at the last clicked mission item,
                                // converted into the first UI root's local space.
                                GameManager.gameManager.PlayerDataPool.ChatUrlPosition = UIRoot.list[0].transform.InverseTransformPoint(LastMissionItemPos);
                                GameManager.gameManager.UpAndRedPointManager.SelectType = UpAndRedPointManager.ESelectType.LevelMission;
                                UIManager.ShowUI(UIInfo.ChatViewUI, null);
                            }
                            else
                            {
                                MessageTipManager.ShowTips((int)EStringTable.EST_NoLevelMission);
                            }
                            break;
                        case (int)EMission_Logic_Type.E_LOGIC_ENTER_COPY_MAP:
                            FB_MissionCopyScene vMissionCopyScene = FB_MissionCopySceneProvider.Instance.GetDataById(vMissionBase.LogicID);
                            // Copy missions flagged IsEnterCSOnAccept request the copy scene
                            // directly, and not while flying; otherwise the player walks to the
                            // target NPC.
                            if (vMissionCopyScene != null && vMissionCopyScene.IsEnterCSOnAccept)
                            {
                                Obj_MainPlayer mainPlayer = Singleton<ObjManager>.Instance.MainPlayer;
                                if (mainPlayer != null)
                                {
                                    
                                    if (mainPlayer.IsFlying)
                                    {
                                        MessageTipManager.ShowTips(99001);  // 飞行中途不能提交副本任务
                                    }
                                    else
                                    {
                                        CG_RequestGoToCopyScene vMsg = new CG_RequestGoToCopyScene();
                                        vMsg.Accept = true;
                                        vMsg.CopySceneId = vMissionCopyScene.CopySceneID;
                                        NetworkSystem.Instance.SendMessage(vMsg);
                                    }
                                }
                            }
                            else
                            {
                                if (vNpcData != null)
                                {
                                    vPoint = new AutoSearchPoint(nCSceneId, x, z, 0, unit.MissionId, y, bUseShoe);
                                    GameManager.gameManager.AutoSearch.BuildPath(vPoint, vMissionBase.IsUseMount,
                                        vMissionBase.IsUseFlyPath, 2.0f, OnAutoSearchFinish_SelectNpc, vNpcData.Id, unit);
                                }
                            }
                            break;
                        case (int)EMission_Logic_Type.E_LOGIC_TRANSMIT_NPC:
                            vNpcData = FB_RoleBaseAttrProvider.Instance.GetDataById(nNpcId);
                            if (vNpcData != null)
                            {
                                vPoint = new AutoSearchPoint(nCSceneId, x, z, 0, unit.MissionId, y, bUseShoe);
                                GameManager.gameManager.AutoSearch.BuildPath(vPoint, vMissionBase.IsUseMount,
                                    vMissionBase.IsUseFlyPath, 2.0f, OnAutoSearchFinish_SelectNpc, vNpcData.Id, unit);
                            }
                            break;
                        // Normal and explore missions have no click action.
                        case (int)EMission_Logic_Type.E_LOGIC_NORMAL:
                        case (int)EMission_Logic_Type.E_LOGIC_EXPLORE:
                            break;
                        case (int)EMission_Logic_Type.E_LOGIC_ENTER_AREA:
                            // A positive target height is raised by 0.5. The stop distance of 0
                            // walks onto the point itself, and no arrival callback is needed
                            // because entering the area is what the server tracks.
                            if (y > 0)
                            {
                                y = y + 0.5f;
                            }
                            vPoint = new AutoSearchPoint(nCSceneId, x, z, 0, unit.MissionId, y, bUseShoe);
                            GameManager.gameManager.AutoSearch.BuildPath(vPoint, vMissionBase.IsUseMount,
                                vMissionBase.IsUseFlyPath, 0.0f);
                            break;
                        case (int)EMission_Logic_Type.E_Logic_KillMonster:
                            if (vNpcData != null)
                            {
                                FB_MissionKillMonster vMissionData = FB_MissionKillMonsterProvider.Instance.GetDataById(vMissionBase.LogicID);
                                if (vMissionData != null)
                                {
                                    vPoint = new AutoSearchPoint(nCSceneId, x, z, 0, unit.MissionId, y, bUseShoe);
                                    // The search point carries the monster ids from the
                                    // kill-monster row, and on arrival
                                    // OnAutoSearchFinish_SelectMonster gets the mission id and
                                    // starts auto combat.
                                    vPoint.InitMonsterSearch(FBTools.GetListInt(vMissionData.GetMonsterDataIDList, vMissionData.MonsterDataIDListLength));
                                    GameManager.gameManager.AutoSearch.BuildPath(vPoint, vMissionBase.IsUseMount,
                                        vMissionBase.IsUseFlyPath, 2.0f, OnAutoSearchFinish_SelectMonster, unit.MissionId);
                                }
                            }
                            break;
                        case (int)EMission_Logic_Type.E_LOGIC_GEN_LOOT_ITEM:
                            if (vNpcData != null)
                            {
                                FB_MissionLootItem vMissionData = FB_MissionLootItemProvider.Instance.GetDataById(vMissionBase.LogicID);
                                if (vMissionData != null)
                                {
                                    // Loot missions either hunt a monster, or open the shop or
                                    // auction for the item, which happens only if the bag holds
                                    // fewer than required.
                                    switch ((EMission_LootItem_Type)vMissionData.TYPE)
                                    {
                                        case EMission_LootItem_Type.E_TYPE_LOOT_NPC:
                                            vPoint = new AutoSearchPoint(nCSceneId, x, z, 0, unit.MissionId, y, bUseShoe);
                                            vPoint.InitMonsterSearch(vMissionData.NpcDateID);
                                            GameManager.gameManager.AutoSearch.BuildPath(vPoint, vMissionBase.IsUseMount,
                                            vMissionBase.IsUseFlyPath, 2.0f, OnAutoSearchFinish_SelectMonster, unit.MissionId);
                                            break;
                                        case EMission_LootItem_Type.E_TYPE_LOOT_SHOP:
                                            ShowMissionItemInShop(vMissionData.ItemDataID, vMissionData.ItemCount);
                                            break;
                                        case EMission_LootItem_Type.E_TYPE_LOOT_AUCTION:
                                            ShowMissionItemInAuction(vMissionData.ItemDataID, vMissionData.ItemCount);
                                            break;
                                    }
                                }
                            }
                            break;
                        case (int)EMission_Logic_Type.E_LOGIC_COLLECT_ITEM:
                            FB_MissionCollectItem vMissionCollectItem = FB_MissionCollectItemProvider.Instance.GetDataById(vMissionBase.LogicID);
                            if (vMissionCollectItem != null)
                            {

                                // For random collect positions the target is packed in one param
                                // P: scene = P / OneMillion, x = (P % OneMillion) / OneThousand
                                // and z = P % OneThousand, all integer division, with height 0.
                                if (vMissionCollectItem.RandomPosID != -1)
                                {
                                    nCSceneId = unit.Param[(int)EMission_Param_Index.EMPI_NExtPointToTargetSceneID] / (int)EScenePathData.OneMillion;
                                    x = unit.Param[(int)EMission_Param_Index.EMPI_NExtPointToTargetSceneID] % (int)EScenePathData.OneMillion / (int)EScenePathData.OneThousand;
                                    z = unit.Param[(int)EMission_Param_Index.EMPI_NExtPointToTargetSceneID] % (int)EScenePathData.OneThousand;
                                    y = 0.0f;
                                }

                                vPoint = new AutoSearchPoint(nCSceneId, x, z, 0, unit.MissionId, y, bUseShoe);

                                // Perfect-collect rounds hunt the configured monster. Other
                                // collect missions gather through group points, asking for the
                                // remaining count, so GroupPointCount 5 with 2 collected asks for
                                // 3.
                                if (unit.Param[(int)EMission_Param_Index.EMPI_MissionType] == (int)EMission_Round_Type.EMRT_PerfectCollect)
                                {
                                    vPoint.InitMonsterSearch(vMissionCollectItem.MonsterID);

                                    GameManager.gameManager.AutoSearch.BuildPath(vPoint, vMissionBase.IsUseMount,
                                    vMissionBase.IsUseFlyPath, 2.0f, OnAutoSearchFinish_SelectMonster, unit.MissionId, vMissionCollectItem.MonsterID);
                                }
                                else
                                {
                                    // No path is built while the main player has a skill in
                                    // progress.
                                    if (!Singleton<ObjManager>.Instance.MainPlayer.IsSkillProgressing)
                                        GameManager.gameManager.AutoSearch.BuildPath(vPoint, vMissionBase.IsUseMount,
                                           vMissionBase.IsUseFlyPath, 2.0f,
                                           OnAutoSearchFinish_CollectItem, vMissionBase.IsUseFlyPath,
                                           vMissionBase.IsUseMount, vMissionCollectItem.GroupPointID,
                                           vMissionCollectItem.GroupPointCount - Missions.GetMissionParam(unit.MissionId, (int)EMission_Param_Index.EMPI_HaveCollectedItemNum),
                                           unit.MissionId);
                                }
                            }
                            break;
                        case (int)EMission_Logic_Type.E_LOGIC_USE_ITEM:
                            FB_MissionUseItem vMissionUseItem = FB_MissionUseItemProvider.Instance.GetDataById(vMissionBase.LogicID);
                            if (vMissionUseItem != null)
                            {
                                // Uses the mission item only if it is in the bag and off cooldown;
                                // no pathing is done.
                                CItem vItem = GameManager.gameManager.PlayerDataPool.BackPack.GetItemByItemId(vMissionUseItem.ItemID);
                                if (vItem != null)
                                {
                                    // 非冷却
                                    if (vItem.GetItemCDTimeLeft() <= 0)
                                        Singleton<ObjManager>.Instance.MainPlayer.UseItem(vItem);
                                }
                            }
                            break;
                        case (int)EMission_Logic_Type.E_LOGIC_FINISH_GUIDE:
                            FB_MissionGuide vMissionGuide = FB_MissionGuideProvider.Instance.GetDataById(vMissionBase.LogicID);
                            if (vMissionGuide != null)
                            {
                                // A guide id starts the mission guide; without one, the player
                                // walks to the completing NPC.
                                if (vMissionGuide.GuideTypeID != -1)
                                {
                                    GameManager.gameManager.GuideManager.ActiveMissionGuide(vMissionGuide.GuideTypeID, unit.MissionId);
                                }
                                else
                                {
                                    x = vMissionBase.CompleteNpcPosX;
                                    z = vMissionBase.CompleteNpcPosZ;
                                    y = vMissionBase.CompleteNpcPosY;
                                    nCSceneId = vMissionBase.CompleteNpcSceneID;
                                    nNpcId = vMissionBase.CompleteDataID;
                                    vNpcData = FB_RoleBaseAttrProvider.Instance.GetDataById(nNpcId);
                                    if (vNpcData != null)
                                    {
                                        vPoint = new AutoSearchPoint(nCSceneId, x, z, 0, unit.MissionId, y, bUseShoe);
                                        GameManager.gameManager.AutoSearch.BuildPath(vPoint, vMissionBase.IsUseMount,
                                        vMissionBase.IsUseFlyPath, 2.0f, OnAutoSearchFinish_SelectNpc, vNpcData.Id, unit);
                                    }
                                }
                            }
                            break;
                        case (int)EMission_Logic_Type.E_LOGIC_SCRIPT_TASK:
                            OnMissionScriptAcceptedClick(unit, bUseShoe, bOnClick);
                            break;
                    }
                }
            }

            // All non-panel paths report -1 to OnMissionPathSearch.
            int nInvaildUIID = -1;
            return nInvaildUIID;
        }

        /// <summary>
        /// Opens the auction UI on the item only when the bag holds fewer than required;
        /// OpenUIOnCall_Auction then sets the item to jump to.
        /// </summary>
        private void ShowMissionItemInAuction(int nItemId, int nItemCount)
        {
            int nCount = GameManager.gameManager.PlayerDataPool.BackPack.GetItemCountByDataId(nItemId);
            if (nCount < nItemCount)
            {
                UIManager.ShowUI(UIInfo.AuctionUI, OpenUIOnCall_Auction, nItemId);
            }
        }

        /// <summary>
        /// Chooses the shop by the first get-path entry of the item: param 3 of that entry decides
        /// between the regular shop UI and the excellent view. A missing item, get-path info or
        /// get-path base row is logged and nothing opens.
        /// </summary>
        private void ShowMissionItemInShop(int nItemId, int nItemCount)
        {
            int nCount = GameManager.gameManager.PlayerDataPool.BackPack.GetItemCountByDataId(nItemId);
            if (nCount < nItemCount)
            {
                FB_CommonItem vCommonItem = FB_CommonItemProvider.Instance.GetDataById(nItemId);
                if (vCommonItem == null)
                {
                    LogModule.ErrorLog("Get commonItem error");
                    return;
                }

                FB_GetPathInfo vGetPathInfo = FB_GetPathInfoProvider.Instance.GetDataById(vCommonItem.GetPathID);
                if (vGetPathInfo == null)
                {
                    LogModule.ErrorLog("Get getPathInfo error");
                    return;
                }

                FB_GetPathBase vGetPathBase = FB_GetPathBaseProvider.Instance.GetDataById(vGetPathInfo.GetGetPathInfoIDList(0));
                if (vGetPathBase == null)
                {
                    LogModule.ErrorLog("Get getPathBase error");
                    return;
                }

                if (vGetPathBase.GetParamList(3) != (int)EGetItemType.EGIType_Jinglingshijie && vGetPathBase.GetParamList(3) != (int)EGetItemType.EGIType_Marry_ShoppMall)
                {
                    UIManager.ShowUI(UIInfo.ShopUI, OpenUIOnCall_Shop, nItemId);
                }
                else
                {
                    if (vGetPathBase.GetParamList(3) == (int)EGetItemType.EGIType_Marry_ShoppMall)
                    {
                        // For this shop type, the shop opens only if ShopHelper confirms a high
                        // enough guild level.
                        if (ShopHelper.HaveEnoughGuildLevel(vGetPathBase) == false)
                        {
                            return;
                        }
                    }

                    UIManager.ShowUI(UIInfo.ExcellentViewUI, OpenUIOnCall_Shop, nItemId);
                }
            }
        }

        private void OpenUIOnCall_Auction(bool bSucc, object[] param)
        {
            int nItemId = Convert.ToInt32(param[0]);
            GameManager.gameManager.AuctionManager.GotoItemId = nItemId;
        }

        private void OpenUIOnCall_Shop(bool bSucc, object[] param)
        {
            int nItemId = Convert.ToInt32(param[0]);
            // The tab event carries the item id times ten, so item 1001 sends 10010.
            CEventManager.Instance.FireEvent<int>(EEventType.Event_ExShopBuyTab, nItemId*10);
        }

        /// <summary>
        /// Finished-mission click. Ignored while riding the fly bus for this mission. Auto-complete
        /// missions submit using Param[16] as the select count. Script tasks go to
        /// OnMissionScriptCompeletedClick, others walk to the completing NPC, and with no
        /// completing NPC the main or branch mission is shown in the tracking UI, or any other
        /// mission is submitted.
        /// </summary>
        public int OnMissionCompletedClick(MissionUnit unit, bool bUseShoe)
        {

            FB_MissionBase vMissionBase;
            FB_MissionDictionary vDictionary;
            if (missionBaseData.TryGetValue(unit.MissionId, out vMissionBase) == false
                || missionDic.TryGetValue(unit.MissionId, out vDictionary) == false)
            {
                return -1;
            }

            if(GameManager.gameManager.AutoSearch.IsInBus && GetFlyBusIndex(unit.MissionId)!=-1)
            {
                return -1;
            }

            if (IsMissionAutoComplete(unit))
            {
                AutoSubmitMission(vMissionBase, unit.Param[16]);
            
                return -1;
            }

            Obj_MainPlayer vMainPlayer = Singleton<ObjManager>.Instance.MainPlayer;

            if (vMainPlayer == null)
            {
                return -1;
            }

            //任务自动寻路特殊处理，特例
            if (vDictionary.IsCanFindPath == true)
            {
                if (vMissionBase.LogicType == (int)EMission_Logic_Type.E_LOGIC_SCRIPT_TASK)
                {
                    //处理脚本任务的多提交 情况
                    {
                        OnMissionScriptCompeletedClick(unit, vMissionBase, bUseShoe);
                    }
                    return -1;
                }
                float x = vMissionBase.CompleteNpcPosX;
                float z = vMissionBase.CompleteNpcPosZ;
                float y = vMissionBase.CompleteNpcPosY;
                int nCSceneId = vMissionBase.CompleteNpcSceneID;

                int nNpcId = vMissionBase.CompleteDataID;
                if (nNpcId != -1)
                {
                    FB_RoleBaseAttr vNpcData = FB_RoleBaseAttrProvider.Instance.GetDataById(nNpcId);
                    if (vNpcData != null)
                    {
                        AutoSearchPoint vPoint = new AutoSearchPoint(nCSceneId, x, z, 0, unit.MissionId, y, bUseShoe);
                        GameManager.gameManager.AutoSearch.BuildPath(vPoint, vMissionBase.IsUseMount,
                            vMissionBase.IsUseFlyPath, 2.0f, OnAutoSearchFinish_SelectNpc, vNpcData.Id, unit);
                        // Combat is interrupted so the path search can take over movement.
                        Singleton<ObjManager>.Instance.MainPlayer.BreakCombatToPathSearch();
                    }
                }
                else
                {
                    if (vMissionBase.MissionType == (int)EMission_Type.E_TYPE_MAIN)
                    {
                        UIManager.ShowUI(UIInfo.MissionTracUI, (bSuc, obj) =>
                        {
                            CEventManager.Instance.FireEvent<MissionType, int, bool>(EEventType.Event_SetMissionListSelect, MissionType.Main, unit.MissionId, true);
                        });
                    }
                    else if (vMissionBase.MissionType == (int)EMission_Type.E_TYPE_BRANCH)
                    {
                        UIManager.ShowUI(UIInfo.MissionTracUI, (bSuc, obj) =>
                        {
                            CEventManager.Instance.FireEvent<MissionType, int, bool>(EEventType.Event_SetMissionListSelect, MissionType.Other, unit.MissionId, true);
                        });
                    }
                    else
                    {
                        AutoSubmitMission(vMissionBase, unit.Param[16]);
                    }

                }
            }

            return -1;
        }

        /// <summary>
        /// Arrival callback: objects[0] is the NPC role base id and objects[1] the optional mission
        /// unit. If the NPC has not spawned yet, a retry coroutine starts, unless one is already
        /// retrying for the same NPC.
        /// </summary>
        private void OnAutoSearchFinish_SelectNpc(params object[] objects)
        {
            int nNpcRoleBaseId = int.Parse(objects[0].ToString());
            MissionUnit vUnit = null;
            if (objects.Length > 1)
            {
                vUnit = objects[1] as MissionUnit;
            }

            Obj_Character objTarget = Singleton<ObjManager>.GetInstance().
                FindObjCharacterInSceneByRoleBaseId(nNpcRoleBaseId);
            if (objTarget != null)
            {
                // CurMissionUnit is set before selecting, so selecting the NPC opens the dialog on
                // this mission.
                Singleton<DialogCore>.Instance.CurMissionUnit = vUnit;
                Singleton<ObjManager>.GetInstance().MainPlayer.OnSelectTarget(objTarget);
            }
            else  // 找不到说明NPC没有刷出来，继续查找
            {
                Obj_MainPlayer objPlayer = Singleton<ObjManager>.Instance.MainPlayer;
                if (objPlayer != null && m_nIsSelectingId != nNpcRoleBaseId)
                {
                    StartCoroutineManager.inst.StartCoroutine(ReSelectNpc(nNpcRoleBaseId, vUnit));
                }
            }
        }

        /// <summary>
        /// Polls every 0.5 s. It stops when the NPC is found and selected, when no unit was given,
        /// after six tries (about 3 s), or as soon as the player moves or flies. m_nIsSelectingId
        /// marks the NPC being retried and is reset to -1 on exit.
        /// </summary>
        private IEnumerator ReSelectNpc(int nNPCId, MissionUnit vUnit)
        {
            int nCount = 0;
            bool bReSelect = true;
            m_nIsSelectingId = nNPCId;
            while (bReSelect)
            {
                // 稍等片刻(等内存导入)
                yield return new WaitForSeconds(0.5f);
                nCount++;
                Obj_Character objTarget = Singleton<ObjManager>.GetInstance().
                FindObjCharacterInSceneByRoleBaseId(nNPCId);

                if (vUnit == null)
                {
                    bReSelect = false;
                }
                else if (objTarget != null)
                {
                    Singleton<DialogCore>.Instance.CurMissionUnit = vUnit;
                    Singleton<ObjManager>.GetInstance().MainPlayer.OnSelectTarget(objTarget);
                    bReSelect = false;
                }
                if (nCount > 5)
                {
                    bReSelect = false;
                }
                if (Singleton<ObjManager>.Instance.MainPlayer.IsMoving)
                {
                    bReSelect = false;
                }
                if (Singleton<ObjManager>.Instance.MainPlayer.IsFlying)
                {
                    bReSelect = false;
                }
            }
            m_nIsSelectingId = -1;
        }


        /// <summary>
        /// Arrival callback for monster targets: objects[0] is the mission id and objects[1], when
        /// present, the monster role base id to select.
        /// </summary>
        private void OnAutoSearchFinish_SelectMonster(params object[] objects)
        {
            Obj_MainPlayer mainplayer = Singleton<ObjManager>.GetInstance().MainPlayer;
            if (mainplayer == null)
            {
                return;
            }
            int nRoleBaseId = -1;
            int nMissionId;
            if (objects.Length > 1)
            {
                nRoleBaseId = Convert.ToInt32(objects[1]);
                Obj_Character selectChar = Singleton<ObjManager>.GetInstance().
                FindMonsterInSceneByRoleBaseId(nRoleBaseId);
                if (selectChar != null)
                {
                    mainplayer.OnSelectTarget(selectChar);
                }

                if (Convert.ToBoolean(objects[1]))
                {
                    if (mainplayer.IsInTeamShip() && mainplayer.IsTeamLeader())
                    {
                        CG_RequestTeamShip_Ask vMsg = new CG_RequestTeamShip_Ask();
                        vMsg.IsBoard = false;
                        NetworkSystem.Instance.SendMessage(vMsg);
                    }
                }
            }

            nMissionId = Convert.ToInt32(objects[0]);
            FB_FunctionBase vOpenEquipSmeltFunc = FB_FunctionBaseProvider.Instance.GetDataById((int)EMCFunctionType.MCFT_EquipSmelt);

            // Auto combat starts on arrival, except for the mission that unlocks equipment
            // smelting.
            if (vOpenEquipSmeltFunc != null && nMissionId != vOpenEquipSmeltFunc.UnlockParam)
            {
                mainplayer.EnterAutoCombat();
            }
        }

        /// <summary>
        /// Arrival callback for gather targets. Arguments arrive in order: fly-path flag, mount
        /// flag, group point id, remaining count and mission id. In destiny copy scenes gathering
        /// is blocked while the temporary bag holds items or fewer than five bag slots are free.
        /// </summary>
        private void OnAutoSearchFinish_CollectItem(params object[] objects)
        {
            if (GameManager.gameManager.TheDestinyManager.IsDestinyCopyScene(GameManager.gameManager.RunningScene))
            {
                if (GameManager.gameManager.PlayerDataPool.TmpBackPack.ItemList.Count > 0)
                {
                    MessageTipManager.ShowTips(11633);
                    return;
                }

                //人物寻宝聚灵丸特殊处理  购有buff的
                if (GameManager.gameManager.PlayerDataPool.BackPack.GetCanContainerSize() < 5)
                {
                    if (!IsBagfullTipsShow)
                    {
                        MessageTipManager.ShowTips(160063);
                        IsBagfullTipsShow = true;
                    }
                    return;
                }
            }

            bool bCSUSeShoe = bool.Parse(objects[0].ToString());
            bool bCSMount = bool.Parse(objects[1].ToString());
            int nGroupPointId = int.Parse(objects[2].ToString());
            int nCount = int.Parse(objects[3].ToString());
            int nMissionId = int.Parse(objects[4].ToString());

            //方向旗准备去除
            if (nMissionId == 65)
            {
                // For mission 65, an active blood awaken state is ended with a tip and a server
                // request before gathering.
                if (Singleton<ObjManager>.Instance.MainPlayer.BloodAwakenId > 0)
                {
                    MessageTipManager.ShowTips(3440);

                    CG_EndBloodAwaken_Ask vMsg = new CG_EndBloodAwaken_Ask();
                    NetworkSystem.Instance.SendMessage(vMsg);
                }

            }
            //添加神器冲脉状态
            if (nMissionId >= 1650  && nMissionId <=1679)
            {
                // Mission ids 1650 to 1679 inclusive also ask the server to add the artifact
                // mission impact.
                CG_ArtifactMissionAddImpact vMsg = new CG_ArtifactMissionAddImpact();
                vMsg.missionId = nMissionId;
                NetworkSystem.Instance.SendMessage(vMsg);
            }

            // Hands the group point and remaining count to GroupPointsManager, which drives the
            // gathering search.
            GameManager.gameManager.GroupPointsManager.AutoSearchByCollectItemId(
                            bCSUSeShoe, bCSMount, nGroupPointId, nCount);
        }

        /// <summary>
        /// Blocks clicks on other missions while a dimension-changing mission is accepted; the tip
        /// appears only for UI clicks. The scan returns true as soon as it reaches the clicked
        /// mission itself, so the result depends on enumeration order.
        /// </summary>
        public bool IsMissionCanClick(int nMissionId, bool bClickByUI)
        {
            Dictionary<int, MissionUnit>.ValueCollection.Enumerator Iter = this.Missions.MissionDict.Values.GetEnumerator();

            while (Iter.MoveNext())
            {
                MissionUnit sMissionUnit = Iter.Current;
                if (sMissionUnit != null)
                {
                    if (sMissionUnit.MissionId == nMissionId)
                    {
                        return true;
                    }

                    if (sMissionUnit.State == EMission_State.E_STATE_ACCEPTED)
                    {
                        FB_MissionBase vMissionBase;
                        if (missionBaseData.TryGetValue(sMissionUnit.MissionId, out vMissionBase) == true)
                        {
                            if (vMissionBase.DimChangeOnAccept != (int)EMission_Dim.EMD_NONE)
                            {
                                if (sMissionUnit.MissionId != nMissionId)
                                {
                                    if (bClickByUI == true)
                                    {
                                        MessageTipManager.ShowTips((int)EStringTable.EST_MissionDimension);
                                    }
                                    return false;
                                }
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// True if any accepted mission changes dimension on accept.
        /// </summary>
        public bool IsInDimesionMission()
        {
            Dictionary<int, MissionUnit>.ValueCollection.Enumerator Iter = this.Missions.MissionDict.Values.GetEnumerator();

            while (Iter.MoveNext())
            {
                MissionUnit sMissionUnit = Iter.Current;
                if (sMissionUnit != null)
                {
                    if (sMissionUnit.State == EMission_State.E_STATE_ACCEPTED)
                    {
                        FB_MissionBase vMissionBase;
                        if (missionBaseData.TryGetValue(sMissionUnit.MissionId, out vMissionBase) == true)
                        {
                            if (vMissionBase.DimChangeOnAccept != (int)EMission_Dim.EMD_NONE)
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }
        /// <summary>
        /// Static, so it relies on the tables loaded by a constructed instance. Puzzle rounds are
        /// the two daily puzzle round configs.
        /// </summary>
        private static bool IsPuzzeRoundMission(int nMissionId)
        {
            FB_MissionBase mbase;
            if (missionBaseData.TryGetValue(nMissionId, out mbase) == false)
            {
                return false;
            }

            if (mbase.SubId == -1)
            {
                return false;
            }

            FB_MissionRoundConfig config;

            if (roundConfigs.TryGetValue(mbase.SubId, out config) == false)
            {
                return false;
            }

            return config.Id == (int)EMission_Round_Id.EMI_DailyPuzzle
                   || config.Id == (int)EMission_Round_Id.EMI_DailyStdPuzzle;
        }

        private static bool IsCopyMission(int nMissionId)
        {
            FB_MissionBase mbase;
            if (missionBaseData.TryGetValue(nMissionId, out mbase) == false)
            {
                return false;
            }

            // 副本任务，特殊处理
            if (mbase.MissionType == (int)EMission_Type.E_TYPE_COPY_MAP)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Filtering needs the main player: puzzle round missions are always filtered, and inside a
        /// copy scene every non-copy mission is filtered as well.
        /// </summary>
        public static bool IsMissionNeedFilter(int nMissionId)
        {
            Games.LogicObj.Obj_MainPlayer objPlayer = Singleton<ObjManager>.Instance.m_MainPlayer;
            if (objPlayer == null)
                return false;

            if (IsPuzzeRoundMission(nMissionId))
            {
                return true;
            }

            bool bCurIsCopyScene = objPlayer.GetCurrentSceneType() == GameDefine_Globe.SCENE_TYPE.SCENETYPE_COPYSCENE;
            if (bCurIsCopyScene == false)
            {
                return false;
            }

            if (IsCopyMission(nMissionId) == false)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same rules as the other overload but with a given scene type, and it does not require
        /// the main player.
        /// </summary>
        public static bool IsMissionNeedFilter(int nMissionId, GameDefine_Globe.SCENE_TYPE sceneType)
        {
            if (IsPuzzeRoundMission(nMissionId))
            {
                return true;
            }

            if (sceneType != GameDefine_Globe.SCENE_TYPE.SCENETYPE_COPYSCENE)
            {
                return false;
            }

            if (IsCopyMission(nMissionId) == false)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Starts pathing for the first held copy-map mission and reports whether one was found.
        /// </summary>
        public bool FindCopyMissionAndAutoSearch()
        {
            Dictionary<int, MissionUnit>.ValueCollection.Enumerator Iter = this.Missions.MissionDict.Values.GetEnumerator();

            while (Iter.MoveNext())
            {
                MissionUnit vMissionUnit = Iter.Current;
                if (vMissionUnit != null)
                {
                    if (IsCopyMission(vMissionUnit.MissionId))
                    {
                        GameManager.gameManager.MissionManager.OnMissionPathSearch(vMissionUnit);
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// A bonus row with SectionProcess set overrides the player's current section progress.
        /// </summary>
        public int GetMissionSectionProcess(int nMissionId)
        {
            FB_MissionBonus voMissionBonus = FB_MissionBonusProvider.Instance.GetDataById(nMissionId);
            if (voMissionBonus != null && voMissionBonus.SectionProcess != -1)
            {
                return voMissionBonus.SectionProcess;
            }

            return GameManager.gameManager.PlayerDataPool.MissionSectionData.MissionSectionProc;
        }

        public long GetRiChangMoney(int nLevel, int nRound)
        {
            // Level 10, round 1 gives 10 × 12 × 2.5 × 10 = 3000, times 0.064, about 192 before
            // Math.Ceiling.
            return Convert.ToInt64(Math.Ceiling(nLevel * 12 * 2.5f * 10 * (0.056f + 0.008f * nRound)));
        }

        public long GetRiChangExp(int nLevel, int nRound)
        {
            // Level 10, round 1 gives (1200 + 240) × 25 = 36000, times 0.064, about 2304 before
            // Math.Ceiling.
            return Convert.ToInt64(Math.Ceiling(((nLevel * 120) + 240) * 2.5f * 10 * (0.056f + 0.008f * nRound)));
        }

        /// <summary>
        /// 获得任务奖励表
        /// </summary>
        /// <param name="vMissionbase"></param>
        /// <returns></returns>
        public List<IdAndCount> GetMissionBonus(FB_MissionBase vMissionbase)
        {
            // Pooled reward list. Normal missions read their bonus row, Passion rounds use a fixed
            // reward, and other round missions scale level-config amounts by per-million rates for
            // the next round.
            List<IdAndCount> rewardItemList = MyListPool<IdAndCount>.Get();

            long nExp = -1, nBindMoney = -1, nYuanShenExp = -1;
            int nBossItemCount = 0, nShiliShopCount = 0, nItemCount = 0, nItemId = 0;

            if (vMissionbase.SubId == -1)
            {
                FB_MissionBonus vData = FB_MissionBonusProvider.Instance.GetDataById(vMissionbase.BonusID);
                if (vData != null)
                {
                    nExp = vData.Exp;
                    nBindMoney = vData.BindMoney;
                    nYuanShenExp = vData.YuanShenExp;
                    //物品奖励由门派东西,物品组成
                    FillItemList(vData, rewardItemList);
                }
            }
            else if (vMissionbase.SubId == (int)EMission_Round_Id.EMRI_Passion)
            {
                // Passion rounds always show this item twice and a fixed bound money amount.
                rewardItemList.Add(new IdAndCount(102111001, 2));
                nBindMoney = 1000000;

            }
            else
            {
                //循环任务的已经做过多少环
                Obj_MainPlayer vMainPlayer= Singleton<ObjManager>.Instance.MainPlayer;

                if (vMainPlayer != null)
                {
                    int nLevel = vMainPlayer.BaseAttr.Level; //任务当前等级
                    // The round shown is the next one, so after four rounds in the section the
                    // round bonus row for 5 is used.
                    int nCurrentMissionRound = MissionRoundManager.Instance.GetRoundInSection(vMissionbase.SubId) + 1; //当前已做任务环数  
                    int nCDTimeRound = MissionRoundManager.Instance.GetRoundInCDTime(vMissionbase.SubId); //CD时间已做任务环数

                    FB_MissionRoundLevel vLevelConfig = FB_MissionRoundLevelProvider.Instance.GetDataById(nLevel);
                    if (vLevelConfig == null)
                    {
                        return rewardItemList;
                    }
                    FB_MissionRoundBonus vRoundBonus = FB_MissionRoundBonusProvider.Instance.GetDataById(nCurrentMissionRound);
                    if (vRoundBonus == null)
                    {
                        return rewardItemList;
                    }

                    // Only daily (index 0) and guild (index 1) rounds have rate columns; any other
                    // round id keeps the default -1 and 0 amounts, so nothing is added below.
                    int nBonsIndex = GetBounsIndex(vMissionbase.SubId);
                    if (nBonsIndex != -1)
                    {
                        long nBindMoneyRate = vRoundBonus.GetBindMoneyRateList(nBonsIndex);
                        long nExpRate = vRoundBonus.GetExpRateList(nBonsIndex);
                        long nYuanShenExpRate = vRoundBonus.YuanShenExpRate;
                        int nBossItemCountRate = vRoundBonus.GetBossItemCountList(nBonsIndex);
                        int nItemCountRate = vRoundBonus.GetItemCountList(nBonsIndex);
                        nShiliShopCount = vLevelConfig.ShiliShopCount;
                        // Rates are per million: BindMoney 5000 with rate 250000 gives ceil(5000 ×
                        // 0.25) = 1250.
                        nBindMoney = Convert.ToInt64(Math.Ceiling(vLevelConfig.BindMoney*(nBindMoneyRate / 1000000f)));               
                        nExp = Convert.ToInt64(Math.Ceiling(vLevelConfig.Exp*(nExpRate / 1000000f)));
                        nBossItemCount = Convert.ToInt32(Math.Ceiling(vLevelConfig.BossItemCount *(nBossItemCountRate / 1000000f)));
                        nItemCount = Convert.ToInt32(Math.Ceiling(vLevelConfig.ItemCount*(nItemCountRate / 1000000f)));
                        nItemId = vLevelConfig.ItemId; 

                        int nShowId = GameManager.gameManager.PlayerDataPool.YuanShenData.GetYuanShenShowExpId();
                        // Yuan shen exp uses the level-config row for the yuan shen show id, not
                        // the player's level; a missing row gives 0.
                        vLevelConfig = FB_MissionRoundLevelProvider.Instance.GetDataById(nShowId);
                        if (vLevelConfig == null)
                        {
                            nYuanShenExp = 0;
                        }
                        else
                        {
                            nYuanShenExp = Convert.ToInt64(Math.Ceiling(vLevelConfig.YuanShenExp*(nYuanShenExpRate / 1000000f)));
                        }

                        if (vMissionbase.SubId == (int)EMission_Round_Id.EMRI_Daily && 
                            GameManager.gameManager.PlayerDataPool.ArtifactData.IsArtifactActivated((int)EArtifactId.BTZJ_212))
                        {
                            // With this artifact active, daily bound money rises by 30% and is
                            // rounded up: 1250 becomes 1625.
                            nBindMoney = (long)Math.Ceiling(nBindMoney * 1.3);
                        }
                    }
                }
            }

            // Each Insert(0) pushes earlier inserts down, so the final order is exp, bound money,
            // then the guild sect currency or the yuan shen exp, then the item rewards, and at the
            // end the boss fragments and the round item.
            if (nYuanShenExp > 0 && vMissionbase.SubId != (int)EMission_Round_Id.EMRI_Guild)
            {
                IdAndCount vNYuanShenExpData = new IdAndCount((int)ConstantConfig.EYuanShenMoneyType.MoneyType_YuanShenExp, nYuanShenExp);
                rewardItemList.Insert(0, vNYuanShenExpData);
            }
            //门派奖励显示在宗门商店积分一栏
            if (nShiliShopCount > 0 && vMissionbase.SubId == (int)EMission_Round_Id.EMRI_Guild)
            {
                IdAndCount vMenPaiData = new IdAndCount((int)ConstantConfig.EMenpaiMoneyQuan.MoneyQuan_menpai, nShiliShopCount);
                rewardItemList.Insert(0, vMenPaiData);
            }
            if (nBindMoney > 0)
            {
                IdAndCount vMoneyData = new IdAndCount((int)ESpecialItemId.ITEM_MONEY_BAIDAN, nBindMoney);
                rewardItemList.Insert(0, vMoneyData);
            }
            if (nExp > 0)
            {
                IdAndCount vExpData = new IdAndCount((int)ESpecialItemId.ITEM_EXP, nExp);
                rewardItemList.Insert(0, vExpData);
            }
            if (nBossItemCount > 0)
            {
                rewardItemList.Add(new IdAndCount((int)ESpecialItemId.ITEM_BOSS_FRAGMENT, nBossItemCount));
            }
            if (nItemCount > 0)
            {
                rewardItemList.Add(new IdAndCount(nItemId, nItemCount));
            }

            return rewardItemList;
        }

        /// <summary>
        /// Maps a round config id to its column in the round bonus rate lists, or -1 when it has
        /// none.
        /// </summary>
        private int GetBounsIndex(int nConfigId)
        {
            switch (nConfigId)
            {
                case (int)EMission_Round_Id.EMRI_Daily:
                    return 0;
                case (int)EMission_Round_Id.EMRI_Guild:
                    return 1;
            }
            return -1;
        }

        private void FillItemList(FB_MissionBonus vMissionBonus, List<IdAndCount> vList)
        {
            // Sect numbers map to list index MenPai / 10 - 1, so MenPai 30 reads index 2;
            // out-of-range indices add no sect item.
            int nMenPai = Singleton<ObjManager>.GetInstance().MainPlayer.MenPai / 10 - 1;

            if (nMenPai >= 0 && nMenPai < vMissionBonus.MenPaiItemIDListLength)
            {
                int nItemID = vMissionBonus.GetMenPaiItemIDList(nMenPai);
                int nCount = vMissionBonus.GetMenPaiNumList(nMenPai);
                if (nItemID != -1 && nCount > 0)
                {
                    vList.Add(new IdAndCount(nItemID, nCount));
                }
            }

            for (int i = 0; i < vMissionBonus.ItemIDListLength; i++)
            {
                // Entries with id -1 or a non-positive count are skipped.
                if (vMissionBonus.GetItemIDList(i) != -1 && vMissionBonus.GetItemNumList(i) > 0)
                {
                    vList.Add(new IdAndCount(vMissionBonus.GetItemIDList(i), vMissionBonus.GetItemNumList(i)));
                }
            }
        }

        /// <summary>
        /// Comparison for sorting branch missions: a higher LowLevel comes first, and on equal
        /// levels the higher id comes first (ids 12 and 15 put 15 first). Missing base or limit
        /// rows compare equal.
        /// </summary>
        public static int GetMissionBranchSort(int idLeft, int idRight)
        {
            FB_MissionBase vLeft, vRight;
            if (missionBaseData.TryGetValue(idLeft, out vLeft) == false
                || missionBaseData.TryGetValue(idRight, out vRight) == false)
            {
                return 0;
            }

            FB_MissionLimit vLimitLeft = FB_MissionLimitProvider.Instance.GetDataById(vLeft.LimitID);
            FB_MissionLimit vLimitRight = FB_MissionLimitProvider.Instance.GetDataById(vRight.LimitID);

            if (vLimitLeft == null || vLimitRight == null)
            {
                return 0;
            }

            if (vLimitRight.LowLevel == vLimitLeft.LowLevel)
            {
                return idRight - idLeft;
            }
             
            return vLimitRight.LowLevel - vLimitLeft.LowLevel;
        }


        public static int GetMissionTypeSort(int nType)
        {
            // Each mission type reads its sort rank from the client config row at
            // ECCi_Mission_Type plus the type; a missing row ranks int.MaxValue.
            FB_ClientConfig vData = FB_ClientConfigProvider.Instance.GetDataById((int)EClientConfig_Id.ECCi_Mission_Type + nType);
            if (vData != null)
            {
                return vData.Param;
            }
            return int.MaxValue;
        }

        private int CompleteMissionItemCompare(MissionUnit x, MissionUnit y)
        {
            FB_MissionBase mbx, mby;
            if (missionBaseData.TryGetValue(x.MissionId, out mbx) == false
                || missionBaseData.TryGetValue(y.MissionId, out mby) == false)
            {
                return 0;
            }

            int labelsOrderX = GetMissionTypeSort(mbx.MissionType);
            int labelsOrderY = GetMissionTypeSort(mby.MissionType);

            return labelsOrderY - labelsOrderX;
        }

        #region 静态函数
        /// <summary>
        /// Expands a mission's follow text in three passes over the localized string.
        /// #F&lt;name&gt;P&lt;nn&gt; is replaced by a name or value taken from param nn,
        /// #P&lt;nn&gt; by the raw param, and #C...#CEND by a colored combat-power condition.
        /// Returns an empty string when the dictionary row is missing.
        /// </summary>
        public static string RegexMissionString(int nMissionId)
        {
            FB_MissionDictionary vDictionary = FB_MissionDictionaryProvider.Instance.GetDataById(nMissionId);
            if (vDictionary == null)
            {
                return string.Empty;
            }
            string strDict = vDictionary.FollowText;

            //调用本地化切字符串
            strDict = StrDictionary.GetClientString_WithNameSex(strDict);

            if (Regex.IsMatch(strDict, funcParamPattern))
            {
                MatchCollection mc = Regex.Matches(strDict, funcParamPattern);
                IEnumerator enumerator = mc.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    Match match = enumerator.Current as Match;
                    if (match != null && match.Groups.Count > 2)
                    {
                        // "#FROLEP03" gives funcName ROLE and index 3, which GetStrWithFunc turns
                        // into the NPC name for the scene NPC id held in param 3.
                        string funcName = match.Groups[1].ToString();
                        int nIndex = -1;
                        int.TryParse(match.Groups[2].ToString(), out nIndex);
                        string txt = GetStrWithFunc(nMissionId, funcName, nIndex);                        
                        // string.Replace swaps every occurrence of this exact marker, so repeated
                        // markers are all filled from the first match.
                        strDict = strDict.Replace(match.Groups[0].ToString(), txt);
                    }

                }
            }
            // 替换#Pxx为任务参数
            if (Regex.IsMatch(strDict, paramPattern))
            {
                MatchCollection mc = Regex.Matches(strDict, paramPattern);
                IEnumerator enumerator = mc.GetEnumerator();
                int i = 0;
                while (enumerator.MoveNext())
                {
                    ++i;
                    Match match = enumerator.Current as Match;
                    if (match != null && match.Groups.Count > 1)
                    {
                        int nIndex = -1;
                        int.TryParse(match.Groups[1].ToString(), out nIndex);
                        int nParam = GameManager.gameManager.MissionManager.Missions.GetMissionParam(nMissionId, nIndex);
                        // A finished mission whose param reads 0 shows 1 instead.
                        if (nParam == 0 && GameManager.gameManager.MissionManager.Missions.GetMissionState(nMissionId) == EMission_State.E_STATE_FINISH)
                        {
                            nParam = 1;
                        }
                        string strParam = nParam.ToString();
                        strDict = strDict.Replace(match.Groups[0].ToString(), strParam);
                    }
                }
            }

            if (Regex.IsMatch(strDict, combatPowerPattern))
            {
                MatchCollection mc = Regex.Matches(strDict, combatPowerPattern);
                IEnumerator enumerator = mc.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    Match match = enumerator.Current as Match;
                    if (match != null && match.Groups.Count > 0)
                    {
                        string funcName = match.Groups[0].ToString();
                        int nPower = -1;
                        // If the marker has no digits, the text is returned as it stands, with
                        // later combat markers left unexpanded.
                        if (!int.TryParse(Regex.Replace(funcName, @"[^0-9]+", ""), out nPower))
                        {
                            return strDict;
                        }
                        // The digits count in units of ten thousand: "#C12#CEND" requires 120000
                        // combat power and is red while the player has less.
                        nPower = nPower * 10000;

                        string strColor = null;
                        if (GameManager.gameManager.PlayerDataPool.AttrData.CombatValue < nPower)
                        {
                            strColor = "[FF5D6B]";
                        }
                        else
                        {
                            strColor = MissionManager.m_DoneMissionColor;
                        }

                        string strFormat = strColor + StrDictionary.GetClientDictionaryString((int)EStringTable.EST_MISSION_CONDITION_POWER,
                                                Regex.Replace(funcName, @"[^0-9]+", ""))
                                                + "[-]";
                        strDict = strDict.Replace(match.Groups[0].ToString(), strFormat);
                    }
                }
            }
            return strDict;
        }

        /// <summary>
        /// Wraps every "done/total" counter in the param color: "Kill 2/5" becomes "Kill
        /// [53c7ff]2/5[-]".
        /// </summary>
        public static string RegexParamColor(string str)
        {
            if (Regex.IsMatch(str, counterPattern))
            {
                MatchCollection mc = Regex.Matches(str, counterPattern);
                IEnumerator enumerator = mc.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    Match match = enumerator.Current as Match;
                    if (match != null && match.Groups.Count > 0)
                    {
                        string opt = m_ParamColor + match.Groups[0].ToString() + "[-]";
                        str = str.Replace(match.Groups[0].ToString(), opt);
                    }
                }
            }
            return str;
        }

        /// <summary>
        /// Removes every "done/total" counter, so "Kill 2/5" becomes "Kill ".
        /// </summary>
        public static string RegexStringClearParam(string str)
        {
            if (Regex.IsMatch(str, counterPattern))
            {
                MatchCollection mc = Regex.Matches(str, counterPattern);
                IEnumerator enumerator = mc.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    Match match = enumerator.Current as Match;
                    if (match != null && match.Groups.Count > 0)
                    {
                        string opt = string.Empty;
                        str = str.Replace(match.Groups[0].ToString(), opt);
                    }
                }
            }
            return str;
        }
        
        /// <summary>
        /// Strips six-character bracket tags such as "[ff0000]"; the three-character "[-]" closers
        /// stay in place.
        /// </summary>
        public static string RegexStringWithoutColor(string str)
        {
            if (Regex.IsMatch(str, colorTagPattern))
            {
                MatchCollection mc = Regex.Matches(str, colorTagPattern);
                IEnumerator enumerator = mc.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    Match match = enumerator.Current as Match;
                    if (match != null && match.Groups.Count > 0)
                    {
                        string opt = string.Empty;
                        str = str.Replace(match.Groups[0].ToString(), opt);
                    }
                }
            }
            return str;
        }

        /// <summary>
        /// ROLE, ITEM and DICT map the param to an NPC name, item name or dictionary string. A name
        /// containing KM instead reads its last two characters as a thousands group: "KM01" with
        /// param 12345678 gives 12345678 % 1000000 / 1000 = 345.
        /// </summary>
        private static string GetStrWithFunc(int nMissionId, string funcName, int nParamIndex)
        {
            string strRet = string.Empty;
            int nParam = GameManager.gameManager.MissionManager.Missions.GetMissionParam(nMissionId, nParamIndex);
            switch (funcName)
            {
                case "ROLE":
                    strRet = GetRoleBaseName(nParam);
                    break;
                case "ITEM":
                    strRet = GetCommonItemName(nParam);
                    break;
                case "DICT":
                    strRet = StrDictionary.GetClientDictionaryString_WithNameSex(nParam);
                    break;
            }
            if (funcName.Contains("KM"))
            {
                int nUnitLength = 0;
                int.TryParse(funcName.Substring(funcName.Length - 2), out nUnitLength);
                strRet = Convert.ToString(nParam % (int)Math.Pow(1000, nUnitLength + 1) / (int)Math.Pow(1000, nUnitLength));
            }

            return strRet;
        }

        /// <summary>
        /// The param is a scene NPC id; the name comes from the role base row it points to, or is
        /// empty if either row is missing.
        /// </summary>
        private static string GetRoleBaseName(int nParam)
        {
            FB_SceneNpc vNpcRelationData = FB_SceneNpcProvider.Instance.GetDataById(nParam);
            if (vNpcRelationData != null)
            {
                FB_RoleBaseAttr vRoleBaseData = FB_RoleBaseAttrProvider.Instance.GetDataById(vNpcRelationData.DataID);
                if (vRoleBaseData != null)
                {
                    return vRoleBaseData.Name;
                }
            }
            return string.Empty;
        }

        private static string GetCommonItemName(int nParam)
        {
            FB_CommonItem vCommonItemData = FB_CommonItemProvider.Instance.GetDataById(nParam);
            if (vCommonItemData != null)
            {
                return vCommonItemData.Name;
            }
            return string.Empty;
        }
        #endregion

        /// <summary>
        /// Position of the last clicked mission item, used to anchor the chat view; ShowInShop
        /// resets it to Vector3.zero, which means no position is stored.
        /// </summary>
        public Vector3 LastMissionItemPos { get; set; }
        /// <summary>
        /// Mission that last opened the item-mission chat view through ShowInShop.
        /// </summary>
        public int LastItemMissionId { get; set; }
        /// <summary>
        /// "#F", then the shortest name, then "P" and exactly two characters; group 1 is the name
        /// and group 2 the index.
        /// </summary>
        private static string funcParamPattern = "#F(.+?)P(..)";
        /// <summary>
        /// "#P" followed by exactly two characters, the param index.
        /// </summary>
        private static string paramPattern = "#P(..)";
        /// <summary>
        /// counterPattern matches "done/total" counters, which get the param color or are removed;
        /// colorTagPattern matches six-character NGUI color tags.
        /// </summary>
        private static string counterPattern = "[0-9]+/[0-9]+";
        private static string colorTagPattern = "\\[......\\]";

        /// <summary>
        /// Greedy, so two combat markers on one line are taken as a single match from the first
        /// "#C" to the last "#CEND".
        /// </summary>
        private static string combatPowerPattern = "#C(.+)#CEND";

        /// <summary>
        /// Adds the unlock hint to the first main mission and refreshes the shortcut, unless that
        /// mission is itself waiting on the player's level.
        /// </summary>
        public void SetMainMissionDirty()
        {
            List<MissionUnit> mainMissions = GetMissionsByType(EMission_Type.E_TYPE_MAIN);

            if (mainMissions.Count > 0)
            {
                MissionUnit missionUnit = mainMissions[0];

                if (missionUnit != null)
                {
                    if (IsLevelLimitMainMission(missionUnit) == false)
                    {
                        missionUnit.CommonTipStrId = (int)EStringTable.EST_UNLOCK_MAIN_MISSION_HINT;
                        missionUnit.SetDirty();

                        CEventManager.Instance.FireEvent(EEventType.Event_UpdateMissionShortcut);
                    }
                }
            }

            MyListPool<MissionUnit>.Recycle(mainMissions);
        }

        /// <summary>
        /// Marks the held daily round mission with its hint and refreshes the shortcut; does
        /// nothing if no daily round mission is held.
        /// </summary>
        public void SetRichangDirty()
        {
            MissionUnit missionUnit = GetRoundMission((int)EMission_Round_Id.EMRI_Daily);

            if (missionUnit != null)
            {
                missionUnit.CommonTipStrId = (int)EStringTable.EST_RICHANG_MISSSION_HINT;
                missionUnit.SetDirty();

                CEventManager.Instance.FireEvent(EEventType.Event_UpdateMissionShortcut);
            }
        }

        /// <summary>
        /// True only for accepted main-line missions of the level logic type.
        /// </summary>
        public bool IsLevelLimitMainMission(MissionUnit vMissionUnit)
        {
            FB_MissionBase vMissionBase;
            if (missionBaseData.TryGetValue(vMissionUnit.MissionId, out vMissionBase) == false)
            {
                return false;
            }

            if (vMissionBase.MissionType == (int)EMission_Type.E_TYPE_MAIN)
            {
                return IsLevelLimitMission(vMissionUnit);
            }

            return false;
        }

        public bool IsLevelLimitBranchMission(MissionUnit vMissionUnit)
        {
            FB_MissionBase vMissionBase;
            if (missionBaseData.TryGetValue(vMissionUnit.MissionId, out vMissionBase) == false)
            {
                return false;
            }

            if (vMissionBase.MissionType == (int)EMission_Type.E_TYPE_BRANCH)
            {
                return IsLevelLimitMission(vMissionUnit);
            }

            return false;
        }

        /// <summary>
        /// Level-type missions that are accepted wait for the player to reach a level; ids missing
        /// from the base table count as not limited.
        /// </summary>
        public bool IsLevelLimitMission(MissionUnit vMissionUnit)
        {
            FB_MissionBase vMissionBase;
            if (missionBaseData.TryGetValue(vMissionUnit.MissionId, out vMissionBase) == false)
            {
                return false;
            }

            if (vMissionBase.LogicType == (int)EMission_Logic_Type.E_LOGIC_LEVEL && vMissionUnit.State == EMission_State.E_STATE_ACCEPTED)
            {
                return true;
            }

            return false;
        }

        public bool IsCanAutoMissionGJ()
        {
            if (IsDailyBranchMissionHave())
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Accepted-click handling for script tasks, where the target lives in the unit's params
        /// instead of the tables: the task script type param chooses between walking to an NPC or
        /// monster, a gather point, the item chat view or a copy scene.
        /// </summary>
        public void OnMissionScriptAcceptedClick(MissionUnit vUnit, bool bUseShoe, bool bOnClick)
        {
            FB_MissionBase vMissionBase = FB_MissionBaseProvider.Instance.GetDataById(vUnit.MissionId);
            if (vMissionBase == null)
            {
                return;
            }
            switch ((EScript_Logic_Type)vUnit.Param[(int)EMission_Param_Index.EMPI_TaskScriptType])
            {
                case EScript_Logic_Type.E_1MIN:
                default:
                    break;
                case EScript_Logic_Type.E_FLY:
                    break;
                case EScript_Logic_Type.E_TARGET_102_KILL_MONSTER:
                case EScript_Logic_Type.E_TARGET_104_COLLECT_ITEM:
                    {
                        // The target param is a scene NPC id; the arrival callback gets the
                        // mission id and the role base id, matching
                        // OnAutoSearchFinish_SelectMonster's argument order.
                        int nSceneNpcId = vUnit.Param[(int)EMission_Param_Index.EMPI_TargetNpcId];
                        if (nSceneNpcId != -1)
                        {
                            FB_SceneNpc vNpcTransmitData = FB_SceneNpcProvider.Instance.GetDataById(nSceneNpcId);
                            if (vNpcTransmitData != null)
                            {
                                int nCSceneId = vNpcTransmitData.SceneID;
                                float x = vNpcTransmitData.PosX;
                                float z = vNpcTransmitData.PosZ;
                                float y = vNpcTransmitData.PosY;
                                int nNpcId = vNpcTransmitData.DataID;
                                FB_RoleBaseAttr vNpcData = FB_RoleBaseAttrProvider.Instance.GetDataById(nNpcId);
                                if (vNpcData != null)
                                {
                                    AutoSearchPoint vPoint = new AutoSearchPoint(nCSceneId, x, z, 0, vUnit.MissionId, y, bUseShoe);
                                    GameManager.gameManager.AutoSearch.BuildPath(vPoint, vMissionBase.IsUseMount,
                                        vMissionBase.IsUseFlyPath, 2.0f, OnAutoSearchFinish_SelectMonster, vUnit.MissionId, vNpcData.Id);
                                }
                            }
                        }
                    }
                    break;
                case EScript_Logic_Type.E_TARGET_103_COLLECT_ITEM:
                    {
                        int nGroupPointId = vUnit.Param[(int)EMission_Param_Index.EMPI_TargetNpcId];
                        // For this script type the required gather count is stored in the
                        // EMPI_CopySceneId param slot, and the remaining count is that value minus
                        // those already collected.
                        int nCollectCount = vUnit.Param[(int)EMission_Param_Index.EMPI_CopySceneId];
                        if (nGroupPointId != -1)
                        {
                            FB_SceneGroupPoint vSceneGroupPoint = FB_SceneGroupPointProvider.Instance.GetDataById(nGroupPointId);
                            if (vSceneGroupPoint != null)
                            {
                                int nCSceneId = vSceneGroupPoint.SceneID;
                                float x = vSceneGroupPoint.PosX;
                                float z = vSceneGroupPoint.PosZ;
                                float y = 0.0f;
                                AutoSearchPoint vPoint = new AutoSearchPoint(nCSceneId, x, z, 0, vUnit.MissionId, y, bUseShoe);
                                int nGroupId = vSceneGroupPoint.GroupPointID;
                                if (!Singleton<ObjManager>.Instance.MainPlayer.IsSkillProgressing)
                                    GameManager.gameManager.AutoSearch.BuildPath(vPoint, vMissionBase.IsUseMount, vMissionBase.IsUseFlyPath, 2.0f,
                                        OnAutoSearchFinish_CollectItem, vMissionBase.IsUseFlyPath, vMissionBase.IsUseMount,
                                        nGroupId, nCollectCount - Missions.GetMissionParam(vUnit.MissionId, (int)EMission_Param_Index.EMPI_HaveCollectedItemNum)
                                        , vUnit.MissionId);
                            }
                        }
                    }
                    break;
                case EScript_Logic_Type.E_Target105_Itemshop:
                    {
                        ShowInShop(vUnit.MissionId);
                    }
                    break;
                case EScript_Logic_Type.E_Target106_Rebuildskill:
                    {
                        ShowInShop(vUnit.MissionId);
                    }
                    break;
                case EScript_Logic_Type.E_Target107_Useitem:
                    {
                        ShowInShop(vUnit.MissionId);
                    }
                    break;
                case EScript_Logic_Type.E_Target109_Kill_Monster:
                    {

                        // The target is packed in one param as in the collect-item case: scene = P
                        // / OneMillion, x = (P % OneMillion) / OneThousand and z = P %
                        // OneThousand.
                        int nCSceneId = vUnit.Param[(int)EMission_Param_Index.EMPI_NExtPointToTargetSceneID] / (int)EScenePathData.OneMillion;
                        float x = vUnit.Param[(int)EMission_Param_Index.EMPI_NExtPointToTargetSceneID] % (int)EScenePathData.OneMillion / (int)EScenePathData.OneThousand;
                        float z = vUnit.Param[(int)EMission_Param_Index.EMPI_NExtPointToTargetSceneID] % (int)EScenePathData.OneThousand;
                        float y = 0.0f;
                        AutoSearchPoint vPoint = new AutoSearchPoint(nCSceneId, x, z, 0, vUnit.MissionId, y, bUseShoe);

                        if (vUnit.Param[(int)EMission_Param_Index.EMPI_MissionType] == (int)EMission_Round_Type.EMRT_PerfectCollect)
                        {
                            int nNpcId = vUnit.Param[(int)EMission_Param_Index.EMPI_CopySceneId];
                            vPoint.InitMonsterSearch(nNpcId);

                            GameManager.gameManager.AutoSearch.BuildPath(vPoint, vMissionBase.IsUseMount,
                            vMissionBase.IsUseFlyPath, 2.0f, OnAutoSearchFinish_SelectMonster, vUnit.MissionId, nNpcId);
                        }
                        else
                        {
                            if (!Singleton<ObjManager>.Instance.MainPlayer.IsSkillProgressing)
                            {
                                int nGroupPointId = vUnit.Param[(int)EMission_Param_Index.EMPI_TargetNpcId];
                                // Non-perfect 109 tasks gather a single item, so the remaining
                                // count is 1 minus those already collected.
                                GameManager.gameManager.AutoSearch.BuildPath(vPoint, vMissionBase.IsUseMount, vMissionBase.IsUseFlyPath, 2.0f,
                                    OnAutoSearchFinish_CollectItem, vMissionBase.IsUseFlyPath, vMissionBase.IsUseMount,
                                    nGroupPointId, 1 - Missions.GetMissionParam(vUnit.MissionId, (int)EMission_Param_Index.EMPI_HaveCollectedItemNum),
                                    vUnit.MissionId);
                            }
                        }
                    }
                    break;
                case EScript_Logic_Type.E_TARGET_110_ENTER_COPYSCENE:
                    {
                        // 进入副本时应停止自动开始
                        if (GameManager.Instance.MissionManager.IsStopAutoOnAccept)
                        {
                            // A skip just sent holds back copy-scene entry until
                            // AutoPathFindToAccept clears the flag.
                            break;
                        }
                        // 目标NPCid, 有则进行自动寻路
                        int nSceneNpcId = vUnit.Param[(int)EMission_Param_Index.EMPI_TargetNpcId];
                        // 副本id, 自动寻路时进入副本
                        int nCopySceneId = vUnit.Param[(int)EMission_Param_Index.EMPI_CopySceneId];

                        if (nSceneNpcId != -1)
                        {
                            FB_SceneNpc vNpcTransmitData = FB_SceneNpcProvider.Instance.GetDataById(nSceneNpcId);
                            if (vNpcTransmitData != null)
                            {
                                int nCSceneId = vNpcTransmitData.SceneID;
                                float x = vNpcTransmitData.PosX;
                                float z = vNpcTransmitData.PosZ;
                                float y = vNpcTransmitData.PosY;
                                int nNpcId = vNpcTransmitData.DataID;
                                FB_RoleBaseAttr vNpcData = FB_RoleBaseAttrProvider.Instance.GetDataById(nNpcId);
                                if (vNpcData != null)
                                {
                                    AutoSearchPoint vPoint = new AutoSearchPoint(nCSceneId, x, z, 0, vUnit.MissionId, y, bUseShoe);
                                    // No mission unit is passed here, so the arrival callback
                                    // selects the NPC without setting a dialog mission.
                                    GameManager.gameManager.AutoSearch.BuildPath(vPoint, vMissionBase.IsUseMount,
                                        vMissionBase.IsUseFlyPath, 2.0f, OnAutoSearchFinish_SelectNpc, vNpcData.Id);
                                }
                            }
                        }
                        else
                        {
                            // 未进入对应副本
                            if (FB_CopySceneLimitProvider.Instance.GetDataById(nCopySceneId).SceneId != GameManager.gameManager.RunningScene)
                            {
                                Singleton<StoryManager>.Instance.IsStoryRes = true;
                                CG_RequestGoToCopyScene vMsg = new CG_RequestGoToCopyScene();
                                vMsg.Accept = true;
                                vMsg.CopySceneId = nCopySceneId;
                                NetworkSystem.Instance.SendMessage(vMsg);
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Works only when a clicked item position is stored. It remembers the mission, opens the
        /// chat view anchored there with the item-mission selection, then clears the position, so
        /// another click has to store it again.
        /// </summary>
        private void ShowInShop(int nMissionId)
        {
            if (LastMissionItemPos != Vector3.zero)
            {
                LastItemMissionId = nMissionId;
                GameManager.gameManager.PlayerDataPool.ChatUrlPosition = UIRoot.list[0].transform.InverseTransformPoint(LastMissionItemPos);
                GameManager.gameManager.UpAndRedPointManager.SelectType = UpAndRedPointManager.ESelectType.ItemMission;
                UIManager.ShowUI(UIInfo.ChatViewUI, null);
                LastMissionItemPos = Vector3.zero;
                MessageTipManager.ShowTips((int)EStringTable.EST_ChatUrlTrackTip);
            }

        }

        /// <summary>
        /// Finished-click handling for script tasks. Round-end entries open the round reward list,
        /// item-turn-in scripts open the submit dialog, a destination NPC is walked to, and with no
        /// destination Passion rounds show the tracking list while others submit at once.
        /// </summary>
        public void OnMissionScriptCompeletedClick(MissionUnit vUnit, FB_MissionBase vMissionBase, bool bUseShoe)
        {
            if(vUnit.Param[(int)EMission_Param_Index.EMPI_MissionType] == (int)EMission_Round_Type.EMRT_RoundEnd)
            {
                ShowRoundRewardUI(vUnit.MissionId);
                return;
            }

            EScript_Logic_Type scriptType = (EScript_Logic_Type)vUnit.Param[(int)EMission_Param_Index.EMPI_TaskScriptType];
            switch (scriptType)
            {
                case EScript_Logic_Type.E_Target106_Rebuildskill:
                case EScript_Logic_Type.E_Target107_Useitem:
                    Singleton<DialogCore>.Instance.ShowItemSumbitDialog(vUnit);
                    return;
            }
            int nCSceneId;
            int nSceneNpcId = vUnit.Param[(int)EMission_Param_Index.EMPI_DestinationNpcId];
            if (nSceneNpcId > 0)
            {
                FB_SceneNpc vNpcTransmitData = FB_SceneNpcProvider.Instance.GetDataById(nSceneNpcId);
                if (vNpcTransmitData != null)
                {
                    nCSceneId = vNpcTransmitData.SceneID;
                    int nNpcId = vNpcTransmitData.DataID;
                    float x = vNpcTransmitData.PosX;
                    float z = vNpcTransmitData.PosZ;
                    float y = vNpcTransmitData.PosY;

                    FB_RoleBaseAttr vNpcData = FB_RoleBaseAttrProvider.Instance.GetDataById(nNpcId);
                    if (vNpcData != null)
                    {
                        AutoSearchPoint vPoint = new AutoSearchPoint(nCSceneId, x, z, 0, vUnit.MissionId, y, bUseShoe);
                        GameManager.gameManager.AutoSearch.BuildPath(vPoint, vMissionBase.IsUseMount,
                            vMissionBase.IsUseFlyPath, 2.0f, OnAutoSearchFinish_SelectNpc, vNpcData.Id, vUnit);
                    }
                }
            }
            else
            {
                if (vMissionBase.SubId == (int)EMission_Round_Id.EMRI_Passion)
                {
                    UIManager.ShowUI(UIInfo.MissionTracUI, (bSuc, obj) =>
                    {
                        CEventManager.Instance.FireEvent<MissionType, int, bool>(EEventType.Event_SetMissionListSelect, MissionType.Other, vUnit.MissionId, true);
                    });
                }
                else
                {
                    AutoSubmitMission(vMissionBase, vUnit.Param[16]);
                }
            }
        }

        /// <summary>
        /// Script tasks that are not round ends complete automatically when they have no
        /// destination NPC (param -1); every other mission uses the table's IsAutoComplete flag.
        /// Null units or missing rows are never automatic.
        /// </summary>
        public bool IsMissionAutoComplete(MissionUnit vMissionUnit)
        {
            if (vMissionUnit == null)
            {
                return false;
            }
            FB_MissionBase vMissionBase = FB_MissionBaseProvider.Instance.GetDataById(vMissionUnit.MissionId);
            if (vMissionBase == null)
            {
                return false;
            }
            if (vMissionBase.LogicType == (int)EMission_Logic_Type.E_LOGIC_SCRIPT_TASK
                && vMissionUnit.Param[(int)EMission_Param_Index.EMPI_MissionType] != (int)EMission_Round_Type.EMRT_RoundEnd)
            {
                return vMissionUnit.Param[(int)EMission_Param_Index.EMPI_DestinationNpcId] == -1;
            }
            else
            {
                return vMissionBase.IsAutoComplete;
            }
        }

        /// <summary>
        /// Returns the gather group for a mission still in progress: the collect-item row's group,
        /// the 109 task's group param, or the group read from the 103 task's scene group point row;
        /// otherwise -1.
        /// </summary>
        public int GetGroupPointId(int nMissionId)
        {
            FB_MissionBase vMissionBase = FB_MissionBaseProvider.Instance.GetDataById(nMissionId);
            if (vMissionBase != null)
            {
                MissionUnit vMissionUnit = GetMissionUnit(nMissionId);
                if (vMissionUnit != null)
                {
                    if (vMissionBase.LogicType == (int)EMission_Logic_Type.E_LOGIC_COLLECT_ITEM)
                    {
                        FB_MissionCollectItem vMissionData
                            = FB_MissionCollectItemProvider.Instance.GetDataById(vMissionBase.LogicID);
                        if (vMissionData != null)
                        {
                            if (vMissionUnit.Param[(int)EMission_Param_Index.EMPI_IndexOfMissionCollect]
                                == (int)EMission_Mission_Progress.EMMP_PROCESSING)
                            {
                                return vMissionData.GroupPointID;
                            }
                        }
                    }
                    else if (vMissionBase.LogicType == (int)EMission_Logic_Type.E_LOGIC_SCRIPT_TASK)
                    {
                        if (vMissionUnit.Param[(int)EMission_Param_Index.EMPI_TaskScriptType]
                            == (int)EScript_Logic_Type.E_Target109_Kill_Monster)
                        {
                            if (vMissionUnit.Param[(int)EMission_Param_Index.EMPI_IndexOfMissionCollect]
                                == (int)EMission_Mission_Progress.EMMP_PROCESSING)
                            {
                                return vMissionUnit.Param[(int)EMission_Param_Index.EMPI_TargetNpcId];
                            }
                        }
                        else if (vMissionUnit.Param[(int)EMission_Param_Index.EMPI_TaskScriptType]
                            == (int)EScript_Logic_Type.E_TARGET_103_COLLECT_ITEM)
                        {
                            int nGroupPointId = vMissionUnit.Param[(int)EMission_Param_Index.EMPI_TargetNpcId];
                            FB_SceneGroupPoint vSceneGroupPoint = FB_SceneGroupPointProvider.Instance.GetDataById(nGroupPointId);
                            if (vSceneGroupPoint != null)
                            {
                                return vSceneGroupPoint.GroupPointID;
                            }
                        }
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Creates gather points on accept: random-position collect missions and 109 script tasks
        /// get per-unit random points, while fixed collect missions activate their configured
        /// group.
        /// </summary>
        public void GenGroupPoint(MissionUnit vUnit, FB_MissionBase vMissionBase)
        {
            if (vMissionBase.LogicType == (int)EMission_Logic_Type.E_LOGIC_COLLECT_ITEM)
            {
                FB_MissionCollectItem vMissionData = FB_MissionCollectItemProvider.Instance.GetDataById(vMissionBase.LogicID);
                if (vMissionData != null)
                {
                    if (vMissionData.RandomPosID != (int)EMission_Random_Pos.EMRP_InValid)
                    {
                        GameManager.gameManager.GroupPointsManager.AddRandomGroupPoint(vUnit);
                    }
                    else
                    {
                        GameManager.gameManager.GroupPointsManager.ActiveMissionGroupPoint(vMissionBase.Id);
                    }
                }
            }
            else if (vMissionBase.LogicType == (int)EMission_Logic_Type.E_LOGIC_SCRIPT_TASK)
            {
                if (vUnit.Param[(int)EMission_Param_Index.EMPI_TaskScriptType] == (int)EScript_Logic_Type.E_Target109_Kill_Monster)
                {
                    GameManager.gameManager.GroupPointsManager.AddRandomGroupPoint(vUnit);
                }
            }
        }

        /// <summary>
        /// Counterpart of GenGroupPoint that needs only the base row. For script tasks it destroys
        /// random points whatever the script type.
        /// </summary>
        public void DelGroupPoint(FB_MissionBase vMissionBase)
        {
            if (vMissionBase.LogicType == (int)EMission_Logic_Type.E_LOGIC_COLLECT_ITEM)
            {
                FB_MissionCollectItem vMissionData = FB_MissionCollectItemProvider.Instance.GetDataById(vMissionBase.LogicID);
                if (vMissionData != null)
                {
                    if (vMissionData.RandomPosID != (int)EMission_Random_Pos.EMRP_InValid)
                    {
                        GameManager.gameManager.GroupPointsManager.DestoryRandomGroupPoint(vMissionBase.Id);
                    }
                    else
                    {
                        GameManager.gameManager.GroupPointsManager.DeAvctiveMissionGroupPoint(vMissionBase.Id);
                    }
                }
            }
            else if (vMissionBase.LogicType == (int)EMission_Logic_Type.E_LOGIC_SCRIPT_TASK)
            {
                GameManager.gameManager.GroupPointsManager.DestoryRandomGroupPoint(vMissionBase.Id);
            }
        }

        /// <summary>
        /// Opens the tracking UI on the guild round tab; refused with a tip inside copy scenes.
        /// </summary>
        public void ShowGuildRoundReward()
        {
            Obj_MainPlayer objPlayer = Singleton<ObjManager>.Instance.MainPlayer;
            if (objPlayer == null)
                return;

            bool bIsCopy = objPlayer.GetCurrentSceneType() == GameDefine_Globe.SCENE_TYPE.SCENETYPE_COPYSCENE;
            if (bIsCopy)
            {
                MessageTipManager.ShowTips((int)EStringTable.ESTSectionEnterError);
                return;
            }

            UIManager.ShowUI(UIInfo.MissionTracUI, (bSuc, obj) =>
            {
                CEventManager.Instance.FireEvent<MissionType, int, bool>(EEventType.Event_SetMissionListSelect, MissionType.Group, -1, true);
            });
        }

        private void ShowGuildRoundUIAfterMissionAccept(int nMissionId)
        {
            UIManager.ShowUI(UIInfo.MissionTracUI, (bSuc, obj) =>
            {
                CEventManager.Instance.FireEvent<MissionType, int, bool>(EEventType.Event_SetMissionListSelect, MissionType.Group, -1, true);
            });
        }

        /// <summary>
        /// Opens the round list for daily or guild rounds. If the tracking UI is already open the
        /// event fires immediately, otherwise it fires once the UI has loaded; other round ids do
        /// nothing.
        /// </summary>
        private void ShowRoundRewardUI(int nMissionId)
        {
            FB_MissionBase missionBase = FB_MissionBaseProvider.Instance.GetDataById(nMissionId);
            if (missionBase == null)
            {
                return;
            }

            if (missionBase.SubId == (int)EMission_Round_Id.EMRI_Daily)
            {
                if (UIManager.GetUIByUIInfo(UIInfo.MissionTracUI) != null)
                {
                    CEventManager.Instance.FireEvent<MissionType, int, bool>(EEventType.Event_SetMissionListSelect, MissionType.Daily, -1, true);
                }
                else
                {
                    UIManager.ShowUI(UIInfo.MissionTracUI, (bSuc, obj) =>
                    {
                        CEventManager.Instance.FireEvent<MissionType, int, bool>(EEventType.Event_SetMissionListSelect, MissionType.Daily, -1, true);
                    });
                }
            }
            else if (missionBase.SubId == (int)EMission_Round_Id.EMRI_Guild)
            {
                if (UIManager.GetUIByUIInfo(UIInfo.MissionTracUI) != null)
                {
                    CEventManager.Instance.FireEvent<MissionType, int, bool>(EEventType.Event_SetMissionListSelect, MissionType.Group, -1, true);
                }
                else
                {
                    UIManager.ShowUI(UIInfo.MissionTracUI, (bSuc, obj) =>
                    {
                        CEventManager.Instance.FireEvent<MissionType, int, bool>(EEventType.Event_SetMissionListSelect, MissionType.Group, -1, true);
                    });
                }
            }
        }


        /// <summary>
        /// 任务跳过
        /// </summary>
        /// <param name="nMissionId"></param>
        public void MissionSkip(int nMissionId)
        {
            //是否允许快速完成当前环任务
            FB_MissionBase data = FB_MissionBaseProvider.Instance.GetDataById(nMissionId);
            // The yuan bao cost comes from the E_YuanBao slot of the pass-mission cost list, and a
            // cost of 0 or less means the mission cannot be skipped.
            if (data != null)
            {
                int nSkipYBCount = data.GetPassMissionCostList((int)EMissionCost.E_YuanBao);
                //小于等于0 不允许快速跳过
                if (nSkipYBCount <= 0)
                {
                    return;
                }

                // Fails only if the cost exceeds both balances taken separately: with 50 bound and
                // 80 unbound, a cost of 100 fails and a cost of 70 proceeds.
                if (nSkipYBCount > GameManager.gameManager.PlayerDataPool.Money.GetMoney_BindYuanBao()
                    && nSkipYBCount > GameManager.gameManager.PlayerDataPool.Money.GetMoney_YuanBao())
                {
                    MessageTipManager.ShowTips((int)EStringTable.EST_MissionSkipFail);
                    return;
                }
                else
                {
                    Obj_MainPlayer objMainPlayer = Singleton<ObjManager>.Instance.MainPlayer;
                    if (objMainPlayer != null)
                    {
                        ///日常
                        if (data.SubId == (int)EMission_Round_Id.EMRI_Daily)
                        {


                            // Asks for confirmation with the cost unless the option is set;
                            // ticking the box sets the option so later daily skips send
                            // Mission_Skip straight away. The request always uses index 0.
                            if (!DailyMissionSkipOption)
                            {
                                string strTitle = StrDictionary.GetClientDictionaryString_WithNameSex((int)EStringTable.EST_MissionSkipNotice);
                                string strNotice = StrDictionary.GetClientDictionaryString_WithNameSex(
                                    (int)EStringTable.EST_MissionSkipInfo, nSkipYBCount);
                                MessageBoxLogic.OpenOptionOkCancelBox(strNotice, null, (obj) =>
                                {
                                    bool bChecked = Convert.ToBoolean(obj);
                                    if (bChecked)
                                    {
                                        DailyMissionSkipOption = true;
                                    }
                                    GameManager.gameManager.MissionManager.Mission_Skip(nMissionId, 0);
                                }, null, strTitle, NGUIText.Alignment.Left);
                            }
                            else
                            {
                                GameManager.gameManager.MissionManager.Mission_Skip(nMissionId, 0);
                            }
                        }
                        ///门派
                        else if (data.SubId == (int)EMission_Round_Id.EMRI_Guild)
                        {


                            if (!GuildMissionSkipOption)
                            {
                                string strTitle = StrDictionary.GetClientDictionaryString_WithNameSex((int)EStringTable.EST_MissionSkipNotice);
                                string strNotice = StrDictionary.GetClientDictionaryString_WithNameSex(
                                    (int)EStringTable.EST_MissionSkipInfo, nSkipYBCount);
                                MessageBoxLogic.OpenOptionOkCancelBox(strNotice, null, (obj) =>
                                {
                                    bool bChecked = Convert.ToBoolean(obj);
                                    if (bChecked)
                                    {
                                        GuildMissionSkipOption = true;
                                    }

                                     GameManager.gameManager.MissionManager.Mission_Skip(nMissionId, 0);
                                }, null, strTitle, NGUIText.Alignment.Left);
                            }
                            else
                            {
                                GameManager.gameManager.MissionManager.Mission_Skip(nMissionId, 0);
                            }
                        }
                        else
                        {
                            GameManager.gameManager.MissionManager.Mission_Skip(nMissionId, 0);
                        }
                    }
                }
            }
        }
    }
}

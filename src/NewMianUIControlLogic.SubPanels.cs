/*
 * Loads main-screen sub-panels from UI prefabs and attaches them under fixed region roots (left,
 * bottom, bottom-left, bottom-right and top). Each _Open method first passes its callback to
 * AddCallBackFunc under a MainPanelEnum key, and calls UIManager.LoadUIPrefab only when that
 * returns false. When the prefab is ready, the lambda reparents the instance, resets its local
 * transform, sets its visibility, usually attaches a logic component, adds the instance to that
 * region's dictionary under the same key and then calls InvokeLoadCallBack with that key. The
 * region roots and dictionaries are shared across the partial class, so a key must be added to a
 * dictionary at most once.
 */
using UnityEngine;
using UnityEngine.UI;


public partial class NewMianUIControlLogic  : ComponentBase
{
	public static bool bReset = false;

	#region 主框架加载
	/// <summary>
	/// Loads the chat room panel under the left region. The callback, even when null, goes to
	/// AddCallBackFunc first; a true result means the load is covered and no new load starts.
	/// </summary>
	public void _OpenChatRoom(LoadCallBack delfunc = null)
    {
		 if(AddCallBackFunc((int)MainPanelEnum.ChatRoom, delfunc))
		 {
			
		 }
		 else
		 {
       		// The lambda runs once the instance exists; only the first lambda argument is used,
       		// and m_LeftRoot is also passed to the loader along with the path.
       		UIManager.LoadUIPrefab("UI\\MainUIControl\\Left\\ChatRoomRoot", (instGo, _, _, _) => {
       			Transform inst = instGo.transform;

       			//根节点设置
       			inst.parent = m_LeftRoot.transform;
       			// Setting Transform.parent keeps the world position, so the local position,
       			// rotation and scale are reset after the parenting to put the panel at the
       			// parent's origin with no offset.
       			inst.localPosition = Vector3.zero;
       			inst.localRotation = Quaternion.identity;
       			inst.localScale = Vector3.one;

       			// The initial visibility comes from the shared defaultVisible flag, not from the
       			// prefab's saved active state.
       			instGo.SetActive(defaultVisible);
       			ResetObjName(instGo);

                   // Find looks only at direct children by name; if no child is named ChatRoom,
                   // chatUI is null and the next line throws, so the panel is never registered and
                   // no callback runs.
                   Transform chatUI = instGo.transform.Find("ChatRoom");
                   // The chat logic goes on the ChatRoom child, not on the ChatRoomRoot instance
                   // that is registered below.
                   CheckAndAddComp<ChatWindow>(chatUI.gameObject);

                   // Dictionary.Add throws when the key already exists, so a repeat load of
                   // ChatRoom must never reach this point; the AddCallBackFunc check at the start
                   // of the method is what stops a new load.
                   m_LeftDict.Add((int)MainPanelEnum.ChatRoom, instGo);
                   // Called after the Add, so the instance is already in m_LeftDict when the
                   // callbacks queued for ChatRoom run.
                   InvokeLoadCallBack((int)MainPanelEnum.ChatRoom, instGo);
       		}, m_LeftRoot);
		}
    }

	/// <summary>
	/// Loads the mission shortcut panel into the left region; a true result from AddCallBackFunc
	/// skips the load, and otherwise the instance gets MissionCSStage on its root.
	/// </summary>
	public void _OpenMissionShortCut(LoadCallBack delfunc = null)
    {
		if (AddCallBackFunc((int)MainPanelEnum.MissionShortCut, delfunc))
		{
			
		}
		else
		{

       		UIManager.LoadUIPrefab("UI\\MainUIControl\\Left\\MissionShortCut", (instGo, _, _, _) => {
       			Transform inst = instGo.transform;

       			//根节点设置
       			inst.parent = m_LeftRoot.transform;
       			inst.localPosition = Vector3.zero;
       			inst.localRotation = Quaternion.identity;
       			inst.localScale = Vector3.one;

       			instGo.SetActive(defaultVisible);
       			// Here the component is added before ResetObjName, whereas the chat room panel
       			// calls ResetObjName first.
       			CheckAndAddComp<MissionCSStage>(instGo);
       			ResetObjName(instGo);

                   m_LeftDict.Add((int)MainPanelEnum.MissionShortCut, instGo);
                   InvokeLoadCallBack((int)MainPanelEnum.MissionShortCut, instGo);
       		}, m_LeftRoot);
		}
    }

	/// <summary>
	/// Loads the free VIP tip panel into the left region with FreeVipTipUI on the instance root;
	/// the same AddCallBackFunc check decides whether a load starts.
	/// </summary>
	public void _OpenFreeVipTipUI(LoadCallBack delfunc = null)
    {
		if (AddCallBackFunc((int)MainPanelEnum.FreeVipTipUI, delfunc))
		{
			
		}
		else
		{

       		UIManager.LoadUIPrefab("UI\\MainUIControl\\Left\\FreeVipTipUI", (instGo, _, _, _) => {
       			Transform inst = instGo.transform;

       			//根节点设置
       			inst.parent = m_LeftRoot.transform;
       			inst.localPosition = Vector3.zero;
       			inst.localRotation = Quaternion.identity;
       			inst.localScale = Vector3.one;

       			instGo.SetActive(defaultVisible);
       			CheckAndAddComp<FreeVipTipUI>(instGo);
       			ResetObjName(instGo);

                   m_LeftDict.Add((int)MainPanelEnum.FreeVipTipUI, instGo);
                   InvokeLoadCallBack((int)MainPanelEnum.FreeVipTipUI, instGo);
       		}, m_LeftRoot);
		}
    }

    /// <summary>
    /// Loads the find-exp-ball button into the left region and attaches FindExpBallBtn; registered
    /// in m_LeftDict under FindExpBallBtn.
    /// </summary>
    public void _OpenFindExpBallBtn(LoadCallBack delfunc = null)
    {
        if (AddCallBackFunc((int)MainPanelEnum.FindExpBallBtn, delfunc))
        {

        }
        else
        {

            UIManager.LoadUIPrefab("UI\\MainUIControl\\Left\\FindExpBallBtn", (instGo, _, _, _) => {
                Transform inst = instGo.transform;

        //根节点设置
        inst.parent = m_LeftRoot.transform;
                inst.localPosition = Vector3.zero;
                inst.localRotation = Quaternion.identity;
                inst.localScale = Vector3.one;

                instGo.SetActive(defaultVisible);
                CheckAndAddComp<FindExpBallBtn>(instGo);
                ResetObjName(instGo);

                m_LeftDict.Add((int)MainPanelEnum.FindExpBallBtn, instGo);
                InvokeLoadCallBack((int)MainPanelEnum.FindExpBallBtn, instGo);
            }, m_LeftRoot);
        }
    }

    /// <summary>
    /// Loads the left-region XianShiMiaoSha2UI prefab and attaches XianShiMiaoSha2Enter, whose name
    /// differs from the enum key and prefab name.
    /// </summary>
    public void _OpenXianShiMiaoSha2UI(LoadCallBack delfunc = null)
    {
        if (AddCallBackFunc((int)MainPanelEnum.XianShiMiaoSha2UI, delfunc))
        {

        }
        else
        {
            UIManager.LoadUIPrefab("UI\\MainUIControl\\Left\\XianShiMiaoSha2UI", (instGo, _, _, _) =>
            {
				Transform inst = instGo.transform;

				//根节点设置
				inst.parent = m_LeftRoot.transform;
				inst.localPosition = Vector3.zero;
				inst.localRotation = Quaternion.identity;
				inst.localScale = Vector3.one;

				instGo.SetActive(defaultVisible);
				CheckAndAddComp<XianShiMiaoSha2Enter>(instGo);
                ResetObjName(instGo);

                m_LeftDict.Add((int)MainPanelEnum.XianShiMiaoSha2UI, instGo);
                InvokeLoadCallBack((int)MainPanelEnum.XianShiMiaoSha2UI, instGo);
            }, m_LeftRoot);
        }
    }

    /// <summary>
    /// Loads the bottom chat bar under m_BottomRoot and registers it in m_BottomDict, with
    /// MainChatUILogic on the root.
    /// </summary>
    public void _OpenChatUI(LoadCallBack delfunc = null)
    {
		 if(AddCallBackFunc((int)MainPanelEnum.ChatUI, delfunc))
		 {
			
		 }
		 else
		 {
       		UIManager.LoadUIPrefab("UI\\MainUIControl\\Bottom\\ChatUI", (instGo, _, _, _) => {
       			Transform inst = instGo.transform;

       			//根节点设置
       			inst.parent = m_BottomRoot.transform;
       			inst.localPosition = Vector3.zero;
       			inst.localRotation = Quaternion.identity;
       			inst.localScale = Vector3.one;

       			instGo.SetActive(defaultVisible);
       			ResetObjName(instGo);
                   // The component is attached after ResetObjName here; registration and the
                   // callback still come last.
                   CheckAndAddComp<MainChatUILogic>(instGo);
                   m_BottomDict.Add((int)MainPanelEnum.ChatUI, instGo);
                   InvokeLoadCallBack((int)MainPanelEnum.ChatUI, instGo);
       		}, m_BottomRoot);
		}
    }

	/// <summary>
	/// Loads the player experience bar into the bottom region with PlayerExpLogic attached.
	/// </summary>
	public void _OpenPlayerExpRoot(LoadCallBack delfunc = null)
    {
		 if(AddCallBackFunc((int)MainPanelEnum.PlayerExpRoot, delfunc))
		 {
			
		 }
		 else
		 {
       		UIManager.LoadUIPrefab("UI\\MainUIControl\\Bottom\\PlayerExpRoot", (instGo, _, _, _) => {
       			Transform inst = instGo.transform;

       			//根节点设置
       			inst.parent = m_BottomRoot.transform;
       			inst.localPosition = Vector3.zero;
       			inst.localRotation = Quaternion.identity;
       			inst.localScale = Vector3.one;

       			instGo.SetActive(defaultVisible);
       			ResetObjName(instGo);
                   CheckAndAddComp<PlayerExpLogic>(instGo);
                   m_BottomDict.Add((int)MainPanelEnum.PlayerExpRoot, instGo);
                   InvokeLoadCallBack((int)MainPanelEnum.PlayerExpRoot, instGo);
       		}, m_BottomRoot);
		}
    }

    /// <summary>
    /// Loads the system notice panel into the bottom region with SystemNoticeLogic attached.
    /// </summary>
    public void _OpenSystemNoticeUI(LoadCallBack delfunc = null)
    {
		 if(AddCallBackFunc((int)MainPanelEnum.SystemNoticeUI, delfunc))
		 {
			
		 }
		 else
		 {
       		UIManager.LoadUIPrefab("UI\\MainUIControl\\Bottom\\SystemNoticeUI", (instGo, _, _, _) => {
       			Transform inst = instGo.transform;

       			//根节点设置
       			inst.parent = m_BottomRoot.transform;
       			inst.localPosition = Vector3.zero;
       			inst.localRotation = Quaternion.identity;
       			inst.localScale = Vector3.one;

       			instGo.SetActive(defaultVisible);
                   CheckAndAddComp<SystemNoticeLogic>(instGo);
       			ResetObjName(instGo);
                   m_BottomDict.Add((int)MainPanelEnum.SystemNoticeUI, instGo);
                   InvokeLoadCallBack((int)MainPanelEnum.SystemNoticeUI, instGo);
       		}, m_BottomRoot);
		}
    }

    /// <summary>
    /// The prefab path lies under the Top folder, but the instance is parented to m_BottomRoot and
    /// registered in m_BottomDict.
    /// </summary>
    public void _OpenAutoFindWayUI(LoadCallBack delfunc = null)
    {
        if (AddCallBackFunc((int)MainPanelEnum.AutoFindWayUI, delfunc))
        {

        }
        else
        {
            UIManager.LoadUIPrefab("UI\\MainUIControl\\Top\\AutoFindWayUI", (instGo, _, _, _) => {
                Transform inst = instGo.transform;

                //根节点设置
                inst.parent = m_BottomRoot.transform;
                inst.localPosition = Vector3.zero;
                inst.localRotation = Quaternion.identity;
                inst.localScale = Vector3.one;

                // With defaultVisible true, the object is active when AutoFindWayLogic is added,
                // and then it is hidden two lines later.
                instGo.SetActive(defaultVisible);
                ResetObjName(instGo);
                CheckAndAddComp<AutoFindWayLogic>(instGo);
                // Forces the panel hidden whatever defaultVisible is, so it starts invisible once
                // loaded.
                instGo.SetActive(false);
                m_BottomDict.Add((int)MainPanelEnum.AutoFindWayUI, instGo);
                InvokeLoadCallBack((int)MainPanelEnum.AutoFindWayUI, instGo);
            }, m_BottomRoot);
        }
    }

    /// <summary>
    /// The prefab is taken from the Center folder but goes under m_BottomRoot and m_BottomDict, and
    /// it carries ShowExpLogic.
    /// </summary>
    public void _OpenAutoCambatPanel(LoadCallBack delfunc = null)
    {
        if (AddCallBackFunc((int)MainPanelEnum.AutoCambatPanel, delfunc))
        {

        }
        else
        {
            UIManager.LoadUIPrefab("UI\\MainUIControl\\Center\\AutoCambatPanel", (instGo, _, _, _) => {
                Transform inst = instGo.transform;

                //根节点设置
                inst.parent = m_BottomRoot.transform;
                inst.localPosition = Vector3.zero;
                inst.localRotation = Quaternion.identity;
                inst.localScale = Vector3.one;

                instGo.SetActive(defaultVisible);
                ResetObjName(instGo);
                CheckAndAddComp<ShowExpLogic>(instGo);
                m_BottomDict.Add((int)MainPanelEnum.AutoCambatPanel, instGo);
                InvokeLoadCallBack((int)MainPanelEnum.AutoCambatPanel, instGo);
            }, m_BottomRoot);
        }
    }

	/// <summary>
	/// One instance carries three logic components, added in the order GuildZhaoJiLogic,
	/// LimitActivityLogic, BossFirstKillLike, before the rename and registration.
	/// </summary>
	public void _OpenLimitActivityRoot(LoadCallBack delfunc = null)
    {
		if (AddCallBackFunc((int)MainPanelEnum.LimitActivityRoot, delfunc))
		{

		}
		else
		{
           	UIManager.LoadUIPrefab("UI\\MainUIControl\\Bottom\\LimitActivityRoot", (instGo, _, _, _) => {
           		Transform inst = instGo.transform;

           		//根节点设置
           		inst.parent = m_BottomRoot.transform;
           		inst.localPosition = Vector3.zero;
           		inst.localRotation = Quaternion.identity;
           		inst.localScale = Vector3.one;

           		instGo.SetActive(defaultVisible);
                    CheckAndAddComp<GuildZhaoJiLogic>(instGo);
                    CheckAndAddComp<LimitActivityLogic>(instGo);
           		CheckAndAddComp<BossFirstKillLike>(instGo);

           		ResetObjName(instGo);

           		m_BottomDict.Add((int)MainPanelEnum.LimitActivityRoot, instGo);
           		InvokeLoadCallBack((int)MainPanelEnum.LimitActivityRoot, instGo);
           	}, m_BottomRoot);
		} 
	}


	/// <summary>
	/// Loads the marry panel from a path outside MainUIControl and registers it under the MarryRoot
	/// key in the bottom region.
	/// </summary>
	public void _OpenCenterMarryUI(LoadCallBack delfunc = null)
    {
		if (AddCallBackFunc((int)MainPanelEnum.MarryRoot, delfunc))
		{

		}
		else
		{
           	UIManager.LoadUIPrefab("UI\\Marry\\CenterMarryUI", (instGo, _, _, _) => {
           		Transform inst = instGo.transform;

           		//根节点设置
           		inst.parent = m_BottomRoot.transform;
           		inst.localPosition = Vector3.zero;
           		inst.localRotation = Quaternion.identity;
           		inst.localScale = Vector3.one;

           		instGo.SetActive(defaultVisible);
                   CheckAndAddComp<CenterMarryUI>(instGo);

           		ResetObjName(instGo);

           		m_BottomDict.Add((int)MainPanelEnum.MarryRoot, instGo);
           		InvokeLoadCallBack((int)MainPanelEnum.MarryRoot, instGo);
           	}, m_BottomRoot);
		} 
	}


	/// <summary>
	/// Loads the ride panel under m_BottomLeftRoot and registers it in m_BottomLeftDict with
	/// RideUILogic attached.
	/// </summary>
	public void _OpenBottomLeftRide(LoadCallBack delfunc = null)
    {
		 if(AddCallBackFunc((int)MainPanelEnum.Ride, delfunc))
		 {
			
		 }
		 else
		 {
       		UIManager.LoadUIPrefab("UI\\MainUIControl\\BottomLeft\\Ride", (instGo, _, _, _) => {
       			Transform inst = instGo.transform;

       			//根节点设置
       			inst.parent = m_BottomLeftRoot.transform;
       			inst.localPosition = Vector3.zero;
       			inst.localRotation = Quaternion.identity;
       			inst.localScale = Vector3.one;

       			instGo.SetActive(defaultVisible);
       			ResetObjName(instGo);
                   CheckAndAddComp<RideUILogic>(instGo);
                   m_BottomLeftDict.Add((int)MainPanelEnum.Ride, instGo);
                   InvokeLoadCallBack((int)MainPanelEnum.Ride, instGo);
       		}, m_BottomLeftRoot);
		}
    }

    
    /// <summary>
    /// Loads the fly take-off panel into the bottom-left region with FlyTakeOffLogic attached.
    /// </summary>
    public void _OpenFlyTakeOff(LoadCallBack delfunc = null)
    {
		 if(AddCallBackFunc((int)MainPanelEnum.FlyTakeOff, delfunc))
		 {
			
		 }
		 else
		 {
       		UIManager.LoadUIPrefab("UI\\MainUIControl\\BottomLeft\\FlyTakeOff", (instGo, _, _, _) => {
       			Transform inst = instGo.transform;

       			//根节点设置
       			inst.parent = m_BottomLeftRoot.transform;
       			inst.localPosition = Vector3.zero;
       			inst.localRotation = Quaternion.identity;
       			inst.localScale = Vector3.one;

       			instGo.SetActive(defaultVisible);
       			ResetObjName(instGo);
                   CheckAndAddComp<FlyTakeOffLogic>(instGo);
                   m_BottomLeftDict.Add((int)MainPanelEnum.FlyTakeOff, instGo);
                   InvokeLoadCallBack((int)MainPanelEnum.FlyTakeOff, instGo);
       		}, m_BottomLeftRoot);
		}
    }

    /// <summary>
    /// The prefab sits in the TopLeft folder, yet the instance is parented to m_BottomLeftRoot and
    /// stored in m_BottomLeftDict.
    /// </summary>
    public void _OpenPhoneInfo(LoadCallBack delfunc = null)
    {
		 if(AddCallBackFunc((int)MainPanelEnum.PhoneInfo, delfunc))
		 {
			
		 }
		 else
		 {
       		UIManager.LoadUIPrefab("UI\\MainUIControl\\TopLeft\\PhoneInfo", (instGo, _, _, _) => {
       			Transform inst = instGo.transform;

       			//根节点设置
       			inst.parent = m_BottomLeftRoot.transform;
       			inst.localPosition = Vector3.zero;
       			inst.localRotation = Quaternion.identity;
       			inst.localScale = Vector3.one;

       			instGo.SetActive(defaultVisible);
       			ResetObjName(instGo);
                   CheckAndAddComp<PhoneInfoLogic>(instGo);
                   m_BottomLeftDict.Add((int)MainPanelEnum.PhoneInfo, instGo);
                   InvokeLoadCallBack((int)MainPanelEnum.PhoneInfo, instGo);
       		}, m_BottomLeftRoot);
		}
    }

    /// <summary>
    /// Loads the joystick root into the bottom-left region.
    /// </summary>
    public void _OpenJoyStickRoot(LoadCallBack delfunc = null)
    {
		 if(AddCallBackFunc((int)MainPanelEnum.JoyStickRoot, delfunc))
		 {
			
		 }
		 else
		 {
       		UIManager.LoadUIPrefab("UI\\MainUIControl\\BottomLeft\\JoyStickRoot", (instGo, _, _, _) => {
       			Transform inst = instGo.transform;

       			//根节点设置
       			inst.parent = m_BottomLeftRoot.transform;
       			inst.localPosition = Vector3.zero;
       			inst.localRotation = Quaternion.identity;
       			inst.localScale = Vector3.one;

       			// Unlike its neighbours, this callback attaches no component and does not call
       			// ResetObjName before registering the instance.
       			instGo.SetActive(defaultVisible);
                   m_BottomLeftDict.Add((int)MainPanelEnum.JoyStickRoot, instGo);
                   InvokeLoadCallBack((int)MainPanelEnum.JoyStickRoot, instGo);
       		}, m_BottomLeftRoot);
		}
    }

    /// <summary>
    /// Loads the fly panel under m_BottomRightRoot and registers it in m_BottomRightDict with
    /// FlyRootLogic attached.
    /// </summary>
    public void _OpenFlyRoot(LoadCallBack delfunc = null)
    {
		 if(AddCallBackFunc((int)MainPanelEnum.FlyRoot, delfunc))
		 {
			
		 }
		 else
		 {
       		UIManager.LoadUIPrefab("UI\\MainUIControl\\BottomRight\\FlyRoot", (instGo, _, _, _) => {
       			Transform inst = instGo.transform;

       			//根节点设置
       			inst.parent = m_BottomRightRoot.transform;
       			inst.localPosition = Vector3.zero;
       			inst.localRotation = Quaternion.identity;
       			inst.localScale = Vector3.one;

       			instGo.SetActive(defaultVisible);
       			ResetObjName(instGo);
                   CheckAndAddComp<FlyRootLogic>(instGo);
                   m_BottomRightDict.Add((int)MainPanelEnum.FlyRoot, instGo);
                   InvokeLoadCallBack((int)MainPanelEnum.FlyRoot, instGo);
       		}, m_BottomRightRoot);
		}
    }

    /// <summary>
    /// Loads the skill bar into the bottom-right region with SkillBarLogic attached.
    /// </summary>
    public void _OpenSkillRoot(LoadCallBack delfunc = null)
    {
		 if(AddCallBackFunc((int)MainPanelEnum.SkillRoot, delfunc))
		 {
			
		 }
		 else
		 {
       		UIManager.LoadUIPrefab("UI\\MainUIControl\\BottomRight\\SkillRoot", (instGo, _, _, _) => {
       			Transform inst = instGo.transform;

       			//根节点设置
       			inst.parent = m_BottomRightRoot.transform;
       			inst.localPosition = Vector3.zero;
       			inst.localRotation = Quaternion.identity;
       			inst.localScale = Vector3.one;

       			instGo.SetActive(defaultVisible);
       			ResetObjName(instGo);
                   CheckAndAddComp<SkillBarLogic>(instGo);
                   m_BottomRightDict.Add((int)MainPanelEnum.SkillRoot, instGo);
                   InvokeLoadCallBack((int)MainPanelEnum.SkillRoot, instGo);
       		}, m_BottomRightRoot);
		}
    }

    /// <summary>
    /// Loads the notice panel into the bottom-right region; one load also registers up to two child
    /// panels under their own keys.
    /// </summary>
    public void _OpenNoticeUI(LoadCallBack delfunc = null)
    {
		 if(AddCallBackFunc((int)MainPanelEnum.NoticeUI, delfunc))
		 {
			
		 }
		 else
		 {
       		UIManager.LoadUIPrefab("UI\\MainUIControl\\BottomRight\\NoticeUI", (instGo, _, _, _) => {
       			Transform inst = instGo.transform;

       			//根节点设置
       			inst.parent = m_BottomRightRoot.transform;
       			inst.localPosition = Vector3.zero;
       			inst.localRotation = Quaternion.identity;
       			inst.localScale = Vector3.one;

       			instGo.SetActive(defaultVisible);
       			ResetObjName(instGo);
                   // NoticeUI is registered before its children are looked up, so it is in the
                   // dictionary even if neither child exists.
                   m_BottomRightDict.Add((int)MainPanelEnum.NoticeUI, instGo);

                   //更新到数据列表
                   Transform trans = instGo.transform.Find("AutoEquipUI");
                   // A missing AutoEquipUI child is skipped, and then the AutoEquipUI key is
                   // simply not added to m_BottomRightDict.
                   if (trans != null)
                   {
                       CheckAndAddComp<AutoEquipLogic>(trans.gameObject);
                       // The child goes into the same dictionary under its own key; Add throws if
                       // AutoEquipUI is already registered.
                       m_BottomRightDict.Add((int)MainPanelEnum.AutoEquipUI, trans.gameObject);
                       // The child starts hidden after its component is attached, while the
                       // NoticeUI parent keeps the defaultVisible state.
                       trans.gameObject.SetActive(false);
                   }

                   // The same variable is reused to look up the boss attention child, with the
                   // same skip-if-missing rule.
                   trans = instGo.transform.Find("BossAttentionUI");
                   if (trans != null)
                   {
                       CheckAndAddComp<WorldBossAttentionUILogic>(trans.gameObject);
                       // Registered under BossAttentionUI in m_BottomRightDict; a duplicate key
                       // would throw here before the callback below runs.
                       m_BottomRightDict.Add((int)MainPanelEnum.BossAttentionUI, trans.gameObject);
                       trans.gameObject.SetActive(false);
                   }
                   
                   // Callbacks fire only for the NoticeUI key; this method makes no
                   // InvokeLoadCallBack call for the AutoEquipUI or BossAttentionUI keys.
                   InvokeLoadCallBack((int)MainPanelEnum.NoticeUI, instGo);
       		}, m_BottomRightRoot);
		}
    }

    /// <summary>
    /// Loads the Target_Player prefab under m_TopRoot and registers it in m_TopDict under
    /// TargetInfoBoard.
    /// </summary>
    public void _OpenTargetInfoBoard(LoadCallBack delfunc = null)
    {
		 if(AddCallBackFunc((int)MainPanelEnum.TargetInfoBoard, delfunc))
		 {
			
		 }
		 else
		 {
       		UIManager.LoadUIPrefab("UI\\MainUIControl\\Top\\Target_Player", (instGo, _, _, _) => {
       			Transform inst = instGo.transform;

       			//根节点设置
       			inst.parent = m_TopRoot.transform;
       			inst.localPosition = Vector3.zero;
       			inst.localRotation = Quaternion.identity;
       			inst.localScale = Vector3.one;

       			// defaultVisible is not applied to this panel; its active state comes from the
       			// prefab until the explicit hide below.
       			ResetObjName(instGo);
                   CheckAndAddComp<TargetInfoBoardLogic_Other>(instGo);
                   m_TopDict.Add((int)MainPanelEnum.TargetInfoBoard, instGo);
       			// Hidden after registration and before the callbacks run, so callbacks always
       			// receive an inactive target board.
       			instGo.SetActive(false);
                   InvokeLoadCallBack((int)MainPanelEnum.TargetInfoBoard, instGo);
       		}, m_TopRoot);
		}
    }
    #endregion
}

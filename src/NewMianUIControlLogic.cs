/*
 * Shows and hides the main HUD's panels, each found through GetObjByAnchor by anchor group and
 * MainPanelEnum id. A single panel is hidden by moving it to m_ClosePos and deactivating it, and
 * shown by moving it back to Vector3.zero and activating it. The whole HUD is hidden by the
 * MoveUIByDead/MoveSpecialForMainUI family, which plays this object's first TweenAlpha and every
 * anchor-group TweenPosition forward, closes the side panels and sets m_bIsClose.
 * ResetSpecialForMainUI undoes this with the second TweenAlpha and reversed tweens, and only when
 * m_bIsClose is set, so hide and reset calls alternate. InitCenter builds the center panels and
 * caches the KuaFu activity sub-tweens that the hide and reset paths drive, and the coroutines
 * fade m_Panel.alpha in fixed per-frame steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Games.GlobeDefine;
using UnityEngine;

public partial class NewMianUIControlLogic : ComponentBase
{
	/// <summary>
	/// While the main player is flying, plays the FlyRoot tween backwards; otherwise defers to
	/// CloseFlyRoot. Event_FlyShowSkyUI fires whenever the FlyRoot object exists, even if it has no
	/// TweenPosition.
	/// </summary>
	private void ShowFlyRoot()
	{
		if (Singleton<ObjManager>.Instance.MainPlayer.IsFlying)
		{
			GameObject objByAnchor = GetObjByAnchor(EMainUIAchorType.TYpe_BottomRight, (int)MainPanelEnum.FlyRoot);
			if (objByAnchor != null)
			{
				TweenPosition component = objByAnchor.GetComponent<TweenPosition>();
				if (component != null)
				{
					// In NGUI, ResetToBeginning after PlayReverse snaps the tween to the start of
					// the reverse run, so each show replays the full slide instead of resuming a
					// half-finished one.
					component.PlayReverse();
					component.ResetToBeginning();
				}
				CEventManager.Instance.FireEvent(EEventType.Event_FlyShowSkyUI);
			}
		}
		else
		{
			CloseFlyRoot();
		}
	}

	/// <summary>
	/// Plays the FlyRoot tween forward, the opposite direction to ShowFlyRoot. The object stays
	/// active; only its tween moves it.
	/// </summary>
	private void CloseFlyRoot()
	{
		GameObject objByAnchor = GetObjByAnchor(EMainUIAchorType.TYpe_BottomRight, (int)MainPanelEnum.FlyRoot);
		if (objByAnchor != null)
		{
			TweenPosition component = objByAnchor.GetComponent<TweenPosition>();
			if (component != null)
			{
				component.enabled = false;
				component.PlayForward();
			}
		}
	}

	private void ShowSkillRoot()
	{
		// Fired before the lookup, so listeners get it even when no SkillRoot panel is registered.
		CEventManager.Instance.FireEvent(EEventType.Event_ControlMenuEffect_Blood, true);
		GameObject objByAnchor = GetObjByAnchor(EMainUIAchorType.TYpe_BottomRight, (int)MainPanelEnum.SkillRoot);
		if (objByAnchor != null)
		{
			objByAnchor.transform.localPosition = Vector3.zero;
			objByAnchor.SetActive(true);
		}
	}

	/// <summary>
	/// Both the position and the active flag are changed, so ShowSkillRoot has to restore both to
	/// bring the panel back.
	/// </summary>
	private void CloseSkillRoot()
	{
		GameObject objByAnchor = GetObjByAnchor(EMainUIAchorType.TYpe_BottomRight, (int)MainPanelEnum.SkillRoot);
		if (objByAnchor != null)
		{
			objByAnchor.transform.localPosition = m_ClosePos;
			objByAnchor.SetActive(false);
		}
	}

	/// <summary>
	/// Runs only while IsMainUIShowing holds, so calls made while the HUD is parked are ignored.
	/// ResetSpecialForMainUI registers it as the bottom-right tween's finish callback, which is the
	/// usual route by which the panel reappears after a hide. The panel's first child must carry
	/// both a TweenScale and a TweenAlpha.
	/// </summary>
	private void ShowAutoEquip()
	{
		GameObject objByAnchor = GetObjByAnchor(EMainUIAchorType.TYpe_BottomRight, (int)MainPanelEnum.AutoEquipUI);
		if (!(objByAnchor == null) && IsMainUIShowing())
		{
			Transform child = objByAnchor.transform.GetChild(0);
			// Each tween is enabled, rewound and then played forward, so the pop-in always starts
			// from its first frame.
			child.GetComponent<TweenScale>().enabled = true;
			child.GetComponent<TweenScale>().ResetToBeginning();
			child.GetComponent<TweenScale>().PlayForward();
			child.GetComponent<TweenAlpha>().enabled = true;
			child.GetComponent<TweenAlpha>().ResetToBeginning();
			child.GetComponent<TweenAlpha>().PlayForward();
			objByAnchor.transform.localPosition = Vector3.zero;
			objByAnchor.SetActive(true);
			CheckAndAddComp<AutoEquipLogic>(objByAnchor).ShowEffect();
			CEventManager.Instance.FireEvent(EEventType.Event_InitAutoEquip);
		}
	}

	/// <summary>
	/// Has no IsMainUIShowing gate, so closing works in any HUD state. Disabling the two child
	/// tweens stops a pop-in that is still running.
	/// </summary>
	private void CloseAutoEquip()
	{
		GameObject objByAnchor = GetObjByAnchor(EMainUIAchorType.TYpe_BottomRight, (int)MainPanelEnum.AutoEquipUI);
		if (objByAnchor != null)
		{
			Transform child = objByAnchor.transform.GetChild(0);
			child.GetComponent<TweenScale>().enabled = false;
			child.GetComponent<TweenAlpha>().enabled = false;
			CheckAndAddComp<AutoEquipLogic>(objByAnchor).HideEffect();
			objByAnchor.transform.localPosition = m_ClosePos;
			objByAnchor.SetActive(false);
		}
	}

	/// <summary>
	/// Uses the same IsMainUIShowing gate as ShowAutoEquip.
	/// </summary>
	private void ShowBossAttention()
	{
		GameObject objByAnchor = GetObjByAnchor(EMainUIAchorType.TYpe_BottomRight, (int)MainPanelEnum.BossAttentionUI);
		if (!(objByAnchor == null) && IsMainUIShowing())
		{
			objByAnchor.transform.localPosition = Vector3.zero;
			objByAnchor.SetActive(true);
			CEventManager.Instance.FireEvent(EEventType.Event_InitBossAttention);
		}
	}

	private void CloseBossAttention()
	{
		GameObject objByAnchor = GetObjByAnchor(EMainUIAchorType.TYpe_BottomRight, (int)MainPanelEnum.BossAttentionUI);
		if (objByAnchor != null)
		{
			objByAnchor.transform.localPosition = m_ClosePos;
			objByAnchor.SetActive(false);
		}
	}

	/// <summary>
	/// Instantiates the center prefabs under m_CenterRoot and registers each in m_CenterDict under
	/// its MainPanelEnum id. Dictionary.Add throws on a repeated key, so this runs once per
	/// instance.
	/// </summary>
	private void InitCenter()
	{
		GameObject collectItemGo = NGUITools.AddChild(m_CenterRoot, m_Center_CollectItemUI, false);
		ResetObjName(collectItemGo);
		CheckAndAddComp<GroupPointCollectLogic>(collectItemGo);
		m_CenterDict.Add((int)MainPanelEnum.CollectItemUI, collectItemGo);
		GameObject eventQueueGo = NGUITools.AddChild(m_CenterRoot, m_Center_EventQueueUI, false);
		ResetObjName(eventQueueGo);
		CheckAndAddComp<EventQueueUILogic>(eventQueueGo);
		m_CenterDict.Add((int)MainPanelEnum.EventQueueUI, eventQueueGo);
		// Kept in a field because DisposeProgressBarIsShow moves this object between parents
		// later.
		m_progressBarGo = NGUITools.AddChild(m_CenterRoot, m_Center_ProgressBarUI, false);
		ResetObjName(m_progressBarGo);
		CheckAndAddComp<ProgressBarLogic>(m_progressBarGo);
		m_CenterDict.Add((int)MainPanelEnum.ProgressBarUI, m_progressBarGo);
		GameObject missionDescGo = NGUITools.AddChild(m_CenterRoot, m_Bottom_MissionDesc, false);
		ResetObjName(missionDescGo);
		CheckAndAddComp<MissionBottomDesc>(missionDescGo);
		m_CenterDict.Add((int)MainPanelEnum.BottomMissionDesc, missionDescGo);
		GameObject npcPaoPaoGo = NGUITools.AddChild(m_CenterRoot, m_Center_NpcPaoPao, false);
		ResetObjName(npcPaoPaoGo);
		CheckAndAddComp<StroyPaoPaoLogic>(npcPaoPaoGo);
		m_CenterDict.Add((int)MainPanelEnum.NpcPaoPao, npcPaoPaoGo);
		GameObject passiveSkillGo = NGUITools.AddChild(m_CenterRoot, m_Center_PassiveSkillUI, false);
		ResetObjName(passiveSkillGo);
		CheckAndAddComp<PassiveSkillPanelLogic>(passiveSkillGo);
		m_CenterDict.Add((int)MainPanelEnum.PassiveSkillUI, passiveSkillGo);
		GameObject kuaFuActivityGo = NGUITools.AddChild(m_CenterRoot, m_Center_KuaFuActivity, false);
		CheckAndAddComp<KuaFuActivityUILogic>(kuaFuActivityGo);
		ResetObjName(kuaFuActivityGo);
		m_CenterDict.Add((int)MainPanelEnum.KuaFuActivity, kuaFuActivityGo);
		// The KuaFu panel starts inactive and parked at m_TopOut instead of m_ClosePos.
		kuaFuActivityGo.SetActive(false);
		kuaFuActivityGo.transform.localPosition = m_TopOut;
		// The prefab must contain these four child paths; a missing one makes Find return null and
		// the GetComponent call throw.
		m_KuaFuActivityLeftTween = kuaFuActivityGo.transform.Find("Left/Tween").GetComponent<TweenPosition>();
		m_KuaFuActivityTopRightTween = kuaFuActivityGo.transform.Find("TopRight/Tween").GetComponent<TweenPosition>();
		m_KuaFuActivityBottomTween = kuaFuActivityGo.transform.Find("Bottom/Tween").GetComponent<TweenPosition>();
		m_KuaFuActivityBottomRightTween = kuaFuActivityGo.transform.Find("BottomRight/Tween").GetComponent<TweenPosition>();
	}

	/// <summary>
	/// Calls action only after the fade has driven the panel's alpha to zero.
	/// </summary>
	private void MainUIMaskFaceOut(Action action)
	{
		AddAndProcessCoroutine(MaskFaceOutIEnumerator(action));
	}

	/// <summary>
	/// Lowers alpha by m_CloseDuration once per frame and clamps at zero. Example: starting at 1
	/// with a step of 0.3 gives 0.7, 0.4, 0.1, then -0.2 clamped to 0, so action runs after four
	/// frames. A step of zero or less never ends the loop, and action must be non-null.
	/// </summary>
	private IEnumerator MaskFaceOutIEnumerator(Action action)
	{
		while (m_Panel.alpha > 0f)
		{
			yield return new WaitForEndOfFrame();
			m_Panel.alpha -= m_CloseDuration;
			if (m_Panel.alpha < 0f)
			{
				m_Panel.alpha = 0f;
			}
		}
		action();
	}

	private void MainUIMaskFaceIn()
	{
		OnShowLoadingFaceOut();
	}

	/// <summary>
	/// Starts the fade-in coroutine, which ends by closing UI 145 and scheduling WarmPvpScene.
	/// </summary>
	private void OnShowLoadingFaceOut()
	{
		AddAndProcessCoroutine(MaskIEnumerator());
	}

	/// <summary>
	/// The mirror of MaskFaceOutIEnumerator: raises alpha by m_CloseDuration per frame and clamps
	/// at 1.
	/// </summary>
	private IEnumerator MaskIEnumerator()
	{
		while (m_Panel.alpha < 1f)
		{
			yield return new WaitForEndOfFrame();
			m_Panel.alpha += m_CloseDuration;
			if (m_Panel.alpha > 1f)
			{
				m_Panel.alpha = 1f;
			}
		}
		UIManager.CloseUI(145);
		// Chained after the fade so Event_InitMiniMapTip fires only once the HUD is fully visible.
		AddAndProcessCoroutine(WarmPvpScene());
	}

	private IEnumerator WarmPvpScene()
	{
		// Here m_CloseDuration is read as seconds, whereas the fade loops use it as an alpha step
		// per frame.
		yield return new WaitForSeconds(m_CloseDuration);
		CEventManager.Instance.FireEvent(EEventType.Event_InitMiniMapTip);
	}

	/// <summary>
	/// The position is restored even when the panel is already active. SetActive is called only
	/// when the active state actually changes.
	/// </summary>
	private void ShowEventQueue()
	{
		GameObject objByAnchor = GetObjByAnchor(EMainUIAchorType.Type_Center, (int)MainPanelEnum.EventQueueUI);
		if (!(objByAnchor == null))
		{
			objByAnchor.transform.localPosition = Vector3.zero;
			if (!objByAnchor.activeSelf)
			{
				objByAnchor.SetActive(true);
			}
		}
	}

	private void CloseEventQueue()
	{
		GameObject objByAnchor = GetObjByAnchor(EMainUIAchorType.Type_Center, (int)MainPanelEnum.EventQueueUI);
		if (!(objByAnchor == null))
		{
			objByAnchor.transform.localPosition = m_ClosePos;
			if (objByAnchor.activeSelf)
			{
				objByAnchor.SetActive(false);
			}
		}
	}

	private void ShowNpcPaoPao()
	{
		GameObject objByAnchor = GetObjByAnchor(EMainUIAchorType.Type_Center, (int)MainPanelEnum.NpcPaoPao);
		if (!(objByAnchor == null))
		{
			objByAnchor.transform.localPosition = Vector3.zero;
			if (!objByAnchor.activeSelf)
			{
				objByAnchor.SetActive(true);
			}
		}
	}

	private void CloseNpcPaoPao()
	{
		GameObject objByAnchor = GetObjByAnchor(EMainUIAchorType.Type_Center, (int)MainPanelEnum.NpcPaoPao);
		if (!(objByAnchor == null))
		{
			objByAnchor.transform.localPosition = m_ClosePos;
			if (objByAnchor.activeSelf)
			{
				objByAnchor.SetActive(false);
			}
		}
	}

	private void ShowBottomMission()
	{
		GameObject objByAnchor = GetObjByAnchor(EMainUIAchorType.Type_Center, (int)MainPanelEnum.BottomMissionDesc);
		if (!(objByAnchor == null))
		{
			objByAnchor.transform.localPosition = Vector3.zero;
			if (!objByAnchor.activeSelf)
			{
				objByAnchor.SetActive(true);
			}
		}
	}

	private void CloseBottomMission()
	{
		GameObject objByAnchor = GetObjByAnchor(EMainUIAchorType.Type_Center, (int)MainPanelEnum.BottomMissionDesc);
		if (!(objByAnchor == null))
		{
			objByAnchor.transform.localPosition = m_ClosePos;
			if (objByAnchor.activeSelf)
			{
				objByAnchor.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Activation goes through the panel's PassiveSkillPanelLogic, not SetActive, and is gated on
	/// the panel object's own activeSelf.
	/// </summary>
	private void ShowPassiveSkillPanel()
	{
		GameObject objByAnchor = GetObjByAnchor(EMainUIAchorType.Type_Center, (int)MainPanelEnum.PassiveSkillUI);
		if (!(objByAnchor == null))
		{
			objByAnchor.transform.localPosition = Vector3.zero;
			if (!objByAnchor.activeSelf)
			{
				CheckAndAddComp<PassiveSkillPanelLogic>(objByAnchor).SetRootObjActive(true);
			}
		}
	}

	/// <summary>
	/// Hides through PassiveSkillPanelLogic, mirroring ShowPassiveSkillPanel.
	/// </summary>
	private void ClosePassiveSkillPanel()
	{
		GameObject objByAnchor = GetObjByAnchor(EMainUIAchorType.Type_Center, (int)MainPanelEnum.PassiveSkillUI);
		if (!(objByAnchor == null))
		{
			objByAnchor.transform.localPosition = m_ClosePos;
			if (objByAnchor.activeSelf)
			{
				CheckAndAddComp<PassiveSkillPanelLogic>(objByAnchor).SetRootObjActive(false);
			}
		}
	}

	/// <summary>
	/// Unlike the MoveSpecialForMainUI overloads, it has no m_bIsClose guard and sets no durations,
	/// so the tweens run with whatever duration an earlier call left (0.1s after
	/// MoveSpecialForMainUI()). It does not fire Event_OnMainChatClose and leaves the KuaFu
	/// sub-tweens untouched.
	/// </summary>
	private void MoveUIByDead()
	{
		CEventManager.Instance.FireEvent(EEventType.Event_OpenSkillEffectRoot, false);
		m_bIsTweenEnd = false;
		m_bIsClose = true;
		TweenAlpha[] components = gameObject.GetComponents<TweenAlpha>();
		// Index 0 is the fade-out alpha and index 1 the fade-in that ResetSpecialForMainUI uses,
		// so this object needs at least two TweenAlpha components, in that order.
		components[0].enabled = true;
		components[0].ResetToBeginning();
		components[0].PlayForward();
		m_TopTweenPosition.enabled = true;
		m_TopTweenPosition.PlayForward();
		m_TopRightTweenPosition.enabled = true;
		m_TopRightTweenPosition.PlayForward();
		m_TopLeftTweenPosition.enabled = true;
		m_TopLeftTweenPosition.PlayForward();
		m_BottomTweenPosition.enabled = true;
		m_BottomTweenPosition.PlayForward();
		m_BottomLeftTweenPosition.enabled = true;
		m_BottomLeftTweenPosition.PlayForward();
		m_BottomRightTweenPosition.enabled = true;
		m_BottomRightTweenPosition.PlayForward();
		// Removes the ShowAutoEquip callback that ResetSpecialForMainUI attached. Clearing after
		// PlayForward still works, because the callback would only run when the tween finishes.
		m_BottomRightTweenPosition.onFinished.Clear();
		m_LeftTweenPostion.enabled = true;
		m_LeftTweenPostion.PlayForward();
		CloseAutoEquip();
		CloseBossAttention();
		CloseEventQueue();
		CloseBottomMission();
		ClosePassiveSkillPanel();
		CEventManager.Instance.FireEvent(EEventType.Event_ControlMenuEffect, false);
		CEventManager.Instance.FireEvent(EEventType.Event_CloseProgresSlider);
		CEventManager.Instance.FireEvent(EEventType.Event_ChatWindowControl, false);
		if (UIManager.GetUIByUIInfo(300) != null)
		{
			UIManager.GetUIByUIInfo(300).transform.localPosition = m_ClosePos;
		}
	}

	/// <summary>
	/// For isShow, moves the progress bar under the UI root, but only if a root exists and the bar
	/// is not already there. Otherwise it returns the bar to m_CenterRoot and zeroes its position.
	/// Setting Transform.parent keeps the world position, so the show branch leaves the bar where
	/// it was on screen.
	/// </summary>
	private void DisposeProgressBarIsShow(bool isShow)
	{
		if (isShow)
		{
			Transform uIRootTransform = UIManager.Instance().GetUIRootTransform();
			if (uIRootTransform != null && m_progressBarGo.transform.parent != uIRootTransform)
			{
				m_progressBarGo.transform.parent = uIRootTransform;
				// Switching the object off and on re-runs its OnDisable/OnEnable after the parent
				// change.
				m_progressBarGo.SetActive(false);
				m_progressBarGo.SetActive(true);
			}
		}
		else if (m_progressBarGo.transform.parent != m_CenterRoot.transform)
		{
			m_progressBarGo.transform.parent = m_CenterRoot.transform;
			m_progressBarGo.transform.localPosition = Vector3.zero;
			m_progressBarGo.SetActive(false);
			m_progressBarGo.SetActive(true);
		}
	}

	/// <summary>
	/// The hide path with every position tween fixed at 0.1s. The early return makes repeated calls
	/// no-ops until ResetSpecialForMainUI clears m_bIsClose. The fade-out alpha keeps its own
	/// duration.
	/// </summary>
	private void MoveSpecialForMainUI()
	{
		if (m_bIsClose)
		{
			return;
		}
		CEventManager.Instance.FireEvent(EEventType.Event_OpenSkillEffectRoot, false);
		m_bIsTweenEnd = false;
		m_bIsClose = true;
		TweenAlpha[] components = gameObject.GetComponents<TweenAlpha>();
		components[0].enabled = true;
		components[0].ResetToBeginning();
		components[0].PlayForward();
		m_TopTweenPosition.enabled = true;
		m_TopTweenPosition.duration = 0.1f;
		m_TopTweenPosition.PlayForward();
		m_TopRightTweenPosition.enabled = true;
		m_TopRightTweenPosition.duration = 0.1f;
		m_TopRightTweenPosition.PlayForward();
		m_TopLeftTweenPosition.enabled = true;
		m_TopLeftTweenPosition.duration = 0.1f;
		m_TopLeftTweenPosition.PlayForward();
		m_BottomTweenPosition.enabled = true;
		m_BottomTweenPosition.duration = 0.1f;
		m_BottomTweenPosition.PlayForward();
		m_BottomLeftTweenPosition.enabled = true;
		m_BottomLeftTweenPosition.duration = 0.1f;
		m_BottomLeftTweenPosition.PlayForward();
		// Cleared before PlayForward so the ShowAutoEquip callback from a previous reset cannot
		// fire when the hide finishes.
		m_BottomRightTweenPosition.onFinished.Clear();
		m_BottomRightTweenPosition.enabled = true;
		m_BottomRightTweenPosition.duration = 0.1f;
		m_BottomRightTweenPosition.PlayForward();
		m_LeftTweenPostion.enabled = true;
		m_LeftTweenPostion.duration = 0.1f;
		m_LeftTweenPostion.PlayForward();
		CloseAutoEquip();
		CloseBossAttention();
		CloseEventQueue();
		CloseBottomMission();
		ClosePassiveSkillPanel();
		CEventManager.Instance.FireEvent(EEventType.Event_ControlMenuEffect, false);
		CEventManager.Instance.FireEvent(EEventType.Event_CloseProgresSlider);
		CEventManager.Instance.FireEvent(EEventType.Event_OnMainChatClose);
		CEventManager.Instance.FireEvent(EEventType.Event_ChatWindowControl, false);
		if (UIManager.GetUIByUIInfo(300) != null)
		{
			UIManager.GetUIByUIInfo(300).transform.localPosition = m_ClosePos;
		}
		// The KuaFu sub-tweens play only while that panel is active, so a hidden panel keeps its
		// pose.
		GameObject objByAnchor = GetObjByAnchor(EMainUIAchorType.Type_Center, (int)MainPanelEnum.KuaFuActivity);
		if (objByAnchor != null && objByAnchor.activeSelf)
		{
			m_KuaFuActivityLeftTween.PlayForward();
			m_KuaFuActivityTopRightTween.PlayForward();
			m_KuaFuActivityBottomTween.PlayForward();
			m_KuaFuActivityBottomRightTween.PlayForward();
		}
	}

	/// <summary>
	/// Makes the fade-out alpha linear and 0.1s long. The change persists, so later hides that do
	/// not set the alpha themselves (MoveUIByDead, both MoveSpecialForMainUI overloads) use it.
	/// </summary>
	private void OnDestinyCopySceneCollectEnd()
	{
		TweenAlpha[] components = gameObject.GetComponents<TweenAlpha>();
		components[0].method = UITweener.Method.Linear;
		components[0].duration = 0.1f;
	}

	/// <summary>
	/// Like MoveSpecialForMainUI(int), but it also gives the fade-out alpha the same linear
	/// duration and never touches the KuaFu sub-tweens. time is in milliseconds: 500 gives 0.5s.
	/// </summary>
	private void MoveSpecialForMainUI_CopyScene(int time)
	{
		if (m_bIsClose)
		{
			return;
		}
		UIPanel component = gameObject.GetComponent<UIPanel>();
		// Skipped when the panel is partly faded (alpha not exactly 1) while the player is in a
		// destiny copy scene and a skill is in progress. m_bIsClose stays false in that case, so a
		// later call can still hide the HUD.
		if (component != null && component.alpha != 1f && GameManager.gameManager.TheDestinyManager != null && GameManager.gameManager.TheDestinyManager.IsDestinyCopyScene(GameManager.gameManager.RunningScene) && Singleton<ObjManager>.Instance.MainPlayer != null && Singleton<ObjManager>.Instance.MainPlayer.IsSkillProgressing)
		{
			return;
		}
		float duration = time / 1000f;
		CEventManager.Instance.FireEvent(EEventType.Event_OpenSkillEffectRoot, false);
		m_bIsTweenEnd = false;
		m_bIsClose = true;
		TweenAlpha[] components = gameObject.GetComponents<TweenAlpha>();
		components[0].method = UITweener.Method.Linear;
		components[0].duration = duration;
		components[0].enabled = true;
		components[0].ResetToBeginning();
		components[0].PlayForward();
		m_TopTweenPosition.enabled = true;
		m_TopTweenPosition.duration = duration;
		m_TopTweenPosition.PlayForward();
		m_TopRightTweenPosition.enabled = true;
		m_TopRightTweenPosition.duration = duration;
		m_TopRightTweenPosition.PlayForward();
		m_TopLeftTweenPosition.enabled = true;
		m_TopLeftTweenPosition.duration = duration;
		m_TopLeftTweenPosition.PlayForward();
		m_BottomTweenPosition.enabled = true;
		m_BottomTweenPosition.duration = duration;
		m_BottomTweenPosition.PlayForward();
		m_BottomLeftTweenPosition.enabled = true;
		m_BottomLeftTweenPosition.duration = duration;
		m_BottomLeftTweenPosition.PlayForward();
		m_BottomRightTweenPosition.onFinished.Clear();
		m_BottomRightTweenPosition.enabled = true;
		m_BottomRightTweenPosition.duration = duration;
		m_BottomRightTweenPosition.PlayForward();
		m_LeftTweenPostion.enabled = true;
		m_LeftTweenPostion.duration = duration;
		m_LeftTweenPostion.PlayForward();
		CloseAutoEquip();
		CloseBossAttention();
		CloseEventQueue();
		CloseBottomMission();
		ClosePassiveSkillPanel();
		CEventManager.Instance.FireEvent(EEventType.Event_ControlMenuEffect, false);
		CEventManager.Instance.FireEvent(EEventType.Event_CloseProgresSlider);
		CEventManager.Instance.FireEvent(EEventType.Event_OnMainChatClose);
		CEventManager.Instance.FireEvent(EEventType.Event_ChatWindowControl, false);
		if (UIManager.GetUIByUIInfo(300) != null)
		{
			UIManager.GetUIByUIInfo(300).transform.localPosition = m_ClosePos;
		}
	}

	/// <summary>
	/// time is converted from milliseconds for the position tweens only; for example, 250 gives
	/// 0.25s. The fade-out alpha keeps its previous duration, unlike the _CopyScene variant.
	/// </summary>
	private void MoveSpecialForMainUI(int time)
	{
		if (m_bIsClose)
		{
			return;
		}
		float duration = time / 1000f;
		CEventManager.Instance.FireEvent(EEventType.Event_OpenSkillEffectRoot, false);
		m_bIsTweenEnd = false;
		m_bIsClose = true;
		TweenAlpha[] components = gameObject.GetComponents<TweenAlpha>();
		components[0].enabled = true;
		components[0].ResetToBeginning();
		components[0].PlayForward();
		m_TopTweenPosition.enabled = true;
		m_TopTweenPosition.duration = duration;
		m_TopTweenPosition.PlayForward();
		m_TopRightTweenPosition.enabled = true;
		m_TopRightTweenPosition.duration = duration;
		m_TopRightTweenPosition.PlayForward();
		m_TopLeftTweenPosition.enabled = true;
		m_TopLeftTweenPosition.duration = duration;
		m_TopLeftTweenPosition.PlayForward();
		m_BottomTweenPosition.enabled = true;
		m_BottomTweenPosition.duration = duration;
		m_BottomTweenPosition.PlayForward();
		m_BottomLeftTweenPosition.enabled = true;
		m_BottomLeftTweenPosition.duration = duration;
		m_BottomLeftTweenPosition.PlayForward();
		m_BottomRightTweenPosition.onFinished.Clear();
		m_BottomRightTweenPosition.enabled = true;
		m_BottomRightTweenPosition.duration = duration;
		m_BottomRightTweenPosition.PlayForward();
		m_LeftTweenPostion.enabled = true;
		m_LeftTweenPostion.duration = duration;
		m_LeftTweenPostion.PlayForward();
		CloseAutoEquip();
		CloseBossAttention();
		CloseEventQueue();
		CloseBottomMission();
		ClosePassiveSkillPanel();
		CEventManager.Instance.FireEvent(EEventType.Event_ControlMenuEffect, false);
		CEventManager.Instance.FireEvent(EEventType.Event_CloseProgresSlider);
		CEventManager.Instance.FireEvent(EEventType.Event_OnMainChatClose);
		CEventManager.Instance.FireEvent(EEventType.Event_ChatWindowControl, false);
		if (UIManager.GetUIByUIInfo(300) != null)
		{
			UIManager.GetUIByUIInfo(300).transform.localPosition = m_ClosePos;
		}
		GameObject objByAnchor = GetObjByAnchor(EMainUIAchorType.Type_Center, (int)MainPanelEnum.KuaFuActivity);
		if (objByAnchor != null && objByAnchor.activeSelf)
		{
			m_KuaFuActivityLeftTween.PlayForward();
			m_KuaFuActivityTopRightTween.PlayForward();
			m_KuaFuActivityBottomTween.PlayForward();
			m_KuaFuActivityBottomRightTween.PlayForward();
		}
	}

	/// <summary>
	/// Default reset, with a 0.4s slide.
	/// </summary>
	private void ResetSpecialForMainUI()
	{
		ResetSpecialForMainUI(0.4f);
	}

	/// <summary>
	/// Milliseconds variant: 400 becomes 0.4f.
	/// </summary>
	private void ResetSpecialForMainUI(int time)
	{
		ResetSpecialForMainUI(time / 1000f);
	}

	/// <summary>
	/// Brings the HUD back only when the main UI is in show mode and a hide is in effect. It also
	/// skips during a destiny copy scene skill, mirroring the hide guard, so m_bIsClose stays set
	/// and a later call can still retry.
	/// </summary>
	private void ResetSpecialForMainUI(float dTime)
	{
		if (!GameManager.IsShowMain)
		{
			return;
		}
		if (!m_bIsClose)
		{
			return;
		}
		if (GameManager.gameManager.TheDestinyManager != null && GameManager.gameManager.TheDestinyManager.IsDestinyCopyScene(GameManager.gameManager.RunningScene) && Singleton<ObjManager>.Instance.MainPlayer != null && Singleton<ObjManager>.Instance.MainPlayer.IsSkillProgressing)
		{
			return;
		}
		CEventManager.Instance.FireEvent(EEventType.Event_OpenSkillEffectRoot, false);
		m_bIsTweenEnd = false;
		m_bIsClose = false;
		TweenAlpha[] components = gameObject.GetComponents<TweenAlpha>();
		// Uses the second TweenAlpha, the fade-in counterpart of index 0 in the hide paths.
		components[1].enabled = true;
		components[1].ResetToBeginning();
		components[1].PlayForward();
		ResetAnchor(false);
		m_TopTweenPosition.enabled = true;
		m_TopTweenPosition.duration = dTime;
		m_TopTweenPosition.PlayReverse();
		m_TopRightTweenPosition.enabled = true;
		m_TopRightTweenPosition.duration = dTime;
		m_TopRightTweenPosition.PlayReverse();
		m_TopLeftTweenPosition.enabled = true;
		m_TopLeftTweenPosition.duration = dTime;
		m_TopLeftTweenPosition.PlayReverse();
		m_BottomTweenPosition.enabled = true;
		m_BottomTweenPosition.duration = dTime;
		m_BottomTweenPosition.PlayReverse();
		m_BottomLeftTweenPosition.enabled = true;
		m_BottomLeftTweenPosition.duration = dTime;
		m_BottomLeftTweenPosition.PlayReverse();
		// The old callback is cleared first so that ShowAutoEquip is the only one, and it runs
		// once the bottom-right group has slid back. This is why AutoEquip is absent from the list
		// of panels reopened below.
		m_BottomRightTweenPosition.onFinished.Clear();
		m_BottomRightTweenPosition.SetOnFinished(ShowAutoEquip);
		m_BottomRightTweenPosition.enabled = true;
		m_BottomRightTweenPosition.duration = dTime;
		m_BottomRightTweenPosition.PlayReverse();
		m_LeftTweenPostion.enabled = true;
		m_LeftTweenPostion.duration = dTime;
		m_LeftTweenPostion.PlayReverse();
		// While the KuaFu UI is showing, these side panels stay closed; only the anchor groups and
		// the KuaFu sub-tweens return.
		if (!m_IsShowKuaFuUI)
		{
			ShowBossAttention();
			ShowEventQueue();
			ShowBottomMission();
			ShowPassiveSkillPanel();
			ShowNpcPaoPao();
		}
		CEventManager.Instance.FireEvent(EEventType.Event_ControlMenuEffect, true);
		CEventManager.Instance.FireEvent(EEventType.Event_ChatWindowControl, true);
		if (UIManager.GetUIByUIInfo(300) != null)
		{
			UIManager.GetUIByUIInfo(300).transform.localPosition = Vector3.zero;
		}
		GameObject objByAnchor = GetObjByAnchor(EMainUIAchorType.Type_Center, (int)MainPanelEnum.KuaFuActivity);
		if (objByAnchor != null && objByAnchor.activeSelf)
		{
			m_KuaFuActivityLeftTween.PlayReverse();
			m_KuaFuActivityTopRightTween.PlayReverse();
			m_KuaFuActivityBottomTween.PlayReverse();
			m_KuaFuActivityBottomRightTween.PlayReverse();
		}
	}

	/// <summary>
	/// Treats the HUD as visible when the top-left anchor sits at zero. Unity's Vector3 == is
	/// approximate, but a group still sliding back reads as not showing. The lookup is not
	/// null-checked.
	/// </summary>
	private bool IsMainUIShowing()
	{
		if (GetObjByAnchor(EMainUIAchorType.Type_TopLeft, (int)MainPanelEnum.TopLeftAnchor).transform.localPosition == Vector3.zero)
		{
			return true;
		}
		return false;
	}

	private void InitGreenHandUI()
	{
		// Function-open bit 57 is read from the player's data. While it is unset, the listed menus
		// and the whole center root are parked at m_ClosePos.
		if (!BitOperator.GetBitFlag(GameManager.gameManager.PlayerDataPool.FunctionOpen, 57))
		{
			GameObject leftMenu = GetObjByAnchor(EMainUIAchorType.Type_Left, (int)MainPanelEnum.LeftMenu);
			leftMenu.transform.localPosition = m_ClosePos;
			CEventManager.Instance.FireEvent(EEventType.Event_OnMainChatClose);
			GameObject bottomLeftMenu = GetObjByAnchor(EMainUIAchorType.Type_BottomLeft, (int)MainPanelEnum.BottomLeftMenu);
			bottomLeftMenu.transform.localPosition = m_ClosePos;
			GameObject topRightMenu = GetObjByAnchor(EMainUIAchorType.Type_TopRight, (int)MainPanelEnum.TopRightMenu);
			topRightMenu.transform.localPosition = m_ClosePos;
			GameObject topActivity = GetObjByAnchor(EMainUIAchorType.Type_Top, (int)MainPanelEnum.TopActivity);
			topActivity.transform.localPosition = m_ClosePos;
			GameObject topNotice = GetObjByAnchor(EMainUIAchorType.Type_Top, (int)MainPanelEnum.TopNotice);
			topNotice.transform.localPosition = m_ClosePos;
			m_CenterRoot.transform.localPosition = m_ClosePos;
		}
	}

	/// <summary>
	/// Restores the panels that InitGreenHandUI parked, without checking the function-open bit and
	/// without firing a chat event.
	/// </summary>
	private void ShowCommonUI()
	{
		GameObject leftMenu = GetObjByAnchor(EMainUIAchorType.Type_Left, (int)MainPanelEnum.LeftMenu);
		leftMenu.transform.localPosition = Vector3.zero;
		GameObject bottomLeftMenu = GetObjByAnchor(EMainUIAchorType.Type_BottomLeft, (int)MainPanelEnum.BottomLeftMenu);
		bottomLeftMenu.transform.localPosition = Vector3.zero;
		GameObject topRightMenu = GetObjByAnchor(EMainUIAchorType.Type_TopRight, (int)MainPanelEnum.TopRightMenu);
		topRightMenu.transform.localPosition = Vector3.zero;
		GameObject topActivity = GetObjByAnchor(EMainUIAchorType.Type_Top, (int)MainPanelEnum.TopActivity);
		topActivity.transform.localPosition = Vector3.zero;
		GameObject topNotice = GetObjByAnchor(EMainUIAchorType.Type_Top, (int)MainPanelEnum.TopNotice);
		topNotice.transform.localPosition = Vector3.zero;
		m_CenterRoot.transform.localPosition = Vector3.zero;
	}
}

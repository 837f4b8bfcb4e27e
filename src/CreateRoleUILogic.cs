/*
 * Drives the character-creation screen: four left-hand buttons, each named by a row id of the
 * creation-player table, pick a sect. Every sect pick, gender switch or blood-awaken toggle goes
 * through SetRoleBackground on the linked SelectRoleUILogic, and that call's completion callback
 * applies the UI changes. Awake must run first, since InitAttr pulls every widget out of the
 * attribute list by fixed index and then FirstInit clicks a default button. Entering the game
 * checks the name in the input box, resets the face fields and sends a create-role request; each
 * name rejection fires the same-name event, whose handler rolls a new random name and shortens the
 * countdown. A repeating timer counts down idle time and presses enter by itself at zero, any
 * button press restarts the count, and it only runs when no saved knead-face meshes exist.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;
using Newtonsoft.Json;
using Shark;
using UnityEngine.U2D;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;


public class CreateRoleUILogic : ComponentBase
{
    [Header("挂载SelectRoleUILogic脚本的物体")] private SelectRoleUILogic m_SelectRoleUILogic = null;

    /// <summary>
    /// Filled from attribute slots 1 to 4; index i here pairs with index i of m_RoleDesc and
    /// m_RoleEffectPrefab, and CurIndex points into this array.
    /// </summary>
    [Header("玩家列表（左侧）")] private GameObject[] m_LeftBtnList = null;

    [Header("门派描述列表（中偏右）")] private GameObject[] m_RoleDesc = null;

    [Header("门派特殊效果（光线等）")] private GameObject[] m_RoleEffectPrefab = null;

    [Header("捏脸根节点")] private GameObject m_KneadFaceRoot = null;

    [Header("是否已经初始化")] public bool IsInit = false;

    public bool IsFirst = true;

    /// <summary>
    /// Time before which the blood/normal toggle buttons ignore clicks; each completed toggle sets
    /// it 0.5 seconds ahead.
    /// </summary>
    private float m_ClickTime = 0.0f;
    private int CurCreatePlayerId = -1; //当前的CreatePlayer.表的id
    /// <summary>
    /// Position of the selected button in m_LeftBtnList, also used to choose the visible panel in
    /// m_RoleDesc; -1 until FirstInit sets it.
    /// </summary>
    private int CurIndex = -1;
    private int cur_gender = 1; //1 男, 2 女

    /// <summary>
    /// When true, RandomName inserts a prefix, middle or suffix symbol into the generated name.
    /// </summary>
    private bool m_IsInsetSymbol = false;
    private GameObject male_btn;
    private GameObject female_btn;
    private GameObject male_selected;
    private GameObject female_selected;

    private TweenPosition m_TopRightTweenPosition; //网游logo动画器
    private TweenPosition m_BottomRightTweenPosition; //版本号动画器

    private TweenPosition m_LeftTweenPostion;
    private TweenPosition m_LeftTweenPosition2;
    private GameObject m_Mask;
    private GameObject m_SkipLabelObj;
    private UIInput m_NameInput;
    private TweenPosition m_BottomTweenPosition;

    private Font m_NameFont;

    private GameObject m_MessageTips1;

    private UILabel m_CDTimeLab;
    /// <summary>
    /// Set when the player skips the intro slide-in through the mask, so ResetMoveSpecialForUI
    /// ignores the later reset event; MoveSpecialForUI clears it.
    /// </summary>
    private bool isSkiped = false;
    /// <summary>
    /// Set by button presses; the next CountDown tick consumes it and restarts the count from the
    /// default.
    /// </summary>
    private bool m_BtnKeyDown = false;
    /// <summary>
    /// Id of the countdown timer, -1 when none is registered; RestTimer checks this before creating
    /// another.
    /// </summary>
    private int m_TimerId = -1;
    /// <summary>
    /// Default countdown length, replaced by config row 40104 in Awake; m_CurTime below is the
    /// remaining count shown on the label.
    /// </summary>
    private int m_DefalutTime = 60;
    private int m_CurTime = 60;
    /// <summary>
    /// -1 means not computed yet; see CanTimeDwon.
    /// </summary>
    private int m_CanTimeDwon = -1;

    /// <summary>
    /// Computed once and then cached: 0 when the player has no saved knead-face meshes (null or
    /// empty list), 1 otherwise. The countdown only runs while this is 0, so with saved meshes the
    /// role is never auto-created.
    /// </summary>
    public int CanTimeDwon
    {
        get
        {
            if (m_CanTimeDwon == -1)
            {
                List<SMDKneadFaceFinalData> vKneadList = GameManager.gameManager.PlayerDataPool.KneadFaceData
                    .GetKneadFaceMeshList;
                if (vKneadList == null || vKneadList.Count == 0)
                    m_CanTimeDwon = 0;
                else
                    m_CanTimeDwon = 1;
            }

            return m_CanTimeDwon;
        }
    }

    private int PerSoundId = -1; //当前播放的音效Id

    /// <summary>
    /// Fills every widget field by fixed position, so the list order is a contract: object 0 hosts
    /// SelectRoleUILogic, 1 to 4 are sect buttons, 5 to 8 descriptions, 9 to 12 effects, 13 to 22
    /// tweens, mask, skip label, timer label and name input, and only 23 is optional. Buttons 0 to
    /// 3 are enter, male, female and random name.
    /// </summary>
    private void InitAttr()
    {
        // Switches the global shader keyword from the select-role look to the create-role look;
        // SetCreatePlayer repeats this when the screen is reopened.
        Shader.EnableKeyword("OnCreateRoleUI");
        Shader.DisableKeyword("OnSelectRoleUI");
        AttributeList vAttrList = GetAttrList();
        m_LeftBtnList = new GameObject[4];
        m_RoleDesc = new GameObject[4];
        m_RoleEffectPrefab = new GameObject[4];
        m_LeftBtnList[0] = vAttrList.m_lstGameObj[1];
        m_LeftBtnList[1] = vAttrList.m_lstGameObj[2];
        m_LeftBtnList[2] = vAttrList.m_lstGameObj[3];
        m_LeftBtnList[3] = vAttrList.m_lstGameObj[4];
        m_RoleDesc[0] = vAttrList.m_lstGameObj[5];
        m_RoleDesc[1] = vAttrList.m_lstGameObj[6];
        m_RoleDesc[2] = vAttrList.m_lstGameObj[7];
        m_RoleDesc[3] = vAttrList.m_lstGameObj[8];
        m_RoleEffectPrefab[0] = vAttrList.m_lstGameObj[9];
        m_RoleEffectPrefab[1] = vAttrList.m_lstGameObj[10];
        m_RoleEffectPrefab[2] = vAttrList.m_lstGameObj[11];
        m_RoleEffectPrefab[3] = vAttrList.m_lstGameObj[12];
        m_LeftTweenPostion = vAttrList.m_lstGameObj[13].GetComponent<TweenPosition>();
        m_LeftTweenPosition2 = vAttrList.m_lstGameObj[19].GetComponent<TweenPosition>();
        m_TopRightTweenPosition = vAttrList.m_lstGameObj[14].GetComponent<TweenPosition>();
        m_BottomRightTweenPosition = vAttrList.m_lstGameObj[15].GetComponent<TweenPosition>();
        m_KneadFaceRoot = vAttrList.m_lstGameObj[16];
        m_Mask = vAttrList.m_lstGameObj[17];
        m_SkipLabelObj = vAttrList.m_lstGameObj[18];
        m_CDTimeLab = vAttrList.m_lstGameObj[20].GetComponent<UILabel>();

        m_NameInput = vAttrList.m_lstGameObj[21].GetComponent<UIInput>();
        m_BottomTweenPosition = vAttrList.m_lstGameObj[22].GetComponent<TweenPosition>();

        if (vAttrList.m_lstGameObj.Count > 23 && vAttrList.m_lstGameObj[23] != null)
            m_MessageTips1 = vAttrList.m_lstGameObj[23];

        for (int i = 0; i < m_LeftBtnList.Length; i++)
        {
            // Each sect button passes itself as go, and OnRoleBtnClick reads the table id from the
            // button's name.
            UIEventListener.Get(m_LeftBtnList[i]).onClick = OnRoleBtnClick;
            //血脉唤醒
            Transform vBloodTrans = m_LeftBtnList[i].transform.Find("Blood/BloodIcon");
            if (vBloodTrans != null)
            {
                if (vBloodTrans.GetComponent<UIButton>() != null)
                {
                    UIEventListener.Get(vBloodTrans.gameObject).onClick = OnBloodAwakenBtnClick;
                }
            }

            // UnBlood is a direct child of the sect button; OnNormalBtnClick finds Blood as its
            // sibling.
            vBloodTrans = m_LeftBtnList[i].transform.Find("UnBlood");
            if (vBloodTrans != null)
            {
                if (vBloodTrans.GetComponent<UIButton>() != null)
                {
                    UIEventListener.Get(vBloodTrans.gameObject).onClick = OnNormalBtnClick;
                }
            }
        }

        vAttrList.m_lstUIButton[0].onClick.Add(new EventDelegate(OnEnterBtnOnClick));
        vAttrList.m_lstUIButton[1].onClick.Add(new EventDelegate(OnMaleBtnClick));
        vAttrList.m_lstUIButton[2].onClick.Add(new EventDelegate(OnFemaleBtnClick));
        vAttrList.m_lstUIButton[3].onClick.Add(new EventDelegate(NameRandomBtnOnClick));

        UIEventListener.Get(m_Mask.gameObject).onClick = OnSkipMaskClick;

        // The gender buttons each carry a Selected child marking the current gender; the gender
        // click handlers return early when it is already showing.
        male_btn = vAttrList.m_lstUIButton[1].gameObject;
        female_btn = vAttrList.m_lstUIButton[2].gameObject;
        male_selected = vAttrList.m_lstUIButton[1].transform.Find("Selected").gameObject;
        female_selected = vAttrList.m_lstUIButton[2].transform.Find("Selected").gameObject;
        // Must come after the arrays are filled, because FirstInit instantiates effects and clicks
        // the default button from them.
        FirstInit(CheckAndAddComp<SelectRoleUILogic>(vAttrList.m_lstGameObj[0]));

        QKDot.Instance.RecordDot("CreateRoleUI");

        // The name font is only stored when present; OnEnterBtnOnClick needs it to check each
        // character.
        if (vAttrList.m_lstFont.Count > 0 && vAttrList.m_lstFont[0] != null)
        {
            m_NameFont = vAttrList.m_lstFont[0];
        }
    }

    /// <summary>
    /// Runs once per component, guarded by IsInit. The starting button comes from the pool's
    /// 1-based CreatePlayerRandomId: a stored 3 gives index 2, while any value below 1 falls back
    /// to a random index.
    /// </summary>
    public void FirstInit(SelectRoleUILogic logic)
    {
        if (IsInit)
        {
            return;
        }

        m_SelectRoleUILogic = logic;
        GameStatics.DeviceActivationMonitor(500);
        //给门派特效赋值
        for (int i = 0; i < m_RoleDesc.Length; i++)
        {
            if (m_RoleEffectPrefab[i] != null)
            {
                GameObject.Instantiate(m_RoleEffectPrefab[i], m_RoleDesc[i].transform.Find("MenPai"));
            }
        }

        CurIndex = GameManager.gameManager.PlayerDataPool.CreatePlayerRandomId - 1;
        if (CurIndex < 0)
        {
            CurIndex = GetRandomIndex();
        }

        if (CurIndex < 0)
        {
            CurIndex = 0;
        }

        ChanConnector.RoleCreatePageEvent();

        // Cleared so that the OnRoleBtnClick call below sets it fresh from the button name.
        CurCreatePlayerId = -1;
        IsInit = true;
        //设置默认点击按钮
        OnRoleBtnClick(m_LeftBtnList[CurIndex]);
    }

    /// <summary>
    /// 延迟出发点击事件（保证延迟一帧在点击状态下角色披风）
    /// </summary>
    /// <returns></returns>
    private IEnumerator DelayOnClick()
    {
        // Waits 0.1 seconds, then clicks the current button again and records a press so the
        // countdown restarts.
        yield return new WaitForSeconds(0.1f);
        OnRoleBtnClick(m_LeftBtnList[CurIndex]);
        m_BtnKeyDown = true;
    }

    public override void Awake()
    {
        // InitAttr has to run before OnEnable, which writes a random name into m_NameInput.
        InitAttr();
        OnEnable();
        // Config row 40104, when present, sets both the starting value and the reset value of the
        // idle countdown.
        FB_ClientConfig vData = FB_ClientConfigProvider.Instance.GetDataById(40104);
        if (vData != null)
        {
            m_CurTime = m_DefalutTime = vData.Param;
        }

        // The timer is only created when the player has no saved knead-face meshes.
        if (CanTimeDwon == 0)
            m_TimerId = CreateAndAddTimer(0, 1, -1, false, CountDown);
        // Cleared here; CountDown sets it only when the countdown itself pressed enter.
        GameManager.gameManager.IsAutoCreateRole = false;
    }

    public override void OnEnable()
    {
        GfxLogicBrige.Instance.SetIsDynamicBone(false);
        GameManager.gameManager.PlayerDataPool.KneadFaceData.m_IsKneadFace = true;
        // The intro slide-in events and the create-error event are registered here and
        // unregistered in OnDisable, so they reach this screen only while it is enabled.
        CEventManager.Instance.RegisterEvent<int>(EEventType.Event_MoveSpecialForCreateRoleUICanSetTime,
            MoveSpecialForUI);
        CEventManager.Instance.RegisterEvent<int>(EEventType.Event_ResetMoveSpecialForCreateRoleUICanSetTime,
            ResetMoveSpecialForUI);
        CEventManager.Instance.RegisterEvent(EEventType.Event_CreateCharError_SameName, OnCreateRoleSameName);
        if (PlayerPreferenceData.SystemMusic == 1 && GameManager.gameManager.SoundManager.EnableBGM)
        {
            Utils.StopSceneMusic();
        }
        // Each enable rolls a fresh name, whose given name follows the sex of the current
        // CurCreatePlayerId row.
        NameRandomBtnOnClick();
    }

    public void RestTimer()
    {
        // Creates the countdown only when none is registered and countdown is allowed; OnDisable
        // sets m_TimerId back to -1 so this can recreate it later.
        if (m_TimerId < 0 && CanTimeDwon == 0) m_TimerId = CreateAndAddTimer(0, 1, -1, false, CountDown);
    }

    public override void OnDisable()
    {
        GfxLogicBrige.Instance.SetIsDynamicBone(false);
        GameManager.gameManager.PlayerDataPool.KneadFaceData.m_IsKneadFace = false;
        CEventManager.Instance.UnRegisterEvent<int>(EEventType.Event_MoveSpecialForCreateRoleUICanSetTime,
            MoveSpecialForUI);
        CEventManager.Instance.UnRegisterEvent<int>(EEventType.Event_ResetMoveSpecialForCreateRoleUICanSetTime,
            ResetMoveSpecialForUI);
        CEventManager.Instance.UnRegisterEvent(EEventType.Event_CreateCharError_SameName, OnCreateRoleSameName);

        // Clears the countdown label and drops the timer; m_TimerId = -1 lets RestTimer create a
        // new one.
        m_CDTimeLab.text = "";
        RemoveTimer(m_TimerId);
        m_TimerId = -1;
    }

    public override void OnDestroy()
    {
        // Same cleanup as disabling: events are unregistered and the timer is removed.
        OnDisable();
    }

    /// <summary>
    /// Start of the intro: shows the skip mask and snaps the five panels to their tween start
    /// positions with the tweens disabled, so they stay put until ResetMoveSpecialForUI plays them.
    /// Clearing isSkiped makes the skip check active again.
    /// </summary>
    private void MoveSpecialForUI(int time)
    {
        isSkiped = false;
        m_Mask.SetActive(true);
        float duration = time / 1000.0f;
        m_TopRightTweenPosition.transform.localPosition = m_TopRightTweenPosition.from;
        m_TopRightTweenPosition.enabled = false;
        m_BottomRightTweenPosition.transform.localPosition = m_BottomRightTweenPosition.from;
        m_BottomRightTweenPosition.enabled = false;

        m_LeftTweenPostion.transform.localPosition = m_LeftTweenPostion.from;
        m_LeftTweenPostion.enabled = false;

        m_LeftTweenPosition2.transform.localPosition = m_LeftTweenPosition2.from;
        m_LeftTweenPosition2.enabled = false;

        m_BottomTweenPosition.transform.localPosition = m_BottomTweenPosition.from;
        m_BottomTweenPosition.enabled = false;
    }

    private void ResetMoveSpecialForUI(int time)
    {
        // After a skip the panels are already animating, so the later reset event is ignored.
        if (isSkiped)
        {
            return;
        }
        m_Mask.SetActive(false);
        m_SkipLabelObj.SetActive(false);
        // time is in milliseconds: 500 gives a 0.5 second slide for every panel.
        float duration = time / 1000.0f;
        m_TopRightTweenPosition.enabled = true;
        m_TopRightTweenPosition.duration = duration;
        m_TopRightTweenPosition.ResetToBeginning();
        m_TopRightTweenPosition.PlayForward();

        m_BottomRightTweenPosition.enabled = true;
        m_BottomRightTweenPosition.duration = duration;
        m_BottomRightTweenPosition.ResetToBeginning();
        m_BottomRightTweenPosition.PlayForward();

        m_LeftTweenPostion.enabled = true;
        m_LeftTweenPostion.duration = duration;
        m_LeftTweenPostion.ResetToBeginning();
        m_LeftTweenPostion.PlayForward();

        m_LeftTweenPosition2.enabled = true;
        m_LeftTweenPosition2.duration = duration;
        m_LeftTweenPosition2.ResetToBeginning();
        m_LeftTweenPosition2.PlayForward();
        // Only the second left tween reports completion; LeftTweenOver then replays the awaken
        // button animation.
        m_LeftTweenPosition2.SetOnFinished(LeftTweenOver);

        m_BottomTweenPosition.enabled = true;
        m_BottomTweenPosition.duration = duration;
        m_BottomTweenPosition.ResetToBeginning();
        m_BottomTweenPosition.PlayForward();
    }

    /// <summary>
    /// Replays the slide-in of whichever of Blood or UnBlood is active on the selected sect button;
    /// an out-of-range CurIndex returns early.
    /// </summary>
    private void LeftTweenOver()
    {
        if (CurIndex < 0 || CurIndex > m_LeftBtnList.Length - 1)
        {
            return;
        }

        GameObject mLeftBtn = m_LeftBtnList[CurIndex];
        var vGo = mLeftBtn.transform.Find("Blood").gameObject;
        if (vGo.activeSelf)
        {
            //血脉在页面确认使我强制刷新一次动画
            var vBloodPosition = vGo.transform.GetComponent<TweenPosition>();
            if (vBloodPosition != null)
            {
                vBloodPosition.ResetToBeginning();
                vBloodPosition.PlayForward();
            }
        }

        var vUnGo = mLeftBtn.transform.Find("UnBlood").gameObject;
        if (vUnGo.activeSelf)
        {
            //非血脉在页面确认使我强制刷新一次动画
            var vUnBloodPosition = vUnGo.transform.GetComponent<TweenPosition>();
            if (vUnBloodPosition != null)
            {
                vUnBloodPosition.ResetToBeginning();
                vUnBloodPosition.PlayForward();
            }
        }
    }

    private void OnSkipMaskClick(GameObject go)
    {
        // The first click on the mask only reveals the skip label; a second click while it shows
        // plays the panels in over 0.5 seconds and marks the intro as skipped.
        if (m_SkipLabelObj.activeSelf)
        {
            ResetMoveSpecialForUI(500);
            isSkiped = true;
        }
        else
        {
            m_SkipLabelObj.SetActive(true);
        }
        // Counts as a button press, so the countdown restarts.
        m_BtnKeyDown = true;
    }

    /// <summary>
    /// Reopens this screen: restores the shader keyword, activates the object and clicks a random
    /// sect. Unlike FirstInit, it does not look at CreatePlayerRandomId.
    /// </summary>
    public void SetCreatePlayer()
    {
        Shader.EnableKeyword("OnCreateRoleUI");
        Shader.DisableKeyword("OnSelectRoleUI");
        gameObject.SetActive(true);
        CurIndex = GetRandomIndex();
        OnRoleBtnClick(m_LeftBtnList[CurIndex]);
        if (PlayerPreferenceData.SystemMusic == 1 && GameManager.gameManager.SoundManager.EnableBGM)
        {
            Utils.StopSceneMusic();
        }
    }

    private int GetRandomIndex()
    {
        // Draws from a range a million times wider than the button count and divides back down:
        // with four buttons a draw of 2,345,678 gives index 2. The clamp keeps the result within
        // 0..3 even if 4,000,000 comes back, which would divide to 4.
        int vIndex = RandomHelper.Instance.Range(0, m_LeftBtnList.Length * 1000000) / 1000000;
        vIndex = Mathf.Max(0, Mathf.Min(vIndex, m_LeftBtnList.Length - 1));
        return vIndex;
    }

    /// <summary>
    /// Returns the position of the button whose name parses to nId, or 0 when no button matches or
    /// names are not numbers.
    /// </summary>
    private int GetIndexById(int nId)
    {
        int vId = -1;
        for (int i = 0; i < m_LeftBtnList.Length; i++)
        {
            var vGo = m_LeftBtnList[i];
            if (Int32.TryParse(vGo.name, out vId))
            {
                if (vId == nId)
                {
                    return i;
                }
            }
        }

        return 0;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <returns></returns>
    private bool Init()
    {
        // Calls SetRoleBackground for every creation-player row in table order; the fourth
        // argument is true only for the row whose position equals CurIndex.
        int idx = 0;
        List<FB_CreatePlayer> vCreatePlayer = FB_CreatePlayerProvider.Instance.ListData;
        for (int i = 0; i < vCreatePlayer.Count; i++)
        {
            m_SelectRoleUILogic.SetRoleBackground(vCreatePlayer[i].ID, vCreatePlayer[i].ID, null, idx == CurIndex);

            idx++;
        }

        return true;
    }

    /// <summary>
    /// 左侧角色按钮点击事件
    /// </summary>
    /// <param name="go"></param>
    public void OnRoleBtnClick(GameObject go)
    {
        // Each sect click starts from the non-awakened state; the completion callback sets it
        // again through SetBloodAwakenData.
        m_SelectRoleUILogic.IsBloodAwaken = false;
        bool isDoubleSex = false;
        int id = -1;
        // The button's name is its row id, so a non-numeric name makes the click do nothing.
        if (!Int32.TryParse(go.name, out id))
        {
            return;
        }

        // Records a button press, so the countdown restarts on its next tick.
        m_BtnKeyDown = true;
        //设置左侧按钮高亮
        CurCreatePlayerId = id;
        FB_CreatePlayer vCreatePlayer = FB_CreatePlayerProvider.Instance.GetDataById(CurCreatePlayerId);
        if (vCreatePlayer == null)
        {
            return;
        }

        // Ids above 100 are replaced by 1 after the row lookup, so vCreatePlayer keeps the
        // original row while the model and gender steps below use id 1.
        if (CurCreatePlayerId > 100)
        {
            CurCreatePlayerId = 1;
        }

        for (int i = 0; i < m_LeftBtnList.Length; i++)
        {
            if (m_LeftBtnList[i].Equals(go))
            {
                CurIndex = i;
                break;
            }
        }

        // A sect offers both genders when the next id is in the same sect with the other sex. For
        // example, rows 3 (sect 2, male) and 4 (sect 2, female) form a pair, and clicking button 3
        // switches to row 4 when the 0..9 draw is 6 to 9, a four-in-ten chance.
        FB_CreatePlayer vPlayerData = FB_CreatePlayerProvider.Instance.GetDataById(CurCreatePlayerId + 1);
        if (vPlayerData != null)
        {
            if (vPlayerData.MenPai == vCreatePlayer.MenPai && vPlayerData.Sex != vCreatePlayer.Sex)
            {
                // 处理双性的情况
                isDoubleSex = true;
                int vRandom = UnityEngine.Random.Range(0, 10);
                if (vRandom > 5)
                {
                    CurCreatePlayerId = vPlayerData.ID;
                    vCreatePlayer = vPlayerData;
                }
            }
        }

        //设置右部实体(使用CSV数据)
        m_SelectRoleUILogic.SetRoleBackground(CurCreatePlayerId, CurCreatePlayerId, null, true, true,
            () =>
            {
                // Runs once the model is set. It first applies voice, gender markers and UI
                // hiding, then sets gender buttons, then the highlight, and finally shows the
                // description at CurIndex.
                SetBloodAwakenData(vCreatePlayer);
                // 保证男女按钮保持正确
                SetGenderBtn(isDoubleSex);
                ClearHeighLight();
                SetHeighLight(go);
                UpdateRoleChara(CurIndex);
            }
        );
    }

    /// <summary>
    /// Used for plain sect clicks as well as gender switches. It sets IsBloodAwaken true and plays
    /// the blood voice, or the normal voice when BloodSoundID is -1. It also takes the gender from
    /// the row's Sex and shows the matching Selected marker.
    /// </summary>
    private void SetBloodAwakenData(FB_CreatePlayer vCreatePlayer)
    {
        if (vCreatePlayer == null)
        {
            return;
        }

        m_SelectRoleUILogic.IsBloodAwaken = true;
        if (vCreatePlayer.BloodSoundID != -1)
        {
            PlayRoleSound(vCreatePlayer.BloodSoundID);
        }
        else if (vCreatePlayer.SoundID != -1)
        {
            PlayRoleSound(vCreatePlayer.SoundID);
        }

        cur_gender = vCreatePlayer.Sex;
        male_selected.SetActive(cur_gender == 1);
        female_selected.SetActive(cur_gender == 2);
        FB_UISpecialHide vData = FB_UISpecialHideProvider.Instance.GetDataById(vCreatePlayer.UISpecialHideID);
        UISpecialHideManager.Instacne.CloseUIForCreateRole(vData);
    }

    /// <summary>
    /// Static, so other screens can silence the voice of the row stored in
    /// KneadFaceData.CurCreatePlayerId. It stops both the normal and the blood sound, skipping ids
    /// of -1.
    /// </summary>
    public static void StopPreSound()
    {
        int vId = GameManager.gameManager.PlayerDataPool.KneadFaceData.CurCreatePlayerId;
        FB_CreatePlayer vCreatePlayer = FB_CreatePlayerProvider.Instance.GetDataById(vId);
        if (vCreatePlayer != null)
        {
            if (vCreatePlayer.SoundID != -1)
                GameManager.gameManager.SoundManager.StopSoundEffect(vCreatePlayer.SoundID);
            if (vCreatePlayer.BloodSoundID != -1)
                GameManager.gameManager.SoundManager.StopSoundEffect(vCreatePlayer.BloodSoundID);
        }
    }

    public static string GetMacAddress()
    {
        return GfxLogicBrige.Instance.MacAddr;
    }

    #region 性别按钮

    /// <summary>
    /// A two-gender sect shows both buttons; otherwise only the cur_gender button stays visible, so
    /// cur_gender must be set first, as OnRoleBtnClick's callback does through SetBloodAwakenData.
    /// </summary>
    public void SetGenderBtn(bool isDoubleSex)
    {
        if (isDoubleSex)
        {
            male_btn.SetActive(true);
            female_btn.SetActive(true);
        }
        else
        {
            male_btn.SetActive(cur_gender == 1);
            female_btn.SetActive(cur_gender == 2);
        }
    }

    /// <summary>
    /// Gender pairs sit on adjacent ids with male first, so male is the current id minus 1 (for
    /// example 4 becomes 3). Clicking the gender that is already selected does nothing.
    /// </summary>
    public void OnMaleBtnClick()
    {
        if (male_selected.activeSelf) return;
        m_BtnKeyDown = true;
        CurCreatePlayerId -= 1;
        FB_CreatePlayer vCreatePlayer = FB_CreatePlayerProvider.Instance.GetDataById(CurCreatePlayerId);
        if (vCreatePlayer == null) return;
        //设置右部实体(使用CSV数据)
        m_SelectRoleUILogic.SetRoleBackground(CurCreatePlayerId, CurCreatePlayerId, null, true, true,
            () => { SetBloodAwakenData(vCreatePlayer); }
        );
    }

    /// <summary>
    /// Mirror of OnMaleBtnClick: steps to the next id, for example 3 becomes 4.
    /// </summary>
    public void OnFemaleBtnClick()
    {
        if (female_selected.activeSelf) return;
        m_BtnKeyDown = true;
        CurCreatePlayerId += 1;
        FB_CreatePlayer vCreatePlayer = FB_CreatePlayerProvider.Instance.GetDataById(CurCreatePlayerId);
        if (vCreatePlayer == null) return;
        //设置右部实体(使用CSV数据)
        m_SelectRoleUILogic.SetRoleBackground(CurCreatePlayerId, CurCreatePlayerId, null, true, true,
            () => { SetBloodAwakenData(vCreatePlayer); }
        );
    }

    #endregion


    /// <summary>
    /// 创建角色
    /// </summary>
    public void OnCreateRoleBtnClick()
    {
        // The chosen id is stored for later screens before any check, so it stays stored even when
        // the lookups below fail.
        GameManager.gameManager.PlayerDataPool.KneadFaceData.CurCreatePlayerId = CurCreatePlayerId;
        FB_CreatePlayer vSelfPlayer = FB_CreatePlayerProvider.Instance.GetDataById(CurCreatePlayerId);
        if (vSelfPlayer == null)
        {
            return;
        }

        // The face-editing row id is the sect times 10 plus the current id: sect 2 with id 3 gives
        // row 23.
        FB_CreatePlayer vCreatePlayer = FB_CreatePlayerProvider.Instance.GetDataById(vSelfPlayer.MenPai * 10 + vSelfPlayer.ID);
        if (vCreatePlayer == null)
        {
            return;
        }

        // Set to 0 on the face-editing path; entering the game directly sets it to 1.
        GameManager.gameManager.PlayerDataPool.KneadFaceData.PrefabValue = 0;

        m_SelectRoleUILogic.SetRoleBackground(vCreatePlayer.ID, vCreatePlayer.ID, null, true, false, () =>
        {
            // After the model loads, opens the face-editing screen, initialises its logic on first
            // use, stops the voice and hides this screen.
            KneadFaceUILogic vLogic = CheckAndAddComp<KneadFaceUILogic>(m_KneadFaceRoot, false);
            CheckAndAddComp<KneadFaceUILogic>(m_KneadFaceRoot, true).SetRootObjActive(true);
            if (!vLogic.IsInited)
            {
                vLogic.ProcessInit(null);
            }

            StopRoleSound();
            SetRootObjActive(false);
        });
    }

    /// <summary>
    /// 进入游戏
    /// </summary>
    private void OnEnterBtnOnClick()
    {
        // The click sound plays even when the buttons are locked.
        GameManager.gameManager.SoundManager.PlaySoundEffect(21042, 1);

        if (SelectRoleUILogic.ButtonLocked)
        {
            return;
        }

        GameManager.gameManager.PlayerDataPool.KneadFaceData.CurCreatePlayerId = CurCreatePlayerId;
        // An empty box is filled with a random name before the checks run.
        if (String.IsNullOrEmpty(m_NameInput.value))
        {
            NameRandomBtnOnClick();
        }

        string playName = m_NameInput.value;

        int vNameValue = 0;
        // A name that parses as an integer is rejected. Each rejection below fires the same-name
        // event, whose handler rolls a new random name and restarts the countdown.
        if (Int32.TryParse(playName, out vNameValue))
        {
            MessageTipManager.ShowTips(2460);
            CEventManager.Instance.FireEvent(EEventType.Event_CreateCharError_SameName);
            return;
        }

        // Square brackets are rejected outright.
        if (playName.Contains("[") || playName.Contains("]"))
        {
            MessageTipManager.ShowTips(11304);
            CEventManager.Instance.FireEvent(EEventType.Event_CreateCharError_SameName);
            return;
        }

        bool isLawful = true;
        // Asks the name font to build every character. The name is rejected if any character other
        // than a space or char 12288 comes back with bounds of exactly -1 to 1 on both axes.
        m_NameFont.RequestCharactersInTexture(playName);
        CharacterInfo ch;
        char[] cs = playName.ToCharArray();
        for (int i = 0; i < cs.Length; i++)
        {
            m_NameFont.GetCharacterInfo(cs[i], out ch);
            if (ch.maxX == 1 && ch.maxY == 1 && ch.minX == -1 && ch.minY == -1 && cs[i]!=' '&&cs[i]!=(char)12288)
            {
                isLawful = false;
                break;
            }
        }

        if (!isLawful)
        {
            MessageTipManager.ShowTips(11304);
            CEventManager.Instance.FireEvent(EEventType.Event_CreateCharError_SameName);
            return;
        }


        // The last check is UITool.CanUseName; only this failure also shows the extra tip object.
        if (!UITool.CanUseName(playName))
        {
            if (m_MessageTips1 != null)
                m_MessageTips1.SetActive(true);
            MessageTipManager.ShowTips(11304);
            CEventManager.Instance.FireEvent(EEventType.Event_CreateCharError_SameName);
            return;
        }

        // A missing logic object or model stops here without firing any event.
        if (m_SelectRoleUILogic == null)
        {
            return;
        }

        if (m_SelectRoleUILogic.Model == null)
        {
            return;
        }

        StopRoleSound();
        // Direct entry skips face editing, so each face feature id is reset to 1 and PrefabValue
        // to 1 before the request.
        GameManager.gameManager.PlayerDataPool.KneadFaceData.EyeBrowId = 1;
        GameManager.gameManager.PlayerDataPool.KneadFaceData.EyeId = 1;
        GameManager.gameManager.PlayerDataPool.KneadFaceData.TattoId = 1;
        GameManager.gameManager.PlayerDataPool.KneadFaceData.PupilColor = 1;
        GameManager.gameManager.PlayerDataPool.KneadFaceData.LipId = 1;
        GameManager.gameManager.PlayerDataPool.KneadFaceData.HairId = 1;
        GameManager.gameManager.PlayerDataPool.KneadFaceData.PrefabValue = 1;
        // Applies the device's default quality before creating the role.
        DefaultQualitySetting();
        CreatePlayer(playName, vNameValue);
        LoadingWindow.PrelaodBgTex();
    }

    /// <summary>
    /// Tries up to 101 names until UITool.CanUseName accepts one; if none passes, the last one is
    /// still put in the input box.
    /// </summary>
    private void NameRandomBtnOnClick()
    {
        GameManager.gameManager.SoundManager.PlaySoundEffect(21042, 1);
        string vName = RandomName();
        for (int i = 0; i < 100; i++)
        {
            if (UITool.CanUseName(vName))
            {
                break;
            }

            vName = RandomName();
        }

        m_NameInput.value = vName;
    }

    /// <summary>
    /// Stores the default quality both as a number and as the matching selection flag; any other
    /// value selects Low.
    /// </summary>
    private void DefaultQualitySetting()
    {
        EGameQualitySetting vQuality = GameSettingManager.GetDefaultGameQualitySetting();
        PlayerPreferenceData.GameFrameQuality = (int) vQuality;
        switch (vQuality)
        {
            case EGameQualitySetting.Low:
                PlayerPreferenceData.SelectGameFrameQualityLow = true;
                break;
            case EGameQualitySetting.Medium:
                PlayerPreferenceData.SelectGameFrameQualityMiddle = true;
                break;
            case EGameQualitySetting.High:
                PlayerPreferenceData.SelectGameFrameQualityHigh = true;
                break;
            case EGameQualitySetting.VeryHigh:
                PlayerPreferenceData.SelectGameFrameQualityVeryHigh = true;
                break;
            default:
                PlayerPreferenceData.SelectGameFrameQualityLow = true;
                break;
        }
    }

    /// <summary>
    /// Reads the face data from a MeshControlHelper under the model, or passes null when there is
    /// none, and sends it with the name in the create-role request.
    /// </summary>
    private void CreatePlayer(string username, int nameValue)
    {
        SMDKneadFaceFinalData vKneadFaceData = null;
        MeshControlHelper vMashHelper =
            ComponentFactory.Inst.GetComponentInChildren<MeshControlHelper>(m_SelectRoleUILogic.Model);
        if (vMashHelper != null)
        {
            vKneadFaceData = vMashHelper.GetKneadFaceData();
        }

        NetworkSystem.Instance.CreateRole(username, vKneadFaceData);
    }

    /// <summary>
    /// 血脉唤醒点击事件
    /// </summary>
    /// <param name="go"></param>
    public void OnBloodAwakenBtnClick(GameObject go)
    {
        // Ignored within 0.5 seconds of the last toggle and while already awakened.
        if (Time.time < m_ClickTime)
        {
            return;
        }

        if (m_SelectRoleUILogic.IsBloodAwaken)
        {
            return;
        }
        m_BtnKeyDown = true;

        //设置左侧按钮高亮
        FB_CreatePlayer vCreatePlayer = FB_CreatePlayerProvider.Instance.GetDataById(CurCreatePlayerId);
        if (vCreatePlayer == null)
        {
            return;
        }

        m_SelectRoleUILogic.SetRoleBackground(CurCreatePlayerId, CurCreatePlayerId, null, true, true,
            () =>
            {
                FB_UISpecialHide vData = FB_UISpecialHideProvider.Instance.GetDataById(vCreatePlayer.UISpecialHideID);
                UISpecialHideManager.Instacne.CloseUIForCreateRole(vData);
                m_SelectRoleUILogic.IsBloodAwaken = true;
                // The 0.5 second lockout starts only after the model has been set.
                m_ClickTime = Time.time + 0.5f;
                if (vCreatePlayer.BloodSoundID != -1)
                {
                    PlayRoleSound(vCreatePlayer.BloodSoundID);
                }

                //右侧按钮处理
                Transform vTrans = go.transform.parent;
                if (vTrans != null)
                {
                    vTrans.gameObject.SetActive(false);
                }

                vTrans = go.transform.parent.parent.Find("UnBlood");
                if (vTrans != null)
                {
                    vTrans.localPosition = Vector3.zero;
                    vTrans.gameObject.SetActive(true);
                }
            }
        );
    }

    /// <summary>
    /// 非血脉唤醒点击事件
    /// </summary>
    /// <param name="go"></param>
    public void OnNormalBtnClick(GameObject go)
    {
        // Ignored within 0.5 seconds of the last toggle and while not awakened.
        if (Time.time < m_ClickTime)
        {
            return;
        }

        if (!m_SelectRoleUILogic.IsBloodAwaken)
        {
            return;
        }
        m_BtnKeyDown = true;

        //设置左侧按钮高亮
        FB_CreatePlayer vCreatePlayer = FB_CreatePlayerProvider.Instance.GetDataById(CurCreatePlayerId);
        if (vCreatePlayer == null)
        {
            return;
        }

        m_SelectRoleUILogic.SetRoleBackground(CurCreatePlayerId, CurCreatePlayerId, null, true, false,
            () =>
            {
                FB_UISpecialHide vData = FB_UISpecialHideProvider.Instance.GetDataById(vCreatePlayer.UISpecialHideID);
                UISpecialHideManager.Instacne.CloseUIForCreateRole(vData);
                m_SelectRoleUILogic.IsBloodAwaken = false;
                m_ClickTime = Time.time + 0.5f;
                if (vCreatePlayer.SoundID != -1)
                {
                    PlayRoleSound(vCreatePlayer.SoundID);
                }

                // go is UnBlood itself: its sibling Blood is shown at its zero position, then
                // UnBlood is hidden.
                Transform vTrans = go.transform.parent.Find("Blood");
                if (vTrans != null)
                {
                    vTrans.localPosition = Vector3.zero;
                    vTrans.gameObject.SetActive(true);
                }

                go.SetActive(false);
            }
        );
    }

    /// <summary>
    /// 播放角色声音
    /// </summary>
    /// <param name="nCurSoundId"></param>
    private void PlayRoleSound(int nCurSoundId)
    {
        // Stops the previous voice first so only one plays, and remembers the new id for
        // StopRoleSound.
        StopRoleSound();
        GameManager.gameManager.SoundManager.PlaySoundEffect(nCurSoundId, 1);
        PerSoundId = nCurSoundId;
    }

    /// <summary>
    /// Stops the last voice played through PlayRoleSound; -1 means none has been played.
    /// </summary>
    private void StopRoleSound()
    {
        if (PerSoundId != -1)
        {
            GameManager.gameManager.SoundManager.StopSoundEffect(PerSoundId);
        }
    }

    /// <summary>
    /// 清除条目上的效果
    /// </summary>
    private void ClearHeighLight()
    {
        // Resets every sect button to the unselected look: button enabled, highlight off, MenPai
        // shown, both awaken buttons hidden. SetHeighLight then restyles the selected button, so
        // the two must be called in that order.
        Transform vTrans = null;
        Transform vHeighLightTrans = null;
        UIButton vUIButton = null;
        for (int i = 0; i < m_LeftBtnList.Length; i++)
        {
            vTrans = m_LeftBtnList[i].transform;
            vUIButton = vTrans.GetComponent<UIButton>();
            if (vUIButton != null)
            {
                vUIButton.isEnabled = true;
            }

            vHeighLightTrans = vTrans.Find("HeighLight");
            if (vHeighLightTrans != null)
            {
                vHeighLightTrans.gameObject.SetActive(false);
            }

            vHeighLightTrans = vTrans.Find("MenPai");
            if (vHeighLightTrans != null)
            {
                vHeighLightTrans.gameObject.SetActive(true);
            }

            //血脉
            vHeighLightTrans = vTrans.Find("Blood");
            if (vHeighLightTrans != null)
            {
                vHeighLightTrans.gameObject.SetActive(false);
            }

            //非血脉
            vHeighLightTrans = vTrans.Find("UnBlood");
            if (vHeighLightTrans != null)
            {
                vHeighLightTrans.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 设置高亮
    /// </summary>
    /// <param name="go"></param>
    private void SetHeighLight(GameObject go)
    {
        // The selected button is disabled so it cannot be clicked again. It shows UnBlood rather
        // than Blood, matching the awakened state SetBloodAwakenData has just set.
        UIButton vUIButton = go.GetComponent<UIButton>();
        if (vUIButton != null)
        {
            vUIButton.isEnabled = false;
        }

        Transform vHeighLightTrans = go.transform.Find("HeighLight");
        if (vHeighLightTrans != null)
        {
            vHeighLightTrans.gameObject.SetActive(true);
        }

        //这边设置显示血脉
        vHeighLightTrans = go.transform.Find("UnBlood");
        if (vHeighLightTrans != null)
        {
            vHeighLightTrans.gameObject.SetActive(true);
            vHeighLightTrans.localPosition = Vector3.zero;
        }

        vHeighLightTrans = go.transform.Find("Blood");
        if (vHeighLightTrans != null)
        {
            vHeighLightTrans.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// 更新门派描述
    /// </summary>
    /// <param name="nIndex"></param>
    private void UpdateRoleChara(int nIndex)
    {
        // Shows only the description at nIndex; an index outside 0..3 hides them all.
        for (int i = 0; i < m_RoleDesc.Length; i++)
        {
            m_RoleDesc[i].SetActive(i == nIndex);
        }
    }


    /// <summary>
    /// 随即姓
    /// </summary>
    /// <returns></returns>
    private string RandomSurnname()
    {
        // Row 0 of the name table holds the counts. A row id from 0 to SurnnameNum - 1 is drawn
        // and that row's surname is used, so row 0 itself can be drawn. A missing row 0 logs an
        // error and gives an empty string.
        string mSurname = "";
        //获得姓的位置
        FB_RoleName vFB_RoleName = FB_RoleNameProvider.Instance.GetDataById(0);
        if (vFB_RoleName == null)
        {
            LogModule.ErrorLog("The NO.0 Data in Table RoleName is null !");
            return mSurname;
        }

        int vSurnnameNum = vFB_RoleName.SurnnameNum;
        int vRandNameIndex = UnityEngine.Random.Range(0, vSurnnameNum);
        vFB_RoleName = FB_RoleNameProvider.Instance.GetDataById(vRandNameIndex);
        if (vFB_RoleName != null)
        {
            mSurname = vFB_RoleName.Surnname;
        }

        return mSurname;
    }


    /// <summary>
    /// 随机名字男
    /// </summary>
    /// <returns></returns>
    private string RandomMaleName()
    {
        // Same scheme as RandomSurnname, using MaleNameNum and MaleName.
        string mName = "";
        //获得姓的位置
        FB_RoleName vFB_RoleName = FB_RoleNameProvider.Instance.GetDataById(0);
        if (vFB_RoleName == null)
        {
            LogModule.ErrorLog("The NO.0 Data in Table RoleName is null !");
            return mName;
        }

        int vMaleNameNum = vFB_RoleName.MaleNameNum;
        int vRandNameIndex = UnityEngine.Random.Range(0, vMaleNameNum);
        vFB_RoleName = FB_RoleNameProvider.Instance.GetDataById(vRandNameIndex);
        if (vFB_RoleName != null)
        {
            mName = vFB_RoleName.MaleName;
        }

        return mName;
    }


    /// <summary>
    /// 随机名字女
    /// </summary>
    /// <returns></returns>
    private string RandomFamaleName()
    {
        // Same scheme as RandomSurnname, using FemaleNameNum and FemaleName.
        string mFName = "";
        //获得姓的位置
        FB_RoleName vFB_RoleName = FB_RoleNameProvider.Instance.GetDataById(0);
        if (vFB_RoleName == null)
        {
            LogModule.ErrorLog("The NO.0 Data in Table RoleName is null !");
            return mFName;
        }

        int vFemaleNameNum = vFB_RoleName.FemaleNameNum;
        int vRandNameIndex = UnityEngine.Random.Range(0, vFemaleNameNum);
        vFB_RoleName = FB_RoleNameProvider.Instance.GetDataById(vRandNameIndex);
        if (vFB_RoleName != null)
        {
            mFName = vFB_RoleName.FemaleName;
        }

        return mFName;
    }

    /// <summary>
    /// 前符合名字
    /// </summary>
    /// <returns></returns>
    private string RandomPreSymbol()
    {
        // Same scheme as RandomSurnname, using PreSymbolNum and PreSymbol.
        string mPreSymbol = "";
        //获得姓的位置
        FB_RoleName vFB_RoleName = FB_RoleNameProvider.Instance.GetDataById(0);
        if (vFB_RoleName == null)
        {
            LogModule.ErrorLog("The NO.0 Data in Table RoleName is null !");
            return mPreSymbol;
        }

        int vPreSymbolNum = vFB_RoleName.PreSymbolNum;
        int vRandNameIndex = UnityEngine.Random.Range(0, vPreSymbolNum);
        vFB_RoleName = FB_RoleNameProvider.Instance.GetDataById(vRandNameIndex);
        if (vFB_RoleName != null)
        {
            mPreSymbol = vFB_RoleName.PreSymbol;
        }

        return mPreSymbol;
    }

    /// <summary>
    /// 中符合名字
    /// </summary>
    /// <returns></returns>
    private string RandomMidSymbol()
    {
        // Same scheme as RandomSurnname, using MidSymbolNum and MidSymbol.
        string mMidSymbol = "";
        //获得姓的位置
        FB_RoleName vFB_RoleName = FB_RoleNameProvider.Instance.GetDataById(0);
        if (vFB_RoleName == null)
        {
            LogModule.ErrorLog("The NO.0 Data in Table RoleName is null !");
            return mMidSymbol;
        }

        int vMidSymbolNum = vFB_RoleName.MidSymbolNum;
        int vRandNameIndex = UnityEngine.Random.Range(0, vMidSymbolNum);
        vFB_RoleName = FB_RoleNameProvider.Instance.GetDataById(vRandNameIndex);
        if (vFB_RoleName != null)
        {
            mMidSymbol = vFB_RoleName.MidSymbol;
        }

        return mMidSymbol;
    }

    /// <summary>
    /// 后符合名字
    /// </summary>
    /// <returns></returns>
    private string RandomPostSymbol()
    {
        // Same scheme as RandomSurnname, using PostSymbolNum and PostSymbol.
        string mPostSymbol = "";
        //获得姓的位置
        FB_RoleName vFB_RoleName = FB_RoleNameProvider.Instance.GetDataById(0);
        if (vFB_RoleName == null)
        {
            LogModule.ErrorLog("The NO.0 Data in Table RoleName is null !");
            return mPostSymbol;
        }

        int vPostSymbolNum = vFB_RoleName.PostSymbolNum;
        int vRandNameIndex = UnityEngine.Random.Range(0, vPostSymbolNum);
        vFB_RoleName = FB_RoleNameProvider.Instance.GetDataById(vRandNameIndex);
        if (vFB_RoleName != null)
        {
            mPostSymbol = vFB_RoleName.PostSymbol;
        }

        return mPostSymbol;
    }

    private string RandomName()
    {
        string vRandName = "";
        string vSurName, vBackName, vSymbolBackName;
        int checkMark = -1;
        vSurName = RandomSurnname();
        // The given name follows the sex of the current row: sex 2 uses female names, and anything
        // else, including a missing row, uses male names.
        FB_CreatePlayer vCreatePlayer = FB_CreatePlayerProvider.Instance.GetDataById(CurCreatePlayerId);
        if (vCreatePlayer != null && vCreatePlayer.Sex == 2)
        {
            vBackName = RandomFamaleName();
        }
        else
        {
            vBackName = RandomMaleName();
        }

        if (m_IsInsetSymbol)
        {
            // Range(0, 3) gives 0, 1 or 2, placing the symbol before, between or after the two
            // parts; for example, 1 gives surname + symbol + given name.
            checkMark = UnityEngine.Random.Range(0, 3);
            switch (checkMark)
            {
                case 0:
                    vSymbolBackName = RandomPreSymbol();
                    vRandName = vSymbolBackName + vSurName + vBackName;
                    break;
                case 1:
                    vSymbolBackName = RandomMidSymbol();
                    vRandName = vSurName + vSymbolBackName + vBackName;
                    break;
                case 2:
                    vSymbolBackName = RandomPostSymbol();
                    vRandName = vSurName + vBackName + vSymbolBackName;
                    break;
                default:
                    vRandName = vSurName + vBackName;
                    break;
            }
        }
        else
        {
            vRandName = vSurName + vBackName;
        }

        return vRandName;
    }

    /// <summary>
    /// Called by the repeating timer. On any reset condition (countdown not allowed, count below 0,
    /// screen inactive, or a press since the last tick) it consumes the press, puts the count back
    /// to the default and clears the label. Otherwise the label shows the count and it drops by
    /// one; with 60 the ticks show 60 down to 1, and the next tick shows 0 and presses enter.
    /// </summary>
    private void CountDown(object o)
    {
        if (CanTimeDwon == 1 || m_CurTime <= -1 || !gameObject.activeSelf || m_BtnKeyDown)
        {
            if (m_BtnKeyDown)
                m_BtnKeyDown = false;
            if (m_CurTime != m_DefalutTime)
            {
                m_CurTime = m_DefalutTime;
                m_CDTimeLab.text = "";
            }

            return;
        }

        if (m_CurTime > 0)
        {
            m_CDTimeLab.text = StrDictionary.GetClientDictionaryString(30633, m_CurTime);
            m_CurTime--;
        }
        else
        {
            m_CDTimeLab.text = StrDictionary.GetClientDictionaryString(30633, 0);
            OnEnterBtnOnClick();
            // Records a press so the next tick resets the count instead of pressing enter again.
            m_BtnKeyDown = true;
            GameManager.gameManager.IsAutoCreateRole = true;
        }
    }

    /// <summary>
    /// Handles every name rejection: rolls a new name, sets the remaining count to 3 when config
    /// 40104 exists, and recreates the timer if it had been removed.
    /// </summary>
    private void OnCreateRoleSameName()
    {
        NameRandomBtnOnClick();
        FB_ClientConfig vData = FB_ClientConfigProvider.Instance.GetDataById(40104);
        if (vData != null)
        {
            m_CurTime = 3;
        }

        RestTimer();
    }
}

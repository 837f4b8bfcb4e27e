/*
 * Acts as the client's central singleton. Awake stores the instance and builds the UI, data and
 * feature managers. InitGame then adds sound, auto-search, the mission robot, key events, power
 * saving and frame checks, bound to a host GameObject. The host calls UIUpdate, ObjUpdate and
 * LateUpdate each frame, and each step inside them is wrapped in a profiler sample and most are
 * gated by a UnityPlayerInvoke switch. BackToLogin tears a session down through Reset, which
 * replaces most managers and player data and reruns their init calls. Other methods cover Android
 * resolution scaling, the shared preview render texture, the Escape key, copy-scene cooldowns,
 * billboard heights and scene effects.
 */
using GameFramework;
using Games.GlobeDefine;
using Games.LogicObj;
using Games.Player;
using Games.Scene;
using LuaInterface;
using ProtoBuf;
using Shark;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using hotfix.FB;

/// <summary>
/// Nothing here creates an instance; Awake assigns m_sInstance, so gameManager and Instance stay
/// null until the host calls Awake on an instance.
/// </summary>
public class GameManager
{
    /// <summary>
    /// UIUpdate runs the red-point manager's Update only while this is true, in addition to its own
    /// switch.
    /// </summary>
    public static bool IsFinishReadTables = false;
    public static bool IsDelayProcessMsg = false;
    private static GameManager m_sInstance = null;
    public static bool FirstVipInvestRedPoint = false;

    private bool m_bOnLineState = true;

    private UIManager _UIManager = null;
    private ProcessInput _processInput = null;    
    
    public static GameManager gameManager
    {
        get
        {
            return m_sInstance;
        }
    }
    public static Shader m_ShaderForStealth;
    public bool IsLowIOS = false;
    public List<int> m_WhiteList = null;
    public List<int> m_BlackList = null;
    public float m_NPCRefreshTime = 0.05f;
    private SceneLogic m_SceneLogic;
    /// <summary>
    /// Initial camera scale; PlayerStateChange puts it back to the same 1.4.
    /// </summary>
    private float m_CameraScale = 1.4f;
    private bool m_bShowShadowProjector = true;
    private bool m_bShowMainPlayerServerTrace = false;

    private List<CombineSmrMgr> m_CombineSmrMgrList = null;
    /// <summary>
    /// Latched by SendBossHouTaiMessage and not cleared by Reset.
    /// </summary>
    private bool IsSendHouTaiMessage = false;
    private float _ButtonSoundVolume = 1;

    public bool m_bIsOpenMainChatUI = false;
    public float RebateRate = 0f;
    public bool IsAutoCombat = false;
    public LoginData m_LoginData = null;
    private AssetBundleManager m_ABManager = null;
    private PreLoadManager m_PreLoadManager = null;
    public DestinyManager TheDestinyManager = null;
    public ShenWangDianManager ShenWangDianManager = null;
    public ZhanJiaManager ZhanJiaManager = null;
    public SoulPowerManager SoulPowerManager = null;
    public NewSkillSceneManager NewSkillManager = null;
    public bool IsInCopyScene = false;
    public long CopySceneStartTime = 0;
    public bool IsCopySceneEnd = false;
    public bool IsUpdateBatteryStateNow = false;
    public bool IsSwitchAccountByUserCenter = false;
    public bool m_bChangeMeshData = true;
    public bool IsFisrtEnterGame = true;
    private ServerConfig m_ServerConfig = null;

    #region manager
    private Games.Scene.ActiveScene m_ActiveScene;
    public MissionManager MissionManager;
    private FriendManager m_FriendManager;
    private GuildManager m_GuildManager;
    private QuestionManager m_QuestionManager;
    private MailManager m_MailManager;
    public TeamManager m_TeamManager;
    private AuctionManager m_AuctionManger;
    public EquipSetStoneManager m_EquioSetStoneManger;
    public EquipFusionManager m_EquipFusionManager;
    private FuncPerManager m_FuncPerManager;
    private AnalyzeManager m_AnalyzeManager;
    private MarryManager m_MarryManager;
    private ColorManager m_ColorManager;
    public UpAndRedPointManager m_UpAndRedPointManager;
    private FuncEventManager m_FuncEventManager;
    private RankManager m_RankManager;
    public SoundManager m_SoundManager;
    private CameraEffectManager m_CameraEffectManager;
    private ProjectorManager m_ProjectorManager;
    private GuideManager m_GuideManager;
    private ChatManager m_ChatManager;
    private MessageTipManager m_MessageTipManager;
    public GameSettingManager m_GameSettingManager;
    private GroupPointManager m_GroupPointsManager;
    private AreaItemManager m_AreaItemManager;
    #endregion

    #region data
    public PlayerData PlayerDataPool;
    #endregion

    private WeatherManager m_WeatherManager;
    public OtherPlayerData m_OtherPlayerData;
    public OfflinePlayerData m_OfflinePlayerData;
    private AutoSearch m_AutoSearch;
    private PowerSavingModel m_PowerSavingModel;
    private MissionRobot m_MissionRobot;

    public delegate void InitDataFinishDelegate();
    public  delegate void LoadRawDataFinishDelegate(byte[] bytes);

    public static UnityEngine.GameObject NpcRootPrefab = null;
    public static UnityEngine.GameObject OtherPlayerRootPrefab = null;
    private PhysicHelper m_PhysicHelper;
    private NavHelper m_NavHelper;
    private SceneHelper m_SceneHelper;
    private FrameCheck m_frameCheck = null;
    public int m_RunningScene;
    public FB_SceneClass m_RunningSceneClass;

    public static bool IsShowMain = true;                  

    private XingYuRacingManager m_racingManager;
    /// <summary>
    /// Used as a set of role base ids: SetNPCSoundPlayed skips ids already present, and
    /// PlayerStateChange empties it.
    /// </summary>
    private List<int> m_NPCSoundPlayedList;

    public RenderTexture FakeTexture;
    public Texture m_CacheFirstLightmap;
    public Texture m_CacheSecondLightmap;
    private PillarLogicHelper m_PillarLogicHelper;
    private List<DymaticSceneEffect> m_CacheSceneEffectList;
    private Queue<int> m_DymaticEffectMonsterIds;
    /// <summary>
    /// Starts at -1 in both Awake and Reset.
    /// </summary>
    private int m_DymaticEffectBossId;
    private Dictionary<int, Transform> m_DymaticEffectModels;

    public int RunningScene
    {
        set
        {
            // Side effects run only when the id changes. The id is pushed to GfxLogicBrige. Once
            // InitGame has created the power-saving component, the scene's WaitMoment also becomes
            // its wait time; a missing table row leaves the old wait time. The backing field is
            // written even when the value is unchanged.
            if (m_RunningScene != value)
            {
                GfxLogicBrige.Instance.CurSceneId = value;
                if (m_PowerSavingModel != null)
                {
                    m_RunningSceneClass = FB_SceneClassProvider.Instance.GetDataById(value);
                    if (null != m_RunningSceneClass)
                    {
                        m_PowerSavingModel.SceneWaitTime = m_RunningSceneClass.WaitMoment;
                    }
                }
            }
            m_RunningScene = value;
        }
        get
        {
            return m_RunningScene;
        }
    }

    public bool IsLowAndroid = false;

    public float CameraScale
    {
        get { return m_CameraScale; }
        set { m_CameraScale = value; }
    }

    public bool ShowShadowProjector
    {
        set { m_bShowShadowProjector = value; }
        get { return m_bShowShadowProjector; }
    }

    public LoginData LoginInfo
    {
        get { return m_LoginData; }
    }

    /// <summary>
    /// Returns the same field as gameManager.
    /// </summary>
    public static GameManager Instance
    {
        get
        {
            return m_sInstance;
        }
    }
    #region npc
    /// <summary>
    /// Returns false when the list has not been created, as well as for ids never marked.
    /// </summary>
    public bool IsNPCSoundPlayed(int nRoleBaseID)
    {
        if (m_NPCSoundPlayedList != null && m_NPCSoundPlayedList.Contains(nRoleBaseID))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void SetNPCSoundPlayed(int nRoleBaseID)
    {
        if (m_NPCSoundPlayedList != null && !m_NPCSoundPlayedList.Contains(nRoleBaseID))
        {
            m_NPCSoundPlayedList.Add(nRoleBaseID);
        }
    }

    public void ClearNPCSoundPlayedList()
    {
        if (m_NPCSoundPlayedList != null)
        {
            m_NPCSoundPlayedList.Clear();
        }
    }
    #endregion

    public PowerSavingModel PowerSavingModel
    {
        get { return m_PowerSavingModel; }
    }

    public ServerConfig ServerCfg
    {
        get { return m_ServerConfig; }
    }

    public PhysicHelper PhysicHelper
    {
        get { return m_PhysicHelper; }
    }

    public NavHelper NavHelper
    {
        get { return m_NavHelper; }
    }

    public SceneHelper SceneHelper
    {
        get { return m_SceneHelper; }
    }

    public KeyEvent KeyEvent
    {
        get { return m_KeyEvent; }
    }

    public bool BuyLadderCountCommit { get; set; }

    public bool IsLadderMatch { get; set; }

    public bool IsSDKOnSwitchUserWhileLoading { get; set; }

    public bool JingXiXianGouPanel { get; set; }

    public bool TaiGuYiBaoPanel { get; set; }

    public bool GoToAutoCombatSwitch
    {
        get { return PlayerPreferenceData.AutoCombatWhenAFK; }
    }

    public bool IsZhuHunFirst { get; set; }

    public PillarLogicHelper PillarLogicHelper
    {
        get { return m_PillarLogicHelper; }
    }

    /// <summary>
    /// The helper is created once and reused; each call re-initialises it with the new objects.
    /// RemovePillarLogicHelper drops it, so the next call builds a fresh one.
    /// </summary>
    public void CreatePillarLogicHelper(GameObject effect1, GameObject effect2, GameObject effect3, GameObject aniObj, GameObject selfObj, GameObject targetObj)
    {
        if (m_PillarLogicHelper == null)
        {
            m_PillarLogicHelper = new PillarLogicHelper();
        }
        m_PillarLogicHelper.Init(effect1, effect2, effect3, aniObj, selfObj, targetObj);
    }

    public void RemovePillarLogicHelper()
    {
        m_PillarLogicHelper = null;
    }

    public List<DymaticSceneEffect> CacheSceneEffectList
    {
        get { return m_CacheSceneEffectList; }
    }

    public Queue<int> DymaticEffectMonsterIds
    {
        get { return m_DymaticEffectMonsterIds; }
        set { m_DymaticEffectMonsterIds = value; }
    }

    public int DymaticEffectBossId
    {
        get { return m_DymaticEffectBossId; }
        set { m_DymaticEffectBossId = value; }
    }

    public Dictionary<int, Transform> DymaticEffectModels
    {
        get { return m_DymaticEffectModels; }
    }

    /// <summary>
    /// A null dictionary and a missing key both give null.
    /// </summary>
    public Transform GetDymaticEffectModels(int mKey)
    {
        Transform model = null;
        if (m_DymaticEffectModels != null && m_DymaticEffectModels.TryGetValue(mKey, out model))
        {
            return model;
        }
        return null;
    }

    /// <summary>
    /// Acts as add-or-replace: a second call with the same key overwrites the stored Transform
    /// instead of throwing.
    /// </summary>
    public void SetDymaticEffectModels(int mKey, Transform mValue)
    {
        if (m_DymaticEffectModels == null)
        {
            m_DymaticEffectModels = new Dictionary<int, Transform>();
        }
        if (!m_DymaticEffectModels.ContainsKey(mKey))
        {
            m_DymaticEffectModels.Add(mKey, mValue);
        }
        else
        {
            m_DymaticEffectModels[mKey] = mValue;
        }
    }

    public int SelectRoleNum
    {
        get { return m_SelectRoleNum; }
        set { m_SelectRoleNum = value; }
    }

    public SceneLogic SceneLogic
    {
        set { m_SceneLogic = value; }
        get { return m_SceneLogic; }
    }

    public bool OnLineState     
    {
        set { m_bOnLineState = value; }
        get { return m_bOnLineState; }
    }

    public bool ShowMainPlayerServerTrace
    {
        get { return m_bShowMainPlayerServerTrace; }
        set { m_bShowMainPlayerServerTrace = value; }
    }

    public Games.Scene.ActiveScene ActiveScene
    {
        get { return m_ActiveScene; }
        set { m_ActiveScene = value; }
    }

    public FriendManager FriendManager
    {
        get { return m_FriendManager; }
    }

    public GuildManager GuildManager
    {
        get { return m_GuildManager; }
    }

    public MailManager MailManager
    {
        get { return m_MailManager; }
    }

    public TeamManager TeamManager
    {
        get { return m_TeamManager; }
    }

    public AuctionManager AuctionManager
    {
        get { return m_AuctionManger; }
    }

    public EquipSetStoneManager EquipSetStoneManager        
    {
        get { return m_EquioSetStoneManger; }
    }

    public EquipFusionManager EquipFusionManager
    {
        get { return m_EquipFusionManager; }
    }

    public XingYuRacingManager XingYuRacingManager
    {
        get { return m_racingManager; }
    }

    public QuestionManager QuestionManagers
    {
        get { return m_QuestionManager; }
    }

    public MarryManager MarryManager
    {
        get { return m_MarryManager; }
    }

    public FuncPerManager FuncPerManager
    {
        get { return m_FuncPerManager; }
    }

    public AnalyzeManager AnalyzeManager
    {
        get { return m_AnalyzeManager; }
    }

    public ColorManager ColorManager
    {
        get { return m_ColorManager; }
    }

    public UpAndRedPointManager UpAndRedPointManager
    {
        get { return m_UpAndRedPointManager; }
    }

    public FuncEventManager FuncEventManager
    {
        get { return m_FuncEventManager; }
    }

    public RankManager RankManager
    {
        get { return m_RankManager; }
    }

    public SoundManager SoundManager
    {
        get { return m_SoundManager; }
        set { m_SoundManager = value; }
    }

    public ProjectorManager ProjectorManager
    {
        get { return m_ProjectorManager; }
        set { m_ProjectorManager = value; }
    }

    public GuideManager GuideManager
    {
        get { return m_GuideManager; }
    }

    public ChatManager ChatManager
    {
        get { return m_ChatManager; }
    }

    public MessageTipManager MessagtTipManager
    {
        get { return m_MessageTipManager; }
    }

    public GameSettingManager GameSettingManager
    {
        get { return m_GameSettingManager; }
    }

    public GroupPointManager GroupPointsManager
    {
        get { return m_GroupPointsManager; }
    }

    public AreaItemManager AreaItemManager
    {
        get { return m_AreaItemManager; }
    }

    public AssetBundleManager ABManager
    {
        get { return m_ABManager; }
    }

    public PreLoadManager PreLoadMgr
    {
        get { return m_PreLoadManager; }
    }

    public OtherPlayerData OtherPlayerData
    {
        get { return m_OtherPlayerData; }
        set { m_OtherPlayerData = value; }
    }

    public OfflinePlayerData OfflinePlayerData
    {
        get { return m_OfflinePlayerData; } 
        set{ m_OfflinePlayerData = value;} 
    }

    public AutoSearch AutoSearch
    {
        get { return m_AutoSearch; }
        set { m_AutoSearch = value; }
    }

    public MissionRobot MissionRobot
    {
        get { return m_MissionRobot; }
    }

    public bool StarSoulSoul { set; get; }

    public bool StarSoulMySoul { set; get; }

    public float ButtonSoundVolume
    {
        // The value is mirrored to GfxLogicBrige so both sides hold the same volume; Awake sets
        // 1.0 through this setter.
        set
        {
            _ButtonSoundVolume = value;
            GfxLogicBrige.Instance.ButtonSoundVolume = value;
        }
        get
        {
            return _ButtonSoundVolume;
        }
    }
    /// <summary>
    /// Lowest render height, in pixels, that setDesignContentScale lets the Android resolution drop
    /// to.
    /// </summary>
    private const int MinHeight = 720;


    public SevenStarData SevenStarData
    {
        get { return m_SevenStarData; }
    }

    public bool IsAutoCreateRole { get; set; }

    public string BatchSubVersion { get { return GfxLogicBrige.Instance.m_BatchSubVersion; } }
    /// <summary>
    /// All three of these always report false.
    /// </summary>
    public bool IsDownLoadFirstZip { get { return false; } }
    public bool IsDownLoadSecondZip { get { return false; } }
    public bool IsDownLoadThirdZip { get { return false; } }


    private List<ComponentBase> m_Components = null;
    public List<MeshControlHelper> m_MeshCtrHelpers = null;
    private SevenStarData m_SevenStarData;
    private KeyEvent m_KeyEvent;
    private int m_SelectRoleNum;

    /// <summary>
    /// Must run before any other member: it stores the singleton, builds the UI manager and every
    /// manager that needs no scene object, and sets sleep, IME, resolution and render-texture
    /// state. It ends by calling Start. Sound, auto-search, the mission robot, key events, power
    /// saving and frame checks stay null until InitGame.
    /// </summary>
    public void Awake()
    {
        m_sInstance = this;
        _UIManager = new UIManager();
        _UIManager.Awake();

        m_PreLoadManager = new PreLoadManager();

        // The asset-bundle and camera-effect managers are taken from GfxLogicBrige rather than
        // created here.
        m_ABManager = GfxLogicBrige.Instance.ABManager;
        m_CameraEffectManager = GfxLogicBrige.Instance.CameraEffectManager;

        // IsABMod is switched off when running in the editor unless the editor bundle mode is
        // enabled.
        if (EnvUtils.IsUnity_Editor() && !EnvUtils.IsEDITOR_ABMOD())
        {
            m_ABManager.IsABMod = false;
        }

        m_LoginData = new LoginData();

        m_ActiveScene = new Games.Scene.ActiveScene();

        MissionManager = new MissionManager();

        m_FriendManager = new FriendManager();

        m_GuildManager = new GuildManager();

        m_MailManager = new MailManager();

        m_AuctionManger = new AuctionManager();

        m_EquioSetStoneManger = new EquipSetStoneManager();

        m_EquipFusionManager = new EquipFusionManager();

        m_QuestionManager = new QuestionManager();

        m_MarryManager = new MarryManager();

        m_FuncPerManager = new FuncPerManager();

		m_AnalyzeManager = new AnalyzeManager();

        m_ColorManager = new ColorManager();

        m_UpAndRedPointManager = new UpAndRedPointManager();
        
        m_RankManager = new RankManager();

        m_TeamManager = new TeamManager();

        m_GuideManager = new GuideManager();

        m_ChatManager = new ChatManager();

        m_MessageTipManager = new MessageTipManager();

        m_FuncEventManager = new FuncEventManager();

        m_GameSettingManager = new GameSettingManager();

        m_GroupPointsManager = new GroupPointManager();

        m_AreaItemManager = new AreaItemManager();

        PlayerDataPool = new PlayerData();

        m_OtherPlayerData = new OtherPlayerData();
        // CleanUp runs straight after construction, here and in Reset.
        m_OtherPlayerData.CleanUp();
        m_OfflinePlayerData = new OfflinePlayerData();
        m_NPCSoundPlayedList = new List<int>();

        m_CacheSceneEffectList = new List<DymaticSceneEffect>();
        m_DymaticEffectMonsterIds = new Queue<int>();

        m_racingManager = new XingYuRacingManager();
        m_DymaticEffectBossId = -1;
        m_DymaticEffectModels = new Dictionary<int, Transform>();

        m_WeatherManager = new WeatherManager();
        
        m_PhysicHelper = new PhysicHelper();
        m_NavHelper = new NavHelper();
        m_SceneHelper = new SceneHelper();

        IsZhuHunFirst = true;
        m_ServerConfig = new ServerConfig();
        _processInput = new ProcessInput();
        SpeechRecogConnector.initSDK(false);
        GlobalVariables.Instance.IsClient = true;

        m_Components = new List<ComponentBase>();
        m_MeshCtrHelpers = new List<MeshControlHelper>();
        m_CombineSmrMgrList = new List<CombineSmrMgr>();
        PlayerPreferenceData.Init();
        TheDestinyManager = new DestinyManager();
        ShenWangDianManager = new ShenWangDianManager();
        ZhanJiaManager = new ZhanJiaManager();
        m_SevenStarData = new SevenStarData();
        SoulPowerManager = new SoulPowerManager();
        NewSkillManager = new NewSkillSceneManager();
        ButtonSoundVolume = 1.0f;
        // Keeps the device screen from dimming during play.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Input.imeCompositionMode = IMECompositionMode.On;

        UIAnchor.checkExternScreenNotLimit = Utils.IsExternScreenNotLimit;
        // Comes after PlayerPreferenceData.Init, because the scale is chosen from the stored frame
        // quality; the next line likewise reads the stored texture setting.
        setDesignContentScale();

        ResetRenderTexture(PlayerPreferenceData.SettingTexture);
        // Start is called directly here; on a low-end iOS device it turns the shadow projector
        // off.
        Start();
    }

    /// <summary>
    /// Replaces per-session managers and player data with fresh instances and reruns the init calls
    /// that InitManagerScript and InitAfterLoadPublicTxt make. QuestionManager, GroupPointManager,
    /// AreaItemManager, WeatherManager, the helpers, ServerConfig, LoginData and NewSkillManager
    /// are kept as they are. AutoSearch is dereferenced, so InitGame must have run first.
    /// </summary>
    public void Reset()
    {
        m_ActiveScene = new Games.Scene.ActiveScene();

        MissionManager = new MissionManager();

        m_FriendManager = new FriendManager();

        m_GuildManager = new GuildManager();

        m_MailManager = new MailManager();

        m_AuctionManger = new AuctionManager();

		m_MarryManager = new MarryManager();

        m_EquioSetStoneManger = new EquipSetStoneManager();

        m_EquipFusionManager = new EquipFusionManager();

        m_FuncPerManager = new FuncPerManager();

        m_ColorManager = new ColorManager();

        m_UpAndRedPointManager = new UpAndRedPointManager();

        m_RankManager = new RankManager();

        m_TeamManager = new TeamManager();

        m_GuideManager = new GuideManager();

        m_ChatManager = new ChatManager();

        m_MessageTipManager = new MessageTipManager();

        m_FuncEventManager = new FuncEventManager();
        m_GameSettingManager = new GameSettingManager();

        PlayerDataPool = new PlayerData();
        m_OtherPlayerData = new OtherPlayerData();
        m_OtherPlayerData.CleanUp();
        m_OfflinePlayerData = new OfflinePlayerData();

        m_NPCSoundPlayedList = new List<int>();

        m_AnalyzeManager = new AnalyzeManager();
        m_CacheSceneEffectList = new List<DymaticSceneEffect>();
        m_racingManager = new XingYuRacingManager();

        // These two collections are cleared in place rather than replaced, so anyone holding the
        // references sees them empty.
        m_DymaticEffectMonsterIds.Clear();
        m_DymaticEffectBossId = -1;
        DymaticEffectModels.Clear();

		IsZhuHunFirst = true;
		
        // The init calls come after every manager is rebuilt, so each runs against the new
        // instances.
        AnalyzeManager.InitLogics();
        GuideManager.InitGuide();
		GameSettingManager.Init();
        m_ColorManager.InitColor();

        FuncPerManager.InitFuncPerManager();

        Singleton<FittingManager>.Instance.CleanUp();

        IsAutoCombat = false;
        AutoSearch.IsAutoSearching = false;

		IsUpdateBatteryStateNow = false;

        IsSwitchAccountByUserCenter = false;

        FirstVipInvestRedPoint = false;

        // Reapplies the stored texture quality, which also points the preview cameras of whatever
        // ActiveScene is set at FakeTexture.
        ResetRenderTexture(PlayerPreferenceData.SettingTexture);
        BuyLadderCountCommit = false;

        IsLadderMatch = false;

        IsSDKOnSwitchUserWhileLoading = false;

        JingXiXianGouPanel = false;
        TaiGuYiBaoPanel = false;

        PeiShiOpRedPoint = false;

        TheDestinyManager = new DestinyManager();

        ShenWangDianManager = new ShenWangDianManager();
        ZhanJiaManager = new ZhanJiaManager();
        m_SevenStarData = new SevenStarData();
        SoulPowerManager = new SoulPowerManager();
    }

    /// <summary>
    /// Two paths depend on whether UI 31 is present. If it is, nothing is torn down, and only a
    /// pending user-center account switch is turned into an SDK login event. Otherwise scene
    /// objects, components, queued network messages, managers and UI are reset and the login scene
    /// is loaded.
    /// </summary>
    public void BackToLogin()
    {
        // The network reset, scene music stop and the mesh and first-enter flags are applied on
        // both paths.
        NetworkSystem.Instance.IsTrytoResetClient = true;
        Utils.StopSceneMusic();
        gameManager.m_bChangeMeshData = true;
        
        gameManager.IsFisrtEnterGame = true;

        Shark.NetworkSystem.Instance.Reset(true);
		// The channel login flag is cleared only on device builds outside the LyQQ environment.
		if (!EnvUtils.IsUnity_Editor() && !EnvUtils.IsLyQQ())
		{
			ChanConnector.s_IsLogined = false;
		}
        CEventManager.Instance.FireEvent(EEventType.Event_CloseHpEffect);
        CEventManager.Instance.FireEvent(EEventType.Event_StopAcRedBagEffect);

        if (UIManager.GetUIByUIInfo(31))
        {
            if (IsSwitchAccountByUserCenter)
            {
                IsSwitchAccountByUserCenter = false;
                CEventManager.Instance.FireEvent(EEventType.Event_StartSDKLogin);
            }
        }
        else
        {
            
            Singleton<ObjManager>.Instance.OnBackToLogin();

            ComponentFactory.Inst.RemoveAll();
            // Processing is switched off and the queue emptied before Reset replaces the managers,
            // so messages from the old session are not dispatched into the new ones.
            NetworkSystem.Instance.CanProcessMsg = false;
            NetworkSystem.Instance.ClearQueuedMsg();
            Reset();
            UIManager.Instance().Reset();

            // The UnityInvoke object is moved back to the origin before the login scene loads.
            UnityInvoke.Instance.gameObject.transform.position = new Vector3(0, 0, 0);
            LoadingWindow.LoadScene(GameDefine_Globe.SCENE_DEFINE.SCENE_LOGIN);
            m_MessageTipManager.CleanUp();
            ChanConnector.OnBackToLoginEnd();
        }
    }

    private void SetFps()
    {
        Application.targetFrameRate = 30;
    }
    
    void Start()
    {
        if (EnvUtils.IsLowiOS())
        {
            IsLowIOS = true;
            ShowShadowProjector = false;
        }
    }



    /// <summary>
    /// Sends the client version, device model and device name once; after the first send
    /// IsSendHouTaiMessage makes every later call return at once.
    /// </summary>
    public void SendBossHouTaiMessage()
    {
        if (IsSendHouTaiMessage) return;

        CG_SynchronizeInformation packageinfo = new CG_SynchronizeInformation();

        packageinfo.ClientVersion = GfxLogicBrige.Instance.GetClientVersion();

        packageinfo.ModelInformation = UnityEngine.SystemInfo.deviceModel;
        packageinfo.DeviceInformation = UnityEngine.SystemInfo.deviceName;

        NetworkSystem.Instance.SendMessage(packageinfo);
        IsSendHouTaiMessage = true;
    }

    /// <summary>
    /// Runs the UI, timer, red-point and frame-check updates in that order. The frame check
    /// dereferences m_frameCheck, which InitGame creates, so InitGame must have run while
    /// IsFrameCheck is on.
    /// </summary>
    public void UIUpdate()
    {
        ProfilerUtil.BeginSample("_UIManager.Update");
        if (UnityPlayerInvoke.IsUIUpdate)
            _UIManager.Update();
        ProfilerUtil.EndSample();
        ProfilerUtil.BeginSample("TimerManager.Update");
        TimerManager.Inst.Update();
        ProfilerUtil.EndSample();
        ProfilerUtil.BeginSample("m_UpAndRedPointManager.Update");
        if (UnityPlayerInvoke.IsRedUpdate && GameManager.IsFinishReadTables)
            m_UpAndRedPointManager.Update();
        ProfilerUtil.EndSample();
        ProfilerUtil.BeginSample("m_frameCheck.Update");
        if (UnityPlayerInvoke.IsFrameCheck)
            m_frameCheck.Update();
        ProfilerUtil.EndSample();
    }
    /// <summary>
    /// Per-frame logic tick. The scene update and cached scene effects run only while an
    /// ActiveScene exists. Network tick, object factory, components, effects, minimap auto-path,
    /// Escape handling, weather, mission robot, auto-search, input and sound follow. The mission
    /// robot and auto-search are called without null checks, so InitGame must have run while their
    /// switches are on.
    /// </summary>
    public void ObjUpdate()
    {

        if (m_ActiveScene != null)
        {
            ProfilerUtil.BeginSample("m_ActiveScene.Update");
            if (UnityPlayerInvoke.IsActiveScene)
                m_ActiveScene.Update();
            ProfilerUtil.EndSample();
            ProfilerUtil.BeginSample("CacheSceneEffectListUpdate");
            CacheSceneEffectListUpdate();
            ProfilerUtil.EndSample();
        }
        ProfilerUtil.BeginSample("NetworkSystem.Tick");
        if (UnityPlayerInvoke.IsNetworkTick)    
            Shark.NetworkSystem.Instance.Tick();
        ProfilerUtil.EndSample();
        ProfilerUtil.BeginSample("ObjFactory.ObjUpdate");
        if (UnityPlayerInvoke.IsObjUpdate)
            ObjFactory.Inst.ObjUpdate();
        ProfilerUtil.EndSample();
        ProfilerUtil.BeginSample("ComponentsUpdate");
        ComponentsUpdate();
        ProfilerUtil.EndSample();
        ProfilerUtil.BeginSample("EffectManager.Update");
        if (UnityPlayerInvoke.IsEffectManager)    
            EffectManager.Instance.Update();
        ProfilerUtil.EndSample();

        ProfilerUtil.BeginSample("OnApplicationBackClick.Update");
        if (UnityPlayerInvoke.IsMapAutoPath)
            PlayerDataPool.UpdateMiniMapAutoPathing();
        // Escape handling is not gated by any switch and runs on every tick.
        OnApplicationBackClick();
        ProfilerUtil.EndSample();

  

        ProfilerUtil.BeginSample("m_WeatherManager.Update");  if (UnityPlayerInvoke.IsWeatherUpdate)
            m_WeatherManager.FixedUpdate();
        ProfilerUtil.EndSample();
        ProfilerUtil.BeginSample("m_MissionRobot.Update");
        if (UnityPlayerInvoke.IsMissionUpdate)
            m_MissionRobot.FixedUpdate();
        ProfilerUtil.EndSample();
        ProfilerUtil.BeginSample("m_AutoSearch.Update");
        if (UnityPlayerInvoke.IsAutoPath)
            m_AutoSearch.Update();
        ProfilerUtil.EndSample();
        ProfilerUtil.BeginSample("_processInput.Update");
        if (UnityPlayerInvoke.IsProcessInput)
            _processInput.Update();
        ProfilerUtil.EndSample();
        ProfilerUtil.BeginSample("m_SoundManager.FixedUpdate");
        if (m_SoundManager != null)
        {
            if (UnityPlayerInvoke.IsSoundUpdate)
                m_SoundManager.FixedUpdate();
        }
        ProfilerUtil.EndSample();
        ProfilerUtil.BeginSample("DelayOnItemDelete");
        // A positive value is a pending deadline in Time.time seconds; it is set to -1 before the
        // dispatch so the check fires once. The reset happens even when IsDelaItemDel is off, and
        // a pending check is then dropped.
        if (m_fDelayOnItemDel > 0)
        {
            if (m_fDelayOnItemDel < Time.time)
            {
                m_fDelayOnItemDel = -1;
                if (UnityPlayerInvoke.IsDelaItemDel)
                    DelayOnItemDelete();
            }
        }
        ProfilerUtil.EndSample();
        ProfilerUtil.BeginSample("DelayOnItemAdd");
        // Same deadline scheme as the delete check, but with no switch.
        if (m_fDelayOnItemAdd > 0)
        {
            if (m_fDelayOnItemAdd < Time.time)
            {
                m_fDelayOnItemAdd = -1;
                DelayOnItemAdd();
            }
        }
        ProfilerUtil.EndSample();

        ProfilerUtil.BeginSample("_MobaiCheck.Update");
        // _MobaiCheck and WuhunCheck stay null until CreateKingCheckObj or CreateWuhunCheckObj
        // runs; only WuhunCheck is also gated by a switch.
        if (_MobaiCheck != null)
        {
            _MobaiCheck.Update();
        }
        ProfilerUtil.EndSample();

        ProfilerUtil.BeginSample("WuhunCheck.Update");
        if (WuhunCheck != null)
        {
            if (UnityPlayerInvoke.IsWuhunCheck)
                WuhunCheck.Update();
        }
        ProfilerUtil.EndSample();
    }
    /// <summary>
    /// Runs the camera late update first, then ObjManager, the active scene, the object pool and
    /// QKDot. ObjManager, the scene and QKDot are not gated by switches.
    /// </summary>
    public void LateUpdate()
    {
        ProfilerUtil.BeginSample("CameraLogic.DoLateUpdate");
        if (UnityPlayerInvoke.IsCameraLateUpdate)
            CameraLogic.Instance.DoLateUpdate();
        ProfilerUtil.EndSample();


        ProfilerUtil.BeginSample("ObjManager.LateUpdateObj");
        Singleton<ObjManager>.Instance.LateUpdateObj();
        ProfilerUtil.EndSample();
        ProfilerUtil.BeginSample("m_ActiveScene.LateUpdate");
        if (m_ActiveScene != null)
        {
            m_ActiveScene.LateUpdate();
        }
        ProfilerUtil.EndSample();

        ProfilerUtil.BeginSample("GameObjPool.Update");
        if (UnityPlayerInvoke.IsPoolUpdate) 
            Singleton<GameObjPool>.Instance.Update();
        ProfilerUtil.EndSample();

        QKDot.Instance.Update();
        
    }

    /// <summary>
    /// Null slots are skipped. The loop reads Count on each pass, so effects added during the loop
    /// are updated in the same pass.
    /// </summary>
    private void CacheSceneEffectListUpdate()
    {
        if (m_CacheSceneEffectList != null)
        {
            for (int i = 0; i < m_CacheSceneEffectList.Count; i++)
            {
                DymaticSceneEffect effect = m_CacheSceneEffectList[i];
                if (effect != null)
                {
                    effect.MyUpdate();
                }
            }
        }
    }
    
    /// <summary>
    /// Calls ProcessUpdate on each registered component in insertion order, skipping null slots.
    /// </summary>
    private void ComponentsUpdate()
    {
        if (m_Components != null)
        {
            for (int i = 0; i < m_Components.Count; ++i)
            {
                ComponentBase com = m_Components[i];
                if (com != null)
                {
                    com.ProcessUpdate();
                }
            }
        }
    }

    /// <summary>
    /// Duplicates are ignored, and only a newly added component gets IsObj set. m_Components is
    /// created in Awake, so this needs Awake to have run.
    /// </summary>
    public void AddComponentBase<T>(T comp) where T : ComponentBase
    {
        if (!m_Components.Contains(comp))
        {
            m_Components.Add(comp);
            comp.IsObj = true;
        }
    }

    public void RemoveComponentBase<T>(T comp) where T : ComponentBase
    {
        m_Components.Remove(comp);
    }

    /// <summary>
    /// Clears player data, damage boards and the NPC sound set, and puts the camera scale back to
    /// 1.4.
    /// </summary>
    public void PlayerStateChange()
    {
        gameManager.PlayerDataPool.CleanUp();
        DamageBoardManager.ClearDamageDictionary();

        m_CameraScale = 1.4f;
        ClearNPCSoundPlayedList();
    }

    /// <summary>
    /// Lets ObjManager handle the scene change first. It then flags the main player as changing
    /// scene and clears it, and finally drops group points, area items and damage boards.
    /// </summary>
    public void BeforeChangeScene()
    {
        Singleton<ObjManager>.Instance.OnChaneScene();
        Games.LogicObj.Obj_MainPlayer mainPlayer = Singleton<ObjManager>.GetInstance().MainPlayer;
        if (null != mainPlayer)
        {
            mainPlayer.m_IsChangeScene = true;
            mainPlayer.Clear();
        }
        gameManager.GroupPointsManager.ClearSceneGroupPoint();
        AreaItemManager.ClearAreaItem();
        DamageBoardManager.ClearDamageDictionary();
    }

    /// <summary>
    /// Runs only while GlobeVar.s_FirstInitGame is true, and this method does not clear that flag.
    /// It builds the parts that need a host: SoundManager, whose volume getter is handed to
    /// GfxLogicBrige, AutoSearch, MissionRobot, the KeyEvent and PowerSavingModel components and
    /// FrameCheck. It then starts the network system and registers Gfx events.
    /// </summary>
    public void InitGame(GameObject gameObject)
    {
        if (GlobeVar.s_FirstInitGame == false)
            return;

        m_SoundManager = new SoundManager();

        m_SoundManager.Awake();
        GfxLogicBrige.Instance.GetSoundVolume = m_SoundManager.GetSoundVolume;

        m_AutoSearch = new AutoSearch();

        m_MissionRobot = new MissionRobot();
        m_MissionRobot.Start();

        // An existing KeyEvent is reused and one is added only if missing; PowerSavingModel, by
        // contrast, is always added.
        m_KeyEvent = gameObject.GetComponent<KeyEvent>();
        if (m_KeyEvent == null)
            m_KeyEvent = gameObject.AddComponent<KeyEvent>();

        m_PowerSavingModel = gameObject.AddComponent<PowerSavingModel>();

        m_frameCheck = new FrameCheck();
        m_frameCheck.Awake();

        Shark.NetworkSystem.Instance.Init();
        // In the editor, network-library log output goes to ClientLog, which writes it through
        // LogModule.DebugLog.
        if (EnvUtils.IsUnity_Editor() )
        {
            Shark.LogForCommonProj.SetOutput(ClientLog);
        }

        GfxEventHandler.RegistEvent();

        // Both root objects are parented under the host object at local position (5000, 5000,
        // 5000). A failed load is logged and leaves the static field null.
        NpcRootPrefab = ResourceManager.InstantiateResource("Prefab/Logic/NPCRoot", "npcrootprefab", null) as UnityEngine.GameObject;
        

        if (NpcRootPrefab != null)
        {
            NpcRootPrefab.transform.parent = gameObject.transform;
            NpcRootPrefab.transform.localPosition = new UnityEngine.Vector3(5000, 5000, 5000);
        }
        else
            LogModule.ErrorLog("NpcRootPrefab is null");

        OtherPlayerRootPrefab = ResourceManager.InstantiateResource("Prefab/Logic/OtherPlayerRoot", "otherplayerrootprefab", null) as UnityEngine.GameObject;
        if (OtherPlayerRootPrefab != null)
        {
            OtherPlayerRootPrefab.transform.parent = gameObject.transform;
            OtherPlayerRootPrefab.transform.localPosition = new UnityEngine.Vector3(5000, 5000, 5000);
        }
        else
            LogModule.ErrorLog("OtherPlayerRootPrefab is null");
    }

    /// <summary>
    /// Together with InitAfterLoadPublicTxt, this makes the manager init calls that Reset runs in
    /// one go; Utils.InitCommonStr is called only here.
    /// </summary>
    public void InitManagerScript()
    {
        Utils.InitCommonStr();
        GameSettingManager.Init();
        m_ColorManager.InitColor();

        AnalyzeManager.InitLogics();
    }

    public void InitAfterLoadPublicTxt()
    {
        GuideManager.InitGuide();
        FuncPerManager.InitFuncPerManager();
    }

    void ClientLog(string strLog)
    {
        LogModule.DebugLog(strLog);
    }

    /// <summary>
    /// Flushes the resource manager's lost-table data and the ResTool records to file.
    /// </summary>
    public void OnApplicationQuit()
    {
        ResourceManager.FlushLostDataTbToFile();
        ResTool.FlushResToFile();
    }

    /// <summary>
    /// Scene ids 105 and 106 are excluded before the type test, and of the remaining scenes only
    /// types 2 and 4 count. A missing table row gives false.
    /// </summary>
    public bool CheckIsSceneCopyMap()
    {
        FB_SceneClass sceneClass = FB_SceneClassProvider.Instance.GetDataById(RunningScene);
        if (sceneClass == null)
            return false;

        if (sceneClass.SceneID == 105 || sceneClass.SceneID == 106)
        {
            return false;
        }

        if (sceneClass.Type == 2 || sceneClass.Type == 4)
        {
            return true;
        }
        
        return false;
    }

    /// <summary>
    /// Reads the packed mission data MDID_GUAJISETBIT and tests the flag at index eType with
    /// BitOperator.GetBitFlag.
    /// </summary>
    public bool IsGuaJiOpen(EGuaJiGameSetType eType)
    {
        int nValue = MissionManager.Missions.GetMissionDataById(EMissionDataId.MDID_GUAJISETBIT);
        return BitOperator.GetBitFlag(nValue, (int)eType);
    }

    /// <summary>
    /// Android only. The native resolution is read once, on the first call, and every later scale
    /// starts from it. Quality maps VeryHigh, High, Medium and Low to 1.0, 0.9, 0.8 and 0.7, and
    /// any other value keeps 1.0. Example: a 2560 x 1440 screen at Low gives 0.7 x 1440 = 1008, at
    /// least 720, so the resolution becomes 1792 x 1008.
    /// </summary>
    public void setDesignContentScale()
    {
        if (EnvUtils.IsUNITY_ANDROID())
        {
            if (m_OriginalHeight == 0)
            {
                m_OriginalWidth = Screen.currentResolution.width;
                m_OriginalHeight = Screen.currentResolution.height;
            }

            // m_fScale starts at 1, so on a first call at VeryHigh the early return below skips
            // SetResolution.
            float qualityScale = 1.0f;
            switch ((EGameQualitySetting)PlayerPreferenceData.GameFrameQuality)
            {
                case EGameQualitySetting.VeryHigh:
                    qualityScale = 1.0f;
                    break;

                case EGameQualitySetting.High:
                    qualityScale = 0.9f;
                    break;

                case EGameQualitySetting.Medium:
                    qualityScale = 0.8f;
                    break;

                case EGameQualitySetting.Low:
                    qualityScale = 0.7f;
                    break;
            }

            // Returns early when the quality factor has not changed, which avoids a needless
            // SetResolution, for example on every resume. The comparison is with the stored scale,
            // so after MinHeight clamping it may differ from qualityScale and the resolution is set again.
            if (qualityScale == m_fScale)
                return;

            // If the scaled height would fall below MinHeight, the scale is raised to give exactly
            // 720 rows, capped at 1 for screens shorter than that. Example: 1280 x 720 at Medium
            // gives 576, below 720, so the scale becomes 720 / 720 = 1 and the resolution stays
            // 1280 x 720.
            if (qualityScale * m_OriginalHeight < MinHeight)
            {
                m_fScale = MinHeight*1.0f / m_OriginalHeight;
                if (m_fScale > 1)
                    m_fScale = 1;
            }
            else
            {
                m_fScale = qualityScale;
            }

            int nWidth = (int)(m_OriginalWidth * m_fScale);
            int nHeight = (int)(m_OriginalHeight * m_fScale);

            // Stops when the native size was read as zero.
            if (nWidth <= 0 || nHeight <= 0)
                return;

            // The third argument requests full screen.
            Screen.SetResolution(nWidth, nHeight, true);
        }
      
    }

    /// <summary>
    /// Handles an Escape press on Android or in the editor, taking the first case that applies.
    /// Open tip UIs are closed, or else a chat-room screenshot is closed. On the login scene, UIs
    /// 31, 90 and 468 close an inner panel or step back. After that come the chat settings panel,
    /// UI 75, any other open UI except 31, and finally an exit confirmation box.
    /// </summary>
    void OnApplicationBackClick()
    {

        // Editor only: the Equals key sets the public throwex flag.
        if (EnvUtils.IsUnity_Editor() && Input.GetKeyDown(KeyCode.Equals)) {
            throwex = true;
        }


        if ((EnvUtils.IsUNITY_ANDROID() || EnvUtils.IsUnity_Editor()) &&
            Input.GetKeyDown(KeyCode.Escape))
        {
			if (IsShowExtGameTip == false && UIManager.CheckIsHasTipUI())
			{
				UIManager.CloseAllTipUI();
			}
            else if (gameManager.PlayerDataPool.IsChatRoomShot)
            {
                CEventManager.Instance.FireEvent(EEventType.Event_CloseChatPanel_Shot);
                IsShowExtGameTip = false;
            }
            else
            {
                int id = UIManager.Instance().m_CurUIId;

                if (gameManager.RunningScene == (int)GameDefine_Globe.SCENE_DEFINE.SCENE_LOGIN)
                {
                    if (id == 31)
                    {
                        if (PlacardUI.inst != null && PlacardUI.inst.gameObject.activeSelf)
                        {
                            CEventManager.Instance.FireEvent(EEventType.Event_ClosePlacard, null);
                            return;
                        }

                        if (LoginUI.IsShowSvrLst)
                        {
                            CEventManager.Instance.FireEvent(EEventType.Event_CloseServerUI, null);
                            return;
                        }
                    }

                    // On UI 90 the network is reset, UI 31 is shown again and the avatar's
                    // equipped hair and cloth ids are set to -1.
                    if (id == 90)
                    {
                        NetworkSystem.Instance.Reset(true);
                        UIManager.ShowUI(31);
                        gameManager.PlayerDataPool.AvatarData.EquipHairId = -1;
                        gameManager.PlayerDataPool.AvatarData.EquipClothId = -1;

                        return;
                    }

                    if (id == 468) 
                    {
                        if (KneadFaceUILogic.IsShowingQualitySetPanel)
                        {
                            CEventManager.Instance.FireEvent(EEventType.Event_CloseQualitySetPanel);
                            return;
                        }
                    }
                }

                if (MainChatUILogic.IsShowingChatingSetPanel)
                {
                    CEventManager.Instance.FireEvent(EEventType.Event_CloseChatingSetPanel);
                }
                else if (75 == id)
                {
                    IsShowExtGameTip = false;
                }
                else if (id != 31 && null != UIManager.GetUIByUIInfo(id))
                {
                    // Any open UI other than 31 is closed here; UI 31 itself falls through to the
                    // exit box.
                    UIManager.CloseUI(id);
                    IsShowExtGameTip = false;
                }
                else if (IsShowExtGameTip == false)
                {
                    // Confirming calls ExitGame; cancelling only clears IsShowExtGameTip.
                    MessageBoxLogic.OpenOKCancelBox(StrDictionary.GetClientDictionaryString(99999996), StrDictionary.GetClientDictionaryString(10446),
                        delegate()
                        {
                            ExitGame();
                        },
                        delegate()
                        {
                            IsShowExtGameTip = false;
                        });
                    IsShowExtGameTip = false;
                }
            }

		}


    }

    /// <summary>
    /// In the LyQQ environment the socket is told, the network is reset and the app quits directly.
    /// Otherwise ChanConnector.ExitGame handles the exit, and the network is reset first unless the
    /// login scene is running.
    /// </summary>
    void ExitGame()
    {
		if (EnvUtils.IsLyQQ())
		{
			QQGameWebSocket.Instance.ExitGame();
			NetworkSystem.Instance.Reset(true);
			Application.Quit();
			return;
		}

		if (gameManager.RunningScene == (int)GameDefine_Globe.SCENE_DEFINE.SCENE_LOGIN)
		{
			ChanConnector.ExitGame();
		}
		else
		{
			NetworkSystem.Instance.Reset(true);
			ChanConnector.ExitGame();
		}
    }

    /// <summary>
    /// On Android the player activity's quit method is invoked, and on iOS Application.Quit is
    /// called. Every other platform closes the QQ game socket, disposes Gfx files, shuts down the
    /// network and deletes logs before quitting.
    /// </summary>
    public void QuitApp()
    {
        if (EnvUtils.IsUNITY_ANDROID())
        {
            AndroidFuction.CallUnityPlayerActivityMethod<string>("quit");
        }
        else if(EnvUtils.IsUNITY_IOS())
        {
            Application.Quit();
        }
        else
        {
			QQGameWebSocket.Instance.ExitGame();
            GfxLogicBrige.Instance.FileDispose();
            NetworkSystem.Instance.Shutdown();
            LogToFile.DelAll();
            Application.Quit();
        }

    }

    /// <summary>
    /// Only a resume reapplies the Android resolution scale; pausing does nothing here.
    /// </summary>
    public void OnApplicationPause(bool paused)
    {
        if (!paused)
        {
            setDesignContentScale();
        }
    }

    /// <summary>
    /// Returns true while the copy scene is still cooling down, and by default then opens the paid
    /// clear-cooldown box. A missing limit row, a CoolDownTimeMDID of -1 or a stored value of 0 all
    /// count as no cooldown.
    /// </summary>
    public bool IsCopySceneCD(int nCopySceneID, bool bShowMessageBox=true)
    {
        bool bRet = false;

        CopySceneLimit data = FB_CopySceneLimitProvider.Instance.GetDataById(nCopySceneID);
        if (data != null)
        {
            
            // CurServerTime is read as a millisecond count and turned into DateTime ticks.
            System.DateTime curTime = new System.DateTime(ServerTimeHelper.CurServerTime * TimeSpan.TicksPerMillisecond);
            if (data.CoolDownTimeMDID == -1)
            {
                return false;
            }

            // The mission data holds the last entry time as the decimal digits MMddhhmmss. The
            // year is not stored, so the current server year is used. Example: 512083015 splits
            // into month 5, day 12, hour 8, minute 30, second 15. Fields out of range make the
            // DateTime constructor throw.
            int nPackedTime = gameManager.MissionManager.Missions.GetMissionDataById((EMissionDataId)data.CoolDownTimeMDID);
            if (nPackedTime != 0)
            {
                int year = curTime.Year;
                int month = nPackedTime / 100000000;
                int day = (nPackedTime % 100000000) / 1000000;
                int hour = (nPackedTime % 1000000) / 10000;
                int min = (nPackedTime % 10000) / 100;
                int sec = nPackedTime % 100;
                System.DateTime copyTime = new System.DateTime(year, month, day, hour, min, sec);
                // Duration makes the difference absolute, so an entry time later than now also
                // counts as recent. The gap is compared with CoolDownTime in seconds.
                TimeSpan delta = (curTime.Subtract(copyTime)).Duration();
                if (delta.TotalSeconds < data.CoolDownTime)
                {
                    bRet = true;
                }
                else
                {
                    bRet = false;
                }
            }
            else
            {
                bRet = false;
            }

            if (bRet && bShowMessageBox)
            {
                ClearCDBtnOnClick(nCopySceneID);
            }
           
        }
        
        return bRet;
    }

    /// <summary>
    /// Text 24008 is formatted with 50, the same bound-gold amount that DoClearCD checks; the copy
    /// scene id travels as the box's parameter.
    /// </summary>
    void ClearCDBtnOnClick(int nCopySceneID)
    {
        string strTextContent = "";
        strTextContent = StrDictionary.GetClientDictionaryString(24008, 50);

        MessageBoxLogic.OpenOKCancelBox(strTextContent, null, DoClearCD, null, nCopySceneID);
    }

    /// <summary>
    /// The parameter comes back as an object and is parsed from its string form. The bound-gold
    /// check is done locally; with too little gold, tip 3103 is shown and nothing is sent.
    /// </summary>
    void DoClearCD(object vParam)
    {
        if (gameManager.PlayerDataPool.Money.CanDelMoney(MONEYTYPE.MONEY_BANDGOLD, 50L))
        {
			int nID = int.Parse(vParam.ToString());
			CG_ClearCopySceneCD_Ask msg = new CG_ClearCopySceneCD_Ask();
			msg.CopySceneId = nID;
			Shark.NetworkSystem.Instance.SendMessage(msg);
        }
        else
        {
            MessageTipManager.ShowTips(3103);
        }
    }

    /// <summary>
    /// Sizes the shared FakeTexture: quality 0 or 1 gives 1800 x 1800, 2 gives 1200 x 1200, and
    /// other values leave it as it is. On iOS devices outside the editor with at most 1300 MB of
    /// memory, quality is forced to 2. An existing texture of the right width is kept.
    /// </summary>
    public void ResetRenderTexture(int nQuality)
    {
        if (EnvUtils.IsUNITY_IOS()&&!EnvUtils.IsUnity_Editor())
        {
            if (SystemInfo.systemMemorySize <= 1300)
            {
                nQuality = 2;
            }
        }

        // The previous texture is kept so that UI textures still showing it can be pointed at the
        // replacement.
        RenderTexture last = FakeTexture;
        bool bIsChanged = false;
        switch(nQuality)
        {
            case 0:
            case 1:
                if (FakeTexture == null)
                {
                    FakeTexture = new RenderTexture(1800, 1800, 16, RenderTextureFormat.ARGB32);
                }
                else if (FakeTexture.width != 1800)
                {
                    FakeTexture.Release();
                    GameObject.Destroy(FakeTexture);
                    FakeTexture = new RenderTexture(1800, 1800, 16, RenderTextureFormat.ARGB32);

                    bIsChanged = true;
                }
                break;
            case 2:
                if (FakeTexture == null)
                {
                    last = FakeTexture;
                    GameObject.Destroy(FakeTexture);
                    FakeTexture = new RenderTexture(1200, 1200, 16, RenderTextureFormat.ARGB32);
                }
                else if (FakeTexture.width != 1200)
                {
                    last = FakeTexture;
                    FakeTexture.Release();
                    GameObject.Destroy(FakeTexture);
                    FakeTexture = new RenderTexture(1200, 1200, 16, RenderTextureFormat.ARGB32);

                    bIsChanged = true;
                }
                break;
        }


        // Runs on every call, changed or not, so the preview cameras of the active scene always
        // target the current FakeTexture.
        if (ActiveScene != null)
        {
            if (ActiveScene.FakeObjRoot != null)
            {
                Camera fakeCamera = ActiveScene.FakeObjRoot.GetComponent<Camera>();
                if (fakeCamera != null)
                {
                    fakeCamera.targetTexture = FakeTexture;
                }
            }

            if (ActiveScene.TeamFakeObjRoot != null)
            {

                Camera fakeCamera = ActiveScene.TeamFakeObjRoot.GetComponent<Camera>();
                if (fakeCamera != null)
                {
                    fakeCamera.targetTexture = FakeTexture;
                }
            }
        }

        // Only replacing an existing texture sets bIsChanged. Then every UITexture under the first
        // UIRoot that showed the old texture is switched to the new one, so UIRoot.list must hold
        // at least one root.
        if (bIsChanged)
        {
            List<UITexture> oldTextureUsers = new List<UITexture>();
            UITexture[] uiTextures = (UIRoot.list[0]).transform.GetComponentsInChildren<UITexture>();
            for (int i = 0; i < uiTextures.Length; i++)
            {
                if (uiTextures[i].mainTexture == last)
                {
                    oldTextureUsers.Add(uiTextures[i]);
                }
            }

            for (int i = 0; i < oldTextureUsers.Count; ++i)
            {
                oldTextureUsers[i].mainTexture = FakeTexture;
            }
        }

    }
    /// <summary>
    /// Plays sound effect 22003 through SoundManager, which exists only after InitGame.
    /// </summary>
    public static void ChangeUIPanelSoundEffect()
    {
        gameManager.SoundManager.PlaySoundEffect(22003, 1);
    }

    private CheckDistanceKingMoBai _MobaiCheck = null;
    public WuHunCheckDistance WuhunCheck = null;

    /// <summary>
    /// The check object is created once and re-initialised on each call; ObjUpdate ticks it from
    /// then on.
    /// </summary>
    public void CreateKingCheckObj()
    {
        if (_MobaiCheck == null)
            _MobaiCheck = new CheckDistanceKingMoBai();
        _MobaiCheck.Init();
    }

    public void CreateWuhunCheckObj()
    {
        if (WuhunCheck == null)
            WuhunCheck = new WuHunCheckDistance();
        WuhunCheck.Init();
    }

    /// <summary>
    /// Stops without effect if either character, its base attributes or its model row is missing.
    /// The beam starts at half the player's model height and ends at three fifths of the king's;
    /// with model heights 2 and 2.5 the offsets are 1.0 and 1.5. Positions are taken now and
    /// captured by the load callback, so movement before the prefab loads is not followed.
    /// </summary>
    public void KingMoBaiEffect(int nPlayerObj, int nKingObj, EKingMoBaiType eType)
    {
        Games.LogicObj.Obj_Character playerObj = Singleton<ObjManager>.Instance.FindObjCharacterInScene(nPlayerObj);
        Games.LogicObj.Obj_Character kingObj = Singleton<ObjManager>.Instance.FindObjCharacterInScene(nKingObj);

        if (playerObj == null || kingObj == null)
            return;
        FB_RoleBaseAttr playerBaseAttr = FB_RoleBaseAttrProvider.Instance.GetDataById(playerObj.BaseAttr.RoleBaseID);
        FB_RoleBaseAttr kingBaseAttr = FB_RoleBaseAttrProvider.Instance.GetDataById(kingObj.BaseAttr.RoleBaseID);
        if (playerBaseAttr == null || kingBaseAttr == null)
            return;

        FB_CharModel playerModel = FB_CharModelProvider.Instance.GetDataById(playerBaseAttr.CharModelID);
        FB_CharModel kingModel = FB_CharModelProvider.Instance.GetDataById(kingBaseAttr.CharModelID);

        if (playerModel == null || kingModel == null)
            return;

        Vector3 playerPos = playerObj.ObjTransform.position;
        Vector3 kingPos = kingObj.ObjTransform.position;

        float heightDelta = 0.0f;
        heightDelta = playerModel.ModelHeight * 0.5f;
        Vector3 startPos = new Vector3(playerPos.x,playerPos.y + heightDelta , playerPos.z);
        heightDelta = kingModel.ModelHeight * 3.0f/5.0f;
        Vector3 endPos = new Vector3(kingPos.x, kingPos.y + heightDelta, kingPos.z);

        m_ABManager.AddLoadTask(new PrefabLoadTask("Prefab/Effect/WSPlayer/WSPublic/MoBaiEffectItem",
                                                            delegate(GameObject instGo, System.Object p1, System.Object p2, System.Object p3)
                                                            {
                                                                MoBaiEffectItem mbItem = ComponentFactory.Inst.CheckAndCreateComponent<MoBaiEffectItem>(instGo);
                                                                mbItem.InitEffect(startPos, endPos, nKingObj, (int)eType);
                                                            }, UnityInvoke.Instance.gameObject));
    }

    /// <summary>
    /// Every cached effect whose table id is in the list is shown and has its boss root reset, and
    /// one id may match several effects. The list is handed back to MyListPool at the end, so the
    /// caller must not use it afterwards.
    /// </summary>
    public void ShowSceneEffect(List<int> nEffectIds)
    {
        if (nEffectIds != null && nEffectIds.Count > 0)
        {
            for (int i = 0; i < nEffectIds.Count; i++)
            {
                int currEffectId = nEffectIds[i];
                for (int j = 0; j < m_CacheSceneEffectList.Count; j++)
                {
                    DymaticSceneEffect effect = m_CacheSceneEffectList[j];
                    if (currEffectId == effect.GetTabId())
                    {
                        effect.SetDefaultShow(true);
                        effect.ResetBossRoot(true);
                    }
                }
            }
        }

        MyListPool<int>.Recycle(nEffectIds);
    }

    /// <summary>
    /// Calls RemoveEffect on each cached effect whose table id appears in the list.
    /// </summary>
    public void RemoveSceneEffect(List<int> nEffectIds)
    {
        if (nEffectIds != null && nEffectIds.Count > 0)
        {
            for (int i = 0; i < nEffectIds.Count; i++)
            {
                int currEffectId = nEffectIds[i];
                for (int j = 0; j < m_CacheSceneEffectList.Count; j++)
                {
                    DymaticSceneEffect effect = m_CacheSceneEffectList[j];
                    if (currEffectId == effect.GetTabId())
                    {
                        effect.RemoveEffect();
                    }
                }
            }
        }
    }
    /// <summary>
    /// Only cached effects with table id 1000000 get UpdateChiJiEffectAnQuanQu.
    /// </summary>
    public void ShowChiJiSceneEffect()
    {
        for (int j = 0; j < m_CacheSceneEffectList.Count; j++)
        {
     
            DymaticSceneEffect effect = m_CacheSceneEffectList[j];
            if (1000000 == effect.GetTabId())
            {
                effect.UpdateChiJiEffectAnQuanQu();
            }
        }

    }

    /// <summary>
    /// Shows tip 24041 only when the main player is in a copy scene; MainPlayer is read without a
    /// null check, so a main player must exist.
    /// </summary>
    public static void AutoFindWayFailedTip()
    {
        bool bIsInCopyMap = Singleton<ObjManager>.Instance.MainPlayer.GetCurrentSceneType() == GameDefine_Globe.SCENE_TYPE.SCENETYPE_COPYSCENE;
        if(bIsInCopyMap)
        {
            MessageTipManager.ShowTips(24041);
        }
    }

    #region NewMsg Event

    public void SetProjectManager(ProjectorManager vManager) 
    {
        m_ProjectorManager = vManager;
    }

    #endregion


    /// <summary>
    /// Passes the table row's type and float parameter list to the shared CameraEffectManager; an
    /// unknown id does nothing.
    /// </summary>
    public void ShowCameraEffect(int nId)
    {
        FB_CameraEffect data = FB_CameraEffectProvider.Instance.GetDataById(nId);
        if (data == null) return;
        m_CameraEffectManager.Show(data.Type, FBTools.GetListFloat(data.GetParamList, data.ParamListLength));
    }

    public void HideCameraEffect(int nId)
    {
        FB_CameraEffect data = FB_CameraEffectProvider.Instance.GetDataById(nId);
        if (data == null) return;
        m_CameraEffectManager.Hide(data.Type);
    }

    public void CheckUpdate(string serverBuild)
    {
        if (!string.IsNullOrEmpty(serverBuild))
        {
            string[] clientVersion = GfxLogicBrige.Instance.GameVersion.Split(new char[] { '.' });
            if (3 < clientVersion.Length)
            {
                if (int.Parse(serverBuild) > int.Parse(clientVersion[3]))
                {
                    if (!FuncEventManager.IsContainsCurList(16))
                    {
                        FuncEventManager.AddCacheEventQueue(16, null);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Sets up group points, area items, damage-board preload, weather and then scene effects.
    /// LoadSceneEffect reads RunningScene, so it must already hold the new scene id.
    /// </summary>
    public void OnSceneLoadEnd()
    {
        m_GroupPointsManager.InitSceneGroupPoints();

        m_AreaItemManager.InitSceneAreaItem();

        DamageBoardManager.PreloadDamageBoard();

        m_WeatherManager.Init();

        LoadSceneEffect();
    }

    /// <summary>
    /// GfxLogicBrige is updated only when the value changes, while the local flag is always
    /// written.
    /// </summary>
    public void SetAutocombat(bool bAutoCombat)
    {
        if (bAutoCombat != IsAutoCombat)
        {
            GfxLogicBrige.Instance.IsAutocombat = bAutoCombat;
        }

        IsAutoCombat = bAutoCombat;

    }

    /// <summary>
    /// Builds the sprite name touxiang_icon_&lt;menPai&gt;_0&lt;sex&gt;; for example menPai 3 and
    /// sex 1 give touxiang_icon_3_01. The pooled StringBuilder is recycled before the name is
    /// assigned.
    /// </summary>
    public void SetHeadIcon(UISprite headIcon, int menPai, int sex)
    {
        if (headIcon != null)
        {
            StringBuilder spriteName = MyStrBuilder.Get();
            spriteName.Append("touxiang_icon_");
            spriteName.Append(menPai.ToString());
            spriteName.Append("_0");
            spriteName.Append(sex.ToString());

            string str = spriteName.ToString();
            MyStrBuilder.Recycle(spriteName);

            headIcon.spriteName = str;
        }
    }

    /// <summary>
    /// Same name as SetHeadIcon with _hui appended, for example touxiang_icon_3_01_hui.
    /// </summary>
    public void SetHeadIconHui(UISprite headIcon, int menPai, int sex)
    {
        if (headIcon != null)
        {
            StringBuilder spriteName = MyStrBuilder.Get();
            spriteName.Append("touxiang_icon_");
            spriteName.Append(menPai.ToString());
            spriteName.Append("_0");
            spriteName.Append(sex.ToString());
            spriteName.Append("_hui");

            string str = spriteName.ToString();
            MyStrBuilder.Recycle(spriteName);

            headIcon.spriteName = str;
        }
    }

    public void ReleaseTouch()
    {
        _processInput.ReleaseTouch();
    }

    /// <summary>
    /// Drops entries that are null or whose GameObject is gone, also removing them from
    /// ComponentFactory. Unity's overloaded equality makes destroyed objects compare equal to null.
    /// i steps back after RemoveAt so the element that slides into the slot is not skipped.
    /// </summary>
    public void CheckCombineSmrMgrList()
    {
        if (m_CombineSmrMgrList != null)
        {
            for (int i = 0; i < m_CombineSmrMgrList.Count; i++)
            {
                if (m_CombineSmrMgrList[i] == null||m_CombineSmrMgrList[i].gameObject==null)
                {
                    ComponentFactory.Inst.RemoveComponent(m_CombineSmrMgrList[i]);
                    m_CombineSmrMgrList.RemoveAt(i);
                    i--;
                }
            }
        }
    }
    /// <summary>
    /// Null input is ignored, and a component with no GameObject is removed from ComponentFactory
    /// instead of being stored. Dead entries are pruned before the duplicate check, so a component
    /// already in the list is not added twice.
    /// </summary>
    public void AddCombineSmrMgrList(CombineSmrMgr csm)
    {
        if(csm==null)
        {
            return;
        }
       if(csm.gameObject==null)
        {
            ComponentFactory.Inst.RemoveComponent(csm);
           return;
        }
       if (m_CombineSmrMgrList == null)
       {
           m_CombineSmrMgrList = new List<CombineSmrMgr>();
           
       }
       CheckCombineSmrMgrList();
       if (!m_CombineSmrMgrList.Contains(csm))
       {
           CheckCombineSmrMgrList();
           m_CombineSmrMgrList.Add(csm);
       }
    }

    /// <summary>
    /// Deadline in Time.time seconds for the delayed red-point check after an item delete; -1 means
    /// none is pending.
    /// </summary>
    private float m_fDelayOnItemDel = -1;

    /// <summary>
    /// Each call pushes the deadline to three seconds from now, so a burst of deletes gives one
    /// check: deletes at 10 s and 11 s fire once after 14 s.
    /// </summary>
    public void OnItemDelete()
    {
        m_fDelayOnItemDel = Time.time + 3.0f;

    }

    public void DelayOnItemDelete()
    {
        CEventManager.Instance.FireEvent(EEventType.Event_CheckAllRedPoint);
    }

    private float m_fDelayOnItemAdd = -1;

    /// <summary>
    /// Same three-second debounce as OnItemDelete; when it expires, DelayOnItemAdd fires the
    /// red-point, ShouHu info and blessing events.
    /// </summary>
    public void OnItemAdd()
    {
        m_fDelayOnItemAdd = Time.time + 3.0f;
    }

    public void DelayOnItemAdd()
    {
        CEventManager.Instance.FireEvent(EEventType.Event_CheckAllRedPoint);

        CEventManager.Instance.FireEvent(EEventType.Event_UpdateShouHuInfo);
        CEventManager.Instance.FireEvent(EEventType.Event_BlessingRoleRed);
    }

    /// <summary>
    /// Sets the billboard camera whenever the active scene has one, then takes a height from the
    /// first matching owner. The main player or a jump-bridge board uses the main player's height
    /// plus mount and fly offsets. Then come NPC, other player (also with mount and fly offsets),
    /// group point, star soul, MaiDian star soul, war pet and XingHun. With no main player, no
    /// bound object or no match, fDeltaHeight is left unchanged.
    /// </summary>
    public void BillSetAttr(BillBoard bill)
    {
        if (gameManager.ActiveScene.MainCamera != null)
        {
            bill.MainCarmra = gameManager.ActiveScene.MainCamera;
        }

        Games.LogicObj.Obj_MainPlayer mp = Singleton<ObjManager>.Instance.MainPlayer;

        if (mp == null)
        {
            return;            
        }

        if (bill.m_BindObj == null)
        {
            return;          
        }

        if (bill.m_BindObj == mp.gameObject
            || bill.IsJumpBridge)
        {
            bill.fDeltaHeight = mp.DeltaHeight + mp.GetMountNameBoardHeight() + mp.GetFlyNameBoardHeight();
        }
        else
        {
            Games.LogicObj.Obj_NPC npcObj = ObjFactory.Inst.GetComponent<Obj_NPC>(bill.m_BindObj);
            if (npcObj != null)
            {
                bill.fDeltaHeight = npcObj.DeltaHeight;
            }
            else
            {
                Games.LogicObj.Obj_OtherPlayer otherPlayer = ObjFactory.Inst.GetComponent<Obj_OtherPlayer>(bill.m_BindObj);
                if (otherPlayer != null)
                {
                    bill.fDeltaHeight = otherPlayer.DeltaHeight + otherPlayer.GetMountNameBoardHeight() + otherPlayer.GetFlyNameBoardHeight();
                }
                else
                {
                    Obj_GroupPoint groupPoint = ObjFactory.Inst.GetComponent<Obj_GroupPoint>(bill.m_BindObj);
                    if (groupPoint != null)
                    {
                        bill.fDeltaHeight = groupPoint.GetDeltaHeight();
                    }
                    else
                    {
                        Obj_StarSoul starSoul = ComponentFactory.Inst.GetComponent<Obj_StarSoul>(bill.m_BindObj);
                        if (starSoul != null)
                        {
                            bill.fDeltaHeight = starSoul.GetDeltaHeight();
                        }
                        else
                        {
                            Obj_MaiDianStarSoul maiDianStarSoul = ComponentFactory.Inst.GetComponent<Obj_MaiDianStarSoul>(bill.m_BindObj);
                            if (maiDianStarSoul != null)
                            {
                                bill.fDeltaHeight = maiDianStarSoul.GetDeltaHeight();
                            }
                            else
                            {
                                Obj_WarPet warPet = ComponentFactory.Inst.GetComponent<Obj_WarPet>(bill.m_BindObj);
                                if (warPet != null)
                                {
                                    bill.fDeltaHeight = warPet.GetDeltaHeight();
                                }
                                else
                                {
                                    Obj_XingHun xingHun = ComponentFactory.Inst.GetComponent<Obj_XingHun>(bill.m_BindObj);
                                    if (xingHun != null)
                                    {
                                        bill.fDeltaHeight = xingHun.GetDeltaHeight();
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only scene 112 gets effect 800124 shown on load; the list comes from MyListPool and
    /// ShowSceneEffect returns it there.
    /// </summary>
    private void LoadSceneEffect()
    {
        int nCurrentSceneId = gameManager.RunningScene;

        if (nCurrentSceneId == 112)
        {
            List<int> effectIds = MyListPool<int>.Get();
            effectIds.Add(800124);

            ShowSceneEffect(effectIds);
        }
    }

    /// <summary>
    /// In scene 112, removes effects 800124, 800120, 800121 and 800122.
    /// </summary>
    public void UnLoadSceneEffect()
    {
        int nCurrentSceneId = gameManager.RunningScene;

        if (nCurrentSceneId == 112)
        {
            List<int> effectIds = MyListPool<int>.Get();
            effectIds.Add(800124);
            effectIds.Add(800120);
            effectIds.Add(800121);
            effectIds.Add(800122);
            RemoveSceneEffect(effectIds);
        }
    }

    /// <summary>
    /// Sends a buy request for the goods id and logs the id at debug level.
    /// </summary>
    public void QQGamePay(int nGoodsId)
    {
        CG_RequestBuyGoods_Ask msg = new CG_RequestBuyGoods_Ask();
        msg.GoodsId = nGoodsId;
        NetworkSystem.Instance.SendMessage(msg); 
        LogModule.DebugLog(string.Format("QQGamePay: {0}", nGoodsId));
    }

	/// <summary>
	/// AspectRatioController keeps a single callback, so a new registration replaces the last one;
	/// with no controller instance the call does nothing.
	/// </summary>
	public void RegQuitFunction(Action callback)
	{
		if (null != AspectRatioController.Inst)
		{
			AspectRatioController.Inst.QuitBackCall = callback;
		}
	}

	public void UnRegQuitFunction()
	{
		if (null != AspectRatioController.Inst)
		{
			AspectRatioController.Inst.QuitBackCall = null;
		}
	}

	public void OpenResLoadMsgBox(string content,bool isCancel = true)
	{
	}

    /// <summary>
    /// Current Android render scale. It starts at 1, and setDesignContentScale returns early when
    /// the chosen quality equals it.
    /// </summary>
    private float m_fScale = 1f;

    /// <summary>
    /// Native screen size, read on the first Android call of setDesignContentScale; a height of 0
    /// means it has not been read yet.
    /// </summary>
    private int m_OriginalWidth = 0;
    private int m_OriginalHeight = 0;

    /// <summary>
    /// Read by OnApplicationBackClick to choose between closing tip UIs and moving on to the other
    /// cases.
    /// </summary>
    private bool IsShowExtGameTip = false;

    public bool throwex = false;

    public static int TipFrameCount = -1;
    /// <summary>
    /// Cleared by Reset, as is FirstVipInvestRedPoint.
    /// </summary>
    public static bool PeiShiOpRedPoint = false;
}

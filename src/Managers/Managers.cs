using System;
using System.Collections.Generic;
using UnityEngine;

// Managers GameManager builds, with the members their callers use (none for those it only
// constructs).
/// <summary>The login state: the account's chosen server, whether the notice is open.</summary>
public class LoginData
{
    public class AccountData
    {
        public bool m_bIsSavedAccount;
        public int m_nServerId;
        public string m_strServerName = "";
    }

    public AccountData AccData = new AccountData();
    public bool m_isOpenedPlacardUI;
}
public class PreLoadManager { }
public partial class DestinyManager { }
public class ShenWangDianManager { }
public class ZhanJiaManager { }
public class SoulPowerManager { }
public class NewSkillSceneManager { }
public partial class ServerConfig
{
    /// <summary>The star-racing (ShenYu) switch and season window, and a fixed camp for special servers (0: none).</summary>
    public bool IsShenYuOpen;
    public DateTime StarCraftStartTime, StarCraftEndTime;
    public int StarCraftGroup;
}
public class FriendManager { }
public class GuildManager { }
public class QuestionManager { }
public class MailManager { }
public class TeamManager { }
public partial class AuctionManager { }
public class EquipSetStoneManager { }
public class EquipFusionManager { }
public class MarryManager { }
public class RankManager { }
public class ChatManager { }
public class OfflinePlayerData { }
public class PhysicHelper
{
    public bool GetMouseButtonDown(int button) { return Input.GetMouseButtonDown(button); }
}
public class NavHelper { }
public class SceneHelper { }
public class SevenStarData { }
public class SceneLogic { }
public class ProjectorManager { }
/// <summary>The meshes of a role model's face.</summary>
public class MeshControlHelper : ComponentBase
{
    /// <summary>The face of the role being made (the knead-face data's parts).</summary>
    public SMDKneadFaceFinalData GetKneadFaceData()
    {
        return GameManager.gameManager.PlayerDataPool.KneadFaceData.ToFinalData();
    }
}
public class KeyEvent : MonoBehaviour { }
public class CombineSmrMgr : ComponentBase { }

public class OtherPlayerData
{
    private readonly Dictionary<int, object> m_Players = new Dictionary<int, object>();
    public void CleanUp() { m_Players.Clear(); }
}

/// <summary>Function-permission setup, run once the tables are read.</summary>
public class FuncPerManager
{
    public bool IsInited;
    public void InitFuncPerManager() { IsInited = true; }
}

public class AnalyzeManager
{
    public bool IsInited;
    public void InitLogics() { IsInited = true; }
}

public class ColorManager
{
    /// <summary>Text colour tags of the screens (0: highlight).</summary>
    public static readonly string[] UITextColor = { "ffe27a", "ffffff", "5fffb9", "ff5d6b" };
    public bool IsInited;
    public void InitColor() { IsInited = true; }
}

public partial class GuideManager
{
    public bool IsInited;
    public void InitGuide() { IsInited = true; }
}

public class GameSettingManager
{
    public bool IsInited;
    public void Init() { IsInited = true; }
    /// <summary>The quality a new role starts with: by the device's memory.</summary>
    public static EGameQualitySetting GetDefaultGameQualitySetting()
    {
        int mb = SystemInfo.systemMemorySize;
        return mb >= 6000 ? EGameQualitySetting.VeryHigh : mb >= 4000 ? EGameQualitySetting.High : mb >= 3000 ? EGameQualitySetting.Medium : EGameQualitySetting.Low;
    }
}

/// <summary>
/// Function events (popups such as the update prompt, id 16) wait in a queue until the screen
/// that shows them takes them.
/// </summary>
public class FuncEventManager
{
    private readonly List<KeyValuePair<int, object>> m_Queue = new List<KeyValuePair<int, object>>();
    public List<KeyValuePair<int, object>> CacheEventQueue { get { return m_Queue; } }

    public bool IsContainsCurList(int id)
    {
        return m_Queue.Exists(e => e.Key == id);
    }

    public void AddCacheEventQueue(int id, object param)
    {
        m_Queue.Add(new KeyValuePair<int, object>(id, param));
    }
}

/// <summary>Group points of the current scene (built at scene load end, dropped before a change).</summary>
public partial class GroupPointManager
{
    public readonly List<int> SceneGroupPoints = new List<int>();
    public void ClearSceneGroupPoint() { SceneGroupPoints.Clear(); }
    public void InitSceneGroupPoints() { SceneGroupPoints.Clear(); InitMissionScene(); }
}

public partial class AreaItemManager
{
    public readonly List<int> SceneAreaItems = new List<int>();
    public void ClearAreaItem() { SceneAreaItems.Clear(); }
    public void InitSceneAreaItem() { SceneAreaItems.Clear(); }
}

/// <summary>Sound: volumes from the player's preferences.</summary>
public class SoundManager
{
    public void Awake() { }
    public bool EnableBGM = true;
    public float GetSoundVolume() { return PlayerPreferenceData.SystemMusic == 1 ? 1f : 0f; }
    public void FixedUpdate() { }
    public void PlaySoundEffect(int id, float volume = 1f) { }
    public void StopSoundEffect(int id) { }
}

/// <summary>Camera effects (shake, blur, ...) by type with the table's parameters.</summary>
public class CameraEffectManager
{
    public readonly Dictionary<int, List<float>> Showing = new Dictionary<int, List<float>>();
    public void Show(int type, List<float> param) { Showing[type] = param; }
    public void Hide(int type) { Showing.Remove(type); }
}

public partial class AutoSearch
{
    public bool IsAutoSearching { get; set; }
    public void Update() { }
}

public class MissionRobot
{
    public void Start() { }
    public void FixedUpdate() { }
}

/// <summary>Power saving: the idle time before the screen dims, from the scene table.</summary>
public class PowerSavingModel : MonoBehaviour
{
    public float SceneWaitTime;
}

public class FrameCheck
{
    public int Frames;
    public void Awake() { Frames = 0; }
    public void Update() { Frames++; }
}

public class PillarLogicHelper
{
    public GameObject Effect1, Effect2, Effect3, AniObj, SelfObj, TargetObj;
    public void Init(GameObject effect1, GameObject effect2, GameObject effect3, GameObject aniObj, GameObject selfObj, GameObject targetObj)
    {
        Effect1 = effect1; Effect2 = effect2; Effect3 = effect3; AniObj = aniObj; SelfObj = selfObj; TargetObj = targetObj;
    }
}

/// <summary>A scene effect with a table id, shown or removed by GameManager's scene-effect registry.</summary>
public class DymaticSceneEffect
{
    public int TabId;
    public GameObject EffectObj, BossRoot;
    public bool IsDefaultShow;
    public int GetTabId() { return TabId; }
    public void MyUpdate() { }
    public void SetDefaultShow(bool show) { IsDefaultShow = show; if (EffectObj != null) EffectObj.SetActive(show); }
    public void ResetBossRoot(bool active) { if (BossRoot != null) BossRoot.SetActive(active); }
    public void RemoveEffect() { IsDefaultShow = false; if (EffectObj != null) UnityEngine.Object.Destroy(EffectObj); EffectObj = null; }
    public void UpdateChiJiEffectAnQuanQu() { }
}

public enum EKingMoBaiType { }

public class CheckDistanceKingMoBai
{
    public void Init() { }
    public void Update() { }
}

public class WuHunCheckDistance
{
    public void Init() { }
    public void Update() { }
}

/// <summary>The worship beam between two points.</summary>
public class MoBaiEffectItem : ComponentBase
{
    public Vector3 StartPos, EndPos;
    public int KingObjId, Type;
    public void InitEffect(Vector3 start, Vector3 end, int kingObjId, int type)
    {
        StartPos = start; EndPos = end; KingObjId = kingObjId; Type = type;
        if (gameObject != null) gameObject.transform.position = start;
    }
}

/// <summary>A name board over an object.</summary>
public class BillBoard : ComponentBase
{
    public Camera MainCarmra;
    public GameObject m_BindObj;
    public bool IsJumpBridge;
    public float fDeltaHeight;
}

public class EffectManager
{
    public static readonly EffectManager Instance = new EffectManager();
    public void Update() { }

    /// <summary>An effect under parent, named name (the prefab Effect/path, or a placeholder when the art is missing); lifeMs -1 loops.</summary>
    public GameObject CreateEffect(string path, GameObject parent, int layer, string name, int lifeMs = -1)
    {
        GameObject prefab = ResourceManager.LoadPrefab("Effect/" + path);
        GameObject go = prefab != null ? UnityEngine.Object.Instantiate(prefab) : new GameObject();
        go.name = name;
        if (parent != null) { go.transform.SetParent(parent.transform, false); go.layer = parent.layer; }
        if (lifeMs > 0) UnityEngine.Object.Destroy(go, lifeMs / 1000f);
        if (!m_Groups.ContainsKey(name)) m_Groups[name] = new List<GameObject>();
        m_Groups[name].Add(go);
        return go;
    }

    private readonly Dictionary<string, List<GameObject>> m_Groups = new Dictionary<string, List<GameObject>>();

    /// <summary>An effect by its FB_Effect id (its art is missing here: a placeholder named Effect_id).</summary>
    public GameObject CreateEffect(int effectId, GameObject parent) { return CreateEffect("Effect_" + effectId, parent, 0, "Effect_" + effectId); }

    /// <summary>Removes the effects created with this name (group).</summary>
    public void RemoveByGroupName(string name)
    {
        List<GameObject> list;
        if (!m_Groups.TryGetValue(name, out list)) return;
        foreach (GameObject go in list) if (go != null) UnityEngine.Object.Destroy(go);
        m_Groups.Remove(name);
    }
}

public class QKDot
{
    public static readonly QKDot Instance = new QKDot();
    public void Update() { }
    /// <summary>Analytics: a screen the player reached.</summary>
    public void RecordDot(string dot) { Debug.Log("QKDot: " + dot); }
}

/// <summary>The try-on preview: the model id of each fitting slot (wing, mount).</summary>
public partial class FittingManager
{
    public readonly Dictionary<EFittingType, int> EquipIds = new Dictionary<EFittingType, int>();
    public void CleanUp() { EquipIds.Clear(); }
    public void SetEquipId(EFittingType type, int id) { EquipIds[type] = id; }
}

public class GameObjPool
{
    public void Update() { }
}

public partial class CameraLogic
{
    public static readonly CameraLogic Instance = new CameraLogic();
}

public class GlobalVariables
{
    public static readonly GlobalVariables Instance = new GlobalVariables();
    public bool IsClient;
}

/// <summary>Wires graphics events to the logic.</summary>
public static partial class GfxEventHandler
{
}

public static class DamageBoardManager
{
    public static void ClearDamageDictionary() { }
    public static void PreloadDamageBoard() { }
}

public static class SpeechRecogConnector
{
    public static void initSDK(bool debug) { }
}

public class QQGameWebSocket
{
    public static readonly QQGameWebSocket Instance = new QQGameWebSocket();
    public void ExitGame() { }
}

/// <summary>Calls on the Android activity; "quit" quits the application.</summary>
public static class AndroidFuction
{
    public static T CallUnityPlayerActivityMethod<T>(string method)
    {
        if (method == "quit") Application.Quit();
        return default(T);
    }
}

public class AspectRatioController
{
    public static AspectRatioController Inst;
    public Action QuitBackCall;
}

public static class ResTool
{
    public static void FlushResToFile() { }
}

public static class LogToFile
{
    public static void DelAll() { }
}

public partial class PlacardUI : ComponentBase
{
    public static PlacardUI inst;
}

public class KneadFaceUILogic : ComponentBase
{
    public static bool IsShowingQualitySetPanel;
    public bool IsInited;
}

public class MainChatUILogic : ComponentBase
{
    public static bool IsShowingChatingSetPanel;
}

/// <summary>The switches that gate GameManager's ticks; all on.</summary>
public class UnityPlayerInvoke
{
    public static bool IsUIUpdate = true, IsRedUpdate = true, IsFrameCheck = true, IsActiveScene = true, IsNetworkTick = true,
        IsObjUpdate = true, IsEffectManager = true, IsMapAutoPath = true, IsWeatherUpdate = true, IsMissionUpdate = true,
        IsAutoPath = true, IsProcessInput = true, IsSoundUpdate = true, IsDelaItemDel = true, IsWuhunCheck = true,
        IsCameraLateUpdate = true, IsPoolUpdate = true;
}

/// <summary>Generic singletons.</summary>
public class Singleton<T> where T : class, new()
{
    private static T m_Instance;
    public static T Instance { get { if (m_Instance == null) m_Instance = new T(); return m_Instance; } }
    public static T GetInstance() { return Instance; }
}

namespace GameFramework
{
    public static class ProfilerUtil
    {
        public static void BeginSample(string name) { }
        public static void EndSample() { }
    }
}

namespace Shark
{
    /// <summary>Where the shared (common project) code writes its log.</summary>
    public static class LogForCommonProj
    {
        private static Action<string> m_Output;
        public static void SetOutput(Action<string> output) { m_Output = output; }
        public static void Log(string msg) { if (m_Output != null) m_Output(msg); }
    }
}

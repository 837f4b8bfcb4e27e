using System.Collections.Generic;
using Games.GlobeDefine;
using Games.LogicObj;
using UnityEngine;

namespace Games.LogicObj
{
    /// <summary>A character in the scene, bound to its GameObject.</summary>
    public partial class Obj_Character : ComponentBase
    {
        public int ServerID;
        public readonly BaseAttr BaseAttr = new BaseAttr();
        public float DeltaHeight;
        public Transform ObjTransform { get { return transform; } }
        public virtual float GetMountNameBoardHeight() { return 0f; }
        public virtual float GetFlyNameBoardHeight() { return 0f; }
    }

    public partial class BaseAttr
    {
        public int RoleBaseID;
        public int WingId;
    }

    public partial class Obj_MainPlayer : Obj_Character
    {
        public bool m_IsChangeScene;
        /// <summary>The war pet on show (kept in PlayerData, which the server fills); 0: none.</summary>
        public long ShowWarPetId { get { return GameManager.gameManager.PlayerDataPool.ShowWarPetId; } set { GameManager.gameManager.PlayerDataPool.ShowWarPetId = value; } }
        public bool IsFlying;
        public bool IsSkillProgressing;
        public void Clear() { }
        public GameDefine_Globe.SCENE_TYPE GetCurrentSceneType()
        {
            Shark.FB_SceneClass scene = Shark.FB_SceneClassProvider.Instance.GetDataById(GameManager.gameManager.RunningScene);
            return scene != null ? (GameDefine_Globe.SCENE_TYPE)scene.Type : GameDefine_Globe.SCENE_TYPE.SCENETYPE_NORMAL;
        }
    }

    public partial class Obj_NPC : Obj_Character { }
    public class Obj_OtherPlayer : Obj_Character { }

    public class Obj_GroupPoint : ComponentBase { public float DeltaHeight; public float GetDeltaHeight() { return DeltaHeight; } }
    public class Obj_StarSoul : ComponentBase { public float DeltaHeight; public float GetDeltaHeight() { return DeltaHeight; } }
    public class Obj_MaiDianStarSoul : ComponentBase { public float DeltaHeight; public float GetDeltaHeight() { return DeltaHeight; } }
    public class Obj_WarPet : ComponentBase { public float DeltaHeight; public float GetDeltaHeight() { return DeltaHeight; } }
    public class Obj_XingHun : ComponentBase { public float DeltaHeight; public float GetDeltaHeight() { return DeltaHeight; } }
}

/// <summary>Scene objects' logic, looked up by GameObject.</summary>
public partial class ObjFactory
{
    public static readonly ObjFactory Inst = new ObjFactory();
    public void ObjUpdate() { }
    public T GetComponent<T>(GameObject go) where T : ComponentBase { return ComponentFactory.Inst.GetComponent<T>(go); }
}

/// <summary>The characters of the current scene, by server id, and the main player.</summary>
public partial class ObjManager
{
    public Obj_MainPlayer MainPlayer;
    public static ObjManager GetInstance() { return Singleton<ObjManager>.Instance; }
    private readonly Dictionary<int, Obj_Character> m_Objs = new Dictionary<int, Obj_Character>();

    public void AddObj(Obj_Character obj) { m_Objs[obj.ServerID] = obj; }

    public Obj_Character FindObjCharacterInScene(int serverId)
    {
        Obj_Character obj;
        return m_Objs.TryGetValue(serverId, out obj) ? obj : null;
    }

    /// <summary>Scene objects go with the scene; the main player is kept.</summary>
    public void OnChaneScene()
    {
        m_Objs.Clear();
        if (MainPlayer != null) m_Objs[MainPlayer.ServerID] = MainPlayer;
    }

    public void OnBackToLogin()
    {
        m_Objs.Clear();
        MainPlayer = null;
    }

    public void LateUpdateObj() { }
}

using Games.GlobeDefine;
using Games.LogicObj;
using Shark;
using UnityEngine;

/// <summary>
/// The login answer: with no role (or when create role was asked) the create-role screen opens,
/// else the account's first role enters the game.
/// </summary>
public static class GC_LoginHandler
{
    public static void Execute(GC_Login packet)
    {
        if (packet.Result != 0)
        {
            MessageTipManager.ShowTips(30644);
            NetworkSystem.Instance.Reset(true);
            return;
        }
        GameManager.gameManager.SendBossHouTaiMessage();
        GameManager.gameManager.CheckUpdate(packet.ServerBuild);
        if (packet.Roles.Count == 0 || LoginUI.IsCreateRoleAsked)
        {
            LoginUI.IsCreateRoleAsked = false;
            UIManager.CloseUI(UIInfo.LoginUI);
            UIManager.ShowUI(90);
            return;
        }
        NetworkSystem.Instance.SendMessage(new CG_EnterGame { Guid = packet.Roles[0].Guid });
    }
}

/// <summary>
/// The create-role answer: the new role enters the game; a taken name gets a new random name.
/// </summary>
public static class GC_CreateRoleHandler
{
    public static void Execute(GC_CreateRole packet)
    {
        if (packet.Result == GC_CreateRole.RESULT_NAME_TAKEN)
        {
            MessageTipManager.ShowTips(30645);
            CEventManager.Instance.FireEvent(EEventType.Event_CreateCharError_SameName);
            return;
        }
        NetworkSystem.Instance.SendMessage(new CG_EnterGame { Guid = packet.Role.Guid });
    }
}

/// <summary>
/// The enter answer: the main player is built (kept across scenes) at its place and the role's
/// scene loads; the login screens close.
/// </summary>
public static class GC_EnterGameHandler
{
    public static void Execute(GC_EnterGame packet)
    {
        ObjManager objs = ObjManager.GetInstance();
        if (objs.MainPlayer == null || objs.MainPlayer.gameObject == null)
        {
            GameObject go = new GameObject("MainPlayer");
            Object.DontDestroyOnLoad(go);
            objs.MainPlayer = ComponentFactory.Inst.CheckAndCreateComponent<Obj_MainPlayer>(go);
        }
        objs.MainPlayer.ServerID = (int)packet.Role.Guid;
        objs.MainPlayer.BaseAttr.RoleBaseID = packet.Role.CreatePlayerId;
        GameManager.gameManager.PlayerDataPool.m_MainPlayerBaseAttr.RoleName = packet.Role.Name;
        objs.MainPlayer.gameObject.transform.position = new Vector3(packet.PosX, 0, packet.PosZ);
        objs.AddObj(objs.MainPlayer);
        LogModule.DebugLog("enter game: " + packet.Role.Name + " in scene " + packet.SceneId);
        UIManager.CloseUI(90);
        UIManager.CloseUI(UIInfo.LoginUI);
        LoadingWindow.LoadScene((GameDefine_Globe.SCENE_DEFINE)packet.SceneId);
    }
}

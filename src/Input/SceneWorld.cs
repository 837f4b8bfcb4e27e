using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Entering a game scene: scene files are not written, so the scene's world (the main camera, the
/// walkable ground on layer Terrain, the click marker) comes from a view; the main player gets its
/// NavMeshAgent and the main screen opens.
/// </summary>
public static class SceneWorld
{
    public static void Enter()
    {
        GameObject world = ResourceManager.InstantiateResource("Prefab/Scene/GameWorld", "GameWorld", null) as GameObject;
        GameObject player = GfxLogicBrige.Instance.GoMainPlayer;
        if (player != null && player.GetComponent<NavMeshAgent>() == null) player.AddComponent<NavMeshAgent>();
        UIManager.ShowUI(UIInfo.MainUI);
        if (world != null && GuestureHandler.instance != null) GuestureHandler.instance.clickEffect_last = world.transform.Find("ClickEffect").gameObject;
    }
}

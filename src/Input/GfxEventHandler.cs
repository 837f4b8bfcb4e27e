using Common.Gesture;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Joins the graphics input to the main player: the joystick's drag on land moves it through its
/// NavMeshAgent, a drag in the sky turns its flight heading, the stick's release stops it, a click
/// on the ground moves it there and shows the click marker, and its death stops input until relive.
/// </summary>
public static partial class GfxEventHandler
{
    public static void RegistEvent()
    {
        JoyStickLogic._DragOnLand = MoveMainPlayerTo;
        JoyStickLogic._DragInSky = SetFlyHeading;
        // No skill system runs here, so there is never a queued skill to cancel.
        JoyStickLogic._DragStopNextSkill = () => { };
        GfxLogicBrige.GfxEventManager.RegisterEvent(GfxEventType.Gfx_JoyStickMouseUp, StopMainPlayer);
        GfxLogicBrige.GfxEventManager.RegisterEvent<Vector3>(GfxEventType.Gfx_GestureMouseUp, OnGestureMouseUp);
        // While the main player is dead the stick and world clicks do nothing.
        CEventManager.Instance.RegisterEvent(EEventType.Event_MainPlayerDie, () => { GfxLogicBrige.Instance.MainPlayerDie = true; StopMainPlayer(); });
        CEventManager.Instance.RegisterEvent(EEventType.Event_MainPlayerRelive, () => GfxLogicBrige.Instance.MainPlayerDie = false);
    }

    private static void MoveMainPlayerTo(Vector3 target)
    {
        NavMeshAgent nav = GfxLogicBrige.Instance.NavAgent;
        if (nav == null) return;
        nav.enabled = true;
        Transform t = nav.transform;
        Vector3 dir = target - t.position;
        dir.y = 0f;
        if (dir.sqrMagnitude > 0.0001f) t.rotation = Quaternion.LookRotation(dir);
        nav.SetDestination(target);
    }

    private static void StopMainPlayer()
    {
        NavMeshAgent nav = GfxLogicBrige.Instance.NavAgent;
        if (nav != null && nav.enabled) nav.ResetPath();
    }

    /// <summary>In flight the stick gives the heading, turned with the camera.</summary>
    private static void SetFlyHeading(float angle)
    {
        GameObject player = GfxLogicBrige.Instance.GoMainPlayer;
        Camera cam = Camera.main;
        if (player == null) return;
        float yaw = cam != null ? cam.transform.eulerAngles.y : 0f;
        player.transform.rotation = Quaternion.Euler(0f, yaw + angle, 0f);
    }

    /// <summary>A click on the screen: the ground under it becomes the main player's target.</summary>
    private static void OnGestureMouseUp(Vector3 screenPos)
    {
        Camera cam = Camera.main;
        RaycastHit hit;
        if (cam == null || !Physics.Raycast(cam.ScreenPointToRay(screenPos), out hit, 1000f, LayerMask.GetMask("Terrain"))) return;
        Vector3 target = GfxUtils.GetNavSamplePosition(hit.point);
        MoveMainPlayerTo(target);
        if (GuestureHandler.instance != null) GuestureHandler.instance.SetEffect(target);
    }
}

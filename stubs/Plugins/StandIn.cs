// Stand-in for the plug-ins' outside parts: NGUI's touch dispatch (click helper), the channel SDK settings, and the plug-in namespaces the game's using lines name.
using UnityEngine;

/// <summary>What UICamera does on a tap: press, release and click messages to the object.</summary>
public static class NGUIStandIn
{
    /// <summary>Sends OnPress(true), OnPress(false) and OnClick to an active object (UIButton.onClick, UIEventListener.onClick, game OnClick handlers). Returns false if the object is missing or inactive.</summary>
    public static bool Click(GameObject go)
    {
        if (go == null || !go.activeInHierarchy) return false;
        UICamera.lastWorldPosition = go.transform.position;
        UICamera.hoveredObject = go;
        UICamera.currentTouchID = -1;
        go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
        UICamera.currentTouchID = -100;
        return true;
    }
}

/// <summary>Settings the channel SDK stand-ins answer with (set by the player's --channel / --account).</summary>
public static class ChannelSdk
{
    public static string ChannelId = "1001";
    public static string Account = "";
}

namespace Bitbucket.Extensions { internal static class Marker { } }
namespace Bitbucket.PathologicalGames { internal static class Marker { } }
namespace ILRuntime.Runtime.Enviorment { internal static class Marker { } }
namespace ILRuntime.Runtime.Intepreter { internal static class Marker { } }
namespace LuaInterface { internal static class Marker { } }

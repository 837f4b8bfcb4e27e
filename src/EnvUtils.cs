using UnityEngine;

/// <summary>
/// The platform and build checks, read at run time from the engine.
/// </summary>
public static class EnvUtils
{
    public static bool IsUnity_Editor()
    {
        return Application.isEditor;
    }

    public static bool IsDEVELOPMENT_BUILD()
    {
        return Debug.isDebugBuild && !Application.isEditor;
    }

    public static bool IsUNITY_ANDROID()
    {
        return Application.platform == RuntimePlatform.Android;
    }

    public static bool IsUNITY_IOS()
    {
        return Application.platform == RuntimePlatform.IPhonePlayer;
    }

    public static bool IsUNITY_IPHONE()
    {
        return IsUNITY_IOS();
    }

    public static bool IsUNITY_STANDALONE_WIN()
    {
        return Application.platform == RuntimePlatform.WindowsPlayer;
    }

    public static bool IsUNITY_STANDALONE()
    {
        return Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer
            || Application.platform == RuntimePlatform.LinuxPlayer;
    }

    public static bool IsUNITY_WEBGL()
    {
        return Application.platform == RuntimePlatform.WebGLPlayer;
    }
}

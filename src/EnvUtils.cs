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

    /// <summary>The editor loading from asset bundles; off, so the editor loads from Resources.</summary>
    public static bool IsEDITOR_ABMOD()
    {
        return false;
    }

    /// <summary>The QQ game hall build; not this build.</summary>
    public static bool IsLyQQ()
    {
        return false;
    }

    /// <summary>The LYZX channel build; not this build.</summary>
    public static bool IsLYZX()
    {
        return false;
    }

    /// <summary>A build where testers type any account; not this build (the editor always may).</summary>
    public static bool IsCustomAccout()
    {
        return false;
    }

    /// <summary>The hotfix build, which takes patches (UnityInvoke's patch update).</summary>
    public static bool IsHotFix()
    {
        return true;
    }

    /// <summary>An iOS device with 1 GB of memory or less.</summary>
    public static bool IsLowiOS()
    {
        return IsUNITY_IOS() && SystemInfo.systemMemorySize <= 1024;
    }
}

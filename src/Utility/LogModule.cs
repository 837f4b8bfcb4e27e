using UnityEngine;

public static class LogModule
{
    public static void ErrorLog(string msg)
    {
        Debug.LogError(msg);
    }

    public static void DebugLog(string msg)
    {
        Debug.Log(msg);
    }
}

/// <summary>
/// Reports a numbered client event to the log.
/// </summary>
public static class OutLog
{
    public static void Log(int code, string msg)
    {
        Debug.LogError("OutLog " + code + ": " + msg);
    }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Analytics: how far a device got on its first run.
/// </summary>
public static class GameStatics
{
    private static readonly HashSet<int> m_Reported = new HashSet<int>();

    /// <summary>
    /// Reports a step once per run (330: login screen, 500: create-role screen).
    /// </summary>
    public static void DeviceActivationMonitor(int step)
    {
        if (m_Reported.Add(step))
            Debug.Log("GameStatics: device activation " + step + " " + SystemInfo.deviceUniqueIdentifier);
    }
}

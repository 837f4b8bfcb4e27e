using UnityEngine;

public static class UIChecker
{
    /// <summary>
    /// SetActive that takes a missing object and leaves an object already in that state alone.
    /// </summary>
    public static void SetActive(GameObject go, bool active)
    {
        if (go != null && go.activeSelf != active)
            go.SetActive(active);
    }
}

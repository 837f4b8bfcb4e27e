using UnityEngine;

public static class UIAnimationUtil
{
    /// <summary>
    /// Shows a popup on the given layer, its whole tree, at full scale.
    /// </summary>
    public static void AddPopUIAnimation(int layer, GameObject go)
    {
        if (go == null)
            return;
        foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
            t.gameObject.layer = layer;
        go.transform.localScale = Vector3.one;
        go.SetActive(true);
    }
}

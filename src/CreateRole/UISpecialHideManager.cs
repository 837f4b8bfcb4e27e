using System.Collections.Generic;
using UnityEngine;
using Shark;

/// <summary>
/// Hides the UI parts a class does not show (FB_UISpecialHide), and shows again those hidden before.
/// </summary>
public class UISpecialHideManager
{
    public static readonly UISpecialHideManager Instacne = new UISpecialHideManager();

    private readonly List<GameObject> m_Hidden = new List<GameObject>();

    public void CloseUIForCreateRole(FB_UISpecialHide data)
    {
        foreach (GameObject go in m_Hidden)
            UIChecker.SetActive(go, true);
        m_Hidden.Clear();
        if (data == null)
            return;
        for (int i = 0; i < data.HidePathLength; i++)
        {
            GameObject go = GameObject.Find("UI Root/" + data.GetHidePath(i));
            if (go != null && go.activeSelf)
            {
                go.SetActive(false);
                m_Hidden.Add(go);
            }
        }
    }
}

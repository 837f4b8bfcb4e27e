using UnityEngine;

/// <summary>
/// Runs coroutines for plain classes, on a GameObject kept across scenes.
/// </summary>
public class StartCoroutineManager : MonoBehaviour
{
    private static StartCoroutineManager m_sInst;

    public static StartCoroutineManager inst
    {
        get
        {
            if (m_sInst == null)
            {
                GameObject go = new GameObject("StartCoroutineManager");
                DontDestroyOnLoad(go);
                m_sInst = go.AddComponent<StartCoroutineManager>();
            }
            return m_sInst;
        }
    }
}

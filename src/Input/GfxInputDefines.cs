using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>The UI layers input tells apart (GuestureHandler's mask 1048864 is layers 5, 8 and 20).</summary>
public static class UILayerDefine
{
    public const int UI = 5;
    public const int UICONT = 8;
    public const int UIJoyStick = 20;
}

/// <summary>Graphics settings kept in PlayerPrefs.</summary>
public static class GfxPlayerPrefsData
{
    /// <summary>1 shows the joystick background always, 0 only while the stick is held.</summary>
    public static int JoyStickSet
    {
        get { return PlayerPrefs.GetInt("JoyStickSet", 1); }
        set { PlayerPrefs.SetInt("JoyStickSet", value); }
    }
}

namespace Common.Gesture
{
    public static class GfxUtils
    {
        /// <summary>Adds the T components of t and all its descendants to list.</summary>
        public static void GetComponentInChilds<T>(Transform t, List<T> list) where T : Component
        {
            list.AddRange(t.GetComponentsInChildren<T>(true));
        }

        /// <summary>True when the hit object shows: active, and its widget and panel not faded out.</summary>
        public static bool IsHitVisibal(Vector3 point, GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return false;
            UIWidget widget = go.GetComponent<UIWidget>();
            UIPanel panel = NGUITools.FindInParents<UIPanel>(go);
            return (widget == null || widget.alpha > 0.01f) && (panel == null || panel.alpha > 0.01f);
        }

        /// <summary>The nearest point on the NavMesh, or the point itself when none is near.</summary>
        public static Vector3 GetNavSamplePosition(Vector3 point)
        {
            NavMeshHit hit;
            return NavMesh.SamplePosition(point, out hit, 5f, NavMesh.AllAreas) ? hit.position : point;
        }
    }
}

/// <summary>The camera of the Destiny scenes; it exists (Init) only there.</summary>
public class DestinyCamera : SceneOrbitCamera<DestinyCamera> { }

/// <summary>The camera of the ShenWangDian scenes; it exists (Init) only there.</summary>
public class ShenWangDianCamera : SceneOrbitCamera<ShenWangDianCamera> { }

/// <summary>A scene's own camera: SetInputT turns it round its focus, SetInputS moves it nearer or farther.</summary>
public abstract class SceneOrbitCamera<T> : MonoBehaviour where T : SceneOrbitCamera<T>
{
    public static T Instance;
    public bool Init;
    public Vector3 Focus;
    public float Distance = 10f, MinDistance = 3f, MaxDistance = 20f;
    private float m_Yaw, m_Pitch = 30f;

    void Awake() { Instance = (T)this; Init = true; Apply(); }
    void OnDestroy() { if (Instance == this) Instance = null; }

    public void SetInputT(Vector2 delta)
    {
        m_Yaw += delta.x;
        m_Pitch = Mathf.Clamp(m_Pitch - delta.y, 5f, 85f);
        Apply();
    }

    public void SetInputS(float offset)
    {
        Distance = Mathf.Clamp(Distance + offset, MinDistance, MaxDistance);
        Apply();
    }

    private void Apply()
    {
        Quaternion rot = Quaternion.Euler(m_Pitch, m_Yaw, 0f);
        transform.rotation = rot;
        transform.position = Focus - rot * Vector3.forward * Distance;
    }
}

using UnityEngine;

/// <summary>
/// The main camera follows the main player from behind and above. A swipe turns it, half a degree
/// a unit in yaw and pitch (the keys' 120 and 100 a second give 60 and 50 degrees), a pinch moves it
/// nearer or farther; while the auto-path camera is on it swings behind the moving player.
/// </summary>
public partial class CameraLogic
{
    public float MAX_DISTANCE = 20f;
    public float MIN_DISTANCE = 4f;
    public bool IsChating, IsCameraMoving, IsJumping;
    public bool IsOnDragCamera { get; set; }
    public bool IsCanCheckAutoSkipCollission { get; set; } = true;

    private const float SWIPE_DEGREES = 0.5f, FOCUS_HEIGHT = 1.5f, MIN_PITCH = 10f, MAX_PITCH = 80f, AUTO_TURN_SPEED = 90f;
    public float Distance = 10f;
    public bool IsAutoPathingCamera;
    private float m_Yaw, m_Pitch = 35f;

    public void NewSwipe(Vector2 delta)
    {
        m_Yaw = Mathf.Repeat(m_Yaw + delta.x * SWIPE_DEGREES, 360f);
        m_Pitch = Mathf.Clamp(m_Pitch - delta.y * SWIPE_DEGREES, MIN_PITCH, MAX_PITCH);
    }

    public void updateDistanceByPinch(float offset)
    {
        Distance = Mathf.Clamp(Distance + offset, MIN_DISTANCE, MAX_DISTANCE);
    }

    public void StartAutoPathingCamera() { IsAutoPathingCamera = true; }
    public void StopAutoPathingCamera() { IsAutoPathingCamera = false; }
    public bool IsOnAutoPathingCamera() { return IsAutoPathingCamera; }

    public void DoLateUpdate()
    {
        Camera cam = Camera.main;
        GameObject player = GfxLogicBrige.Instance.GoMainPlayer;
        if (cam == null || player == null) return;
        if (IsAutoPathingCamera && GfxLogicBrige.Instance.IsMoving())
            m_Yaw += Mathf.Clamp(Mathf.DeltaAngle(m_Yaw, player.transform.eulerAngles.y), -AUTO_TURN_SPEED * Time.deltaTime, AUTO_TURN_SPEED * Time.deltaTime);
        Quaternion rot = Quaternion.Euler(m_Pitch, m_Yaw, 0f);
        cam.transform.rotation = rot;
        cam.transform.position = player.transform.position + Vector3.up * FOCUS_HEIGHT - rot * Vector3.forward * Distance;
    }
}

/*
 * Turns drag and pinch gestures into camera input and turns left-button releases into a
 * world-click event. A drag whose start ray hits a visible collider in the given mask is ignored.
 * Otherwise each frame's movement delta goes to the first initialised camera among DestinyCamera,
 * ShenWangDianCamera and CameraLogic, and pinch deltas go to the same chain as zoom offsets. Each
 * frame Update checks for a press, which records whether it landed on UI or the joystick, then for
 * a release. Gfx_GestureMouseUp fires only if that press flag is clear, no camera drag is active
 * and Pinching is false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Routes drag and pinch gestures to the active camera and forwards screen clicks
/// </summary>
public class GuestureHandler : MonoBehaviour
{
    public enum InputMode
    {
        PinchOnly,          // Pinch to scale the gameObject
        TwistOnly,          // Twist to Rotate the gameObject
        PinchAndTwist       // Pinch to scale / Twist to rotate the gameObject
    }

    /// <summary>
    /// Set in Awake to the most recently awakened handler; CommonMouseUp reads Pinching through it.
    /// </summary>
    public static GuestureHandler instance = null;

    /// <summary>
    /// With the default of 2, a pinch delta worth 1 cm becomes a zoom offset of -2.
    /// </summary>
    public float pinchScaleFactor = 2;    // pinch factor used to tweak scaling speed

    public Transform target;
    private Material originalMaterial;
    public GameObject clickEffect_last = null;

    private bool Rotating
    {
        get { return rotating; }
        set
        {
            if (rotating == value)
                return;

            rotating = value;
        }
    }

    private bool rotating = false;

    public bool Pinching
    {
        get { return pinching; }
        set
        {
            if (pinching == value)
                return;

            pinching = value;
        }
    }

    private bool pinching = false;
    private Coroutine pinchOverCoroutine = null;

    /// <summary>
    /// Set only by OnMyDrag. While true, later phases are used only from the finger that started
    /// the drag.
    /// </summary>
    public bool Dragging
    {
        get { return dragging; }
        set
        {
            if (dragging == value)
                return;

            dragging = value;
        }
    }

    private bool dragging = false;
    private int fingerId = -1;

    /// <summary>
    /// Holds the index of the finger that began the current drag, and is set to -1 when the drag
    /// ends.
    /// </summary>
    private int dragFingerIndex = 0;
    private void OnSwipe(Common.Gesture.SwipeGesture gesture)
    {
        var e = gesture.StartSelection;
    }


    private Vector2 dragCurrentPosit;
    /// <summary>
    /// Does nothing while the camera is jumping. A Started phase with more than one finger, or one
    /// that begins on a visible collider, returns without setting Dragging, so that drag's later
    /// phases are ignored too.
    /// </summary>
    private void OnMyDrag(Common.Gesture.DragGesture gesture)
    {
        if (CameraLogic.Instance != null && CameraLogic.Instance.IsJumping)
            return;

        var finger = gesture.Fingers[0];
        if(gesture.Phase == ContinuousGesturePhase.Started)
        {
            if (gesture.Fingers != null && gesture.Fingers.Count > 1)
                return;
            // ignore the drag when it starts on a visible UI element
            Ray ray = UICamera.mainCamera.ScreenPointToRay(gesture.StartPosition);
            RaycastHit[] hits = Physics.RaycastAll(ray,100,1048864);
            for (int i = 0; i < hits.Length; i++)
            {
                GameObject go = hits[i].collider.gameObject;
                if (Common.Gesture.GfxUtils.IsHitVisibal(hits[i].point, hits[i].collider.gameObject))
                {
                   return;
                }
            }

            if(CameraLogic.Instance != null)
                CameraLogic.Instance.IsOnDragCamera = true;
            Dragging = true;
            dragFingerIndex = finger.Index;
            dragCurrentPosit = gesture.Position;
        }
        else if(Dragging && finger.Index == dragFingerIndex)
        {
            if (gesture.Phase == ContinuousGesturePhase.Updated)
            {
                Vector2 delta = gesture.Position - dragCurrentPosit;
                // Zero-movement updates send nothing. The first initialised camera in this order
                // takes the delta, so DestinyCamera wins over ShenWangDianCamera, which wins over
                // CameraLogic.
                if (gesture.DeltaMove != Vector2.zero)
                {
                    if (DestinyCamera.Instance != null && DestinyCamera.Instance.Init)
                        DestinyCamera.Instance.SetInputT(gesture.DeltaMove);
                    else if (ShenWangDianCamera.Instance != null && ShenWangDianCamera.Instance.Init)
                        ShenWangDianCamera.Instance.SetInputT(gesture.DeltaMove);
                    else if (CameraLogic.Instance != null)
                        CameraLogic.Instance.NewSwipe(gesture.DeltaMove);
                }
                dragCurrentPosit = gesture.Position;
            }
            else
            {
                // Any phase other than Updated ends the drag and clears CameraLogic's drag flag,
                // which CommonMouseUp checks.
                Dragging = false;
                if (CameraLogic.Instance != null)
                    CameraLogic.Instance.IsOnDragCamera = false;
                dragFingerIndex = -1;
            }
        }

        
    }

    /// <summary>
    /// A Started phase is refused while the joystick is being dragged, so Pinching stays false and
    /// the Updated phases that follow do nothing. CameraLogic's auto-skip collision check is off
    /// from a pinch start until its end phase.
    /// </summary>
    private void OnPinch(Common.Gesture.PinchGesture gesture)
    {
        if (CameraLogic.Instance != null && CameraLogic.Instance.IsJumping)
            return;
        if (gesture.Phase == ContinuousGesturePhase.Started)
        {
            if (JoyStickLogic.Instance().IsOnDragMove)
                return;
            // A new pinch within the last one's 0.5 s tail keeps that tail from ending it.
            if (pinchOverCoroutine != null)
                StopCoroutine(pinchOverCoroutine);
            Pinching = true;
            if (CameraLogic.Instance != null)
                CameraLogic.Instance.IsCanCheckAutoSkipCollission = false;
        }  
        else if( gesture.Phase == ContinuousGesturePhase.Updated )
        {
            if (Pinching)
            {
                // The centimetre delta is negated and scaled. For example, a delta of 0.5 cm with
                // factor 2 gives an offset of -1.
                float offset = -(FingerGesturesExtensions.Centimeters(gesture.Delta)) * pinchScaleFactor;

                if (DestinyCamera.Instance != null && DestinyCamera.Instance.Init)
                    DestinyCamera.Instance.SetInputS(offset);
                else if (ShenWangDianCamera.Instance != null && ShenWangDianCamera.Instance.Init)
                    ShenWangDianCamera.Instance.SetInputS(offset);
                else if (CameraLogic.Instance != null)
                    CameraLogic.Instance.updateDistanceByPinch(offset);
            }
                
        }
        else
        {
            // This is re-enabled at every end phase, whether or not this pinch set Pinching.
            if (CameraLogic.Instance != null)
                CameraLogic.Instance.IsCanCheckAutoSkipCollission = true;
            if (Pinching)
            {
                pinchOverCoroutine = StartCoroutine(delayPinchOver());
            }
        }  
    }

    IEnumerator delayPinchOver()
    {
        yield return new WaitForSeconds(0.5f);
        Pinching = false;
    }

    void OnTap(Common.Gesture.TapGesture gesture)
    {
    }

    void OnDoubleTap(Common.Gesture.TapGesture gesture)
    {
    }

    void OnLongPress(Common.Gesture.LongPressGesture gesture)
    {
    }

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    protected void Start()
    {
    }


    /// <summary>
    /// The press is tested before the release, so a press and a release in the same frame see the
    /// flag that this press set.
    /// </summary>
    void Update()
    {
        TestMouseDown();
        TestMouseUp();
    }

    void TestMouseDown()
    {
        // While the main player is dead, presses are not recorded.
        if (GfxLogicBrige.Instance.MainPlayerDie)
            return;
        if (Input.GetMouseButtonDown(0))
        {
            CommonMouseDown(Input.mousePosition);
        } 
    }
    bool m_isClickOnUILayer = false;
    /// <summary>
    /// Sets m_isClickOnUILayer when the pointer ray hits, within 100 units, a visible UI or UICONT
    /// collider or any joystick-layer collider. Joystick hits need no visibility test. The first
    /// qualifying hit in the array decides, and with no such hit the flag keeps its old value.
    /// </summary>
    void CommonMouseDown(Vector3 position)
    {
        RaycastHit[] hits;
        // We need to actually hit an object
        hits = Physics.RaycastAll(UICamera.mainCamera.ScreenPointToRay(position), 100);
        for ( int i = 0; i < hits.Length; i++ )
        {
            if (hits[i].collider.gameObject.layer == UILayerDefine.UI || hits[i].collider.gameObject.layer == UILayerDefine.UICONT)
            {
                UIWidget se = hits[i].collider.gameObject.GetComponent<UIWidget>();
                if (Common.Gesture.GfxUtils.IsHitVisibal(hits[i].point, hits[i].collider.gameObject))
                {
                    // The flag is cleared by the next release that CommonMouseUp gets past its
                    // earlier checks, or that ends a joystick drag. Until then, the next release
                    // is swallowed as a UI click.
                    m_isClickOnUILayer = true;
                    return;
                }
            }
                
            else if( hits[i].collider.gameObject.layer == UILayerDefine.UIJoyStick )
            {
                m_isClickOnUILayer = true;
                return;
            }
        }
    }

    void TestMouseUp()
    {
        // While the main player is dead, releases are ignored and m_isClickOnUILayer keeps
        // whatever value it had.
        if (GfxLogicBrige.Instance.MainPlayerDie)
            return;
        // A release that ends a joystick drag is never passed on as a world click, but it still
        // uses up the UI hit its press recorded.
        if (JoyStickLogic.Instance().IsOnDragMove)
        {
            if (Input.GetMouseButtonUp(0))
                m_isClickOnUILayer = false;
            return;
        }
        if (Input.GetMouseButtonUp(0))
        {
            CommonMouseUp(Input.mousePosition);
        }
    }

    void CommonMouseUp(Vector3 position)
    {
        if (GfxLogicBrige.Instance.GoMainPlayer == null)
            return;
        if( m_isClickOnUILayer )
        {
            m_isClickOnUILayer = false;
            return;
        }

        // Releases after a camera drag or during a pinch, including its 0.5 s tail, are not
        // clicks.
        if (CameraLogic.Instance != null && CameraLogic.Instance.IsOnDragCamera == true)
            return;

        if (instance.Pinching == true)
            return;

        if (!Camera.main)
        {
            return;
        }

        // Listeners receive the raw screen position of the release.
        GfxLogicBrige.GfxEventManager.FireEvent<Vector3>(GfxEventType.Gfx_GestureMouseUp, position);
    }

    /// <summary>
    /// Deactivates the effect, moves it and reactivates it, so components that start on enable run
    /// again at vPos. Nothing happens when no effect is assigned.
    /// </summary>
    public void SetEffect(Vector3 vPos)
    {
        if ( clickEffect_last != null )
        {
            clickEffect_last.gameObject.SetActive(false);
            clickEffect_last.transform.position = vPos;
            clickEffect_last.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Does a linear search of the current touches. On a miss it returns false with a default
    /// Touch.
    /// </summary>
    bool GetTouchByFingerId(int fingerId, out Touch touch)
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            var t = Input.GetTouch(i);
            if (t.fingerId == fingerId)
            {
                touch = t;
                return true;
            }
        }

        touch = new Touch();
        return false;
    }
}

/*
 * Drives an on-screen joystick that moves the main player from mouse or WASD input, and maps Z/X
 * and Q/E/R/F to camera zoom and rotation. A press counts only when its ray hits a joystick-layer
 * collider deeper than any visible UI hit. It then snaps both sprites to the hit and sets
 * IsOnDragMove, which GuestureHandler reads to block pinches and world clicks. Each drag frame
 * turns the thumb offset into a direction. In the sky it becomes a flight angle passed to
 * _DragInSky. On land it is turned by the camera heading, and a reachable point up to 15 units
 * ahead goes to _DragOnLand.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Common.Gesture;


public class JoyStickLogic : MonoBehaviour
{
    public enum eMoveStyle
    {
        MS_IDLE         ,
        MS_THUMB_MOVE   ,
        MS_CLICK_MOVE   ,
    }

    /// <summary>
    /// CommondMouseDrag invokes these directly, so they must be assigned before any drag gets past
    /// the minimum range.
    /// </summary>
    public static Action<float> _DragInSky;
    public static Action<Vector3> _DragOnLand;
    public static Action _DragStopNextSkill;
    /// <summary>
    /// Set in Awake, so Instance() returns null until a joystick has awakened.
    /// </summary>
    private static JoyStickLogic m_Instance = null;
    public static JoyStickLogic Instance()
    {
        return m_Instance;
    }
    private GameObject m_Joystick = null;
    private Transform backSprite;
    private Transform centerSprite;
    private Transform mArrow;
    private Vector3 currentPos;             // The postion of the touch/mouse
    /// <summary>
    /// Measured in degrees. Heading changes smaller than this count as the same direction when
    /// deciding whether to send a new move target.
    /// </summary>
    private const int MIN_CHANGE_MOTION_ANGLE = 2;
    /// <summary>
    /// FindForwardPosit probes at this distance first, then 14, 13 and so on down to 1 world unit.
    /// </summary>
    private const int EXPLORATION_DISTANCE_OF_MOVING_FORWARD = 15;     // 前进探折距离
    /// <summary>
    /// Written on every press and release, so the first move of a drag is compared against 360
    /// degrees.
    /// </summary>
    private const float LAST_THUMB_DEFAULT_MOVE_ANGLE = 360f;
    public eMoveStyle MoveStyle
    {
        get { return moveStyle; }
        set { moveStyle = value; }
    }

    private float minRange = 10;            // Min Distance from the touch / mouse point
    private float maxRange = 50;            // Max Distance from the touch / mouse point
    private int fingerId = -1; // id of the finger used to drag the object around
    private FingerGestures m_Finger;


    private float lastThumbMakeMotionAngle;
    private eMoveStyle moveStyle = eMoveStyle.MS_IDLE;
    private Vector3 leftPosit;
    private Vector3 rightPosit;
    private Vector3 downPosit;
    private Vector3 upPosit;

    public bool IsOnDragMove
    {
        get { return isOnDragMove; }
        set { 
            isOnDragMove = value; 
        }
    }
    /// <summary>
    /// Set by an accepted press and cleared by ReleaseJoyStick and OnDisable. GuestureHandler reads
    /// it to refuse pinch starts and world clicks.
    /// </summary>
    private bool isOnDragMove = false;
    /// <summary>
    /// Holds the squared distance from the player to the last target sent. A value of 0 means no
    /// move has been sent since the last release.
    /// </summary>
    private float lastMoveDestance = 0;
    private Vector3 lastMoveTarget = Vector3.zero;


    /// <summary>
    /// Puts this object and every child on the joystick layer, which both CommonMouseDown methods
    /// test for. When the JoyStickSet preference is 0 the sprites start hidden and are shown only
    /// from a press until its release.
    /// </summary>
    void Awake()
    {
        m_Instance = this;
        InitAttr();
        gameObject.layer = UILayerDefine.UIJoyStick;
        List<Transform> lstTrans = new List<Transform>();
        GfxUtils.GetComponentInChilds<Transform>(transform,lstTrans);
        for (int i = 0; i < lstTrans.Count; i++)
        {
            lstTrans[i].gameObject.layer = UILayerDefine.UIJoyStick;
        }
        
        if ( GfxPlayerPrefsData.JoyStickSet == 0 )
        {
            HideBgIcon();
        }
        else
        {
            ShowBgIcon();
        }
    }

    /// <summary>
    /// Depends on the AttributeList order: back sprite, centre sprite, joystick object, arrow, then
    /// the object carrying FingerGestures. At least five entries are needed.
    /// </summary>
    private void InitAttr()
    {
        AttributeList list = GetComponent<AttributeList>();
        List<GameObject> lstGoTmp = list.m_lstGameObj;
        backSprite = lstGoTmp[0].transform;
        centerSprite = lstGoTmp[1].transform;
        m_Joystick = lstGoTmp[2];
        mArrow = lstGoTmp[3].transform;
        m_Finger = lstGoTmp[4].GetComponent<FingerGestures>();
    }

    void Start()
    {
        isOnDragMove = false;
        setGusturePanelScreenRaycaster();
        ResetDirPosit();
    }

    /// <summary>
    /// Points the first raycaster camera of the GuesturePanel object at the UI camera. It does
    /// nothing if the object or component is missing or the camera array is empty.
    /// </summary>
    private void setGusturePanelScreenRaycaster()
    {
        var obj = GameObject.Find("GuesturePanel");
        if( obj != null )
        {
            ScreenRaycaster raycaster = obj.GetComponent<ScreenRaycaster>();
            if( raycaster != null )
            {
                if(raycaster.Cameras.Length > 0)
                    raycaster.Cameras[0] = UICamera.mainCamera;
            }
        }
        
    }
    /// <summary>
    /// Builds the four key-driven thumb offsets at half of maxRange, which is 25 units each with
    /// the default of 50. Opposite keys cancel, so A with D gives a zero offset that stays inside
    /// the dead zone.
    /// </summary>
    public void ResetDirPosit()
    {
        centerSprite.localPosition = Vector3.zero;
        leftPosit = new Vector3(-maxRange/2, 0, 0);
        rightPosit = new Vector3(maxRange / 2, 0, 0);
        upPosit = new Vector3(0, maxRange / 2, 0);
        downPosit = new Vector3(0, -maxRange / 2, 0);
    }
    /// <summary>
    /// While chatting or while the camera moves, FingerGestures is disabled and no input is
    /// handled. It is re-enabled on the next frame that passes these checks. A dead player skips
    /// input but leaves FingerGestures as it is.
    /// </summary>
    void Update()
    {
        if (CameraLogic.Instance.IsChating)
        {
            m_Finger.enabled = false;
            return;
        }
        if (CameraLogic.Instance.IsCameraMoving)
        {
            m_Finger.enabled = false;
            return;
        }
        if (GfxLogicBrige.Instance.MainPlayerDie)
        {
            return;
        }
        if(!m_Finger.isActiveAndEnabled)
        {
            m_Finger.enabled = true;
        }
        // The press is handled before the drag, so a drag accepted this frame updates the thumb in
        // the same frame.
        TestMouseDown();
        TestMouseDrag();
        TestMouseUp();

        ProcessKey();
    }


    /// <summary>
    /// Restores the joystick layer on this object and its children if the root's layer was changed.
    /// The direction arrow is hidden whenever no drag is active.
    /// </summary>
    public void LateUpdate()
    {
        if (gameObject.layer != UILayerDefine.UIJoyStick)
        {
            gameObject.layer = UILayerDefine.UIJoyStick;
            List<Transform> lstTrans = new List<Transform>();
            GfxUtils.GetComponentInChilds<Transform>(transform, lstTrans);
            for (int i = 0; i < lstTrans.Count; i++)
            {
                lstTrans[i].gameObject.layer = UILayerDefine.UIJoyStick;
            }
        }
        if( mArrow.gameObject.activeSelf && !isOnDragMove )
        {
            mArrow.gameObject.SetActive(false);
        }
    }

    public void OnEnable()
    {
        GfxLogicBrige.GfxEventManager.RegisterEvent(GfxEventType.Gfx_ShowJoyStick, ShowBgIcon);
        GfxLogicBrige.GfxEventManager.RegisterEvent(GfxEventType.Gfx_HideJoyStick, HideBgIcon);
        GfxLogicBrige.GfxEventManager.RegisterEvent(GfxEventType.Gfx_ReleaseJoyStick, ReleaseJoyStick);
    }


    /// <summary>
    /// Clearing the drag flag here stops GuestureHandler from blocking pinches and clicks while the
    /// joystick is disabled.
    /// </summary>
    public void OnDisable()
    {
        GfxLogicBrige.GfxEventManager.UnRegisterEvent(GfxEventType.Gfx_ShowJoyStick, ShowBgIcon);
        GfxLogicBrige.GfxEventManager.UnRegisterEvent(GfxEventType.Gfx_HideJoyStick, HideBgIcon);
        GfxLogicBrige.GfxEventManager.UnRegisterEvent(GfxEventType.Gfx_ReleaseJoyStick, ReleaseJoyStick);
        isOnDragMove = false;
    }

    bool IsCanBreakMove()
    {
        return false;
    }

    /// <summary>
    /// During a drag the arrow is shown every frame and no new press is tested.
    /// </summary>
    void TestMouseDown()
    {
        if (isOnDragMove)
        {
            mArrow.gameObject.SetActive(true);
        }
        else if (Input.GetMouseButtonDown(0))
        {
            CommonMouseDown(Input.mousePosition);
        } 
    }

    /// <summary>
    /// 处理按键
    /// </summary>
    public void ProcessKey()
    {
        if (GfxLogicBrige.Instance.IsSceneLoading)
            return;
        // The bits are 1 for A (left), 2 for W (up), 4 for D (right) and 8 for S (down). A key
        // release clears only its own bit with a four-bit mask.
        int nLastStatus = m_nKeyStatus;

        if (Input.GetKeyDown(KeyCode.A))
            m_nKeyStatus |= 1;
        if (Input.GetKeyDown(KeyCode.W))
            m_nKeyStatus |= 2;
        if (Input.GetKeyDown(KeyCode.D))
            m_nKeyStatus |= 4;
        if (Input.GetKeyDown(KeyCode.S))
            m_nKeyStatus |= 8;

        if (Input.GetKeyUp(KeyCode.A))
            m_nKeyStatus &= 0b1110;
        if (Input.GetKeyUp(KeyCode.W))
            m_nKeyStatus &= 0b1101;
        if (Input.GetKeyUp(KeyCode.D))
            m_nKeyStatus &= 0b1011;
        if (Input.GetKeyUp(KeyCode.S))
            m_nKeyStatus &= 0b0111;

        // For example, W with D gives status 6, so the offset is up plus right, (25,25,0) with
        // maxRange 50. The offset is mapped to world space through backSprite and then to screen
        // space, so it follows the same path as a mouse drag.
        if (m_nKeyStatus != 0)
        {
            Vector3 vPosit = ((m_nKeyStatus & 0b0001) != 0 ? leftPosit : Vector3.zero) 
                + ((m_nKeyStatus & 0b0010) != 0 ? upPosit : Vector3.zero) 
                + ((m_nKeyStatus & 0b0100) != 0 ? rightPosit : Vector3.zero)
                + ((m_nKeyStatus & 0b1000) != 0 ? downPosit : Vector3.zero);
            vPosit = backSprite.TransformPoint(vPosit);
            vPosit = UICamera.mainCamera.WorldToScreenPoint(vPosit);
            // The first held key acts as a press at that screen point. It is accepted only if that
            // point lies on the joystick collider.
            if (!isOnDragMove)
            {
                CommonMouseDown(vPosit);
            }
            CommondMouseDrag(vPosit);
        }
        else if (nLastStatus != 0)
        {
            CommonMouseUp();
        }

        // Z and X share one timer. Every 0.3 s held changes the camera distance by 3% of its
        // range; a range of 20 gives steps of 0.6. The timer is not reset on release, so leftover
        // time carries over to the next press.
        if (Input.GetKey(KeyCode.Z))
        {
            m_nKeyCameDisTime += Time.deltaTime;
            if (m_nKeyCameDisTime > 0.3)
            {
                m_nKeyCameDisTime -= 0.3f;
                float fOffset = (CameraLogic.Instance.MAX_DISTANCE - CameraLogic.Instance.MIN_DISTANCE) * 0.03f;
                CameraLogic.Instance.updateDistanceByPinch(fOffset);
            }
        }
        if (Input.GetKey(KeyCode.X))
        {
            m_nKeyCameDisTime += Time.deltaTime;
            if (m_nKeyCameDisTime > 0.3)
            {
                m_nKeyCameDisTime -= 0.3f;
                float fOffset = (CameraLogic.Instance.MAX_DISTANCE - CameraLogic.Instance.MIN_DISTANCE) * -0.03f;
                CameraLogic.Instance.updateDistanceByPinch(fOffset);
            }
        }
        // Q/E turn the camera horizontally and R/F vertically at their per-second speeds, scaled
        // by frame time. Holding F also stops the auto-pathing camera in TestMouseUp.
        if (Input.GetKey(KeyCode.Q))
        {
            CameraLogic.Instance.NewSwipe(Vector2.right * m_nRotateCameraXSpeed * Time.deltaTime);
        }
        if (Input.GetKey(KeyCode.E))
        {
            CameraLogic.Instance.NewSwipe(Vector2.left * m_nRotateCameraXSpeed * Time.deltaTime);
        }
        if (Input.GetKey(KeyCode.R))
        {
            CameraLogic.Instance.NewSwipe(Vector2.down * m_nRotateCameraYSpeed * Time.deltaTime);
        }
        if (Input.GetKey(KeyCode.F))
        {
            CameraLogic.Instance.NewSwipe(Vector2.up * m_nRotateCameraYSpeed * Time.deltaTime);
        }
    }

    /// <summary>
    /// 取得目标父节点面板名字
    /// </summary>
    /// <param name="transform"></param>
    /// <param name="isGetPatentName">是否取得父节点，是为父节点，否为自身</param>
    /// <returns></returns>
    private string GetTargetUIName(Transform transform, bool isGetPatentName)
    {
        while (transform.parent != null)
        {
            Transform parent = transform.parent;
            if (parent.parent != null && parent.parent.name.Equals("UI Root"))
            {
                if (isGetPatentName)
                {
                    return parent.name;
                }
                return transform.name;
            }
            transform = parent;
        }
        return "";
    }

    /// <summary>
    /// Uses the same walk and returns the UIPanel depth of the node two levels below UI Root. It
    /// returns -1 when that node has no UIPanel or UI Root is never found.
    /// </summary>
    private int GetTargetUIPanelDepth(Transform transform)
    {
        while (transform.parent != null)
        {
            Transform parent = transform.parent;
            if (parent.parent != null && parent.parent.name.Equals("UI Root"))
            {
                if (transform.GetComponent<UIPanel>())
                {
                    return transform.GetComponent<UIPanel>().depth;
                }
                return -1;
            }
            transform = parent;
        }
        return -1;
    }

    /// <summary>
    /// Tracks the deepest visible UI hit, and any hit on UICONT or layer 19 cancels the press. The
    /// last joystick hit in the array supplies the joystick depth and point. The press is accepted
    /// only when the joystick is strictly deeper: UI depth 5 with joystick depth 8 is accepted,
    /// while equal depths are refused.
    /// </summary>
    void CommonMouseDown(Vector3 position)
    {
        RaycastHit hit = new RaycastHit();
        RaycastHit[] hits;
        // We need to actually hit an object
        hits = Physics.RaycastAll(UICamera.mainCamera.ScreenPointToRay(position));
        int ui_depth = -1;
        int joystick_depth = -1;
        for ( int i = 0; i < hits.Length; i++ )
        {
            GameObject go = hits[i].collider.gameObject;
            if (go.layer == UILayerDefine.UI)
            {
                if (!Common.Gesture.GfxUtils.IsHitVisibal(hits[i].point, go))
                {
                    continue;
                }
                int depth = NGUITools.CalculateRaycastDepth(go);
                if (ui_depth < depth)
                {
                    ui_depth = depth;
                }
            }
            else if (go.layer == UILayerDefine.UICONT || go.layer == 19)
            {
                ui_depth = -1;
                joystick_depth = -1;
                break;
            }
            else if( go.layer == UILayerDefine.UIJoyStick )
            {
                joystick_depth = NGUITools.CalculateRaycastDepth(go);
                hit = hits[i];
            }
        }

        if (joystick_depth >= 0 && joystick_depth > ui_depth)
        {
            if (GfxPlayerPrefsData.JoyStickSet == 0)
            {
                ShowBgIcon();
            }
            if(isOnDragMove && currentPos!= position){
                return;
            }
            MoveStyle = eMoveStyle.MS_THUMB_MOVE;
            currentPos = position;
            // Both sprites jump to the press point, so the thumb offset starts at zero.
            centerSprite.position = hit.point;
            backSprite.position = hit.point;
            isOnDragMove = true;

            GfxLogicBrige.GfxEventManager.FireEvent(GfxEventType.Gfx_JoyStickMouseDrag);
            lastThumbMakeMotionAngle = LAST_THUMB_DEFAULT_MOVE_ANGLE;
        }       
    }

    /// <summary>
    /// Each probe starts 10 units above a point along forward and casts down onto the Terrain
    /// layer. The first probe whose hit has a complete nav path no longer than 15 units wins, and
    /// its nav-sampled point is returned. The agent is enabled only for the path query and then
    /// restored. In the sky the method returns false at once.
    /// </summary>
    private bool FindForwardPosit(Vector3 playerPos, Vector3 forward,out Vector3 trueTargetPosit)
    {
        float nDisExploraion = EXPLORATION_DISTANCE_OF_MOVING_FORWARD;
        float targetMinDistance = 1;
        float nCurEploraionDis = nDisExploraion;
        RaycastHit hit;
        hit = new RaycastHit();
        trueTargetPosit = Vector3.zero;
        if (GfxLogicBrige.Instance.IsInSky())
        {
            return false;
        }
        UnityEngine.AI.NavMeshAgent nav = GfxLogicBrige.Instance.NavAgent;
        Vector3 preTargetPosit = Vector3.forward;
        UnityEngine.AI.NavMeshPath navPath = new UnityEngine.AI.NavMeshPath();
        while (nCurEploraionDis >= targetMinDistance)
        {
            preTargetPosit = forward * nCurEploraionDis;
            preTargetPosit += playerPos;
            preTargetPosit += new Vector3(0, 10, 0);
            bool isIntersecterainForward = Physics.Raycast(preTargetPosit, -Vector3.up, out hit, 200, LayerMask.GetMask("Terrain"));
            Vector3 posit = GfxUtils.GetNavSamplePosition(hit.point);
            if (isIntersecterainForward)
            {
                bool isNavOn = nav.enabled;
                nav.enabled = true;
                nav.CalculatePath(hit.point, navPath);
                nav.enabled = isNavOn;
                if (navPath.status == UnityEngine.AI.NavMeshPathStatus.PathComplete)
                {
                    float distance = 0;
                    float allDis = 0;
                    Vector3 preCorner = playerPos;
                    Vector3 corner;
                    // Path length is summed from the player position through every corner in turn.
                    for(int i = 0;i < navPath.corners.Length; ++i)
                    {
                        corner = navPath.corners[i];
                        distance = Vector3.Distance(preCorner, corner);
                        allDis += distance;
                        preCorner = corner;
                    }
                    if (allDis <= EXPLORATION_DISTANCE_OF_MOVING_FORWARD)
                    {
                        trueTargetPosit = posit;
                        return true;
                    }
                }
            }
            nCurEploraionDis -= 1;
        }
        return false;
    }

    /// <summary>
    /// Mouse drags are skipped while any WASD key is held, so key input alone moves the thumb.
    /// </summary>
    void TestMouseDrag()
    {
        if (!isOnDragMove)
        {
            return;
        }
       
        if (Input.GetMouseButton(0))
        {
            if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.S)
                || Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.W))
                return;
            CommondMouseDrag(Input.mousePosition);
        }
    }

    /// <summary>
    /// The arrow angle is measured from screen up and grows counter-clockwise, so a thumb offset to
    /// the right gives -90 degrees.
    /// </summary>
    void CommondMouseDrag(Vector3 position)
    {
        currentPos = position;
        centerSprite.position = UICamera.mainCamera.ScreenToWorldPoint(currentPos);
        Vector3 thumbOffset = centerSprite.localPosition - backSprite.localPosition;
        Vector3 dir = thumbOffset.normalized;
        float sqrDist = thumbOffset.sqrMagnitude;

        double cross = Vector3.up.x * dir.y - dir.x * Vector3.up.y;
        double dot = Vector3.up.x * dir.x + Vector3.up.y * dir.y;
        var arrowAngles = Vector3.zero;
        var angle = System.Math.Atan2(cross, dot) * (180 / System.Math.PI);
        arrowAngles.z = (float)angle;
        mArrow.localEulerAngles = arrowAngles;

        // For the dead zone, with minRange 10 an offset of (6,7), squared length 85, stops here
        // after turning the arrow. An offset of (6,8), squared length 100, goes on.
        if (sqrDist < minRange * minRange)
        {
           return;
        }
     
        // The base is dragged along so the thumb sits exactly maxRange from it. With maxRange 50,
        // a thumb at (80,0) from a base at 0 moves the base to (30,0).
        if (sqrDist > maxRange * maxRange)
        {
            Vector3 backPos = -dir * maxRange;
            backPos += centerSprite.localPosition;
            backSprite.localPosition = backPos;
        }

        if (GfxLogicBrige.Instance.IsInSky())
        {
            dir = dir.normalized;
            // The flight angle runs clockwise from up: up gives 0, right 90, down 180 and left
            // 270.
            float flyAngle = CalculaAngle(-dir.y, dir.x);
            CameraLogic.Instance.StopAutoPathingCamera();
            _DragInSky(flyAngle);
        }
        else
        {
            MoveStyle = eMoveStyle.MS_THUMB_MOVE;

            var thumbDirection2D = GetRatoteAngle(new Vector3(dir.x,0,dir.y));
            // The camera forward is flattened onto the ground. When the camera looks straight down
            // it flattens to zero, so the camera's up vector is used instead. Turning this by the
            // thumb angle makes pushing up move away from the camera.
            Vector3 screen_forward = Camera.main.transform.forward;
            screen_forward.y = 0;
            screen_forward = screen_forward.normalized;
            if (screen_forward.sqrMagnitude <= float.Epsilon)
            {
                screen_forward = Camera.main.transform.up;
                screen_forward.y = 0;
                screen_forward = screen_forward.normalized;
            }
            dir = Quaternion.AngleAxis(thumbDirection2D, Vector3.up) * screen_forward;
            float toTargetAngle = GetRatoteAngle(new Vector3(dir.x,0,dir.z));

            // While the player is already moving within 2 degrees of this heading, no new target
            // is sent until the player's squared distance to the last target falls to half the
            // last sent value or less. For example, a target first 10 units away (squared 100) is
            // resent within about 7.07 units.
            bool isEqualThumbLastAngle = Mathf.Abs(toTargetAngle - lastThumbMakeMotionAngle) < MIN_CHANGE_MOTION_ANGLE;
            bool isCanAction = true;
            Vector3 posit = GfxLogicBrige.Instance.GoMainPlayer.transform.position;
            if (GfxLogicBrige.Instance.IsMoving())
            {   
                if(isEqualThumbLastAngle && lastMoveDestance > 0 && (posit - lastMoveTarget).sqrMagnitude>lastMoveDestance/2.0f)
                {
                    isCanAction = false;
                }
            }
            
            if (isCanAction)
            {
                Vector3 trueTargetPosit;
                bool isFoundHeighterTarget = FindForwardPosit(posit, dir,out trueTargetPosit);
                if (isFoundHeighterTarget)
                {
                    // 优化玩家人物的的摇杆转弯角度
                    lastThumbMakeMotionAngle = toTargetAngle;
                    if (CameraLogic.Instance.IsOnAutoPathingCamera())
                    {
                        CameraLogic.Instance.StopAutoPathingCamera();
                    }
                    lastMoveDestance = (posit - trueTargetPosit).sqrMagnitude;
                    lastMoveTarget = trueTargetPosit;
                    float distance = Vector3.Distance(GfxLogicBrige.Instance.GoMainPlayer.transform.position, trueTargetPosit);

                    _DragOnLand(trueTargetPosit);
                }
            }
        }
        // This is called on every drag frame past the dead zone, in the sky or on land, whether or
        // not a move was sent.
        _DragStopNextSkill();
    }

    /// <summary>
    /// Gives the clockwise heading from world forward around y in degrees. For negative x the angle
    /// a becomes 360 - a, so (1,0,0) gives 90 and (-1,0,0) gives 270.
    /// </summary>
    private float GetRatoteAngle(Vector3 vec)
    {
        float ret = 0;
        ret = Vector3.Angle(Vector3.forward, vec);
        if (vec.x < 0)
        {
            ret += (180 - ret) * 2;
        }
        return ret;
    }


    /// <summary>
    /// Maps the inputs to 0..180 by x*90+90. The lower half of the y range is folded into the
    /// 180..360 band, so the inputs (-1,0) give 0 and (0,-1) give 270.
    /// </summary>
    float CalculaAngle(float _joyPositionX, float _joyPositionY)
    { 
        var x = _joyPositionX * 90 + 90;
        var y = _joyPositionY * 90 + 90;

        if (y < 90)
        {
            if (x <= 90)
            {
                return 270 + y;
            }

            if (x > 90)
            {
                return 180 + (90 - y);
            }
        }

        return x;
    }
     
    /// <summary>
    /// Holding Space or F returns before the release is tested, so a mouse release in that frame
    /// does not end the drag.
    /// </summary>
    void TestMouseUp()
    {
        if (Input.GetKey(KeyCode.Space))
        {
            CameraLogic.Instance.StartAutoPathingCamera();
            return;
        }
        else if (Input.GetKey(KeyCode.F))
        {
            CameraLogic.Instance.StopAutoPathingCamera();
            return;
        }
        if (Input.GetMouseButtonUp(0))
        {
            // With a WASD key held, a mouse release does not end the drag; the key path ends it
            // when its last key is lifted.
            if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.S)
               || Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.W))
                return;
            CommonMouseUp();
        }
    }

    /// <summary>
    /// Key status is cleared even when no drag is active, so held keys must be pressed again to
    /// register.
    /// </summary>
    void CommonMouseUp()
    {
        //reset key status
        m_nKeyStatus = 0;
        if (isOnDragMove)
        {
            if (GfxPlayerPrefsData.JoyStickSet == 0)
            {
                HideBgIcon();
            }
            ReleaseJoyStick();
            GfxLogicBrige.GfxEventManager.FireEvent(GfxEventType.Gfx_JoyStickMouseUp);
        }
    }

    /// <summary>
    /// 获取特定手指触碰信息
    /// </summary>
    /// <param name="fingerId">手指Id</param>
    /// <param name="touch">输出触碰信息</param>
    /// <returns></returns>
    bool GetTouchByFingerId(int fingerId, out Touch touch)
    {
        for (var i = 0; i < Input.touchCount; i++)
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

    /// <summary>
    /// Also handles Gfx_ReleaseJoyStick. It returns both sprites to the joystick's centre and
    /// clears move tracking, but it neither fires Gfx_JoyStickMouseUp nor hides the sprites.
    /// </summary>
    public void ReleaseJoyStick()
    {
        m_nKeyStatus = 0;
        MoveStyle = eMoveStyle.MS_IDLE;
        isOnDragMove = false;
        lastThumbMakeMotionAngle = LAST_THUMB_DEFAULT_MOVE_ANGLE;
        backSprite.localPosition = Vector3.zero;
        centerSprite.localPosition = Vector3.zero;
        lastMoveDestance = 0;
        lastMoveTarget = Vector3.zero;
    }


    void ShowBgIcon()
    {
        backSprite.gameObject.SetActive(true);
        centerSprite.gameObject.SetActive(true);
    }

    void HideBgIcon()
    {
        backSprite.gameObject.SetActive(false);
        centerSprite.gameObject.SetActive(false);
    }

    /// <summary>
    /// Holds the set of direction key bits that ProcessKey builds.
    /// </summary>
    private int m_nKeyStatus = 0;
    /// <summary>
    /// Seconds accumulated toward the next 0.3 s zoom step.
    /// </summary>
    private float m_nKeyCameDisTime = 0;
    /// <summary>
    /// Per-second multipliers for the Q/E and R/F camera swipes.
    /// </summary>
    private float m_nRotateCameraXSpeed = 120f;
    private float m_nRotateCameraYSpeed = 100f;
}

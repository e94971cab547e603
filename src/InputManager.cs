/*
 * Turns mouse and touch input into a per-frame click state that other scripts read through static
 * fields. Map touch, release, drag and pinch events from EventManager set TouchPosition,
 * touchIsDown, pinching and clickAmount. Each Update clears state if the input assignment changed,
 * classifies the click from clickAmount and elapsed time, and raycasts the touch and drag points
 * into the world. On each press, ClickData picks the selected object (a UI button first, then a
 * world hit) and raises tower, flagship or HQ events depending on the tag and
 * CurrentInputAssignment. Awake sets UseTouch to true in both branches.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;

public class InputManager : MonoBehaviour
{
    public static InputManager instance;

    public static ClickType CurrentClick;
    public static InputAssignment CurrentInputAssignment;
    public static GameObject LastSelectedObject;
    public static Tile LastClickedTile;
    public static TowerBasis LastClickedTower;
    public static bool ClickDown;

    public bool ForceTouch;
    public float MinClickTime = 0.05f;
    /// <summary>
    /// Window in seconds measured from clickTime: it separates single from long clicks, and it
    /// controls when clickAmount and CurrentClick reset.
    /// </summary>
    public float MaxClickTime = 0.5f;
    public ClickType ClickCopy;
    public InputAssignment InputAssignmentCopy;
    public GameObject LastSelectedObjectCopy;

    [HideInInspector]
    public static bool UpdatedInputPostion;
    public static Vector3 lastInputPostion;
    public bool clickIsDown;
    private bool leftClickDown;
    private bool rightClickDown;
    private float currentTime;
    private float clickTime;
    /// <summary>
    /// Presses counted within the window: 1 is a single or long click, 2 is a double click, and
    /// more than 2 resets to 0.
    /// </summary>
    private int clickAmount;
    private InputAssignment lastInputAssignment;
    private GameObject ObjectHit;
    private bool hqHeld;
    private PointerEventData pointerData;
    /// <summary>
    /// orderGiven is not read or written by the code shown.
    /// </summary>
    private bool orderGiven;

    //Touches
    public static bool UseTouch;
    public static Vector3 TouchPosition;

    public static Vector3 RayTouchPosition;
    public static Vector3 RayDragPosition;
    public static float PinchRotation;
    public Vector3 TouchPostitionClone;
    public static bool pinching;
    bool drag;
    public static bool touchIsDown;
    public EventTrigger _EventTrigger;
    public static Vector3 DragPosition;
    public static Vector3 DragDelta;

    private List<GameObject> uiHits = new List<GameObject>();
    private List<RaycastResult> results = new List<RaycastResult>();

    public static bool OverrideAssingment;

    public bool startCountingTouch;

    /// <summary>
    /// The first instance keeps the static reference; a later one destroys its whole GameObject,
    /// but the rest of Awake still runs.
    /// </summary>
    void Awake()
    {
        if (!instance)
        {
            instance = this;
        }
        else
        {
            Destroy(this.gameObject);
        }

        if (ForceTouch)
        {
            UseTouch = true;
            Debug.Log("Inputmode: Touch, FORCED TROUGH BOOL");
        }
        else
        {
            UseTouch = true;
            Debug.Log("Inputmode: Touch, android device");
        }
    }

    void OnEnable()
    {
        EventManager.OnMapPinch += OnMapPinch;
        EventManager.OnMapDrag += OnMapDrag;
        EventManager.OnMapTouch += OnMapTouch;
        EventManager.OnMapRelease += OnMapRelease;
    }

    void OnDisable()
    {
        EventManager.OnMapPinch -= OnMapPinch;
        EventManager.OnMapDrag -= OnMapDrag;
        EventManager.OnMapTouch -= OnMapTouch;
        EventManager.OnMapRelease -= OnMapRelease;
    }

    /// <summary>
    /// CurrentAssignment runs first so that a mode change clears click counting before
    /// RegisterClicks uses it. currentTime is updated only afterwards, so click timing inside
    /// RegisterClicks compares against the previous frame's time.
    /// </summary>
    void Update()
    {
        CurrentAssignment();
        RegisterClicks();
        if (UseTouch)
        {
            TouchPos();
        }
        currentTime = Time.time;

        // Only when this static flag is set does lastInputPostion get a fresh raycast from this
        // frame's pointer.
        if (UpdatedInputPostion)
        {
            GetInputPostion();
        }

        // Mirrors the static state onto public instance fields, which Unity serializes and shows
        // in the Inspector.
        ClickCopy = CurrentClick;
        LastSelectedObjectCopy = LastSelectedObject;
        InputAssignmentCopy = CurrentInputAssignment;
        TouchPostitionClone = TouchPosition;
    }

    /// <summary>
    /// On a miss the RaycastHit stays default, so RayTouchPosition or RayDragPosition becomes
    /// Vector3.zero. Callers treat zero as "no hit".
    /// </summary>
    void TouchPos()
    {
        if (Camera.main != null)
        {
            RaycastHit[] hit = new RaycastHit[3];
            Ray ray = Camera.main.ScreenPointToRay(TouchPosition);
            Ray ray2 = Camera.main.ScreenPointToRay(DragPosition);
            Physics.Raycast(ray, out hit[0], Mathf.Infinity);
            Physics.Raycast(ray2, out hit[1], Mathf.Infinity);
            RayTouchPosition = hit[0].point;
            RayDragPosition = hit[1].point;
            lastInputPostion = RayTouchPosition;
        }
    }

    void RegisterClicks()
    {
        // Under touch this branch runs on every frame the finger is down, so ClickData repeats
        // through a hold. The mouse enters it only on the press frame.
        if ((!UseTouch && Input.GetMouseButtonDown(0)) || (UseTouch && touchIsDown))
        {
            ClickDown = true;
            leftClickDown = true;

            if (!UseTouch)
            {
                clickTime = Time.time;
                // Mouse presses are counted here; touch presses are counted in OnMapTouch.
                clickAmount++;
            }

            ClickData();
        }

        if ((!UseTouch && Input.GetMouseButtonUp(0)) || (UseTouch && !touchIsDown))
        {
            ClickDown = false;
            leftClickDown = false;
            hqHeld = false;
        }

        if (!UseTouch && Input.GetMouseButtonDown(1))
        {
            rightClickDown = true;
            ClickData();
        }

        if (!UseTouch && Input.GetMouseButtonUp(1))
        {
            rightClickDown = false;
        }

        if (rightClickDown || leftClickDown || ClickDown)
        {
            clickIsDown = true;
        }
        else
        {
            clickIsDown = false;
        }

        // Under touch CheckClick runs every frame, even when nothing is pressed. It runs before
        // the resets below, so on the frame the window expires it can set LongClick and the lines
        // below then clear it if nothing is held.
        if (clickIsDown || UseTouch)
        {
            CheckClick();
        }

        if (!UseTouch && clickIsDown)
        {
            // While the mouse is held, clickTime moves to the current frame, so the window counts
            // from the last held frame.
            clickTime = Time.time;
        }

        // Example: MaxClickTime 0.5 and a press at t = 1.0 keep clickAmount until the frame time
        // reaches 1.5. A third press within the window also clears it.
        if ((clickAmount > 0 && currentTime >= clickTime + MaxClickTime) || clickAmount > 2)
        {
            clickAmount = 0;
        }

        // CurrentClick falls back to None only once the button or finger is up and the window has
        // passed.
        if (!ClickDown && currentTime >= clickTime + MaxClickTime)
        {
            CurrentClick = ClickType.None;
        }
    }

    /// <summary>
    /// Pinch or both mouse buttons take precedence over the count. Each branch writes only when the
    /// type changes, and long and double clicks also clear clickIsDown.
    /// </summary>
    void CheckClick()
    {
        if ((!UseTouch && rightClickDown && leftClickDown) || (UseTouch && pinching))
        {
            CurrentClick = ClickType.LeftRightClick;
        }
        else if (clickAmount == 1)
        {
            if (!UseTouch)
            {
                if (currentTime >= clickTime + MaxClickTime)
                {
                    if (CurrentClick != ClickType.LongClick)
                    {
                        CurrentClick = ClickType.LongClick;
                        clickIsDown = false;
                    }
                }
                else
                {
                    if (CurrentClick != ClickType.SingleClick)
                    {
                        CurrentClick = ClickType.SingleClick;
                    }
                }
            }
            else
            {
                if (currentTime >= clickTime + MaxClickTime)
                {
                    if (CurrentClick != ClickType.LongClick)
                    {
                        CurrentClick = ClickType.LongClick;
                        clickIsDown = false;
                    }
                }
                else
                {
                    if (CurrentClick != ClickType.SingleClick)
                    {
                        CurrentClick = ClickType.SingleClick;
                    }
                }
            }
        }
        else if (clickAmount == 2)
        {
            if (CurrentClick != ClickType.DubbleClick)
            {
                CurrentClick = ClickType.DubbleClick;
                clickIsDown = false;
            }
        }

    }

    IEnumerator checkclick()
    {
        yield return new WaitForSeconds(MaxClickTime);
    }

    /// <summary>
    /// The raycast result is not checked, so a miss stores Vector3.zero.
    /// </summary>
    void GetInputPostion()
    {
        Ray ray;
        if (UseTouch)
        {
            ray = Camera.main.ScreenPointToRay(TouchPosition);
        }
        else
        {
            ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        }
        RaycastHit hit;
        Physics.Raycast(ray, out hit);
        lastInputPostion = hit.point;
    }

    void ClickData()
    {
        // Cleared first so that a UI hit or a world hit from this press decides the selection.
        LastSelectedObject = null;

        if (pointerData == null)
        {
            pointerData = new PointerEventData(EventSystem.current);
        }

        if (UseTouch)
        {
            pointerData.position = TouchPosition;
            // This stores a screen position. Under touch, TouchPos replaces it with a world point
            // later in the same Update.
            lastInputPostion = TouchPosition;
        }
        else
        {
            pointerData.position = Input.mousePosition;
            lastInputPostion = Input.mousePosition;
        }

        uiHits.Clear();
        results.Clear();

        EventSystem.current.RaycastAll(pointerData, results);

        for (int i = 0; i < results.Count; i++)
        {
            // Layer 5 is Unity's built-in UI layer.
            if (results[i].gameObject.layer == 5)
            {
                uiHits.Add(results[i].gameObject);
            }
        }

        // With several UI hits, the first one carrying a Button wins; otherwise the first result
        // is used. Hits [Image, Button] select the Button, and hits [Image, Text] select the
        // Image.
        if (uiHits.Count > 0)
        {
            if (uiHits[0] != null)
            {
                if (uiHits.Count > 1)
                {
                    for (int i = 0; i < uiHits.Count; i++)
                    {
                        if (uiHits[i].GetComponent<Button>())
                        {
                            LastSelectedObject = uiHits[i];
                            break;
                        }
                        else if (i == uiHits.Count - 1)
                        {
                            LastSelectedObject = uiHits[0];
                        }
                    }
                }
                else
                {
                    LastSelectedObject = uiHits[0];
                }

            }
        }

        // The world is raycast only when no UI element was hit. A miss leaves ObjectHit null.
        if (LastSelectedObject == null)
        {
            Ray ray;
            if (UseTouch)
            {
                ray = Camera.main.ScreenPointToRay(TouchPosition);
            }
            else
            {
                ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            }     
            RaycastHit hit;
            Physics.Raycast(ray, out hit);
            if (hit.transform == null)
            {
                ObjectHit = null;
            }
            else
            {
                ObjectHit = hit.transform.gameObject;
            }
        }

        // A UI hit stands for this tap in place of the physics hit, so no hit of an earlier tap is
        // taken for it.
        if (LastSelectedObject == null)
        {
            LastSelectedObject = ObjectHit;
        }
        else
        {
            ObjectHit = LastSelectedObject;
        }

        // A press on nothing while in Ability mode reports HQClicked(null, false) and returns to
        // None.
        if (ObjectHit == null)
        {
            LastSelectedObject = null;
            if (CurrentInputAssignment == InputAssignment.Ability)
            {
                EventManager.HQClicked(LastSelectedObject, false);
                CurrentInputAssignment = InputAssignment.None;
            }
        }
        else if (LastSelectedObjectCopy != ObjectHit)
        {
            // A non-HQ target in Ability mode is reported with true and the mode returns to None.
            // Because the switch below then sees None, tapping a tower this way also raises
            // TowerClicked.
            if (CurrentInputAssignment == InputAssignment.Ability && LastSelectedObject.tag != "HQ")
            {
                EventManager.HQClicked(LastSelectedObject, true);
                CurrentInputAssignment = InputAssignment.None;
            }

            switch (LastSelectedObject.tag)
            {
                case "Untagged":
                    break;
                case "Tile":
                    LastClickedTile = LastSelectedObject.GetComponent<Tile>();
                    break;
                case "Tower":
                    LastClickedTower = LastSelectedObject.GetComponent<TowerBasis>();
                    if (CurrentInputAssignment == InputAssignment.None)
                    {
                        EventManager.TowerClicked(LastSelectedObject);
                    }
                    break;
                case "FlagShip":
                    EventManager.FlagShipClicked(LastSelectedObject);
                    break;
                case "HQ":
                    // An HQ tap switches to ability mode and clears the selection; a finger held on
                    // the HQ clicks it once, until it is lifted.
                    if (CurrentInputAssignment == InputAssignment.None || CurrentInputAssignment == InputAssignment.Ability)
                    {
                        if (!hqHeld)
                        {
                            EventManager.HQClicked(LastSelectedObject, false);
                        }
                        hqHeld = true;
                        LastSelectedObject = null;
                        CurrentInputAssignment = InputAssignment.Ability;
                    }
                    break;

                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Compares against the mode seen last frame and clears click state on a change, so a click
    /// begun in one mode is not carried into the next.
    /// </summary>
    public void CurrentAssignment()
    {
        if (CurrentInputAssignment != lastInputAssignment)
        {
            lastInputAssignment = CurrentInputAssignment;
            clickAmount = 0;
            clickIsDown = false;
            leftClickDown = false;
            rightClickDown = false;
            CurrentClick = ClickType.None;
        }
    }

    public void ChangeCurrentAssignment(InputAssignment assignment)
    {
        CurrentInputAssignment = assignment;
        // Reset makes the comparison in CurrentAssignment differ, forcing the clear even when the
        // mode passed in equals the current one.
        lastInputAssignment = InputAssignment.Reset;
        CurrentAssignment();
    }

    //-------------------DELEGATES---BEGIN------------------------------
    void OnMapRelease(Vector3 item)
    {
        if (touchIsDown == true)
        {
            touchIsDown = false;
        }

        if (pinching == true)
        {
            pinching = false;
        }

        TouchPosition = item;
        startCountingTouch = false;
    }

    /// <summary>
    /// Under touch a press is counted only while fewer than two fingers are down, so pinches do not
    /// add clicks. clickTime is stamped only on the first touch event after a release.
    /// </summary>
    void OnMapTouch(Vector3 item)
    {
        if (touchIsDown == false)
        {
            touchIsDown = true;
        }

        if (UseTouch)
        {
            if (Input.touches.Length < 2)
            {
                clickAmount++;
            }
        }

        if (pinching == true)
        {
            pinching = false;
        }

        TouchPosition = item;

        if (startCountingTouch == false)
        {
            clickTime = Time.time;
            startCountingTouch = true;
        }
    }

    void OnMapPinch(Touch item1, Touch item2)
    {
        pinching = true;
        Vector3 dir = item1.position - item2.position;
        // Angle in degrees of the line from the second touch to the first, in −180..180. A
        // difference of (1, 1) gives 45.
        PinchRotation = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
    }

    void OnMapDrag(Vector3 item1, Vector3 item2)
    {
        if (pinching == true)
        {
            pinching = false;
        }
        drag = true;
        DragPosition = item1;
        DragDelta = item2;
    }

    //-------------------DELEGATES---END------------------------------ 
    private Vector3 lastCombinedPos;
    private Vector3 rayDragPos;
    private Vector3 lastRayDragPos;

    /// <summary>
    /// On a long click this returns the drag ray point, but only on frames when it moved; otherwise
    /// it returns zero. On a single click it returns the touch ray point. For any other click type
    /// it returns zero, which FlagShipManager rejects, keeping its marker where it was.
    /// </summary>
    public Vector3 GetPlaceInputLocationTouch()
    {
        if (lastCombinedPos == Vector3.zero)
        {
            lastCombinedPos = RayTouchPosition;
        }

        rayDragPos = RayDragPosition;

        Vector3 targetPosition = Vector3.zero;
        if (CurrentClick == ClickType.LongClick)
        {
            if (lastRayDragPos != rayDragPos)
            {
                lastRayDragPos = rayDragPos;
                targetPosition = rayDragPos;
            }
        }
        else if (CurrentClick == ClickType.SingleClick)
        {
            targetPosition = RayTouchPosition;
        }

        lastCombinedPos = targetPosition;
        return lastCombinedPos;
    }
}

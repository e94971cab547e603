/*
 * Moves the camera between three side-by-side action views (left, middle and right) and a top-down
 * build view, using DOTween move and rotate tweens. Its state is the current position, the last
 * action position to return to, and the last rotation tween. Every entry point checks that tween,
 * so a new move starts only once the previous one is no longer playing. Input arrives only through
 * EventManager events subscribed while enabled. Button events call ChangeView or ChangeRotation,
 * and touch, drag and release events turn a long swipe into a rotation.
 */
using UnityEngine;
using DG.Tweening;

public class ChangeCameraView : MonoBehaviour
{
    /// <summary>
    /// True on any action view and false on the build view; swipes are read only while it is true.
    /// </summary>
    private bool IsOnActionView = true;
    public Transform MiddleActionViewPos;
    public Transform LeftActionViewPos;
    public Transform RightActionViewPos;
    private Vector2 mapSize;
    public float CameraHeight = 20;
    public float MoveTime = 1;

    private Vector3 originalPosition;
    private Quaternion originalRotation;

    private Vector3 TopDownPos;

    private CameraPos currentPos;
    private CameraPos lastActionPos;

    /// <summary>
    /// Only the rotation tween is kept. The move tween runs with the same MoveTime, so checking
    /// this one stands for both.
    /// </summary>
    private Tween lastTween;

    private Vector2 touchStartPos;
    private Vector2 swipeDelta;
    private bool IsSwiping;

    bool isVertical = true;

    private void Start()
    {
        originalPosition = transform.position;
        originalRotation = transform.rotation;
    }

    void OnEnable()
    {
        EventManager.OnGameManagerLoaded += OnGameManagerLoaded;
        EventManager.OnChangeCameraView += OnChangeCameraView;
        EventManager.OnChangeCameraRotation += OnChangeCameraRotation;
        EventManager.OnMapDrag += OnMapDrag;
        EventManager.OnMapTouch += OnMapTouch;
        EventManager.OnMapRelease += OnMapRelease;
    }

    void OnDisable()
    {
        EventManager.OnGameManagerLoaded -= OnGameManagerLoaded;
        EventManager.OnChangeCameraView -= OnChangeCameraView;
        EventManager.OnChangeCameraRotation -= OnChangeCameraRotation;
        EventManager.OnMapDrag -= OnMapDrag;
        EventManager.OnMapTouch -= OnMapTouch;
        EventManager.OnMapRelease -= OnMapRelease;
    }

    private void OnGameManagerLoaded(TDGameManager value)
    {
        mapSize = value.mapSize;
        // Centres the camera over the map grid. For example, mapSize 11 by 11 with MapScaleSize 2
        // gives x = 10 / 2 * 2 = 10 and z = 10, at height CameraHeight.
        TopDownPos = new Vector3((mapSize.x - 1) / 2 * value.MapScaleSize, CameraHeight, (mapSize.y-1) / 2 * value.MapScaleSize);
    }

    private void OnMapTouch(Vector3 value)
    {
        touchStartPos = value;
        IsSwiping = true;
    }

    private void OnMapDrag(Vector3 value, Vector3 value2)
    {
        if (IsOnActionView && InputManager.CurrentInputAssignment == InputAssignment.None)
        {
            // With no tween yet, the swipe is read at once; after that, the last tween must have
            // finished and the drag must belong to a touch that started a swipe.
            if (lastTween == null || (!lastTween.IsPlaying() && IsSwiping))
            {
                swipeDelta = (Vector2)value - touchStartPos;
                // Only the distance from the touch start is measured, so a drag longer than 125 in
                // any direction turns the view. The sign of x picks the side: a leftward drag
                // (negative x) calls ChangeRotation(true).
                if (swipeDelta.magnitude > 125)
                {
                    if (swipeDelta.x < 0)
                    {
                        ChangeRotation(true);
                    }
                    else
                    {
                        ChangeRotation(false);
                    }
                }
            }
        }
    }

    private void OnMapRelease(Vector3 value)
    {
        // Clearing IsSwiping means drags after a release are ignored until the next touch.
        touchStartPos = Vector2.zero;
        swipeDelta = Vector2.zero;
        IsSwiping = false;
    }

    void OnChangeCameraView(bool ForceWatchFromAbove = false)
    {
        // Requests that arrive while the last rotation tween is playing are dropped, not queued.
        if (lastTween == null || !lastTween.IsPlaying())
        {
            lastTween.Complete();
            ChangeView(ForceWatchFromAbove);
        }
    }

    void OnChangeCameraRotation(bool value)
    {
        if (lastTween == null || !lastTween.IsPlaying())
        {
            lastTween.Complete();
            ChangeRotation(value);
        }
    }

    public void ChangeView(bool ForceWatchFromAbove = false)
    {
        Vector3 RotationTo = Vector3.zero;
        Vector3 MoveTo = Vector3.zero;

        // The flag only ever sends the camera up. From the build view it does nothing, and from an
        // action view it switches to the build view like a normal call.
        if (ForceWatchFromAbove && IsOnActionView == false)
            return;

        // Every action view goes up to the build view, and the build view back to the last action
        // view.
        if (currentPos == CameraPos.ActionMiddle || currentPos == CameraPos.ActionLeft || currentPos == CameraPos.ActionRight)
        {
            RotationTo = new Vector3(90, 0,0);
            MoveTo = TopDownPos;
            currentPos = CameraPos.BuildView;
            IsOnActionView = false;
            EventManager.CameraFront(false);
        }
        else
        {
            // Returns to the action view that was used last, taking its rotation and position from
            // the matching Transform.
            switch (lastActionPos)
            {
                case CameraPos.ActionMiddle:
                    currentPos = CameraPos.ActionMiddle;
                    RotationTo = MiddleActionViewPos.eulerAngles;
                    MoveTo = MiddleActionViewPos.position;
                    IsOnActionView = true;
                    EventManager.CameraFront(true);
                    break;
                case CameraPos.ActionLeft:
                    currentPos = CameraPos.ActionLeft;
                    RotationTo = LeftActionViewPos.eulerAngles;
                    MoveTo = LeftActionViewPos.position;
                    IsOnActionView = true;
                    EventManager.CameraFront(true);
                    break;
                case CameraPos.ActionRight:
                    currentPos = CameraPos.ActionRight;
                    RotationTo = RightActionViewPos.eulerAngles;
                    MoveTo = RightActionViewPos.position;
                    IsOnActionView = true;
                    EventManager.CameraFront(true);
                    break;
            }
            lastActionPos = currentPos;
        }
        // The true argument is DOTween's snapping, which rounds the moved position to whole
        // values.
        transform.DOMove(MoveTo, MoveTime, true);
        lastTween = transform.DORotate(RotationTo, MoveTime);
    }

    public void ChangeRotation(bool moveLeft)
    {
        bool fromCliff = false;

        Vector3 RotationTo = Vector3.zero;
        Vector3 MoveTo = Vector3.zero;

        // Views are ordered left, middle, right. Middle can move either way, left can only move
        // right, and right can only move left; a move past an edge returns with no tween.
        switch (currentPos)
        {
            case CameraPos.ActionMiddle:
                if (moveLeft)
                {
                    currentPos = CameraPos.ActionLeft;
                    RotationTo = LeftActionViewPos.eulerAngles;
                    MoveTo = LeftActionViewPos.position;
                }
                else
                {
                    currentPos = CameraPos.ActionRight;
                    RotationTo = RightActionViewPos.eulerAngles;
                    MoveTo = RightActionViewPos.position;
                }
                break;
            case CameraPos.ActionLeft:
                if (moveLeft != true)
                {
                    currentPos = CameraPos.ActionMiddle;
                    RotationTo = MiddleActionViewPos.eulerAngles;
                    MoveTo = MiddleActionViewPos.position;
                }                  
                else
                    return;
                break;
            case CameraPos.ActionRight:
                if (moveLeft)
                {
                    currentPos = CameraPos.ActionMiddle;
                    RotationTo = MiddleActionViewPos.eulerAngles;
                    MoveTo = MiddleActionViewPos.position;
                }
                else
                    return;
                break;
        }
        // Updated here so that a later ChangeView from the build view returns to this side view.
        lastActionPos = currentPos;
        if (fromCliff)
        {
            lastTween = transform.DORotate(RotationTo, MoveTime);

        }
        else
        {
            transform.DOMove(MoveTo, MoveTime, true);
            lastTween = transform.DORotate(RotationTo, MoveTime);
        }
    }
}

/*
 * Moves the menu camera over the mission map. In overview mode, drag input builds a velocity that
 * decays every frame, and the z position is clamped between StartPos.z and EndPos.z and
 * remembered. ZoomInOnIsland and ZoomInOnSpecial leave overview mode, tween down to CloseUpHeight
 * above the chosen spot and then ask MissionManager to open the matching menu. Zooming out tweens
 * back to the remembered position, closes the menu and re-enters overview mode when the tween
 * completes. A zoom request made while a tween is playing is dropped. Input arrives through
 * EventManager events that are subscribed only while the component is enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class MenuCamera : MonoBehaviour
{
    #region Controls Variables

    [Header("controls")]

    public float CloseUpHeight = 200f;

    // Drag/Pinch max settings:
    public float DRAG_MAX = 1500f;

    // These values are mupliplied by the screenposition of the fingers:
    public float DRAGMULTIPLIER = 5250f;

    /// <summary>
    /// Per-second Lerp factor on unscaled time; higher values stop the drag glide sooner.
    /// </summary>
    public float DragDecaySpeed = 10f;

    #endregion

    #region Other Variable

    [Header("bounds")]

    public Vector3 StartPos;

    public Vector3 EndPos;

    [Header("island zoom function")]
    public MenuMissionManager MissionManager;
    public List<Transform> islandPositions = new List<Transform>();
    public List<Transform> SpecialPositions = new List<Transform>();

    private Vector3 dragFactor;
    private Vector3 targetPos;
    private Vector3 lastOverviewPosition;
    private bool OverviewMode;
    private Tween currentTween;


    #endregion

    #region Update Methods

    void Update()
    {
        if(OverviewMode)
        {
            // Unscaled time keeps the glide working when Time.timeScale is 0. Example: with 10 at
            // 60 fps, about 83% (1 - 10/60) of the drag remains after each frame.
            dragFactor = Vector3.Lerp(dragFactor, Vector3.zero, DragDecaySpeed * Time.unscaledDeltaTime);
            // Only z moves the camera; dragFactor.x is accumulated but not applied here.
            transform.position = new Vector3(transform.position.x, transform.position.y, Mathf.Clamp(transform.position.z + dragFactor.z, StartPos.z, EndPos.z));
            lastOverviewPosition = transform.position;
        }
    }

    #endregion

    #region Island Overview methods

    public void ZoomInOnIsland(bool ZoomIn, int level = 0)
    {
        // check for any active tweens
        if (currentTween != null && currentTween.IsPlaying())
            return;

        if(ZoomIn)
        {
            OverviewMode = false;
            currentTween = transform.DOMove(new Vector3(islandPositions[level].position.x, CloseUpHeight, islandPositions[level].position.z), 0.5f).OnComplete(ZoomInCompleted);
        }
        else
        {
            // Vector3.zero means no overview frame has run yet, so there is no position to return
            // to and the zoom-out is skipped.
            if (lastOverviewPosition != Vector3.zero)
            {
                currentTween = transform.DOMove(lastOverviewPosition, 1f).OnComplete(ZoomOutCompleted);
                MissionManager.CloseMenu(true);
            }
        }
    }

    public void ZoomInOnSpecial(bool ZoomIn, SpecialLocation Location)
    {
        int lv = 0;



        // check for any active tweens
        if (currentTween != null && currentTween.IsPlaying())
            return;

        // Endless maps to SpecialPositions[0] and DailyMissions to [1]; any other value keeps
        // index 0.
        switch (Location)
        {
            case SpecialLocation.Endless:
                lv = 0;
                break;
            case SpecialLocation.DailyMissions:
                lv = 1;
                break;
        }

        if (ZoomIn)
        {
            OverviewMode = false;
            currentTween = transform.DOMove(new Vector3(SpecialPositions[lv].position.x, CloseUpHeight, SpecialPositions[lv].position.z), 0.5f).OnComplete(SpecialZoomInCompleted);
        }
        else
        {
            if (lastOverviewPosition != Vector3.zero)
            {
                currentTween = transform.DOMove(lastOverviewPosition, 1f).OnComplete(ZoomOutCompleted);
                MissionManager.CloseMenu(true);
            }
        }
    }

    public void OtherMenu()
    {
        if (lastOverviewPosition != Vector3.zero)
        {
            // This tween has no completion callback and turns overview mode off, so the map stays
            // still until ActivateMap is called. It also doesn't check for a playing tween.
            currentTween = transform.DOMove(lastOverviewPosition, 1f);
            MissionManager.CloseMenu(true);
            OverviewMode = false;
        }
    }

    public void ActivateMap()
    {
        OverviewMode = true;
    }

    public void ZoomInCompleted()
    {
        MissionManager.OpenMenu(true);
    }

    public void SpecialZoomInCompleted()
    {
        MissionManager.OpenSpecial(true);
    }

    public void ZoomOutCompleted()
    {
        OverviewMode = true;
    }

    #endregion

    #region Event Based method

    private void OnEnable()
    {
        EventManager.OnMapPinch += OnMapPinch;
        EventManager.OnMapDrag += OnMapDrag;
        EventManager.OnMapTouch += OnMapTouch;
        EventManager.OnMapRelease += OnMapRelease;
    }

    private void OnDisable()
    {
        EventManager.OnMapPinch -= OnMapPinch;
        EventManager.OnMapTouch -= OnMapTouch;
        EventManager.OnMapRelease -= OnMapRelease;
        EventManager.OnMapDrag -= OnMapDrag;
    }

    #endregion

    #region Input Methods

    private void OnMapDrag(Vector3 dragPos, Vector3 dragDelta)
    {
        Vector3 viewportPoint = Camera.main.ScreenToViewportPoint(dragDelta);

        // The screen delta becomes a viewport fraction scaled by DRAGMULTIPLIER and subtracted, so
        // the map follows the finger. Example: a drag of 10% of the screen height at 5250 adds
        // -525 on z, inside the ±1500 clamp.
        dragFactor = new Vector3(
            Mathf.Clamp(dragFactor.x - (viewportPoint.x * DRAGMULTIPLIER), -DRAG_MAX, DRAG_MAX),
            0,
            Mathf.Clamp(dragFactor.z - (viewportPoint.y * DRAGMULTIPLIER), -DRAG_MAX, DRAG_MAX));
    }

    private void OnMapPinch(Touch value, Touch value2)
    {
       
    }

    private void OnMapRelease(Vector3 value)
    {
        
    }

    private void OnMapTouch(Vector3 value)
    {
       
    }
    #endregion
}

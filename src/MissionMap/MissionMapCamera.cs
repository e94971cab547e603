/*
 * Moves a map camera from EventManager pinch and drag events. A pinch changes a target field of
 * view. A drag changes dragFactor, a velocity whose limit depends on the zoom. Update runs on
 * unscaled time, so it keeps working when Time.timeScale is 0. It eases the FOV toward its target,
 * moves targetPos by dragFactor, decays that velocity and tilts the camera by it. Awake must run
 * first, since it caches the Camera and places the camera over Target.
 */
using System;
using UnityEngine;

namespace MissionMap
{
    public class MissionMapCamera : MonoBehaviour
    {
        public float CameraSpeed = 60f;
        public float DecaySpeed = 60f;
        public float MoveToTargetSpeed = 60f;
        public Transform Target;

        public Transform moveTarget;

        public Vector3 MinOffset;
        public Vector3 MaxOffset;

        private Vector3 lerpedOffset;

        public Vector3 CameraLimits = Vector3.zero;

        private Camera cam;

        private float curPosX;
        private float curPosZ;

        private const float FOV_MAX = 90f;
        private const float FOV_START = 90f;
        private const float FOV_MIN = 25f;
        private const float FOV_SHIP_INFO = 45f;
        private const float FOV_MULTIPLIER = 400f;

        public const float BASE_ZOOM_DRAG_VALUE = 6f;

        private Vector3 targetPos;
        private Vector3 dragFactor;
        private float dirX;
        private float dirZ;

        private float fovTarget;


        public float DRAG_MAX = 1500f;
        public float DRAGMULTIPLIER = 5250f;
        public float DragDecaySpeed = 10f;
        public float zoomLerpMultiplier = 120;

        public CameraTarget CameraTarget;

        private float unscaledDeltaTime;

        [SerializeField]
        private AnimationCurve DragSpeedCurve;
        public Vector3 MapLimitsMin;
        public Vector3 MapLimitsMax;
        public float ExtraY;

        private void OnEnable()
        {
            // Subscribing here and unsubscribing in OnDisable stops a disabled camera from
            // reacting to map input.
            EventManager.OnMapPinch += OnMapPinch;
            EventManager.OnMapDrag += OnCameraDrag;
        }

        private void OnDisable()
        {
            EventManager.OnMapPinch -= OnMapPinch;
            EventManager.OnMapDrag -= OnCameraDrag;
        }

        Vector3 mapLimits = Vector3.zero;
        private void OnMapPinch(Touch touchOne, Touch touchTwo)
        {
            // Positions and deltas are converted to viewport units, so the pinch is measured as a
            // share of the screen rather than in pixels.
            Vector2 tOne = cam.ScreenToViewportPoint(touchOne.position);
            Vector2 tTwo = cam.ScreenToViewportPoint(touchTwo.position);
            Vector2 deltaOne = cam.ScreenToViewportPoint(touchOne.deltaPosition);
            Vector2 deltaTwo = cam.ScreenToViewportPoint(touchTwo.deltaPosition);

            // Subtracting each delta gives last frame's finger positions, so both spacings come
            // from this one event.
            Vector2 prevOne = tOne - deltaOne;
            Vector2 prevTwo = tTwo - deltaTwo;

            float prevLength = (prevOne - prevTwo).magnitude;
            float currentLength = (tOne - tTwo).magnitude;

            float diff = prevLength - currentLength;
            // diff is the old finger spacing minus the new one. Spreading the fingers makes it
            // negative and narrows the FOV.
            // Example: spacing grows by 0.05 viewport, so FOV drops 20 degrees, clamped to 25..90.
            fovTarget = Mathf.Clamp(fovTarget + (diff * FOV_MULTIPLIER), FOV_MIN, FOV_MAX);
        }



        private void Awake()
        {
            _transform = transform;

            cam = GetComponent<Camera>();
            cam.fieldOfView = fovTarget = FOV_START;

            // Maps FOV 25..90 to 0..1. The start FOV of 90 gives 1, so the first offset is
            // MaxOffset.
            float normalizedFOV = Mathf.Clamp01((cam.fieldOfView - FOV_MIN) / (FOV_MAX - FOV_MIN));
            lerpedOffset = Vector3.Lerp(MinOffset, MaxOffset, normalizedFOV);

            // Only X and Z follow Target. The height set in the scene is kept.
            _transform.position = new Vector3(Target.position.x + lerpedOffset.x, _transform.position.y, Target.position.z + lerpedOffset.z);

            // targetPos is the position that drags move. Update writes it back every frame, so
            // moving the transform elsewhere gets overwritten.
            targetPos = _transform.position;
        }

        private Transform _transform;
        private float curZoom;
        private float curDrag;
        private Action onMoveToTargetComplete;

        private void Update()
        {
            unscaledDeltaTime = Time.unscaledDeltaTime;

            // In MoveToTarget mode the zoom is reset to 90 every frame, overriding pinches.
            if (CameraTarget == CameraTarget.MoveToTarget)
                fovTarget = FOV_START;

            // At 60 fps the factor is about 0.0167 * 120 = 2. Lerp clamps that to 1, so the FOV
            // reaches fovTarget in one frame unless the frame rate is above 120.
            cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, fovTarget, unscaledDeltaTime * zoomLerpMultiplier);
            float normalizedFOV = Mathf.Clamp01((cam.fieldOfView - FOV_MIN) / (FOV_MAX - FOV_MIN));

            if (curZoom != normalizedFOV)
            {
                curZoom = normalizedFOV;
                lerpedOffset = Vector3.Lerp(MinOffset, MaxOffset, curZoom);
            }

            // dragFactor acts as a velocity in units per second. Moving targetPos rather than the
            // transform keeps the scene height untouched.
            targetPos += dragFactor * unscaledDeltaTime;
            _transform.position = new Vector3(targetPos.x, _transform.position.y, targetPos.z);

            // With DragDecaySpeed 10 at 60 fps, dragFactor loses about 17% per frame. This gives a
            // glide after the finger lifts.
            dragFactor = Vector3.Lerp(dragFactor, Vector3.zero, DragDecaySpeed * unscaledDeltaTime);

            // dragFactor.x is used directly as pitch in degrees, so the tilt levels out as the
            // velocity decays.
            transform.eulerAngles = new Vector3(dragFactor.x, 0, 0);
        }

        private void OnCameraDrag(Vector3 dragPos, Vector3 dragDelta)
        {
            Vector2 dragPVectorInViewPort = cam.ScreenToViewportPoint(dragDelta);

            // The drag strength depends on zoom: DragSpeedCurve is sampled at the normalized FOV
            // and multiplied by 6.
            float drag = DragSpeedCurve.Evaluate((cam.fieldOfView - FOV_MIN) / (FOV_MAX - FOV_MIN)) * BASE_ZOOM_DRAG_VALUE;
            // The delta is subtracted so the map follows the finger, and screen Y drives world Z.
            // Each new drag adds to the current velocity. Each axis is clamped to ±DRAG_MAX *
            // drag; for example, a curve value of 1 gives drag 6 and a limit of ±9000.
            dragFactor = new Vector3(Mathf.Clamp(dragFactor.x - (dragPVectorInViewPort.x * DRAGMULTIPLIER * drag), -DRAG_MAX * drag, DRAG_MAX * drag), 0f, Mathf.Clamp(dragFactor.z - (dragPVectorInViewPort.y * DRAGMULTIPLIER * drag), -DRAG_MAX * drag, DRAG_MAX * drag));
        }
    }
}

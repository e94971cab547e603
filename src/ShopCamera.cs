/*
 * Orbits the camera around Target using the yaw from a CameraTouchPanel, which registers itself
 * here when enabled. LateUpdate combines that yaw with the rotation offset from the current
 * settings. It places the camera currentOffset units behind Target along that rotation, adds the
 * position offset and faces the same way. SetCameraSettings tweens currentOffset to the new
 * distance with DOTween.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class ShopCamera : MonoBehaviour
{
    public GameObject Target;

    public CameraTouchPanel TouchPanel;

    public CameraSetting CurrentCameraSettings;

    private Quaternion lastRotation;

    [Header("Debug")] public float currentOffset;

    protected Tweener _tweenOffset;

    public void Start()
    {
        lastRotation = TouchPanel.GetRotation() * Quaternion.Euler(CurrentCameraSettings.RotationOffset);
    }

    public void SetCameraSettings(CameraSetting cameraSetting)
    {
        CurrentCameraSettings = cameraSetting;

        if (_tweenOffset != null)
        {
            // The running tween is killed first, so two tweens never write currentOffset at once.
            // The new tween starts from wherever the old one stopped.
            _tweenOffset.Kill();
        }

        _tweenOffset = DOVirtual.Float(currentOffset, cameraSetting.Offset, cameraSetting.DurationOffset, (a) =>
        {
            currentOffset = a;
        }).SetEase(cameraSetting.Ease);
    }
    private void LateUpdate()
    {
        if (Target != null && TouchPanel != null && CurrentCameraSettings != null)
        {
            // Running in LateUpdate places the camera after this frame's Update calls have moved
            // Target.
            Quaternion newRotation = TouchPanel.GetRotation() * Quaternion.Euler(CurrentCameraSettings.RotationOffset);

            transform.position = CurrentCameraSettings.PositionOffset + Target.transform.position +
                                 newRotation * Vector3.back * currentOffset;
            transform.rotation = newRotation;
        }
    }   
}

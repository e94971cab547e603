/*
 * Two enum values, None and MoveToTarget, for a camera target.
 */
namespace MissionMap
{
    public enum CameraTarget
    {
        None,
        MoveToTarget
    }
}

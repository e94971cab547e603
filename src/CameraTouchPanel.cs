/*
 * Turns pointer drags into a yaw rotation for a ShopCamera. OnEnable registers this panel as the
 * assigned camera's TouchPanel. OnDrag adds frame-scaled drag deltas to force. GetRotation is
 * called by the camera each frame: it adds a steady spin, damps force and adds force.x to the
 * stored yaw.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CameraTouchPanel : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    public bool Invert;

    public float drag = 50.0f;
    public float multiplier = 10.0f;
    public Vector2 force = new Vector2();

    protected Quaternion rotation;

    public ShopCamera ShopCamera;
    void Awake()
    {
        rotation = Quaternion.identity;
    }

    void OnEnable()
    {
        if (ShopCamera != null)
        {
            ShopCamera.TouchPanel = this;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        force += eventData.delta * Time.deltaTime * multiplier;
    }

    public void OnPointerDown(PointerEventData eventData) { }

    public void OnPointerUp(PointerEventData eventData) { }

    public Quaternion GetRotation()
    {
        // Each call changes the stored state, so calling it more than once a frame turns faster.
        // With drag 50 at 60 fps, about 83% of force is removed per call.
        force += new Vector2(1, 0) * Time.deltaTime * multiplier;

        // reduce
        force -= force * (drag * Time.deltaTime);

        // transform into rotational force
        float x = !Invert ? force.x : -force.x;

        rotation = Quaternion.Euler(0, x + rotation.eulerAngles.y, 0);

        return rotation;
    }
}

/*
 * Moves a camera rig from Unity input axes every frame. The root moves and turns left and right,
 * the hinge child tilts up and down, and the camera child sits at a negative local z distance that
 * sets the zoom. Axis readings are added to public fields, scaled by Time.deltaTime, then zeroed,
 * so each frame uses only that frame's input.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour
{
    public TowerBuildMenu towerBuildMenu;

    public float verticalMovementFloat;
    public float horizontalMovementFloat;
    public float zoomFloat;
    public float verticalRotationFloat;
    public float horizontalRotationFloat;

	[Header ("Objects")]
	public Transform hinge;
	public Transform cameraObject;

	[Header ("Input")]
	public string verticalMovement = "Vertical";
	public string horizontalMovement = "Horizontal";
	public string zoom = "Mouse ScrollWheel";
	public string verticalRotation = "Mouse Y";
	public string horizontalRotation = "Mouse X";

	/// <summary>
	/// Start places the camera at this distance. The first Update clamps it into zoomClamp, so with
	/// the defaults it moves to -50.
	/// </summary>
	public float camZoom = -100f;
	/// <summary>
	/// x is the hinge tilt and y is the root's turn, both in degrees.
	/// </summary>
	Vector3 rotation = new Vector3(10,0,0);

	public Vector2 camClamp = new Vector2 (10,80);
	public Vector2 zoomClamp = new Vector2 (-50,-1);
	public Vector2 rotationSpeed = Vector2.one * 10;
	public Vector2 moveSpeed = Vector2.one;
	public float zoomSpeed = 1;

    void Start()
    {
		transform.localEulerAngles = new Vector3 (0,rotation.y,0);
		hinge.localEulerAngles = new Vector3 (rotation.x,0,0);
		cameraObject.localPosition = new Vector3 (0,0,camZoom);
    }

	void Update ()
	{
			verticalMovementFloat += Input.GetAxis (verticalMovement);
			horizontalMovementFloat += Input.GetAxis (horizontalMovement);
			zoomFloat += Input.GetAxis (zoom);
			verticalRotationFloat += Input.GetAxis (verticalRotation);
			horizontalRotationFloat += Input.GetAxis (horizontalRotation);

		// Movement follows the root's own facing and stays flat, because the y part of the input
		// vector is zero.
		transform.localPosition += transform.TransformDirection (new Vector3 (horizontalMovementFloat * moveSpeed.x, 0, verticalMovementFloat * moveSpeed.y) * Time.deltaTime);

		rotation.y += horizontalRotationFloat * rotationSpeed.y * Time.deltaTime;
		// Moving the mouse up lowers rotation.x, and the result is held between camClamp 10 and 80
		// degrees.
		rotation.x = Mathf.Clamp (rotation.x - verticalRotationFloat * rotationSpeed.x * Time.deltaTime, camClamp.x, camClamp.y);

		camZoom = Mathf.Clamp (camZoom + zoomFloat * zoomSpeed * Time.deltaTime, zoomClamp.x, zoomClamp.y);
		transform.localEulerAngles = new Vector3 (0, rotation.y, 0);
		hinge.localEulerAngles = new Vector3 (rotation.x, 0, 0);
		cameraObject.localPosition = new Vector3 (0, 0, camZoom);


        // The sums are reset so input does not carry over into the next frame.
        verticalMovementFloat = 0;
        horizontalMovementFloat = 0;
        zoomFloat = 0;
        verticalRotationFloat = 0;
        horizontalRotationFloat = 0;
    }
}

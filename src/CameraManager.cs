/*
 * Turns off the CameraMovement component on the object tagged PlayerCamera.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour {

    public CameraMovement cameramovement;

    public void disableCameraMovement()
    {
        GameObject.FindGameObjectWithTag("PlayerCamera").GetComponent<CameraMovement>().enabled = false;
    }

}

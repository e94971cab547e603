/*
 * Each frame, places the UI level icon at this object's screen position, keeping the icon over the
 * 3D spot.
 */
using UnityEngine;

public class MenuLevelIconPos : MonoBehaviour
{
    public GameObject LevelIcon;

    private Vector3 pos;

    void Update()
    {
        if (LevelIcon != null)
        {
            pos = Camera.main.WorldToScreenPoint(this.transform.position);
            LevelIcon.transform.position = new Vector3(pos.x, pos.y, 0);
        }
    }
}

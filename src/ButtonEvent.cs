/*
 * UI button handlers that raise events to build a gun tower or delete the tower last clicked in
 * the input manager.
 */
using UnityEngine;

public class ButtonEvent : MonoBehaviour
{

    public void BuildTowerEvent()
    {
        EventManager.BuildTower(TowerType.GunTower);

        Debug.Log("HARDCODED, needs to be changed later on");
    }

    public void DestroyTowerEvent()
    {
        EventManager.DeleteTower(InputManager.LastClickedTower);
        Debug.Log("HARDCODED, needs to be changed later on");
    }

}

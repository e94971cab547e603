/*
 * Serializable record of the flagship, button, selection images, cost and display text that the
 * flagship shop reads for one ship entry.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class FlagShipPurchaseObject
{
    public SelectedFlagship FlagShip;
    public Button FlagShipButton;    
    public Image Selected;
    public Image UnSelected;
    public int Cost;
    public GameObject FlagShipInfo;
    public string FlagShipName;
    public string FlagShipInformation;

}

/*
 * Serializable record of the ship, button, selection images, upgrade icon, sprite, cost and
 * display text for one HQ ship entry.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class HQPurchaseObject
{
    public HQShip Ship;
    public Button ShipButton;    
    public Image Selected;
    public Image UnSelected;
    public GameObject UpgradeIcon;
    public Sprite AbilityImage;
    public int Cost;
    public GameObject ShowObject;
    public string ShipName;
    public string AbilityInformation;

}

/*
 * Serializable record of the ability, button, selection images, cost and display text that the
 * ability shop reads for one ability entry.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class AbilityPurchaseObject
{
	public Ability ability;
	public Button AbilityButton;
	public Image UnSelected;
	public Image Selected;
	public Image AbilityImage;
    public int Cost;
    public GameObject AbilityInfo;
    public string AbilityName;
    public string AbilityInformation;

}

/*
 * Highlights one of four menu buttons in green and sets the other three to white, with one method
 * per button.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionSelectUI : MonoBehaviour
{
	public Image AbilityShop;
	public Image FlagShipButton;
	public Image TowerUpgradeButton;
	public Image MapButton;

	public string towerName;

	/// <summary>
	/// Each method sets all four colours, so any earlier highlight is cleared whatever the call
	/// order.
	/// </summary>
	public void ColorAbilityButton()
	{
		AbilityShop.color = Color.green;
		FlagShipButton.color = Color.white;
		TowerUpgradeButton.color = Color.white;
		MapButton.color = Color.white;
	}
	public void ColorFlagShipButton()
	{
		FlagShipButton.color = Color.green;
		AbilityShop.color = Color.white;
		TowerUpgradeButton.color = Color.white;
		MapButton.color = Color.white;
	}
	public void ColorTowerButton()
	{
		FlagShipButton.color = Color.white;
		AbilityShop.color = Color.white;
		TowerUpgradeButton.color = Color.green;
		MapButton.color = Color.white;

	}
	public void ColorMapButton()
	{
		FlagShipButton.color = Color.white;
		AbilityShop.color = Color.white;
		TowerUpgradeButton.color = Color.white;
		MapButton.color = Color.green;
	}
	/// <summary>
	/// Ends in the same colours as ColorMapButton, leaving the map button highlighted.
	/// </summary>
	public void ColorReset()
	{
		FlagShipButton.color = Color.white;
		AbilityShop.color = Color.white;
		TowerUpgradeButton.color = Color.white;
		MapButton.color = Color.green;

	}
}

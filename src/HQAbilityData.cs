/*
 * Serializable record tying an HQ ship to its ability, icon and cooldown.
 */
using UnityEngine;

[System.Serializable]
public class HQAbilityData
{
	public HQShip Type;

	public HQAbility Ability;

	public Sprite AbilityImage;

	public float CoolDownTime = 60f;
}

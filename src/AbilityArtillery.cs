/*
 * Loads level-scaled damage and radius from the database, then fires a barrage of ten shells. Each
 * shell aims at a random point within Radius around a spot ten units back from the target toward
 * the firer, at height -10.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class AbilityArtillery : AbilityBasis
{
	public override void InitalizeData()
	{
		AbilityData abilityData = Database.instance.GetAbilityData(Type.ToString());
		Damage = abilityData.Damage;
		Radius = abilityData.RadiusOfEffect;
		if (abilityData.Level > 1)
		{
			// Runs Level times once Level exceeds 1, so Level 2 with damage 10 and multiplier 1.5
			// gives 22.5.
			for (int i = 0; i < abilityData.Level; i++)
			{
				Damage *= abilityData.DamageMultiplier;
				Radius *= abilityData.RadiusMultiplier;
			}
		}
		base.InitalizeData();
	}

	public override void FireAbility(GameObject prefab, Vector3 startPos, Vector3 endPos, List<GameObject> enemies)
	{
		Vector3 direction = (startPos - endPos).normalized;
		for (int i = 0; i < 10; i++)
		{
			GameObject shell = Instantiate(prefab, startPos, Quaternion.identity);
			Projectile projectile = shell.GetComponent<Projectile>();
			Vector2 insideUnitCircle = Random.insideUnitCircle;
			Vector3 targetPos = new Vector3(endPos.x + direction.x * 10f + insideUnitCircle.x * Radius, -10f, endPos.z + direction.z * 10f + insideUnitCircle.y * Radius);
			projectile.IsAbility = true;
			projectile.Damage = Damage;
			projectile.Speed = 400f;
			projectile.Fire(targetPos, startPos);
		}
	}
}

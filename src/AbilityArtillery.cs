using DG.Tweening;
using UnityEngine;

/// <summary>
/// Drops ten shells scattered around a point offset from the target, each carrying the full scaled
/// Damage.
/// </summary>
public class AbilityArtillery : AbilityBasis
{
	public override void InitalizeData()
	{
		AbilityData abilityData = Database.instance.GetAbilityData(Type.ToString());
		Damage = abilityData.Damage;
		Radius = abilityData.RadiusOfEffect;
		if (abilityData.Level > 1)
		{
			// Runs Level times, so level 1 keeps base values and level 3 with base 100 and
			// multiplier 1.2 gives 172.8.
			for (int i = 0; i < abilityData.Level; i++)
			{
				Damage *= abilityData.DamageMultiplier;
				Radius *= abilityData.RadiusMultiplier;
			}
		}
		base.InitalizeData();
	}

	public override void FireAbility(GameObject prefab, Vector3 startPos, Vector3 endPos, System.Collections.Generic.List<GameObject> enemies)
	{
		Vector3 normalized = (startPos - endPos).normalized;
		// Ten shells per use, each with its own random offset inside Radius.
		for (int i = 0; i < 10; i++)
		{
			GameObject gameObject = Object.Instantiate(prefab, startPos, Quaternion.identity);
			Projectile component = gameObject.GetComponent<Projectile>();
			Vector2 insideUnitCircle = Random.insideUnitCircle;
			Vector3 targetPos = new Vector3(endPos.x + normalized.x * 10f + insideUnitCircle.x * Radius, -10f, endPos.z + normalized.z * 10f + insideUnitCircle.y * Radius);
			component.IsAbility = true;
			component.Damage = Damage;
			component.Speed = 400f;
			component.Fire(targetPos, startPos);
		}
	}
}

/*
 * Lays five mines and also deals the full damage at once to every listed enemy. Each mine deals a
 * fifth of the damage and is scattered within three times Radius around a spot ten units back from
 * the target toward the firer. Mines are placed at y -10 with YPos set to 1.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class AbilityMines : AbilityBasis
{
	public override void InitalizeData()
	{
		AbilityData abilityData = Database.instance.GetAbilityData(Type.ToString());
		Damage = abilityData.Damage;
		Radius = abilityData.RadiusOfEffect;
		if (abilityData.Level > 1)
		{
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
		List<Vector3> minePositions = new List<Vector3>();
		for (int i = 0; i < 5; i++)
		{
			GameObject mine = Instantiate(prefab, new Vector3(startPos.x, -10f, startPos.z), Quaternion.identity);
			Mine mineScript = mine.GetComponent<Mine>();
			mineScript.YPos = 1;
			Vector2 insideUnitCircle = Random.insideUnitCircle;
			Vector3 minePos = new Vector3(endPos.x + direction.x * 10f + insideUnitCircle.x * (Radius * 3f), 1f, endPos.z + direction.z * 10f + insideUnitCircle.y * (Radius * 3f));
			// Every mine after the first discards its first sample and redraws until the point is
			// more than 8 units from each mine already placed.
			if (minePositions.Count > 0)
			{
				bool farEnough = false;
				while (!farEnough)
				{
					insideUnitCircle = Random.insideUnitCircle;
					minePos = new Vector3(endPos.x + direction.x * 10f + insideUnitCircle.x * (Radius * 3f), 1f, endPos.z + direction.z * 10f + insideUnitCircle.y * (Radius * 3f));
					for (int j = 0; j < minePositions.Count; j++)
					{
						if (Vector3.Distance(minePositions[j], minePos) > 8f)
						{
							farEnough = true;
						}
						else
						{
							farEnough = false;
							break;
						}
					}
				}
			}
			minePositions.Add(minePos);
			mine.transform.position = new Vector3(minePos.x, -10f, minePos.z);
			// Damage 50 gives each mine 10.
			mineScript.Damage = Damage / 5f;
		}
		for (int k = 0; k < enemies.Count; k++)
		{
			// Damage goes to the ObjectHealth on each enemy's root object, not to the listed
			// object itself.
			enemies[k].transform.root.GetComponent<ObjectHealth>().DoDamage(Damage);
		}
	}
}

using DG.Tweening;
using UnityEngine;

public class AbilityMines : AbilityBasis
{
	public override void InitalizeData()
	{
		// Same level scaling as artillery: multipliers apply Level times once Level exceeds 1.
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

	public override void FireAbility(GameObject prefab, Vector3 startPos, Vector3 endPos, System.Collections.Generic.List<GameObject> enemies)
	{
		Vector3 normalized = (startPos - endPos).normalized;
		System.Collections.Generic.List<Vector3> list = new System.Collections.Generic.List<Vector3>();
		for (int i = 0; i < 5; i++)
		{
			GameObject gameObject = Object.Instantiate(prefab, new Vector3(startPos.x, -10f, startPos.z), Quaternion.identity);
			Mine component = gameObject.GetComponent<Mine>();
			component.YPos = 1;
			Vector2 insideUnitCircle = Random.insideUnitCircle;
			// Mines scatter over three times Radius, around the same offset point artillery uses.
			Vector3 vector = new Vector3(endPos.x + normalized.x * 10f + insideUnitCircle.x * (Radius * 3f), 1f, endPos.z + normalized.z * 10f + insideUnitCircle.y * (Radius * 3f));
			// From the second mine on, resample until the point lies more than 8 units from every
			// mine placed so far.
			if (list.Count > 0)
			{
				bool flag = false;
				while (!flag)
				{
					insideUnitCircle = Random.insideUnitCircle;
					vector = new Vector3(endPos.x + normalized.x * 10f + insideUnitCircle.x * (Radius * 3f), 1f, endPos.z + normalized.z * 10f + insideUnitCircle.y * (Radius * 3f));
					for (int j = 0; j < list.Count; j++)
					{
						if (Vector3.Distance(list[j], vector) > 8f)
						{
							flag = true;
						}
						else
						{
							flag = false;
							break;
						}
					}
				}
			}
			list.Add(vector);
			// Placed at depth -10 while YPos is 1.
			gameObject.transform.position = new Vector3(vector.x, -10f, vector.z);
			// Each of the five mines carries a fifth of Damage.
			component.Damage = Damage / 5f;
		}
		// Enemies passed in take full Damage at once, and each root needs an ObjectHealth.
		for (int k = 0; k < enemies.Count; k++)
		{
			enemies[k].transform.root.GetComponent<ObjectHealth>().DoDamage(Damage);
		}
	}
}

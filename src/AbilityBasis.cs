/*
 * Shared base for abilities that listen on global events. Each instance answers range queries for
 * its own ability type, loads its data once on the first ability use, and fires only when the used
 * ability matches its type.
 */
using System.Collections.Generic;
using UnityEngine;

public class AbilityBasis : MonoBehaviour
{
	public Ability Type;

	public float Damage;

	public bool DataInitalized;

	public float Radius = 5f;

	public virtual void OnEnable()
	{
		EventManager.OnGetAbilityRange += OnGetAbilityRange;
		EventManager.OnAbilityUsed += OnAbilityUsed;
	}

	public virtual void OnDisable()
	{
		EventManager.OnGetAbilityRange -= OnGetAbilityRange;
		EventManager.OnAbilityUsed -= OnAbilityUsed;
	}

	public virtual void OnGetAbilityRange(Ability value)
	{
		if (Type == value)
		{
			EventManager.SetAbilityRange(Radius);
		}
	}

	public virtual void OnAbilityUsed(Ability value, Vector3 startPos, Vector3 endPos, List<GameObject> enemies)
	{
		// Runs on every ability event, matching or not, so Damage and Radius are set before
		// FireAbility reads them.
		if (!DataInitalized)
		{
			InitalizeData();
		}
		if (value == Type)
		{
			FireAbility(Database.instance.GetAbility(value), startPos, endPos, enemies);
		}
	}

	public virtual void FireAbility(GameObject prefab, Vector3 startPos, Vector3 endPos, List<GameObject> enemies)
	{
	}

	public virtual void InitalizeData()
	{
		DataInitalized = true;
	}
}

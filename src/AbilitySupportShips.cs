/*
 * Support-ship ability that places a docks tower at the target point instead of firing
 * projectiles. Firing marks the ability unavailable, moves the range marker there and gives the
 * tower a reference to this script. UnitsAreDead reverses this by making the ability available
 * again and destroying the tower.
 */
using System.Collections.Generic;
using UnityEngine;

public class AbilitySupportShips : AbilityBasis
{
	public GameObject DocksTower;

	private GameObject tower;

	public int MaxUnits = 3;

	public GameObject RangeSupportships;

	public List<AbilityUnit> Units = new List<AbilityUnit>();

	public List<AbilityUnit> ActiveUnits = new List<AbilityUnit>();

	public List<AbilityUnit> IdleUnits = new List<AbilityUnit>();

	public List<AbilityUnit> DeadUnits = new List<AbilityUnit>();

	public int CurrentUnits;

	public GameObject UnitPrefab;

	public List<GameObject> EnemiesUnderAttack = new List<GameObject>();

	public List<Transform> IdlePositions = new List<Transform>();

	public Vector3 SpawnPos;

	public List<EnemyBasis> EnemiesInRange = new List<EnemyBasis>();

	private float UnitHealth;

	private float UnitMovementSpeed;

	private float UnitAttackSpeed;

	private List<AbilityUnit> AttackingSameTarget = new List<AbilityUnit>();

	public override void InitalizeData()
	{
		base.InitalizeData();
	}

	public override void OnEnable()
	{
		EventManager.OnGetAbilityRange += OnGetAbilityRange;
		EventManager.OnAbilityUsed += OnAbilityUsed;
	}

	public override void OnDisable()
	{
		EventManager.OnGetAbilityRange -= OnGetAbilityRange;
		EventManager.OnAbilityUsed -= OnAbilityUsed;
	}

	/// <summary>
	/// Skips the base class's lazy data load, so the Radius reported to range queries stays at its
	/// field value.
	/// </summary>
	public override void OnAbilityUsed(Ability value, Vector3 startPos, Vector3 endPos, List<GameObject> enemies)
	{
		if (value == Type)
		{
			// No prefab is needed because the tower comes from DocksTower.
			FireAbility(null, startPos, endPos, enemies);
		}
	}

	public override void FireAbility(GameObject prefab, Vector3 startPos, Vector3 endPos, List<GameObject> enemies)
	{
		// Paired with the true call in UnitsAreDead.
		EventManager.SupportsShipsAvalibe(false);
		RangeSupportships.transform.position = endPos;
		SpawnPos = endPos;
		tower = Instantiate(DocksTower, SpawnPos, Quaternion.identity);
		DocksTower docksTower = tower.GetComponent<DocksTower>();
		docksTower.IsAbility = true;
		docksTower.AbilityScript = this;
	}

	public void UnitsAreDead()
	{
		EventManager.SupportsShipsAvalibe(true);
		// Destroys only the tower this script spawned most recently.
		Destroy(tower);
	}
}

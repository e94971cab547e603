/*
 * Player flagship that drives a NavMeshAgent to FirstMovePos and attacks enemies reported by a
 * ChildTrigger. OnChildTriggerEnter and OnChildTriggerExit add and remove enemies in
 * EnemiesInRange, and EventManager.OnEnemyDied removes those that die. AttackTarget picks the
 * last-added living enemy, marks it as stopped by this unit and starts Attack. Attack fires a
 * rocket, waits AttackSpeed seconds and calls AttackTarget again, so the loop runs until no target
 * is left. OnFlagshipDied releases the target and disables the script, which also unsubscribes
 * from enemy deaths.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class FlagShipBasis : MonoBehaviour
{
    /// <summary>
    /// Order matters: the last entry is the next target.
    /// </summary>
    private List<EnemyBasis> EnemiesInRange = new List<EnemyBasis>();
    public EnemyBasis CurrentTarget;

    public GameObject Ship;

    public Transform FirePosition;
    public Transform FirstMovePos;

    public float Damage = 1;
    public float AttackSpeed = 1;
    public float MovementSpeed = 1;

    /// <summary>
    /// Set when a target is chosen and read by AttackTarget and Attack to test whether the target
    /// is still alive.
    /// </summary>
    ObjectHealth targetHealth;
    ObjectHealth flagShipHealth;

    /// <summary>
    /// Cleared at the start of each Attack run and set again after its wait. AttackTarget restarts
    /// Attack for a kept target only while this is true.
    /// </summary>
    [HideInInspector]
    public bool isAttacking = false;

    NavMeshAgent agent;

    public float MaxHealth = 100;

    /// <summary>
    /// Requires a NavMeshAgent, an ObjectHealth and FirstMovePos. The health component's maximum is
    /// copied from MaxHealth and refilled before the first move.
    /// </summary>
    public virtual void Start()
    {
        agent = GetComponent<NavMeshAgent>();
        flagShipHealth = GetComponent<ObjectHealth>();
        agent.speed = MovementSpeed;

        flagShipHealth.MaxHealth = MaxHealth;
        flagShipHealth.ResetHealth();

        MoveToPostion(FirstMovePos.position);
    }

    /// <summary>
    /// The subscription follows enabled: disabling the script in OnFlagshipDied removes it, so a
    /// dead flagship ignores later enemy deaths.
    /// </summary>
    public virtual void OnEnable()
    {
        EventManager.OnEnemyDied += OnEnemyDied;
    }

    public virtual void OnDisable()
    {
        EventManager.OnEnemyDied -= OnEnemyDied;
    }

    public virtual void MoveToPostion(Vector3 pos)
    {
        agent.destination = pos;
        agent.isStopped = false;
    }

    public virtual void OnFlagshipDied()
    {
        // The ship sinks through ShipDeath, and a held target is released before this script
        // switches itself off and stops its attack.
        GetComponent<ShipDeath>().StartSinking();
        StopAllCoroutines();

        if (CurrentTarget != null)
        {
            CurrentTarget.StoppedByUnit(false, 1, flagShipHealth);
        }

        this.enabled = false;
    }

    /// <summary>
    /// Enemies outside the range list are ignored. If the dead enemy was the target, a new one is
    /// chosen at once, without StoppedByUnit being called on the dead one.
    /// </summary>
    private void OnEnemyDied(EnemyBasis enemy)
    {
        if (EnemiesInRange.Contains(enemy))
        {
            EnemiesInRange.Remove(enemy);

            if (enemy == CurrentTarget)
            {
                CurrentTarget = null;
                AttackTarget();
            }
        }
    }

    public virtual void OnChildTriggerEnter(EnemyBasis enemy)
    {
        // Duplicates and enemies with no health left are ignored. A new entry starts an attack
        // only when nothing is targeted.
        if (!EnemiesInRange.Contains(enemy) && enemy.Health.Health > 0)
        {
            EnemiesInRange.Add(enemy);
            if (CurrentTarget == null)
            {
                AttackTarget();
                isAttacking = true;
            }
        }
    }

    public virtual void OnChildTriggerExit(EnemyBasis enemy)
    {
        // A target that leaves is released with StoppedByUnit(false, ...) before a replacement is
        // chosen.
        if (EnemiesInRange.Contains(enemy))
        {
            EnemiesInRange.Remove(enemy);

            if (enemy == CurrentTarget)
            {
                CurrentTarget.StoppedByUnit(false, 1, flagShipHealth);
                CurrentTarget = null;
                AttackTarget();
            }
        }
    }


    /// <summary>
    /// Keeps attacking a living target or selects a new one. When the list is empty and there is no
    /// target, it does nothing.
    /// </summary>
    public virtual void AttackTarget()
    {
        if (CurrentTarget != null && targetHealth.Health > 0)
        {
            if (isAttacking)
            {
                StartCoroutine(Attack());
            }
        }
        else if (EnemiesInRange.Count > 0)
        {
            // The most recently added enemy is picked; a destroyed or sunk entry is dropped and the
            // next one is tried.
            if (EnemiesInRange[EnemiesInRange.Count - 1] != null && EnemiesInRange[EnemiesInRange.Count - 1].Health.Health > 0)
            {
                CurrentTarget = EnemiesInRange[EnemiesInRange.Count - 1];

                targetHealth = CurrentTarget.GetComponent<ObjectHealth>();

                CurrentTarget.StoppedByUnit(true, 1, flagShipHealth);
                StartCoroutine(Attack());
            }
            else
            {
                // Each recursive call removes one entry, so the recursion ends by the time the
                // list is empty. For example, with [A alive, B dead], B is removed and A is
                // chosen.
                EnemiesInRange.RemoveAt(EnemiesInRange.Count - 1);
                AttackTarget();
            }
        }
    }

    /// <summary>
    /// Fires one rocket from FirePosition at the target's Ship transform, then waits AttackSpeed
    /// seconds, so a larger value attacks more slowly: 1.5 means one rocket every 1.5 s. A dead
    /// target is dropped and a new one chosen without waiting.
    /// </summary>
    public IEnumerator Attack()
    {
        isAttacking = false;

        if (targetHealth.Health > 0)
        {
            SpawnPool.instance.FireProjectile(FirePosition.position, CurrentTarget.Ship.transform, TowerType.None, ProjectileType.Rocket, Damage, true);
            yield return new WaitForSeconds(AttackSpeed);
            isAttacking = true;
            AttackTarget();
        }
        else
        {
            EnemiesInRange.Remove(CurrentTarget);
            CurrentTarget = null;
            AttackTarget();
        }
    }
}

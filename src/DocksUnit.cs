/*
 * Drives one dock boat: after a DOTween glide to its idle point, it asks its tower for a target,
 * chases it on the NavMesh, holds it once within AttackDistance and strikes every AttackSpeed
 * seconds. Its tower slot, Units[indexNumber], tells the tower which enemy it is chasing.
 */
using UnityEngine;
using UnityEngine.AI;
using DG.Tweening;
using System.Collections;

public class DocksUnit : MonoBehaviour
{
    public float Damage = 1f;
    public float AttackSpeed = 1f;
    /// <summary>
    /// Inside this distance the enemy is stopped, the agent halts and the unit hits.
    /// </summary>
    public float AttackDistance = 20f;

    public DocksTower AssingedTower;
    public GameObject Target;
    public bool IsDead = false;
    public bool IsIdle = false;

    public Transform IdlePos;
    public int indexNumber;

    private NavMeshAgent agent;

    private bool isAttacking = false;

    private bool targetStoped;

    private ObjectHealth targetHealth;
    private EnemyBasis targetScript;

    private float DistanceToTarget;

    private bool FirstSpawn = true;
    private ObjectHealth health;
    private Tween toIdlePos;
    private bool waitForAssignment;

    private void Awake()
    {
        agent = GetComponent<NavMeshAgent>();
        health = GetComponent<ObjectHealth>();
    }

    /// <summary>
    /// Leaving idle goes through the tower first, so UnitsIdle drops. Recording the enemy in the
    /// tower slot is what lets AssignNewTarget treat that enemy as chased.
    /// </summary>
    public void GetTarget(EnemyBasis target)
    {
        if (IsIdle)
        {
            AssingedTower.OnUnitNotIdle(this);
        }
        Target = target.gameObject;
        targetHealth = target.Health;
        targetScript = target;
        // A new target has not been stopped yet, even if the last one was.
        targetStoped = false;
        agent.destination = Target.transform.position;
        isAttacking = true;
        AssingedTower.Units[indexNumber].CurrentEnemy = target;
        IsIdle = false;
    }

    private void Update()
    {
        // After its first spawn or a revival, the unit waits for its glide tween to finish and be
        // killed. It then enables the NavMeshAgent, which UnitDied switches off, and asks for a
        // target.
        if (waitForAssignment)
        {
            // Clear to move again
            if (!toIdlePos.IsActive())
            {
                waitForAssignment = false;
                agent.enabled = true;
                AssingedTower.AssignNewTarget(this);
            }
        }
        else if (Target != null)
        {
            DistanceToTarget = Vector3.Distance(transform.position, Target.transform.position);

            if (targetHealth.Health > 0)
            {
                if (DistanceToTarget < AttackDistance)
                {
                    AttackTarget();

                    // The enemy is stopped only once per approach, unless the hit just sank it, and
                    // released if it gets out of range again.
                    if (!targetStoped && targetHealth.Health > 0)
                    {
                        targetScript.StoppedByUnit(true, 1, health);
                        targetStoped = true;
                        Navigation(false);
                    }
                }
                else if (DistanceToTarget > AttackDistance)
                {
                    Navigation(true);

                    if (targetStoped)
                    {
                        targetScript.StoppedByUnit(false, 1, health);
                        targetStoped = false;
                    }
                }
            }
            else
            {
                // The IsIdle check makes a dead target trigger only one request for a new target.
                if (!IsIdle)
                {
                    Target = null;
                    IsIdle = true;
                    AssingedTower.AssignNewTarget(this);
                }
            }
        }
    }

    /// <summary>
    /// Move true resumes the chase, or asks for a new target when there is none; Move false halts
    /// the agent but keeps its path.
    /// </summary>
    public void Navigation(bool Move)
    {
        if (Move)
        {
            if (Target != null && targetHealth.Health >= 0)
            {
                agent.SetDestination(Target.transform.position);
                agent.isStopped = false;
                IsIdle = false;
            }
            else if (Target == null || (targetHealth != null && targetHealth.Health < 0))
            {
                AssingedTower.AssignNewTarget(this);
            }
        }
        else
        {
            agent.isStopped = true;
        }
    }

    /// <summary>
    /// FirstSpawn is reset so that the next MoveToIdlePos glides, since the agent is off; clearing
    /// the slot stops the enemy from counting as chased.
    /// </summary>
    public void UnitDied()
    {
        Target = null;
        targetHealth = null;
        isAttacking = false;
        FirstSpawn = true;

        agent.enabled = false;
        AssingedTower.Units[indexNumber].CurrentEnemy = null;

        if (targetScript != null)
        {
            targetScript.StoppedByUnit(false, 1, health);
        }

        gameObject.SetActive(false);
    }

    /// <summary>
    /// isAttacking acts as the cooldown gate: Attack clears it at once, so only one Attack
    /// coroutine runs per cooldown.
    /// </summary>
    private void AttackTarget()
    {
        if (isAttacking && DistanceToTarget < AttackDistance)
        {
            StartCoroutine(Attack());
        }
    }

    IEnumerator Attack()
    {
        isAttacking = false;

        // On a true DoDamage result or a missing target, the unit stays disarmed until GetTarget
        // re-arms it, and it asks for a new target only if enemies remain. Otherwise it re-arms
        // after AttackSpeed seconds; a value of 1 allows one hit per second.
        if (Target == null || targetHealth.DoDamage(Damage) == true)
        {
            if (AssingedTower.EnemiesInRange.Count > 0)
            {
                AssingedTower.AssignNewTarget(this);
            }
        }
        else
        {
            yield return new WaitForSeconds(AttackSpeed);
            isAttacking = true;
        }
    }

    /// <summary>
    /// On first spawn or after a revival, the unit makes a 2-second DOTween move with
    /// waitForAssignment set. Otherwise the agent walks it home, and the unit is marked idle and
    /// disarmed.
    /// </summary>
    public void MoveToIdlePos()
    {
        if (FirstSpawn)
        {
            FirstSpawn = false;
            waitForAssignment = true;
            toIdlePos = transform.DOMove(IdlePos.position, 2f);
            transform.LookAt(IdlePos.position);
        }
        else
        {
            IsIdle = true;
            isAttacking = false;
            agent.destination = IdlePos.position;
            agent.isStopped = false;
        }
    }
}

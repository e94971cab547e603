/*
 * Moves one enemy ship along a NavMeshAgent path toward a destination and switches it between
 * moving and firing. After each map update, the ship checks whether its path is only partial. If
 * it is, the ship picks a wall to attack, and Update stops it within AttackDistance of that wall.
 * Units reported through StoppedByUnit also halt the ship, and its turrets aim at the first of
 * them. AttackTarget and the Attack coroutine together allow one volley per AttackSpeed seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

[System.Serializable]
public class UnitAttackPos
{
    public Vector3 LocalPos;
    public Vector3 CurrentAttacker;
}

public class EnemyBasis : MonoBehaviour
{
    public bool IsMoving = true;
    public float AttackDistance = 100;
    public Transform enemyUI;
    public List<Turrets> Turrets = new List<Turrets>();
    public EnemyType Type;
    public bool IsBeingAttacked;
    /// <summary>
    /// Sum of the attackerNum values passed for the units in attackersHealth; removal clamps it to
    /// 0..100.
    /// </summary>
    public int currentAttackers;
    public float Damage;
    public float MaxHealth;
    public float AttackSpeed = 1;
    public float Offset;
    public int WaveNum;
 
    public GameObject Ship;

    [Header("runtime vars")]
    public float CurrentSpeed;
    public TowerBasis ObjectToAttack;
    public ObjectHealth Health;
    [HideInInspector]
    public int AvoidanceNumber;
    [HideInInspector]
    public SpawnPool Pool;
    [HideInInspector]
    public NavMeshAgent agent;

    private bool isAttacking = false;
    private bool isAttackingTower = false;
    private bool isAttackingHQ = false;
    /// <summary>
    /// Each attacker is held at most once; the first entry is the one the ship shoots at.
    /// </summary>
    private List<ObjectHealth> attackersHealth = new List<ObjectHealth>();
    public GameObject Target;
    public Vector3 PosTarget;
    public ObjectHealth targetHealth;
    private bool canAttackTower = false;
    private bool isMoving = false;
    private Transform enemyDestination = null;
    private float shipAcceleration = 0;
    private Vector3 LastShipPos;
    private bool ShipMayBeStuck = false;
    private IEnumerator coroutine;

    void Awake()
    {
        agent = GetComponent<NavMeshAgent>();
        Health = GetComponent<ObjectHealth>();
    }

    /// <summary>
    /// Start runs only once per object; a pooled ship takes the CurrentSpeed and AvoidanceNumber
    /// that GetShip gives it in MoveToMapFast and OnEnable, and GetShip sends it to the map fast
    /// again.
    /// </summary>
    private void Start()
    {
        LastShipPos = transform.position;
        agent.speed = CurrentSpeed;
        agent.avoidancePriority = AvoidanceNumber;
        shipAcceleration = agent.acceleration;
        MoveToMapFast(true);
    }

    /// <summary>
    /// Fast mode triples the speed and makes acceleration equal to it, e.g. CurrentSpeed 4 gives
    /// speed 12 and acceleration 12; turning it off restores CurrentSpeed and the acceleration
    /// saved in Start.
    /// </summary>
    public void MoveToMapFast(bool activate = true)
    {
        if (activate)
        {
            agent.speed = CurrentSpeed * 3;
            agent.acceleration = agent.speed;
        }
        else
        {
            agent.speed = CurrentSpeed;
            agent.acceleration = shipAcceleration;
        }
    }

    public void OnEnable()
    {
        // Subscribes only while enabled, so a disabled ship ignores map changes; avoidance is
        // reapplied because the pool can change AvoidanceNumber between uses.
        EventManager.OnMapUpdated += OnMapUpdated;
        agent.avoidancePriority = AvoidanceNumber;
    }

    public void OnDisable()
    {
        EventManager.OnMapUpdated -= OnMapUpdated;
    }

    // Update is called once per frame
    public void Update()
    {
        if (currentAttackers > 0 || isAttackingTower || isAttackingHQ)
        {
            AttackTarget();
        }
        // Approach phase of a wall attack: with AttackDistance 100, a ship 80 units from PosTarget
        // stops and starts firing; if the wall's health is gone the ship resumes its path instead.
        if (!canAttackTower && PosTarget != Vector3.zero && isAttackingTower)
        {
            if (targetHealth != null)
            {
                if ((Vector3.Distance(transform.position, PosTarget) < AttackDistance && IsMoving))
                {
                    StartOrStopMovement(false);
                    canAttackTower = true;
                    isAttacking = true;
                }
            }
            else
            {
                StartOrStopMovement(true);
                isAttackingTower = false;
            }
        }
        else if (isAttackingTower && ObjectToAttack == null && !isAttackingHQ)
        {
            StartOrStopMovement(true);
            isAttackingTower = false;
            canAttackTower = false;
        }
    }

    public void SetDestination(Transform destination)
    {
        enemyDestination = destination;
        OnMapUpdated();
    }

    void OnMapUpdated()
    {
        // enemyDestination must already be set through SetDestination, since map updates and
        // StartOrStopMovement(true) also arrive here.
        agent.destination = enemyDestination.transform.position;
        IsMoving = true;
        //check if its actually possible to reach our HQ, no matter what.
        StartCoroutine(CheckForMapObstructions());
    }

    IEnumerator CheckForMapObstructions()
    {
        NavMeshPath path = agent.path;

        // While the path is still being computed or has no corners, the check restarts itself
        // every 0.1 seconds until a finished path exists.
        if (agent.pathPending || path.corners.Length == 0)
        {
            yield return new WaitForSeconds(0.1f);
            StartCoroutine(CheckForMapObstructions());
        }
        else
        {
            // A partial path means the destination can't be reached; the wall picked near the last
            // reachable corner becomes the target and Update drives the approach. A complete path
            // needs nothing.
            if (path.status == NavMeshPathStatus.PathPartial)
            {
                ObjectToAttack = TDGameManager.instance.WallToAttack(path.corners[path.corners.Length - 1]);
                isAttackingTower = true;
                canAttackTower = false;
                PosTarget = ObjectToAttack.transform.position;
                targetHealth = ObjectToAttack.Health;
                yield break;
            }
            yield break;
        }
    }

    public void StoppedByUnit(bool stopped, int attackerNum, ObjectHealth Attacker)
    {
        if (stopped)
        {
            if (!attackersHealth.Contains(Attacker))
            {
                attackersHealth.Add(Attacker);
                currentAttackers += attackerNum;
            }
        }
        else
        {
            if (attackersHealth.Contains(Attacker))
            {
                attackersHealth.Remove(Attacker);
                currentAttackers = Mathf.Clamp(currentAttackers - attackerNum, 0, 100);
            }
        }

        // With attackers left the ship stays stopped and targets attackersHealth[0], e.g. two
        // units reporting attackerNum 1 with one leaving gives 1; at 0 it resumes its path and the
        // turrets release their aim.
        if (currentAttackers > 0)
        {
            StartOrStopMovement(false);
            isMoving = false;
            targetHealth = attackersHealth[0];
            isAttacking = true;
            AttackTarget();
        }
        else if (currentAttackers == 0)
        {
            StartOrStopMovement(true);
            IsMoving = true;
            for (int i = 0; i < Turrets.Count; i++)
            {
                Turrets[i].AimAtTarget(false, null);
            }
        }
    }

    void aimAtTarget(ObjectHealth Attacker)
    {
        targetHealth = Attacker;
        Target = targetHealth.gameObject;
        isAttacking = true;
        for (int i = 0; i < Turrets.Count; i++)
        {
            Turrets[i].AimAtTarget(true, Target.transform);
        }
    }

    public Vector3 GiveUnitAnAttackPosition(GameObject unit)
    {

        return Vector3.zero;
    }

    void StartOrStopMovement(bool move)
    {
        if (move)
        {
            agent.isStopped = false;
            OnMapUpdated();
        }
        else
            agent.isStopped = true;

        IsMoving = move;
    }

    void AttackTarget()
    {
        if (isAttacking)
        {
            if (targetHealth != null)
            {
                aimAtTarget(targetHealth);
            }
            StartCoroutine(Attack());
        }

    }

    IEnumerator Attack()
    {
        // Clearing isAttacking at once stops the per-frame AttackTarget calls from starting
        // another volley; it is set again only after AttackSpeed seconds, and stays false if the
        // target is dead or missing.
        isAttacking = false;
        if (targetHealth != null && targetHealth.Health > 0)
        {
            for (int i = 0; i < Turrets.Count; i++)
            {
                Turrets[i].Fire(Target.transform, ProjectileType.Rocket, Damage);
            }
            yield return new WaitForSeconds(AttackSpeed);
            isAttacking = true;
        }
    }

    /// <summary>
    /// Reset clears every target and attack flag; otherwise the given health becomes the target,
    /// and isAttackingHQ keeps Update from dropping the attack when ObjectToAttack is null.
    /// </summary>
    public void AttackHQ(ObjectHealth health, bool Reset = false)
    {
        if (Reset)
        {
            targetHealth = null;
            canAttackTower = false;
            isAttacking = false;
            isAttackingHQ = false;
            isAttackingTower = false;
    }
        else
        {
            targetHealth = health;
            canAttackTower = false;
            isAttacking = true;
            isAttackingHQ = true;
            isAttackingTower = true;
        }
    }

    public void EnemyDied()
    {
         // Disabling the component stops Update, so no further attacks run while the ship sinks.
         agent.enabled = false;
        GetComponent<ShipDeath>().StartSinking();
        this.enabled = false;
    }

    public void ReturnToPool()
    {
        Pool.ResetShip(this);
    }
}

/*
 * Spawns the HQ ship model chosen by the account. If the map has an HQStartPos, it then sails the
 * HQ from there to its tile on the NavMesh, snaps it into place and shows its zone overlay.
 * MoveInToMap starts the trip, Update ends it near the tile, and the completion of the rotation
 * tween shows the overlay.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using DG.Tweening;

[System.Serializable]
public class HQShipObject
{
    public HQShip Type;
    public GameObject Prefab;
}

public class HQTower : TowerBasis
{
    public HQShip HQShipType;

    public List<HQShipObject> ShipPrefabs = new List<HQShipObject>();

    public MeshRenderer Mrenderer;
    public GameObject ZoneOverlay;

    private ObjectHealth health;
    private SphereCollider sphere;
    private GameObject startPos;
    private GameObject MapObsticale;
    private NavMeshObstacle NavObsticale;
    private NavMeshAgent NavAgent;
    private bool NotInPosition;
    private Tween rotationTween;

    private List<Vector3> AttackerPositions = new List<Vector3>();

    public void Awake()
    {
        Health = GetComponent<ObjectHealth>();
        Health.MaxHealth = Database.instance.GetTowerData(Type.ToString()).Health;
        sphere = GetComponentInChildren<SphereCollider>();
        NavObsticale = GetComponent<NavMeshObstacle>();
        NavAgent = GetComponent<NavMeshAgent>();

        HQShipType = (HQShip)Account.instance.HQShipType;

        // Every entry matching the account's ship type is instantiated beneath the tower, at y
        // −10.
        for (int i = 0; i < ShipPrefabs.Count; i++)
        {
            if (HQShipType == ShipPrefabs[i].Type)
            {
                Instantiate(ShipPrefabs[i].Prefab, new Vector3(transform.position.x, -10, transform.position.z), Quaternion.identity, transform);
            }
        }
    }

    public override void Start()
    {
        if (BuildMode)
        {
            mRenderer = Mrenderer;
        }

        startPos = GameObject.FindGameObjectWithTag("HQStartPos");
        MapObsticale = GameObject.FindGameObjectWithTag("HQObsticale");

        // A map with an HQStartPos must also have an HQObsticale-tagged object, which stays hidden
        // during the trip. Otherwise the agent is switched off and the HQ stays where it is.
        if (startPos != null && CurrentTile != null)
        {
            MapObsticale.SetActive(false);
            ZoneOverlay.SetActive(false);
            MoveInToMap();
        }
        else
        {
            NavAgent.enabled = false;
        }

        EventManager.HQSpawned(this);
    }

    public override void Update()
    {
        if (NavAgent.enabled == true)
        {
            // NotInPosition only latches once the agent has a path, so the arrival check cannot
            // fire before the trip starts.
            if (!NotInPosition && NavAgent.hasPath)
            {
                NotInPosition = true;
            }

            float distance = Vector3.Distance(transform.position, CurrentTile.transform.position);

            // Within 125 units of the tile, the agent hands over to 3-second DOTween moves to the
            // exact tile position and a 90° yaw. The agent stays off afterwards, so this runs only
            // once.
            if (NotInPosition && distance < 125)
            {
                NavAgent.enabled = false;
                MapObsticale.SetActive(true);
                NavObsticale.enabled = true;

                transform.DOMove(CurrentTile.transform.position, 3);
                rotationTween = transform.DORotate(new Vector3(0, 90, 0), 3).OnComplete(delegate
                 {
                     ActivateOverlay();
                 });
                NotInPosition = false;
            }
        }
    }

    public void InstructAttacker(EnemyBasis enemy)
    {
        enemy.AttackHQ(Health, false);
    }

    private void MoveInToMap()
    {
        transform.position = startPos.transform.position;
        transform.rotation = startPos.transform.rotation;
        // The obstacle is switched off so that it does not hinder the HQ's own agent.
        NavObsticale.enabled = false;
        NavAgent.SetDestination(CurrentTile.transform.position);
    }

    private void ActivateOverlay()
    {
        ZoneOverlay.SetActive(true);
    }
}

/*
 * Rocket tower that keeps the base tower's behaviour and shows extra upgrade models as it levels
 * up.
 */
using UnityEngine;

public class RocketTower : TowerBasis
{
    [Header("Upgrades")]
    public GameObject Upgrade1;
    public GameObject Upgrade2;

    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    public override void Update()
    {
        base.Update();
    }

    public override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);
    }

    public override void OnTriggerExit(Collider other)
    {
        base.OnTriggerExit(other);
    }

    /// <summary>
    /// Level 2 reveals Upgrade1 and level 3 reveals Upgrade2; nothing is hidden, so after passing
    /// through both levels, both models are shown.
    /// </summary>
    public override void UpgradeTower(float DamageMultiplier, float HealthMultiplier)
    {
        base.UpgradeTower(DamageMultiplier, HealthMultiplier);

        if (TowerLevel == 2)
        {
            Upgrade1.SetActive(true);
        }
        else if (TowerLevel == 3)
        {
            Upgrade2.SetActive(true);
        }
    }
}

/*
 * Passes trigger events from a child collider to one component on its direct parent, which is
 * chosen by TriggerMode. Start caches only the component that matches the mode. Enter and exit
 * react only to colliders tagged "Enemy" and pass along the EnemyBasis found on the root of that
 * collider's hierarchy. HQ, FlagShip and Ability receive enter events, and only FlagShip and
 * Ability receive exit events.
 */
using UnityEngine;

public class ChildTrigger : MonoBehaviour
{
    public ChildIsTriggerOf TriggerMode;

    private HQTower ParentScriptHQ;
    private AbilitySupportShips ParentScriptAbility;
    private FlagShipBasis ParentScriptFlagship;
    private AbilityUI ParentScriptAbilityUI;

    public void Start()
    {
        switch (TriggerMode)
        {
            case ChildIsTriggerOf.HQ:
                // The parent must have the matching component; otherwise the field stays null and
                // the first forwarded event fails.
                ParentScriptHQ = transform.parent.GetComponent<HQTower>();
                break;
            case ChildIsTriggerOf.SupportShipsAbility:
                ParentScriptAbility = transform.parent.GetComponent<AbilitySupportShips>();
                break;
            case ChildIsTriggerOf.FlagShip:
                ParentScriptFlagship = transform.parent.GetComponent<FlagShipBasis>();
                break;
            case ChildIsTriggerOf.Ability:
                ParentScriptAbilityUI = transform.parent.GetComponent<AbilityUI>();
                break;
        }
    }

    public void OnTriggerEnter(Collider collider)
    {
        if (collider.transform.tag == "Enemy")
        {
            // The root is used because the tagged collider can sit on a child of the ship. If the
            // root has no EnemyBasis, null is passed on.
            EnemyBasis enemy = collider.transform.root.GetComponent<EnemyBasis>();

            // SupportShipsAbility is cached in Start but gets no case here, so its triggers
            // forward nothing.
            switch (TriggerMode)
            {
                case ChildIsTriggerOf.HQ:
                    ParentScriptHQ.InstructAttacker(enemy);
                    break;
                case ChildIsTriggerOf.FlagShip:
                    ParentScriptFlagship.OnChildTriggerEnter(enemy);
                    break;
                case ChildIsTriggerOf.Ability:
                    ParentScriptAbilityUI.OnChildTriggerEnter(enemy);
                    break;
            }
        }
    }

    public void OnTriggerExit(Collider collider)
    {
        if (collider.transform.tag == "Enemy")
        {

            EnemyBasis enemy = collider.transform.root.GetComponent<EnemyBasis>();

            // HQ has no exit case and is never told when an enemy leaves.
            switch (TriggerMode)
            {
                case ChildIsTriggerOf.FlagShip:
                    ParentScriptFlagship.OnChildTriggerExit(enemy);
                    break;
                case ChildIsTriggerOf.Ability:
                    ParentScriptAbilityUI.OnChildTriggerExit(enemy);
                    break;
            }
        }
    }
}

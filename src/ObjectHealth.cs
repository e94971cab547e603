/*
 * Tracks hit points for a game object. On the hit that first drops them to zero or below, it runs
 * a death step chosen by its ObjectType, which notifies the matching component or EventManager. It
 * also plays a destroy effect and sound when DestroyFX is set.
 */
using UnityEngine;

public class ObjectHealth : MonoBehaviour
{
    public float Health;
    public float MaxHealth;
    public ObjectType Type;
    public HealthBar Healthbar;
    bool IsDead = false;
    public bool Kill = false;
    public GameObject DestroyFX;
    public AudioClip DestroySound;

    public void Start()
    {
        Health = MaxHealth;
    }

    
    /// <summary>
    /// Returns true only for the killing hit. Later hits still lower Health and update the bar, but
    /// return false until ResetHealth.
    /// </summary>
    public bool DoDamage(float damage)
    {
        Health -= damage;
        if(Healthbar != null)
            Healthbar.OnHealthChanged(damage);

        //if health 0 and not already dead, call die
        if (IsDead == false && Health <= 0)
        {
            ObjectDeath();
            return true;
        }
        return false;
    }
                                                                           
    private void ObjectDeath()
    {
        IsDead = true;
        //do things based on what kinda object it is
        switch (Type)
        {
            case ObjectType.None:
                Debug.LogError("Object:" + gameObject.name + " health = 0, but no type was given!");
                break;
            case ObjectType.Tower:
                EventManager.DeleteTower(GetComponent<TowerBasis>());
                break;
            case ObjectType.Enemy:
                var enemy = GetComponent<EnemyBasis>();
                enemy.EnemyDied();
                EventManager.EnemyDied(enemy);
                enabled = false;
                break;
            case ObjectType.HQ:
                break;
            case ObjectType.DocksSoldier:
                var docksUnit = GetComponent<DocksUnit>();
                docksUnit.AssingedTower.OnUnitDied(docksUnit);
                break;
            case ObjectType.AbilityUnit:
                
                break;
            case ObjectType.FlagShip:
                var flagship = GetComponent<FlagShipBasis>();
                flagship.OnFlagshipDied();
                break;
            default:
                break;
        }
        // The sound plays only together with the effect, so an object without DestroyFX dies
        // silently.
        if (DestroyFX != null)
        {
            DestroyFX.SetActive(true);
            AudioManager.instance.PlayOneShot(DestroySound, SoundType.FX);
        }
    }

    /// <summary>
    /// Also clears IsDead, so the object can die again and repeat its death step.
    /// </summary>
    public void ResetHealth()
    {
        Health = MaxHealth;
        IsDead = false;
    }
}

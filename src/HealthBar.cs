/*
 * Shows a floating health slider and damage numbers for one ObjectHealth. Each GUI pass moves the
 * bar to the object's screen position. OnHealthChanged updates the slider and spawns a rising
 * damage text, and Update destroys those texts once their tween stops.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HealthBar : MonoBehaviour
{
    public ObjectHealth objHealth;

    public Slider HealthSlider;
    public GameObject DamageInfoPrefab;

    private List<DamageInfo> currentDamageText = new List<DamageInfo>();

    void Awake()
    {
        // Registers itself only if the object has no bar yet.
        if (objHealth.Healthbar == null)
        {
            objHealth.Healthbar = this;
        }

        HealthSlider.gameObject.SetActive(false);
    }

    private void Update()
    {
        if (currentDamageText.Count > 0)
        {
            for (int i = 0; i < currentDamageText.Count; i++)
            {
                if(!currentDamageText[i].Tween.IsPlaying())
                {
                    Destroy(currentDamageText[i].Object);
                    // The break removes at most one finished text per frame, which also avoids
                    // skipping the element shifted into index i.
                    currentDamageText.RemoveAt(i);
                    break;
                }
            }
        }
        
    }
    
    public void OnGUI()
    {
        Vector2 position = Camera.main.WorldToScreenPoint(objHealth.transform.position);

        transform.position = position;
    }

    public void OnHealthChanged(float damage)
    {
        
        // Equals Health / MaxHealth: with max 200 and health 50, 1/(200/50) gives 0.25.
        HealthSlider.value = (1/(objHealth.MaxHealth/objHealth.Health));

        // The bar is visible only while health is strictly between zero and full.
        if (objHealth.Health < objHealth.MaxHealth && objHealth.Health > 0)
        {
            HealthSlider.gameObject.SetActive(true);
        }
        else if (objHealth.Health <= 0 || objHealth.Health >= objHealth.MaxHealth)
        {
            HealthSlider.gameObject.SetActive(false);
        }

        DamageInfo damageText = new DamageInfo();
        damageText.Object = Instantiate(DamageInfoPrefab, HealthSlider.transform.position, Quaternion.identity, transform);
        damageText.Object.GetComponent<Text>().text = "-"+ damage.ToString();
        damageText.Tween = damageText.Object.transform.DOMoveY(damageText.Object.transform.position.y +50, 2);

        currentDamageText.Add(damageText);
    }
}

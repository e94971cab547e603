/*
 * Shows the account's in-game currency in a text field, refreshing on Start and whenever
 * EventManager raises the currency-changed event while the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuCurrencyInfo : MonoBehaviour
{
    public float InGameCurrency;
    public Text InGameCurrenctText;

    void Start()
    {
        OnInGameCurrencyChanged();
    }

    void OnEnable()
    {
        EventManager.OnInGameCurrencyChanged += OnInGameCurrencyChanged;
    }

    void OnDisable()
    {
        EventManager.OnInGameCurrencyChanged -= OnInGameCurrencyChanged;
    }

    void OnInGameCurrencyChanged()
    {
        InGameCurrency = Account.instance.InGameCurrency;
        InGameCurrenctText.text = InGameCurrency.ToString();
    }
}

/*
 * Shows a rate-the-app prompt based on stored counters. Awake hides the rate button. Unless NoRate
 * is set, it shows the button when ShowRateButton is 1 and opens the screen when AskToRate is at
 * least 3. Rate opens the store page for the bundle id, sets NoRate and closes. NotNow resets
 * AskToRate, keeps the button shown and closes.
 */
using UnityEngine;

public class RateScreen : MonoBehaviour
{

    public GameObject Screen;
    public GameObject RateButton;

    void Awake()
    {
        if (RateButton != null)
            RateButton.SetActive(false);

        if (ZPlayerPrefs.GetInt("NoRate", 0, true) == 0)
        {
            if (ZPlayerPrefs.GetInt("ShowRateButton", 0, true) == 1)
            {
                ShowRateButton();
            }

            if (ZPlayerPrefs.GetInt("AskToRate", 0, true) >= 3)
            {
                Screen.SetActive(true);
            }
        }
    }

    void ShowRateButton()
    {
        if (RateButton != null)
            RateButton.SetActive(true);
    }


    public void Rate()
    {
        Application.OpenURL("market://details?id=" + vg_interstitial.GBundleId);

        ZPlayerPrefs.SetInt("NoRate", 1);

        WelbeVel.Analytics.AnalyticsManager.CreateEvent("Social", "Pressed Rate");

        Close();
    }

    public void NotNow()
    {
        ZPlayerPrefs.SetInt("AskToRate", 0);
        ZPlayerPrefs.SetInt("ShowRateButton", 1);
        ShowRateButton();

        Close();
    }

    void Close()
    {
        Screen.SetActive(false);
    }

}

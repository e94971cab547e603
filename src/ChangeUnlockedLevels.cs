/*
 * Wires up to five buttons, each of which sets the saved number of unlocked levels to a fixed
 * value and stores it at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeUnlockedLevels : MonoBehaviour
{
    public Button Lvl4;
    public Button Lvl5;
    public Button Lvl10;
    public Button Lvl20;
    public Button Lvl30;

    /// <summary>
    /// Each button is optional; an unassigned one is skipped and gets no listener.
    /// </summary>
    void Start ()
    {
        if (Lvl4 != null)
            Lvl4.onClick.AddListener(ToLevel4);

        if (Lvl5 != null)
            Lvl5.onClick.AddListener(ToLevel5);

        if (Lvl10 != null)
            Lvl10.onClick.AddListener(ToLevel10);

        if (Lvl20 != null)
            Lvl20.onClick.AddListener(ToLevel20);

        if (Lvl30 != null)
            Lvl30.onClick.AddListener(ToLevel30);
    }

    /// <summary>
    /// Assigns rather than raises the count, so a lower button also reduces LevelsUnlocked; the
    /// other four handlers do the same with their own numbers.
    /// </summary>
    public void ToLevel4()
    {
        Account.instance.LevelsUnlocked = 4;
        Account.instance.SaveData();
    }

    public void ToLevel5()
    {
        Account.instance.LevelsUnlocked = 5;
        Account.instance.SaveData();
    }

    public void ToLevel10()
    {
        Account.instance.LevelsUnlocked = 10;
        Account.instance.SaveData();
    }

    public void ToLevel20()
    {
        Account.instance.LevelsUnlocked = 20;
        Account.instance.SaveData();
    }

    public void ToLevel30()
    {
        Account.instance.LevelsUnlocked = 30;
        Account.instance.SaveData();
    }
}

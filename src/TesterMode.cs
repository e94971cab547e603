/*
 * On Start, shows a test-build notice, sets the account to 29 unlocked levels and 100000 currency,
 * and saves with SaveData(0).
 */
using UnityEngine;
using UnityEngine.UI;

public class TesterMode : MonoBehaviour
{
    public Text ModeText;

    private void Start()
    {
        ModeText.text = "TEST MODE IS ACTIVE, DO NOT RELAESE THIS BUILD!, if nothing is unlocked restart the game";

        Account.instance.LevelsUnlocked = 29;

        Account.instance.InGameCurrency = 100000;
        Account.instance.SaveData(0);
    }
}

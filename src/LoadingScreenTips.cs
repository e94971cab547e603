/*
 * Puts a random tip into a UI Text whenever the component is enabled, avoiding the tip shown just
 * before it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class LoadingScreenTips : MonoBehaviour
{
    private static string[] Tips = new string[]
    {
        "You can double your reward in the Result Screen by watching a video ad!",
        "You can get Assist Weapons by buying them in the shop, or picking them up in the game.",
        "Endless mode lets you fight an unlimited amount of enemies and places your score on a leaderboard."
    };

    /// <summary>
    /// Static, so all instances share it; -1 means no tip has been shown yet.
    /// </summary>
    private static int lastTip = -1;
    public Text text;
    private int adCounter;

    private void OnEnable()
    {
        text.text = GetTip();
    }

    public static string GetTip()
    {
        int index = -1;

        // Rerolls until the index differs from the previous tip.
        while( index == -1 || index == lastTip  )
        {
            // The integer overload excludes the maximum, giving 0 to Tips.Length - 1.
            index = Random.Range( 0, Tips.Length );
        }

        lastTip = index;
        return Tips[index];
    }
}

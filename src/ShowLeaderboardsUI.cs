/*
 * Ties a button to the Google Play Games leaderboard. Awake registers the click handler and
 * activates the platform for Social. A click shows the leaderboard UI when signed in and otherwise
 * starts authentication.
 */
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;

public class ShowLeaderboardsUI : MonoBehaviour
{
    public Button UIButton;

    protected virtual void Awake()
    {
        UIButton.onClick.AddListener(OnClick);

        PlayGamesPlatform.Activate();


    }

    protected virtual void OnClick()
    {
        if (Social.localUser.authenticated)
        {
            Debug.Log("showing leaderboard");
            Social.ShowLeaderboardUI();
        }
        else
        {
            Debug.Log("Trying to activate");
                
            if (Social.localUser != null)
            {
                Debug.Log("Trying to authenticate");
                Social.localUser.Authenticate(Callback);
            }
        }
    }

    void Callback(bool success)
    {

    }
}

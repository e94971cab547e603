/*
 * Shows a reward video status line, and each time the Space key is released it asks VideoAdHandler
 * for a rewarded video, rewriting the text through the two result callbacks.
 */
using UnityEngine;
using UnityEngine.UI;

public class Test : MonoBehaviour
{

    public static Test Instance;

    public Text RewardVideoText;

    private void Awake()
    {
        Instance = this;
    }


    // Use this for initialization
    void Start ()
    {
        RewardVideoText.text = "Reward video status: ";
    }
	
	// Update is called once per frame
	void Update () {

        if (Input.GetKeyUp(KeyCode.Space))
        {
            // If no video is loaded, VideoAdHandler only requests one, and the text stays
            // unchanged.
            VideoAdHandler.Instance.ShowRewardVideo(GiveReward, GiveNoReward);
        }
	}

    public void GiveReward()
    {
        RewardVideoText.text = ("Reward video status: ONCOMPLETE" + " " +"Reward has been given!");
    }
    public void GiveNoReward()
    {
        RewardVideoText.text = ("Reward video status: ONFAILED" + " " + "Reward has not been given!");
    }
}

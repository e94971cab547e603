/*
 * Loads save slot 1 to label the start button Continue or New Game, then starts or resumes the
 * game and opens the main menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StartMenu : MonoBehaviour
{
	public Text StartButtonText;
	public Button StartButton;

	// Use this for initialization
	void Start ()
	{
		Account.instance.SaveFileNumber = 1;

		Account.instance.LoadData(1);

		if (Account.instance.SaveGameMade == 1)
			StartButtonText.text = "Continue";
		else
			StartButtonText.text = "New Game";

		StartButton.onClick.AddListener(StartGame);

	}
	
	public void StartGame()
	{
		if (Account.instance.SaveGameMade == 0)
        {
			// A new save is flagged and given 500 starting currency before saving, so the next
			// launch shows Continue.
			Account.instance.SaveGameMade = 1;
			Account.instance.InGameCurrency = 500;
		}
		Account.instance.SaveData(Account.instance.SaveFileNumber);

		LevelManager.instance.LoadMainMenuFromStart = true;
		LevelManager.instance.LoadMainMenu();
		
	}

	public void Quit()
	{
		LevelManager.instance.QuitGame();
	}
}

/*
 * Walks the player through the ordered Steps list. Start makes every found button non-interactable
 * except those in AlwaysActiveButtons, then shows step 0. Each step can show text and a hand
 * pointer, activate objects, disable buttons and make one button interactable, undoing the
 * previous step's objects and buttons first. A step advances when the continue button or its
 * UIButton is clicked, when an event carries its actionNum, or, for CodeInUpdate steps, when
 * Update's checks for action numbers 4, 6, 17 or 26 succeed. Action 26 makes all buttons
 * interactable again and hides the tutorial UI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class TutorialStep
{
	[Header("Show Text")]
	public bool ShowText;

	public string Text;

	[Header("Show Hand")]
	public bool ShowHand;

	public RectTransform HandPosition;

	[Header("Action to trigger next step")]
	public TutContinue nextStep;

	[Header("only needed if nextstep is buttonUI")]
	public Button UIButton;

	[Header("only needed if nextstep is action/Code")]
	public int actionNum;

	[Header("Object that needs to be activated")]
	public List<GameObject> ActivationObjects = new List<GameObject>();

	[Header("buttons that needs to be deactivated")]
	public List<Button> DeActivationButtons = new List<Button>();
}
public class TDTutorial : MonoBehaviour
{
	[Header("SET TO 0 IF NOT USED")]
	public int startTutStep;

	[Header("Add buttons that need to stay active")]
	public List<Button> AlwaysActiveButtons = new List<Button>();

	[Header("Tutorial steps")]
	public List<TutorialStep> Steps = new List<TutorialStep>();

	[Header("Objects")]
	public GameObject TutorialBox;

	public Text TutorialText;

	public RectTransform HandPointer;

	public Button ContinueButton;

	private List<Button> allButtons = new List<Button>();

	private List<GameObject> lastActivationObjects = new List<GameObject>();

	private List<Button> lastDeActivationButtons = new List<Button>();

	private int currentStep;

	private TutorialStep lastStep;

	private TDGameManager gm;

	private Button lastInteractibleButton;

	/// <summary>
	/// Cleared by the final step so Update stops running step checks.
	/// </summary>
	private bool RunCodeInUpdate = true;

	private void Start()
	{
		GetAllButtons();
		NextStep(0);
		gm = TDGameManager.instance;
	}

	private void OnEnable()
	{
		EventManager.OnNextTutorialStep += OnNextTutorialStep;
	}

	private void OnDisable()
	{
		EventManager.OnNextTutorialStep -= OnNextTutorialStep;
	}

	private void GetAllButtons()
	{
		// Unity's FindObjectsOfType returns only active buttons, so buttons inactive at Start stay
		// outside the locked set.
		allButtons = FindObjectsOfType<Button>().ToList();
		for (int i = 0; i < AlwaysActiveButtons.Count; i++)
		{
			allButtons.Remove(AlwaysActiveButtons[i]);
		}
		for (int j = 0; j < allButtons.Count; j++)
		{
			allButtons[j].interactable = false;
		}
	}

	private void Update()
	{
		if (!RunCodeInUpdate || lastStep.nextStep != TutContinue.CodeInUpdate)
		{
			return;
		}
		if (lastStep.actionNum == 4)
		{
			// Action 4: once enemies are cleared or wave 2 is reached, the spawner is disabled and
			// the step advances through the matching actionNum.
			if (gm.CurrentEnemies.Count == 0 || gm.CurrentWave == 2)
			{
				gm.Spawner.enabled = false;
				OnNextTutorialStep(4);
			}
		}
		if (lastStep.actionNum == 6)
		{
			gm.Spawner.enabled = true;
			gm.Spawner.NextWave();
			// Jumps straight to step index 17 rather than incrementing currentStep.
			NextStep(17);
		}
		if (lastStep.actionNum == 17)
		{
			// Action 17: reaching two enemies or wave 3 stops further spawning; once enemies drop
			// to zero the step advances, the camera switches to front view and
			// GameSpeed.instance.SpeedButton1 is called.
			if (gm.CurrentEnemies.Count >= 2 || gm.CurrentWave == 3)
			{
				gm.Spawner.CanSpawnNextWave = false;
				gm.Spawner.enabled = false;
			}
			else if (gm.CurrentEnemies.Count == 0)
			{
				OnNextTutorialStep(17);
				EventManager.ChangeCameraView(false);
				GameSpeed.instance.SpeedButton1();
			}
		}
		if (lastStep.actionNum == 26)
		{
			for (int i = 0; i < allButtons.Count; i++)
			{
				allButtons[i].interactable = true;
			}
			gm.Spawner.CanSpawnNextWave = true;
			gm.Spawner.enabled = true;
			gm.Spawner.NextWave();
			RunCodeInUpdate = false;
			// With endTut set, NextStep only hides the tutorial box, hand and continue button.
			NextStep(0, true);
		}
	}

	private void NextStep(int stepNum, bool endTut = false)
	{
		if (endTut)
		{
			TutorialBox.SetActive(false);
			HandPointer.gameObject.SetActive(false);
			ContinueButton.gameObject.SetActive(false);
			return;
		}
		lastStep = Steps[stepNum];
		if (lastStep.ShowText)
		{
			TutorialBox.SetActive(true);
			TutorialText.text = lastStep.Text;
		}
		else
		{
			TutorialBox.SetActive(false);
		}
		if (lastStep.ShowHand)
		{
			HandPointer.gameObject.SetActive(true);
			HandPointer.position = lastStep.HandPosition.position;
			HandPointer.rotation = lastStep.HandPosition.rotation;
			// Parenting the hand to the target keeps it following that element if it moves.
			HandPointer.parent = lastStep.HandPosition;
		}
		else
		{
			HandPointer.gameObject.SetActive(false);
		}
		// Every mode but RequiresActionToContinue hides the continue button; ContinueButton shows it
		// again below.
		if (lastStep.nextStep != TutContinue.RequiresActionToContinue)
		{
			ContinueButton.gameObject.SetActive(false);
		}
		if (lastStep.nextStep != TutContinue.ContinueByButtonUI)
		{
			// Turns off the last interactable button, then makes the step's UIButton interactable
			// if one is set.
			ToggleButton(true);
			if (lastStep.UIButton != null)
			{
				ToggleButton(false, lastStep.UIButton);
			}
		}
		// Previous step's objects are hidden before this step's are shown, so only the current
		// step's stay active.
		if (lastActivationObjects.Count != 0)
		{
			for (int i = 0; i < lastActivationObjects.Count; i++)
			{
				lastActivationObjects[i].SetActive(false);
			}
			lastActivationObjects.Clear();
		}
		if (lastStep.ActivationObjects.Count != 0)
		{
			for (int j = 0; j < lastStep.ActivationObjects.Count; j++)
			{
				lastStep.ActivationObjects[j].SetActive(true);
				lastActivationObjects.Add(lastStep.ActivationObjects[j]);
			}
		}
		// Buttons here are handled through the component's enabled flag rather than interactable.
		if (lastDeActivationButtons.Count != 0)
		{
			for (int k = 0; k < lastDeActivationButtons.Count; k++)
			{
				lastDeActivationButtons[k].enabled = true;
			}
			lastDeActivationButtons.Clear();
		}
		if (lastStep.DeActivationButtons.Count != 0)
		{
			for (int l = 0; l < lastStep.DeActivationButtons.Count; l++)
			{
				lastStep.DeActivationButtons[l].enabled = false;
				lastDeActivationButtons.Add(lastStep.DeActivationButtons[l]);
			}
		}
		switch (lastStep.nextStep)
		{
		case TutContinue.ContinueButton:
			ContinueButton.gameObject.SetActive(true);
			// The listener is removed on click, so each ContinueButton step adds and removes it
			// once.
			ContinueButton.onClick.AddListener(OnTutorialButton);
			break;
		case TutContinue.ContinueByButtonUI:
			ToggleButton(false, lastStep.UIButton);
			lastStep.UIButton.onClick.AddListener(OnUIButton);
			break;
		}
	}

	private void ToggleButton(bool turnOffLastButton = false, Button toUse = null)
	{
		// The previously remembered button is always turned off; unless turnOffLastButton is set,
		// toUse becomes interactable and is remembered.
		if (lastInteractibleButton != null)
		{
			lastInteractibleButton.interactable = false;
		}
		if (!turnOffLastButton)
		{
			lastInteractibleButton = toUse;
			toUse.interactable = true;
		}
	}

	private void OnNextTutorialStep(int number)
	{
		// Only an event whose number matches the current step's actionNum advances; any other
		// number is ignored.
		if (lastStep.actionNum == number)
		{
			currentStep++;
			NextStep(currentStep);
		}
	}

	private void OnTutorialButton()
	{
		ContinueButton.onClick.RemoveListener(OnTutorialButton);
		currentStep++;
		NextStep(currentStep);
	}

	private void OnUIButton()
	{
		lastStep.UIButton.onClick.RemoveListener(OnUIButton);
		currentStep++;
		NextStep(currentStep);
	}
}

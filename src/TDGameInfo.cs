/*
 * Drives the in-game HUD. Update polls the game manager each frame and rewrites the currency, HQ
 * health and wave labels only when a value differs from its cached copy. A change of game status
 * slides a phase banner from beyond the left edge to the screen centre, holds it for a second,
 * then sends it beyond the right edge. The early-wave button, tower menu panel and camera rotation
 * buttons slide in and out with DOTween anchored-position tweens. gm and spawner are set only when
 * the manager-loaded event fires, so the polling block waits for it; button handlers forward to
 * the manager, spawner and EventManager.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TDGameInfo : MonoBehaviour
{
	public float FaseShowTime = 5f;

	public RectTransform Header;

	public Text Currency;

	public Text HQHealth;

	public Text WaveInfo;

	public Text FaseInfo;

	public Text CameraViewInfo;

	public GameObject FaseinfoObj;

	public Button StartButton;

	public AudioSource WaveStartSound;

	public RectTransform NextWaveEarlyButton;

	public GameObject SpawnPosIcon;

	public RectTransform TowerUIRect;

	public RectTransform CameraRotateLeftBtn;

	public RectTransform CameraRotateRightBtn;

	public string CameraFrontView = "Action View";

	public string CameraTopView = "Build View";

	private GameStatus lastStatus;

	/// <summary>
	/// Starts at -100 so that, unless the manager reports exactly that, the first polled frame
	/// writes the label; the same holds for lastHealth and lastWave.
	/// </summary>
	private int lastCurrency = -100;

	private float lastHealth = -100f;

	private float maxHealth = 100f;

	private int lastWave = -100;

	private bool moveText;

	private float sWidth;

	private float sHeight;

	/// <summary>
	/// Share of screen width, in percent, that the banner starts and ends beyond the screen edges.
	/// </summary>
	private float precentageOutiseOfScreen = 60f;

	private Vector2 startPos = Vector2.zero;

	private Vector2 middlePos = Vector2.zero;

	private Vector2 endPos = Vector2.zero;

	private bool firstMove = true;

	private bool secondMove;

	private bool moving;

	private Tween BottomUITween;

	private bool TowerMenuOpen;

	private bool firstTween;

	private bool secondTween;

	private Tween tween;

	private TDGameManager gm;

	private TDSpawner spawner;

	private bool showSpawnButton;

	private bool SpawnButtonVisable;

	private float spawnButtonStartX;

	private float spawnbuttonEndX;

	private void Start()
	{
		// Seeded with GameFinishedFase so that a first status of BuildingFase or GameFase differs
		// and plays the banner.
		lastStatus = GameStatus.GameFinishedFase;
		StartButton.interactable = false;
		spawnButtonStartX = NextWaveEarlyButton.anchoredPosition.x;
		// The shown position is one button width left of the start, e.g. start x 0 and width 150
		// give -150.
		spawnbuttonEndX = NextWaveEarlyButton.anchoredPosition.x - NextWaveEarlyButton.rect.width;
	}

	private void OnEnable()
	{
		EventManager.OnGameManagerLoaded += OnGameManagerLoaded;
		EventManager.OnCameraFront += OnCameraFront;
		EventManager.OnNextWaveButtonActive += ShowSpawnButton;
	}

	private void OnDisable()
	{
		EventManager.OnGameManagerLoaded -= OnGameManagerLoaded;
		EventManager.OnCameraFront -= OnCameraFront;
		EventManager.OnNextWaveButtonActive -= ShowSpawnButton;
	}

	private void OnGameManagerLoaded(TDGameManager value)
	{
		gm = TDGameManager.instance;
		spawner = gm.Spawner;
	}

	private void Update()
	{
		if (gm)
		{
			if (gm.GoldCurrency != lastCurrency)
			{
				lastCurrency = gm.GoldCurrency;
				Currency.text = lastCurrency.ToString();
			}
			if (gm.PlayerHQHealth != lastHealth)
			{
				// The max is captured once, only when it is still the default 100 and the manager
				// reports another; a later change back to 100 is not picked up.
				if (maxHealth == 100f && gm.PlayerHQMaxHealth != 100f)
				{
					maxHealth = Mathf.FloorToInt(gm.PlayerHQMaxHealth);
				}
				// A floored value at or below zero clamps to 0; otherwise the unfloored health is
				// kept, e.g. max 250 and health 187.6 give 100/250*187.6 = 75.04, shown as "75%",
				// while -3.2 floors to -4 and shows "0%".
				lastHealth = Mathf.FloorToInt(gm.PlayerHQHealth);
				if (lastHealth <= 0f)
				{
					lastHealth = 0f;
				}
				else
				{
					lastHealth = gm.PlayerHQHealth;
				}
				HQHealth.text = Mathf.RoundToInt(100f / maxHealth * lastHealth) + "%";
			}
			if (gm.CurrentWave != lastWave)
			{
				if (gm.EndlessMode)
				{
					lastWave = gm.CurrentWave;
					WaveInfo.text = "Wave: " + lastWave;
				}
				else
				{
					lastWave = gm.CurrentWave;
					WaveInfo.text = "Wave: " + lastWave + "/" + gm.AmountOfWaves;
					// Outside endless mode every wave change hides the early-wave button.
					ShowSpawnButton(false);
				}
			}
			if (gm.Gstatus != lastStatus)
			{
				lastStatus = gm.Gstatus;
				switch (gm.Gstatus)
				{
				case GameStatus.None:
					FaseInfo.gameObject.SetActive(false);
					break;
				case GameStatus.BuildingFase:
					FaseinfoObj.SetActive(true);
					FaseInfo.text = "BUILD FASE";
					if (!moving)
					{
						PrepareMovement();
					}
					break;
				case GameStatus.GameFase:
					FaseInfo.text = "ATTACKERS\nINCOMING";
					if (!moving)
					{
						PrepareMovement();
					}
					break;
				}
			}
			// Hides the button once the spawner stops allowing an early wave while the show flag
			// is still set.
			if (!spawner.CanSpawnNextWave && showSpawnButton)
			{
				if (SpawnButtonVisable)
				{
					ShowSpawnButton(false);
				}
			}
			else if ((spawner.CanSpawnNextWave && spawner.AmountOfWaves > spawner.CurrentWave + 1 && !showSpawnButton) || ((gm.EndlessMode && spawner.CanSpawnNextWave && gm.nextEndlessModePauseWave != gm.CurrentWave && spawner.AmountOfWaves > spawner.CurrentWave + 1) || (gm.EndlessMode && spawner.CurrentWave > 1 && gm.CurrentEnemies.Count == 0 && gm.nextEndlessModePauseWave != gm.CurrentWave)))
			{
				// Reached in three cases: another wave remains and the flag is clear; endless mode
				// with an early wave allowed, not at the pause wave and another wave remaining; or
				// endless mode past wave 1 with no enemies left and not at the pause wave. With
				// AmountOfWaves 10, CurrentWave 8 passes the "another wave" test (10 > 9) but 9
				// does not.
				if (!SpawnButtonVisable)
				{
					ShowSpawnButton(true);
				}
			}
		}
		if (moveText)
		{
			// Banner and targets are compared in viewport units, so the 0.1 threshold is a tenth
			// of the screen regardless of resolution.
			Vector3 bannerViewportPos = Camera.main.ScreenToViewportPoint(FaseInfo.transform.position);
			if (firstMove)
			{
				if (!firstTween)
				{
					// The move tween is started once per leg, lasting a third of FaseShowTime (5 s
					// gives about 1.67 s); this leg snaps to whole pixels.
					tween = FaseInfo.transform.DOMove(middlePos, FaseShowTime / 3f, true);
					firstTween = true;
				}
				Vector3 middleViewportPos = Camera.main.ScreenToViewportPoint(middlePos);
				if (Vector3.Distance(bannerViewportPos, middleViewportPos) < 0.1)
				{
					firstMove = false;
					// SlowText sets secondMove after one second, so the banner rests at the centre
					// before leaving.
					StartCoroutine(SlowText());
				}
			}
			else if (secondMove)
			{
				Vector3 endViewportPos = Camera.main.ScreenToViewportPoint(endPos);
				if (!secondTween)
				{
					tween = FaseInfo.transform.DOMove(endPos, FaseShowTime / 3f, false);
					secondTween = true;
				}
				if (Vector3.Distance(bannerViewportPos, endViewportPos) < 0.1)
				{
					// Clearing moving lets the next status change call PrepareMovement again.
					moveText = false;
					secondMove = false;
					moving = false;
					FaseInfo.gameObject.SetActive(false);
				}
			}
		}
		// During the build phase the start button is usable only while the HQ is not in build
		// mode.
		if (lastStatus == GameStatus.BuildingFase && gm.TargetHQ)
		{
			if (gm.TargetHQ.BuildMode)
			{
				StartButton.interactable = false;
			}
			else
			{
				StartButton.interactable = true;
			}
		}
	}

	private void ShowSpawnButton(bool showBtn)
	{
		// Remembers a button shown while an early wave is allowed, so it is hidden once it no
		// longer is.
		showSpawnButton = showBtn && spawner.CanSpawnNextWave;
		if (showBtn)
		{
			NextWaveEarlyButton.DOAnchorPosX(spawnbuttonEndX, 1f, true);
			SpawnButtonVisable = true;
		}
		else
		{
			NextWaveEarlyButton.DOAnchorPosX(spawnButtonStartX, 1f, true);
			SpawnButtonVisable = false;
		}
	}

	public void SpawnNextWaveEarly()
	{
		showSpawnButton = false;
		ShowSpawnButton(false);
		spawner.StartNextWaveEarly();
	}

	private void PrepareMovement()
	{
		moving = true;
		sWidth = Screen.width;
		sHeight = Screen.height;
		// On a 1920x1080 screen this is 1152, so the banner starts at (-1152, 540), centres at
		// (960, 540) and ends at (3072, 540).
		float offScreenDistance = sWidth / 100f * precentageOutiseOfScreen;
		startPos = new Vector2(-offScreenDistance, sHeight / 2f);
		middlePos = new Vector2(sWidth / 2f, sHeight / 2f);
		endPos = new Vector2(sWidth + offScreenDistance, sHeight / 2f);
		// Completes any running banner tween so it cannot keep moving the banner after it is reset
		// to the start.
		tween.Complete();
		FaseInfo.transform.position = startPos;
		FaseInfo.gameObject.SetActive(true);
		firstTween = false;
		secondTween = false;
		// Resetting both tween flags and firstMove restarts the two-leg sequence in Update.
		moveText = true;
		firstMove = true;
	}

	private IEnumerator SlowText()
	{
		yield return new WaitForSeconds(1f);
		secondMove = true;
	}

	public void StartGame()
	{
		if (gm.Tutorial)
		{
			EventManager.NextTutorialStep(3);
		}
		gm.Gstatus = GameStatus.GameFase;
		RectTransform startButtonRect = StartButton.GetComponent<RectTransform>();
		// The start button is moved to the early-wave button's start X.
		startButtonRect.DOAnchorPosX(spawnButtonStartX, 1f, true);
		gm.StartGame();
	}

	public void ChangeCameraView(bool value = false)
	{
		EventManager.ChangeCameraView(value);
	}

	public void ChangeCameraRotation(bool value)
	{
		EventManager.ChangeCameraRotation(value);
	}

	private void OnCameraFront(bool value)
	{
		if (value)
		{
			CameraViewInfo.text = CameraTopView;
		}
		else
		{
			CameraViewInfo.text = CameraFrontView;
		}
		// Switching to top view force-closes an open tower menu and stops tower placement.
		if (value && TowerMenuOpen)
		{
			OpenTowerMenu(true);
			EventManager.StopPlacingTower(false);
		}
		if (value)
		{
			// Top view moves the left rotate button right and the right one left by their widths;
			// front view reverses both moves.
			CameraRotateLeftBtn.DOAnchorPosX(CameraRotateLeftBtn.anchoredPosition.x + CameraRotateLeftBtn.rect.width, 0.5f, true);
			CameraRotateRightBtn.DOAnchorPosX(CameraRotateRightBtn.anchoredPosition.x - CameraRotateRightBtn.rect.width, 0.5f, true);
		}
		else
		{
			CameraRotateLeftBtn.DOAnchorPosX(CameraRotateLeftBtn.anchoredPosition.x - CameraRotateLeftBtn.rect.width, 0.5f, true);
			CameraRotateRightBtn.DOAnchorPosX(CameraRotateRightBtn.anchoredPosition.x + CameraRotateRightBtn.rect.width, 0.5f, true);
		}
	}

	/// <summary>
	/// A normal call toggles the panel but is ignored while its tween plays. forceClose first
	/// completes any running tween and slides the panel down; the new tween then counts as playing,
	/// so the toggle below returns. Opening also asks for top view.
	/// </summary>
	public void OpenTowerMenu(bool forceClose = false)
	{
		if (forceClose && TowerMenuOpen)
		{
			if (BottomUITween != null && BottomUITween.IsPlaying())
			{
				BottomUITween.Complete();
			}
			BottomUITween = TowerUIRect.DOAnchorPosY(TowerUIRect.anchoredPosition.y - TowerUIRect.rect.height, 1f, true);
			TowerMenuOpen = false;
		}
		if (BottomUITween != null && BottomUITween.IsPlaying())
		{
			return;
		}
		if (TowerMenuOpen)
		{
			BottomUITween = TowerUIRect.DOAnchorPosY(TowerUIRect.anchoredPosition.y - TowerUIRect.rect.height, 1f, true);
			TowerMenuOpen = false;
		}
		else
		{
			BottomUITween = TowerUIRect.DOAnchorPosY(TowerUIRect.anchoredPosition.y + TowerUIRect.rect.height, 1f, true);
			TowerMenuOpen = true;
			ChangeCameraView(true);
		}
	}

	public void PlayUISound(int soundNum)
	{
		// Takes an int so it can be hooked to UI button events, then casts it to UISounds.
		AudioManager.instance.PlayUISound((UISounds)soundNum);
	}

	public void SkipTutorial()
	{
		gm.Gstatus = GameStatus.GameFinishedFase;
		gm.EndTime = Time.time;
		// Ends the game as a tutorial end with no delay.
		gm.StartCoroutine(gm.EndWithDelay(GameEndStatus.TutorialEnd, 0f));
	}
}

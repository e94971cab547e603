/*
 * Keeps a cycle of generated daily rewards saved as JSON in ZPlayerPrefs and shows one button per
 * reward. CheckRewardsState loads the data when it is missing, unlocks the next reward once the
 * stored unlock time has passed, starts a new cycle when every reward is collected, and saves.
 * Awake builds the buttons before OnEnable calls UpdateUI, which runs that check and then
 * refreshes each button from the save data. Clicking an unlocked button claims it through
 * DailyRewardsData, and the completion callback marks it collected, refreshes the UI and may close
 * the window.
 */
using System.Runtime.Serialization;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using XMLDATA.Serialize;
using WelbeVel.TimeTools;
using WelbeVel.UI;

namespace WelbeVel.DailyReward
{
	public class DailyRewardsUI : MonoBehaviour 
	{
		public DailyRewardsData		DailyRewardsData;

		[Space]
		public DailyRewardCollectButton 	CollectButtonPrefab;
		public Transform					SpawnParent;

		[Space]
		public DailyRewardCollectButton		FinalCollectButton;
		public Text							DaysCountDown;
		public GameObject					DaysCountDownObject;
		[Space]
		public ScrollRect					ScrollRect;
		[Header("Localization")]
		[TermsPopup]
		public string						DaysToGoLocalization = "Daily Rewards/DaysToGo";
		[TermsPopup]
		public string						DayToGoLocalization = "Daily Rewards/DayToGo";

		[Header("Settings")]
		public	int							MaxDays = 5;

		[MenuName]
		public  string						DailyRewardMenuName;
		public  bool						CloseWindowAfterClaim;

		/// <summary>
		/// Null until Load runs; CheckRewardsState loads it on demand.
		/// </summary>
		protected		RewardsSaveData		_saveData;
		/// <summary>
		/// Holds MaxDays spawned buttons plus FinalCollectButton at index MaxDays, matching the
		/// MaxDays+1 generated rewards.
		/// </summary>
		protected		DailyRewardCollectButton[]	_collectButtons;
		/// <summary>
		/// Index of the button whose claim effect is still running, or -1 for none; UpdateUI skips
		/// it so its state is not redrawn before the callback.
		/// </summary>
		protected		int					_effectWaitButton = -1;

		/// <summary>
		/// Set when a new cycle is generated; UpdateUI plays the glow once and then clears it.
		/// </summary>
		protected		bool				_showNewRewardsFx;
		protected		bool				_needsASave;
		protected		Tween				_closeWindow;

		[System.Serializable]
		[DataContract]
		public class RewardsSaveData
		{
			[DataMember]
			public GeneratedRewardSaveData[]		GenerateRewards;
			[DataMember]
			public int								Day;
			[DataMember]
			public long								LastUnlockTime;
		}

		protected void Awake()
		{
			CreateButtons();
		}

		protected void OnEnable() {
			UpdateUI(true);
		}

		protected void OnDisable() {
			if( _closeWindow 	!= null)
			{
				_closeWindow.Kill();
				
			}
		}

		public bool CheckRewardsState()
		{
			// When this key reads 0, it is set to 1 and this object is deactivated; the state
			// check still continues below.
			if(ZPlayerPrefs.GetInt("DailyRewardsNewGame") == 0)
			{
				ZPlayerPrefs.SetInt("DailyRewardsNewGame", 1);
				gameObject.SetActive(false);
			}

			if(_saveData == null)
			{
				Load();
			}

			if(_saveData.GenerateRewards == null)
			{
				_saveData.GenerateRewards = DailyRewardsData.GenerateRewards(_saveData.Day, MaxDays+1);
			}

			bool allCollected = true;
			// True once the current UTC time has passed the stored unlock time, compared in ticks.
			bool raiseDate = (_saveData.LastUnlockTime < ProtectedTime.GetUTCTime().Ticks);
			bool lastDate = raiseDate;
			bool hasReward = false;

			// Only the first Locked reward is unlocked, because raiseDate is cleared, so each
			// elapsed unlock time opens at most one reward.
			for(int i=0; i<_saveData.GenerateRewards.Length; i++)
			{
				if(_saveData.GenerateRewards[i].State != RewardState.Collected)
				{
					allCollected = false;
				}
				if(raiseDate && _saveData.GenerateRewards[i].State == RewardState.Locked)
				{
					raiseDate = false;
					_saveData.GenerateRewards[i].State = RewardState.UnLocked;
				}
				if(_saveData.GenerateRewards[i].State == RewardState.UnLocked)
				{
					hasReward = true;
				}
			}

			if(allCollected)
			{
				_saveData.GenerateRewards = DailyRewardsData.GenerateRewards(_saveData.Day, MaxDays + 1);
				// Advances the day offset by one cycle: with MaxDays 5 and Day 0, Day becomes 6
				// and the buttons then show days 7 to 12.
				_saveData.Day += MaxDays + 1;
				lastDate = true;
				_needsASave = true;
				_showNewRewardsFx = true;

				for (int i = 0; i < _saveData.GenerateRewards.Length; i++)
				{
					if(raiseDate && _saveData.GenerateRewards[i].State == RewardState.Locked)
					{
						raiseDate = false;
						_saveData.GenerateRewards[i].State = RewardState.UnLocked;
						hasReward = true;
						break;
					}
				}
			}

			// Runs after an elapsed unlock time or a new cycle, and sets the next unlock to one
			// day after now, not one day after the previous unlock.
			if(lastDate)
			{
				_saveData.LastUnlockTime = ProtectedTime.GetUTCTime().AddDays(1).Ticks;
				_needsASave = true;
			}
			if(_needsASave)
			{
				Save();
			}
			return hasReward;
		}

		protected void SetDaysCountDown(int index)
		{
			if(DaysCountDown != null)
			{
				// The singular term is used for 0 and 1, and the plural above 1.
				DaysCountDown.text = index + " " + ScriptLocalization.Get((index > 1)?DaysToGoLocalization: DayToGoLocalization);
			}

			if (DaysCountDownObject != null)
			{
				DaysCountDownObject.SetActive(index>0);
			}
		}

		protected virtual void CreateButtons()
		{
			_collectButtons = new DailyRewardCollectButton[MaxDays+1];

			for(int i=0; i<MaxDays; i++)
			{
				_collectButtons[i] = Instantiate(CollectButtonPrefab, Vector3.zero, Quaternion.identity, SpawnParent);
				_collectButtons[i].transform.localScale = Vector3.one;
				var rectTransform = _collectButtons[i].GetComponent<RectTransform>();
				// Zeroes local z after instantiating under SpawnParent, keeping x and y.
				rectTransform.localPosition = new Vector3(rectTransform.localPosition.x, rectTransform.localPosition.y, 0f);
				SetupButton(i);
			}
				
			_collectButtons[MaxDays] = FinalCollectButton;
			SetupButton(MaxDays);
		}
		protected void SetupButton(int index)
		{
			_collectButtons[index].ButtonIndex = index;
			int tempInt = index;
			// Each handler captures its own copy of the index, so a click reports the button's
			// position in the array.
			_collectButtons[index].OnClick += () => {OnCollectButtonClick(tempInt);};
		}

		protected void UpdateUI(bool focusScrollRect=false)
		{
			CheckRewardsState();
			// The delay steps by 0.8 for each non-collected reward before a button: states
			// Collected, UnLocked, Locked give delays 0.8, 0.8 and 1.6.
			int unlockDelay = 1;
			int daysToGo = 0;
			for(int i=0; i<_collectButtons.Length; i++)
			{
				if(_effectWaitButton == i)
				{
					continue;
				}

				// If there are fewer rewards than buttons, this returns before the countdown
				// update and leaves _showNewRewardsFx set.
				if( i >= _saveData.GenerateRewards.Length)
				{
					return;
				}
				GeneratedRewardSaveData generatedReward = _saveData.GenerateRewards[i];
				RewardBase reward = DailyRewardsData.GetReward(generatedReward);
				DailyRewardCollectButton collectButton = _collectButtons[i];

				collectButton.SetDay(_saveData.Day + i + 1);
				collectButton.UnlockDelay = unlockDelay * 0.8f;
				collectButton.SetIcon(reward.GetIcon(generatedReward), reward.ImageScale);
				collectButton.SetItemAmountText(reward.GetItemAmount(generatedReward));
				collectButton.SetName(reward.GetName(generatedReward));
				collectButton.Setstate(generatedReward.State);

				if(_showNewRewardsFx)
				{
					collectButton.PlayGlowEffect();
				}
				// Only the first unlocked reward is scrolled to, because the flag is cleared here.
				if(focusScrollRect && generatedReward.State == RewardState.UnLocked)
				{
					FocusScrollRect(collectButton.transform as RectTransform);
					focusScrollRect = false;
				}
				if(generatedReward.State != RewardState.Collected)
				{
					unlockDelay ++;
				}
				if(generatedReward.State == RewardState.Locked)
				{
					daysToGo ++;
				}
			}

			SetDaysCountDown(daysToGo);
				
			_showNewRewardsFx = false;
		}

		public void FocusScrollRect(RectTransform item)
		{
			if(ScrollRect == null || ScrollRect.content == null || item == null)
			{
				return;
			}
			// After 0.3 seconds and a forced layout pass, the item's x over the content width,
			// clamped to 0 to 1, becomes the horizontal scroll: x 300 over width 1200 gives 0.25.
			DOVirtual.DelayedCall(0.3f, () =>
			{
				Canvas.ForceUpdateCanvases();
				var contentSize = ScrollRect.content.sizeDelta;
				var scrollAmount = Mathf.Clamp01( item.anchoredPosition.x/ Mathf.Abs(contentSize.x));
				ScrollRect.normalizedPosition = new Vector2(scrollAmount, 0);
			});
		}

#region Save & Load
		public void Load()
		{
			// A null result falls back to empty data with Day 0 and no rewards, so
			// CheckRewardsState generates a fresh cycle.
			_saveData = SerializeToString.JsonDeserializeFromString<RewardsSaveData>(ZPlayerPrefs.GetString("DailyRewardsUI")) ?? new RewardsSaveData();
		}
		public void Save()
		{
			ZPlayerPrefs.SetString("DailyRewardsUI", SerializeToString.JsonSerializeToString(_saveData));
			_needsASave = false;
		}
#endregion

#region Button Functions
		protected void OnCollectButtonClick(int index)
		{
			GeneratedRewardSaveData generatedReward = _saveData.GenerateRewards[index];
			DailyRewardCollectButton collectButton = _collectButtons[index];
			RewardBase reward = DailyRewardsData.GetReward(generatedReward);

			// Only unlocked rewards respond. The first icon's world position is passed to the
			// claim as the effect origin.
			if(generatedReward.State == RewardState.UnLocked)
			{
				_needsASave = true;
				_effectWaitButton = index;
				DailyRewardsData.ClaimReward(generatedReward, (collectButton.Icons[0].GetComponent<RectTransform>()).position, ()=>
				{
					_effectWaitButton = -1;
					collectButton.Setstate(RewardState.Collected);
					UpdateUI();
					TryToCloseWindow();
				});

				Debug.LogWarning("Disabled Firebase.analytics");
				// The event name uses the cycle's Day offset, not the clicked button's day.
				WelbeVel.Analytics.AnalyticsManager.CreateEvent("DailyLogin_Day_"+ _saveData.Day + "_ItemName_"+reward.GetName(generatedReward), string.Empty);
			}
		}
#endregion

		/// <summary>
		/// With CloseWindowAfterClaim set and no unlocked rewards left, this hides the window 1.5
		/// seconds later on unscaled time. OnDisable kills that tween.
		/// </summary>
		protected void TryToCloseWindow()
		{
			bool shouldCloseWindow = true;

			if (CloseWindowAfterClaim == false)
				return;

			for (int item = 0; item < _saveData.GenerateRewards.Length; item++)
			{
				if (_saveData.GenerateRewards[item].State == RewardState.UnLocked)
					shouldCloseWindow = false;
			}

			if (shouldCloseWindow)
			{
				_closeWindow = DOVirtual.DelayedCall(1.5f, () =>
				{
					gameObject.SetActive(false);
				}).SetUpdate(true);
			}
		}
	}
}

/*
 * Awake finds a DailyRewardsUI when none is assigned and asks it whether a reward is unlocked. If
 * one is, it opens that UI after DelayTime on an unscaled-time tween, but only while
 * ZenmerexMenuManager.Instance exists. Reset cancels the pending open, clears the flag and hides
 * the UI.
 */
using DG.Tweening;
using UnityEngine;
using WelbeVel.UI;

namespace WelbeVel.DailyReward {

	public class DailyRewardInitialize : MonoBehaviour {
		public float		DelayTime	= 1f;
		public DailyRewardsUI DailyRewardsUI;

		/// <summary>
		/// Static, so every instance shares it. The first positive check blocks later auto-opens
		/// until Reset clears it.
		/// </summary>
		public static		bool		_showOnlyOnes;
		protected			Tween		_openMenuDelay;

		public virtual void Reset() {
			if( _openMenuDelay 	!= null)
			{
				_openMenuDelay.Kill();
				
			}
			_showOnlyOnes = false;
			DailyRewardsUI.gameObject.SetActive( false);
		}
		
		protected virtual void Awake() {
			if(DailyRewardsUI == null)
			{
				DailyRewardsUI = FindObjectOfType<DailyRewardsUI>();
			}
			if(DailyRewardsUI == null)
			{
				return;
			}
			if(!_showOnlyOnes && DailyRewardsUI.CheckRewardsState())
			{
				_showOnlyOnes = true;
				_openMenuDelay = DOVirtual.DelayedCall(DelayTime, () =>
				{
					if(ZenmerexMenuManager.Instance != null)
					{
						DailyRewardsUI.gameObject.SetActive(true);
					}
				}).SetUpdate(true);
			}
		}
	}
}

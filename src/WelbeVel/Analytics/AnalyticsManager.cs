/*
 * Static wrapper that sends analytics to two backends: purchases and the user's gender and birth
 * year go to Unity Analytics, while screens and events go to Firebase Analytics. An event comes
 * either as a free-form category and name, or as an AnalyticsEventType whose case decides the
 * Firebase event and how the extra data values are read.
 */
using Firebase.Analytics;
using UnityEngine.Analytics;
namespace WelbeVel.Analytics
{
	public static class AnalyticsManager
	{
		private const string ParameterHardCurrency = "hard_currency";

        /// <summary>
        /// account caches Account.instance on first read; while that instance is null, each read
        /// looks it up again.
        /// </summary>
        private static Account acc;
        public static bool IsTutorial = false;
        private static Account account
        {
            get
            {
                if (acc == null)
                {
                    acc = Account.instance;
                }
                return acc;
            }
        }

        public static void Transaction(string productID, decimal amount, string currency)
		{
			UnityEngine.Analytics.Analytics.Transaction(productID, amount, currency);
		}

		public static void SetGender(Gender gender)
		{
			UnityEngine.Analytics.Analytics.SetUserGender(gender);
		}

		public static void SetUserBirthYear(int birthYear)
		{
			UnityEngine.Analytics.Analytics.SetUserBirthYear(birthYear);
		}

		public static void CreateScreen(string Name)
		{
            // The screen class is left empty; only the screen name is set.
            FirebaseAnalytics.SetCurrentScreen(string.Empty, Name);
        }

		public static void CreateEvent(string Category, string Name)
		{
            // Example: CreateEvent("SpinWheel Changed", " Daily Spins") logs the event "SpinWheel
            // Changed" with one parameter named " Daily Spins" set to 1. A null or empty name logs
            // the category with an empty parameter name and value.
            if (string.IsNullOrEmpty(Name))
            {
                FirebaseAnalytics.LogEvent(Category, string.Empty, string.Empty);
                return;
            }
            FirebaseAnalytics.LogEvent(Category, new Parameter(Name, 1));
        }

		public static void CreateEvent(AnalyticsEventType type, params object[] data)
		{
			// data is read by position and unboxed with casts, so each case needs its items with
			// exactly those types. A long or float where an int is read throws
			// InvalidCastException, and too few items throw IndexOutOfRangeException. Cases that
			// only break log nothing.
			switch (type)
            {
                case AnalyticsEventType.None:
                    break;
                case AnalyticsEventType.LevelUp:
                    break;
                case AnalyticsEventType.EarnCurrency:
                    // EarnCurrency expects data[0] to be the currency name (string) and data[1]
                    // the amount (int).
                    FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventEarnVirtualCurrency, new Parameter(FirebaseAnalytics.ParameterVirtualCurrencyName, (string)data[0]),
                        new Parameter(FirebaseAnalytics.ParameterValue, (int)data[1]));
                    break;
                case AnalyticsEventType.SpendCurrency:
                    // SpendCurrency expects the item name, then the currency name, then the amount
                    // as an int.
                    FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventSpendVirtualCurrency, new Parameter(FirebaseAnalytics.ParameterItemName, (string)data[0]),
                        new Parameter(FirebaseAnalytics.ParameterVirtualCurrencyName, (string)data[1]),
                        new Parameter(FirebaseAnalytics.ParameterValue, (int)data[2]));
                    break;
                case AnalyticsEventType.RewardVideo:
                    break;
                case AnalyticsEventType.TutorialBegin:
                    FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventTutorialBegin);
                    break;
                case AnalyticsEventType.TutorialComplete:
                    FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventTutorialComplete);
                    break;
                case AnalyticsEventType.DailySpin:
                    break;
                case AnalyticsEventType.NewGame:
                    break;
                case AnalyticsEventType.ContinueGame:
                    break;
                case AnalyticsEventType.PresentOffer:
                    // PresentOffer expects only the item name.
                    FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventPresentOffer, new Parameter(FirebaseAnalytics.ParameterItemName, (string)data[0]));
                    break;
                case AnalyticsEventType.TutorialSkip:
                    // Uses a literal event name rather than a FirebaseAnalytics constant.
                    FirebaseAnalytics.LogEvent("tutorial_skip");
                    break;
              default:
				break;
			}
        }
    }
}

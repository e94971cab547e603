// Stand-in for Firebase (App, Analytics, Messaging): no server. Analytics events are printed with
// their parameters; messages come from the host's `push` command, as a push server would send them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
    public enum DependencyStatus { Available, UnavailableDisabled, UnavailableInvalid, UnavailableMissing, UnavailableOther }

    public class FirebaseApp
    {
        /// <summary>
        /// Every call in this stub reports Available at once, whereas the Firebase SDK checks the
        /// device's Google Play services and can report one of the Unavailable states.
        /// </summary>
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync() { return Task.FromResult(DependencyStatus.Available); }
    }
}

namespace Firebase.Analytics
{
    public class Parameter
    {
        public readonly string Name;
        public readonly object Value;
        /// <summary>
        /// The Firebase Parameter also has a constructor for double values, which this stub lacks.
        /// </summary>
        public Parameter(string name, string value) { Name = name; Value = value; }
        public Parameter(string name, long value) { Name = name; Value = value; }
        public override string ToString() { return Name + "=" + Value; }
    }

    public static class FirebaseAnalytics
    {
        public const string EventEarnVirtualCurrency = "earn_virtual_currency";
        public const string EventSpendVirtualCurrency = "spend_virtual_currency";
        public const string EventTutorialBegin = "tutorial_begin";
        public const string EventTutorialComplete = "tutorial_complete";
        public const string EventPresentOffer = "present_offer";
        public const string ParameterVirtualCurrencyName = "virtual_currency_name";
        public const string ParameterValue = "value";
        public const string ParameterItemName = "item_name";
        public static readonly List<string> Logged = new List<string>();

        static void Print(string line) { Logged.Add(line); Debug.Log("Analytics: " + line); }
        public static void LogEvent(string name) { Print(name); }
        public static void LogEvent(string name, params Parameter[] parameters) { Print(name + " " + string.Join(" ", parameters.Select(p => p.ToString()))); }
        public static void LogEvent(string name, string parameterName, string parameterValue) { Print(name + (string.IsNullOrEmpty(parameterName) ? "" : " " + parameterName + "=" + parameterValue)); }
        public static void SetCurrentScreen(string screenName, string screenClass) { Print("screen " + screenName + " " + screenClass); }
    }
}

namespace Firebase.Messaging
{
    public class FirebaseNotification { public string Title, Body; }

    public class FirebaseMessage
    {
        public IDictionary<string, string> Data = new Dictionary<string, string>();
        public FirebaseNotification Notification;
        public string MessageId;
    }

    public class MessageReceivedEventArgs : EventArgs
    {
        public MessageReceivedEventArgs(FirebaseMessage msg) { Message = msg; }
        public FirebaseMessage Message { get; private set; }
    }

    public class TokenReceivedEventArgs : EventArgs
    {
        public TokenReceivedEventArgs(string token) { Token = token; }
        public string Token { get; private set; }
    }

    public static class FirebaseMessaging
    {
        static EventHandler<TokenReceivedEventArgs> token;
        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;
        // A new listener is handed this device's registration token on the next frame.
        public static event EventHandler<TokenReceivedEventArgs> TokenReceived
        {
            add { token += value; Engine.Post(() => value(null, new TokenReceivedEventArgs("local-device-token"))); }
            remove { token -= value; }
        }
        /// <summary>
        /// The topic is ignored here, so Deliver reaches every MessageReceived listener, whereas
        /// Firebase delivers a topic's messages only to devices subscribed to that topic.
        /// </summary>
        public static void Subscribe(string topic) { }

        // Host side: a push message with this data arrives.
        public static void Deliver(IDictionary<string, string> data, string title = null, string body = null)
        {
            var msg = new FirebaseMessage { Data = new Dictionary<string, string>(data), MessageId = Guid.NewGuid().ToString("N") };
            if (title != null || body != null) msg.Notification = new FirebaseNotification { Title = title, Body = body };
            MessageReceived?.Invoke(null, new MessageReceivedEventArgs(msg));
        }
    }
}

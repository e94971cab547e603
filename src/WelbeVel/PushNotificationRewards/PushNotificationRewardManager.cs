/*
 * Turns data pairs carried in push messages into stored rewards and keeps them in ZPlayerPrefs as
 * JSON. Each message loads the list if needed, logs one analytics event per pair and appends one
 * reward per pair, copying the notification's title and body. It then fires OnNotificationReward
 * and saves. RewardData is a static cache: Load reads storage only while it is null, and Save
 * writes the whole list back.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;
using XMLDATA.Serialize;
using Firebase.Messaging;
using EventParameter = Firebase.Analytics.Parameter;
using WelbeVel;

namespace WelbeVel.PushNotificationRewards
{
    [Serializable]
    [DataContract]
    public class PushNotificationRewardData
    {
        [DataMember]
        public string Key;
        [DataMember]
        public string Value;
        [DataMember]
        public string Title;
        [DataMember]
        public string Body;
    }

    /// <summary>
    /// The saved rewards: JsonUtility reads and writes an object, not a list.
    /// </summary>
    [Serializable]
    public class PushNotificationRewardSave
    {
        public List<PushNotificationRewardData> RewardData;
    }

    public class PushNotificationRewardManager : Singleton<PushNotificationRewardManager>
    {
        public static Action OnNotificationReward;

        /// <summary>
        /// Null until Load runs; callers must call Load before reading or adding to it.
        /// </summary>
        public static List<PushNotificationRewardData> RewardData;

        protected override void Ini()
        {
            FirebaseMessaging.MessageReceived += this.OnMessageReceived;
        }

        public void OnDestroy()
        {
            FirebaseMessaging.MessageReceived -= this.OnMessageReceived;
        }

        /// <summary>
        /// Splits on '_' and returns the second part. "chest_normal" gives "normal", "a_b_c" gives
        /// "b", and a key without '_' gives string.Empty.
        /// </summary>
        public static string GetKeyValue(string key)
        {
            string[] _strs = key.Split('_');
            if (_strs == null || _strs.Length == 1) return string.Empty;
            return _strs[1];
        }

        /// <summary>
        /// Returns the part before the first '_': "chest_normal" gives "chest".
        /// </summary>
        public static string GetKey(string key)
        {
            string[] _strs = key.Split('_');
            if (_strs == null || _strs.Length == 1) return string.Empty;
            return _strs[0];
        }

        /// <summary>
        /// Adds one "chest_normal" reward of value "1" and saves it before notifying listeners.
        /// </summary>
        public static void DebugGetChest()
        {
            Load();
            PushNotificationRewardData data = new PushNotificationRewardData();
            data.Key = "chest_normal";
            data.Value = "1";
            RewardData.Add(data);
            Save();
            if (OnNotificationReward != null) OnNotificationReward();
        }

        public static void Load()
        {
            // Reads storage only on the first call. If nothing can be deserialized, or the save
            // holds no list, an empty list is used.
            if (RewardData == null)
            {
                string _pushReward = ZPlayerPrefs.GetString("PushNotificationReward", string.Empty);
                PushNotificationRewardSave _save = SerializeToString.JsonDeserializeFromString<PushNotificationRewardSave>(_pushReward);
                if (_save != null) RewardData = _save.RewardData;
                if (RewardData == null) RewardData = new List<PushNotificationRewardData>();
            }
        }

        public static void Save()
        {
            // Writes RewardData as it is, so Load must have run first.
            ZPlayerPrefs.SetString("PushNotificationReward", SerializeToString.JsonSerializeToString(new PushNotificationRewardSave { RewardData = RewardData }));
            ZPlayerPrefs.Save();
        }

        public virtual void OnMessageReceived(object sender, MessageReceivedEventArgs e)
        {
            Load();
            FirebaseNotification _notification = e.Message.Notification;
            // A message with no data pairs adds nothing but still notifies listeners and saves.
            foreach (KeyValuePair<string, string> _kpValue in e.Message.Data)
            {
                EventParameter[] _ps = new EventParameter[1];
                // The parameter joins key and value with a space: key "chest_normal" and value "1"
                // give "chest_normal 1".
                _ps[0] = new EventParameter("key_value", _kpValue.Key + " " + _kpValue.Value);
                Firebase.Analytics.FirebaseAnalytics.LogEvent("notification_gifts", _ps);

                PushNotificationRewardData _data = new PushNotificationRewardData();
                _data.Value = _kpValue.Value;
                _data.Key = _kpValue.Key;
                // Data-only messages have no notification, so Title and Body stay null.
                _data.Title = _notification != null ? _notification.Title : null;
                _data.Body = _notification != null ? _notification.Body : null;
                RewardData.Add(_data);
            }
            // Listeners run before Save, so they see the new rewards in memory before those
            // rewards are written to storage.
            if(OnNotificationReward != null) OnNotificationReward();
            Save();
        }
    }
}

/*
 * Bridges Firebase Cloud Messaging into the game. Awake checks Firebase dependencies
 * asynchronously, and only when they are Available does Register attach the static token and
 * message handlers. A received token is stored in RegistrationId and triggers a subscription to
 * each topic in TOPICS. A message whose notification has a non-empty title and body is forwarded
 * to a static Android Java method through the instance captured in Awake. Any non-null message
 * raises a flag that CheckNotificationReceivedFlag reads and clears.
 */
using System;
using Firebase;
using Firebase.Messaging;
using UnityEngine;

public class FCMBridge : MonoBehaviour
{
    /// <summary>
    /// Subscribed again on every token event, so a refreshed token re-subscribes to the same
    /// topics.
    /// </summary>
    private static string[] TOPICS = {"global"};

    public static string RegistrationId { get; protected set; }

    private static FCMBridge instance;
    private AndroidJavaClass javaClass;

    /// <summary>
    /// Read-and-clear: returns true once after one or more messages and then false until another
    /// message arrives, so three messages between two calls still give a single true.
    /// </summary>
    public static bool CheckNotificationReceivedFlag() 
    {
        var wasReceived = isNotificationReceived;
        if(isNotificationReceived) 
        {
            isNotificationReceived = false;
        }
        return wasReceived;
    }
    
    private static bool isNotificationReceived = false;
    /// <summary>
    /// Stays UnavailableOther until the dependency check completes.
    /// </summary>
    private DependencyStatus dependencyStatus = DependencyStatus.UnavailableOther;
    void Awake() 
    {
        Debug.Log ("FCMBridge: Awaken");
        instance = this;
        // Created once here; OnMessageReceived reaches it through the static instance, so a
        // message handled before Awake has run would find instance null.
        javaClass = new AndroidJavaClass("com.dalderio.fcmclient.FCMManager");
        DontDestroyOnLoad(this);
        // The continuation stores the result and attaches the handlers only when Firebase is
        // usable; otherwise it just logs the status.
        FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(
            task => {
                dependencyStatus = task.Result;
                if (dependencyStatus == DependencyStatus.Available) 
                {
                    Register();
                }
                else 
                {
                    Debug.LogError("Could not resolve all Firebase dependencies: " + dependencyStatus);
                }
           }
        );
    }

    private void Register()
    {
        Debug.Log ("FCMBridge: Registering Firebase callbacks !!!");
        FirebaseMessaging.TokenReceived += OnTokenReceived;
        FirebaseMessaging.MessageReceived += OnMessageReceived;
    }

    /// <summary>
    /// Removing a delegate that was never added does nothing in C#, so this is harmless when
    /// Register did not run.
    /// </summary>
    void OnDestroy() 
    {
        FirebaseMessaging.MessageReceived -= OnMessageReceived;
        FirebaseMessaging.TokenReceived -= OnTokenReceived;
    }

    private static void OnTokenReceived(object sender, TokenReceivedEventArgs token) 
    {
        Debug.Log("Received FCM Token");
        RegistrationId = token.Token;
        foreach (string topic in TOPICS) 
        {
            FirebaseMessaging.Subscribe(topic);
        }
    }

    private static void OnMessageReceived(object sender, MessageReceivedEventArgs messageReceivedEvent) 
    {
        Debug.Log("FCMBridge: Message callback received !!");
        FirebaseMessage msg = messageReceivedEvent.Message;
        if(null != msg) 
        {
            FirebaseNotification n = messageReceivedEvent.Message.Notification;
            if(null != n) 
            {
                string title = n.Title;
                string body = n.Body;
                // Both fields must be non-empty for the Java call, but a notification missing
                // either one still sets the flag below.
                if(!string.IsNullOrEmpty(title) && !string.IsNullOrEmpty(body)) 
                {
                    instance.javaClass.CallStatic("sendNotification", new object[] { title, body });
                }
            }
            // Set for any non-null message, including a data-only message that has no
            // notification.
            isNotificationReceived = true;
        }
    }
}

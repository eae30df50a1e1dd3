// Plain stand-in for the push-notification plug-in (NativeGCM, NativeGCMAgent, NativeNotificationAgent).
// No push service is reached: registration answers at once with an id made from the sender id and the
// device id, and the host raises received and tapped notifications.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class NativeGCMAgent
{
	private static GameObject retained;

	public static event Action<string> OnDeviceRegistered;
	public static event Action<string> OnFailedToRegisterDevice;
	public static event Action OnDeviceUnregistered;
	public static event Action<string> OnFailedToUnregisterDevice;
	public static event Action<string> OnMessageSentToCloud;
	public static event Action<string, string> OnFailedToSendMessageToCloud;
	public static event Action<string, string> OnDeviceRegistrationIdPosted;
	public static event Action<string, string> OnFailedToPostDeviceRegistrationId;
	public static event Action<Dictionary<string, string>> OnNotificationReceived;

	/// <summary>Keeps the first object across scene loads and destroys later copies.</summary>
	public static void RetainGameObject(ref bool instanceFound, GameObject gameObject, string[] keep)
	{
		Retain(ref instanceFound, ref retained, gameObject);
	}

	internal static void Retain(ref bool instanceFound, ref GameObject first, GameObject gameObject)
	{
		if (instanceFound && first != null && first != gameObject)
		{
			UnityEngine.Object.Destroy(gameObject);
			return;
		}
		instanceFound = true;
		first = gameObject;
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
	}

	internal static void DeviceRegistered(string registrationId)
	{
		if (OnDeviceRegistered != null) OnDeviceRegistered(registrationId);
	}

	/// <summary>Host side: a notification arrives.</summary>
	public static void NotificationReceived(Dictionary<string, string> notification)
	{
		if (OnNotificationReceived != null) OnNotificationReceived(notification);
	}
}

public class NativeGCM
{
	private static NativeGCM instance;
	private string[] senderIds = new string[0];

	public static NativeGCM Instance()
	{
		if (instance == null) instance = new NativeGCM();
		return instance;
	}

	public void Init(string[] senderIds, bool showNotifications, string serverLink)
	{
		this.senderIds = senderIds;
	}

	public void RegisterDevice()
	{
		NativeGCMAgent.DeviceRegistered(string.Join("-", senderIds) + "-" + SystemInfo.deviceUniqueIdentifier);
	}
}

public static class NativeNotificationAgent
{
	private static GameObject retained;

	public static event Action<Dictionary<string, string>> OnNotificationClicked;

	public static void RetainGameObject(ref bool instanceFound, GameObject gameObject, string[] keep)
	{
		NativeGCMAgent.Retain(ref instanceFound, ref retained, gameObject);
	}

	/// <summary>Host side: the user taps a notification.</summary>
	public static void NotificationClicked(Dictionary<string, string> notification)
	{
		if (OnNotificationClicked != null) OnNotificationClicked(notification);
	}
}

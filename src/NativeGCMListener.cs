/*
 * Sets up push registration through NativeGCM and logs the plugin's callbacks. Awake hands the
 * static _instanceFound flag and this GameObject to NativeGCMAgent.RetainGameObject and creates
 * the NativeGCM instance. Start initialises it with vg_interstitial.GAndroidPushNotId and
 * vg_interstitial.houseadslink, then registers the device. OnEnable and OnDisable attach and
 * detach handlers on NativeGCMAgent's static events. A registration id is sent to the server, and
 * the other handlers only log while _debug is true.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// Attach this component to your main scene, you could optinally use this listener to get notifications on Notification Plugin events
/// Make sure this component exists in your scene.
/// Do not remove this component if you want to use Notification PLugin.
/// </summary>
public class NativeGCMListener : MonoBehaviour
{
	/// <summary>
	/// Never changed in this class, so every handler logs.
	/// </summary>
	private bool _debug = true;
	
	/// <summary>
	/// Static, so it is shared by all instances of this listener and passed by reference for
	/// RetainGameObject to read and update.
	/// </summary>
	private static bool _instanceFound = false;
	
	public NativeGCMListener()
	{}
	
	private void Awake()
	{
		NativeGCMAgent.RetainGameObject(ref _instanceFound, this.gameObject, null);
		NativeGCM.Instance();
	}
	
	private void Start()
	{
        // Init takes an array, so the single id is wrapped in a one-element array.
        string[] d = new string[] { System.String.Empty };
        d[0] = vg_interstitial.GAndroidPushNotId;
        Debug.Log("startup " + d[0]);
        NativeGCM.Instance().Init(d, true, vg_interstitial.houseadslink);
		// Called only after Init on the same instance.
		NativeGCM.Instance().RegisterDevice();
	}
	
	private void OnEnable()
	{
		NativeGCMAgent.OnDeviceRegistered += OnDeviceRegistered;
		NativeGCMAgent.OnFailedToRegisterDevice += OnFailedToRegisterDevice;
		NativeGCMAgent.OnDeviceUnregistered += OnDeviceUnregistered;
		NativeGCMAgent.OnFailedToUnregisterDevice += OnFailedToUnregisterDevice;
		NativeGCMAgent.OnMessageSentToCloud += OnMessageSentToCloud;
		NativeGCMAgent.OnFailedToSendMessageToCloud += OnFailedToSendMessageToCloud;
		NativeGCMAgent.OnDeviceRegistrationIdPosted += OnDeviceRegistrationIdPosted;
		NativeGCMAgent.OnFailedToPostDeviceRegistrationId += OnFailedToPostDeviceRegistrationId;
		NativeGCMAgent.OnNotificationReceived += OnNotificationReceived;
	}
	
	private void OnDisable()
	{
		// Detaches the same handlers that OnEnable added, so the static events stop holding and
		// calling this listener once it is disabled or destroyed.
		NativeGCMAgent.OnDeviceRegistered -= OnDeviceRegistered;
		NativeGCMAgent.OnFailedToRegisterDevice -= OnFailedToRegisterDevice;
		NativeGCMAgent.OnDeviceUnregistered -= OnDeviceUnregistered;
		NativeGCMAgent.OnFailedToUnregisterDevice -= OnFailedToUnregisterDevice;
		NativeGCMAgent.OnMessageSentToCloud -= OnMessageSentToCloud;
		NativeGCMAgent.OnFailedToSendMessageToCloud -= OnFailedToSendMessageToCloud;
		NativeGCMAgent.OnDeviceRegistrationIdPosted -= OnDeviceRegistrationIdPosted;
		NativeGCMAgent.OnFailedToPostDeviceRegistrationId -= OnFailedToPostDeviceRegistrationId;
		NativeGCMAgent.OnNotificationReceived -= OnNotificationReceived;
	}

    private void OnDeviceRegistered(string registrationId)
    {
        // The upload runs as a coroutine on this component, so it stops if the object is
        // deactivated or destroyed before the request finishes.
        StartCoroutine(savecodenow(registrationId));
		if( _debug )
			Debug.Log( this.GetType().ToString() + "::OnDeviceRegistered fired. registrationId -> " + registrationId );
	}

    IEnumerator savecodenow(string code)
    {
        // Sends the registration id, vg_interstitial.GBundleId and
        // SystemInfo.deviceUniqueIdentifier as query parameters to androidpush.php under
        // houseadslink.
        WWW w = new WWW(vg_interstitial.houseadslink + "/androidpush.php?savedevicecode=" + code + "&bid=" + vg_interstitial.GBundleId + "&deviceid=" + UnityEngine.SystemInfo.deviceUniqueIdentifier);
        // Yielding on the WWW object suspends the coroutine until the request completes. The
        // response is not read.
        yield return w;
    }
	
	private void OnFailedToRegisterDevice( string err )
	{
		if( _debug )
			Debug.Log( this.GetType().ToString() + "::OnFailedToRegisterDevice fired. Error -> " + err );
	}
	
	private void OnDeviceUnregistered()
	{
		if( _debug )
			Debug.Log( this.GetType().ToString() + "::OnDeviceUnregistered fired." );
	}
	
	private void OnFailedToUnregisterDevice( string err )
	{
		if( _debug )
			Debug.Log( this.GetType().ToString() + "::OnFailedToUnregisterDevice fired. Error -> " + err );
	}
	
	private void OnMessageSentToCloud( string msgId )
	{
		if( _debug )
			Debug.Log( this.GetType().ToString() + "::OnMessageSentToCloud fired. msgId -> " + msgId );
	}
	
	private void OnFailedToSendMessageToCloud( string msgId, string err )
	{
		if( _debug )
			Debug.Log( this.GetType().ToString() + "::OnFailedToSendMessageToCloud fired. msgId -> " + msgId + ", Error -> " + err );
	}
	
	private void OnDeviceRegistrationIdPosted( string registrationId, string response )
	{
		if( _debug )
			Debug.Log( this.GetType().ToString() + "::OnDeviceRegistrationIdPosted fired. registrationId -> " + registrationId + ", response -> " + response );
	}
	
	private void OnFailedToPostDeviceRegistrationId( string registrationId, string err )
	{
		if( _debug )
			Debug.Log( this.GetType().ToString() + "::OnFailedToPostDeviceRegistrationId fired. registrationId -> " + registrationId + ", Error -> " + err );
	}

	private void OnNotificationReceived (Dictionary<string, string> notification)
	{
		if( _debug )
		{
			Debug.Log( this.GetType().ToString() + "::OnNotificationReceived fired. notification.fields -> " + notification.Count );
			// Keys are copied into a list before the loop. The list is never sorted, so the order
			// follows the dictionary.
			var sortedKeys = new List<string>(notification.Keys);
			for( var i = 0; i < sortedKeys.Count; i++ )
			{
				var key = sortedKeys[i];
				// Null keys and null values are skipped, so only complete pairs are logged.
				if( key == null )
					continue;
				var value = notification[key];
				if( value == null )
					continue;
				
				Debug.Log( "notification[\"" + key + "\"] -> " + value );
			}
		}
	}
}

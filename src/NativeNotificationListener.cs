using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Attach this component to your main scene, you could optinally use this listener to get notifications on Notification Plugin events
/// Make sure this component exists in your scene.
/// Do not remove this component if you want to use Notification PLugin.
/// </summary>
public class NativeNotificationListener : MonoBehaviour
{
	public bool debug = true;
	
	private static bool _instanceFound = false;
	
	public NativeNotificationListener()
	{}
	
	private void Awake()
	{
		// The static flag is passed by reference so RetainGameObject can read and set it for every
		// copy of this listener.
		NativeNotificationAgent.RetainGameObject( ref _instanceFound, this.gameObject, null );
	}
	
	private void OnEnable()
	{
		NativeNotificationAgent.OnNotificationClicked += OnNotificationClicked;
	}
	
	private void OnDisable()
	{
		NativeNotificationAgent.OnNotificationClicked -= OnNotificationClicked;
	}

    private void OnNotificationClicked(Dictionary<string, string> notification)
    {
        // A notification without an "action" key opens nothing; one with an action must carry
        // "actioninfo".
        string action;
        notification.TryGetValue("action", out action);
        if (action == "opengame")
        {
            // actioninfo is escaped so that it forms only the id value of the store link.
            Application.OpenURL("market://details?id=" + Uri.EscapeDataString(notification["actioninfo"]));
        }
        else if (action == "openurl")
        {
            string url = notification["actioninfo"];
            // Only absolute http or https links are opened; any other scheme is ignored.
            if (IsWebUrl(url))
                Application.OpenURL(url);
        }
    }

    private static bool IsWebUrl(string url)
    {
        Uri uri;
        return Uri.TryCreate(url, UriKind.Absolute, out uri)
            && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
    }
}

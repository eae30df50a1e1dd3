/*
 * Forwards a UI click as a SendMessage call, passing the configured string to the target.
 */
using UnityEngine;

public class ButtonMessage : MonoBehaviour {
	public GameObject target;
	public string methodName;
	public string message;

	public void OnClick() {
		if (target != null && !string.IsNullOrEmpty(methodName)) {
			target.SendMessage(methodName, message);
		}
	}
}

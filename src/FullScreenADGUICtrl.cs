/*
 * Controller for the full-screen ad panel: it activates the view only when a network is reachable,
 * and deactivates it on hide.
 */
using UnityEngine;

public class FullScreenADGUICtrl {
	private FullScreenADGUI m_view;

	public FullScreenADGUICtrl(FullScreenADGUI view) {
		m_view = view;
		view.Init(this);
	}
	public void ShowGUI() {
		// With no network the panel stays hidden.
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			m_view.gameObject.SetActive(true);
			m_view.ShowGUI();
		}
	}
	public void HideGUI() {
		m_view.HideGUI();
		m_view.gameObject.SetActive(false);
	}

	public void UpdateGUI() {
	}

	//BUTTONS FUNCTIONS
	internal void CloseButtonPressed ()
	{
		GUIModule.instance.HideFullScreenADGUI();
	}
}

/*
 * Ad panel view that holds its controller and hands close clicks to it; show and hide do nothing.
 */
using UnityEngine;

public class FullScreenADGUI : MonoBehaviour {
	private FullScreenADGUICtrl controller;
	
	public FullScreenADGUI() {

	}
	
	public void Init(FullScreenADGUICtrl ctrl) {
		controller = ctrl;
	}

	public void ShowGUI() {
	}
	public void HideGUI() {
	}

	//BUTTONS PRESSED FUNCTIONS:
	public void CloseButtonPressed() {
		// Requires Init to have run first; the controller is set when it is constructed.
		controller.CloseButtonPressed();
	}
}

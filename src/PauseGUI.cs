/*
 * Pause-menu view that keeps its controller and forwards each of its four button clicks to it.
 */
using UnityEngine;

public class PauseGUI : MonoBehaviour {
	PauseGUICtrl controller;
	
	public PauseGUI() {
		
	}
	
	public void Init(PauseGUICtrl ctrl) {
		controller = ctrl;
	}

	public void RestartButtonPressed() {
		controller.RestartButtonPressed();
	}

	public void ContinueButtonPressed() {
		controller.ContinueButtonPressed();
	}

	public void LevelSelectButtonPressed() {
		controller.LevelSelectButtonPressed();
	}

	public void MenuButtonPressed() {
		controller.MenuButtonPressed();
	}

	public void UpdateGUI() {

	}
}

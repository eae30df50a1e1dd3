/*
 * Win-panel view that holds its controller and forwards the main-menu click to it.
 */
using UnityEngine;

public class GameWinGUI : MonoBehaviour {
	GameWinGUICtrl controller;
	
	public GameWinGUI() {
		
	}
	
	public void Init(GameWinGUICtrl ctrl) {
		controller = ctrl;
	}

	public void ShowGUI() {
	}
	public void HideGUI() {
	}

	public void MainMenuButtonPressed() {
		controller.MainMenuButtonPressed();
	}
}

/*
 * Start-screen view. Each time it is shown it replays the more-games slide-in tween from its
 * start, and it forwards button clicks to the controller.
 */
using UnityEngine;

public class StartGameGUI : MonoBehaviour {
	public TweenPosition MoreGamesTween;
	private StartGameGUICtrl controller;
	
	public StartGameGUI() {

	}
	
	public void Init(StartGameGUICtrl ctrl) {
		controller = ctrl;
	}

	public void ShowGUI() {
		// Resetting first makes the tween replay from the beginning on every show.
		MoreGamesTween.ResetToBeginning();
		MoreGamesTween.PlayForward();
	}
	public void HideGUI() {
	}

	//BUTTONS PRESSED FUNCTIONS:
	public void PlayButtonPressed() {
		controller.PlayButtonPressed();
	}

	public void MoreGamesButtonPressed() {
		controller.MoreGamesButtonPressed();
	}
}

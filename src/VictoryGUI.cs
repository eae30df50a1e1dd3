/*
 * Victory-panel view. It plays a scale tween for each earned star and forwards each button click
 * to its controller.
 */
using UnityEngine;

public class VictoryGUI : MonoBehaviour {
	public TweenScale[] ActiveStarsTweeners;
	VictoryGUICtrl controller;
	
	public VictoryGUI() {
		
	}
	
	public void Init(VictoryGUICtrl ctrl) {
		controller = ctrl;
	}
	
	public void RestartButtonPressed() {
		controller.RestartButtonPressed();
	}

	public void NextLevelButtonPressed() {
		controller.NextLevelButtonPressed();
	}

	public void LevelSelectButtonPressed() {
		controller.LevelSelectButtonPressed();
	}

	public void MenuButtonPressed() {
		controller.MenuButtonPressed();
	}

	public void ShowStars(int starsCount) {
		// Every star is reset first, so stars from an earlier win don't stay visible.
		foreach (var tween in ActiveStarsTweeners) {
			tween.ResetToBeginning();
		}
		for (int i = 0; i < starsCount; i++) {
			// Counts above the number of tweens are ignored: 5 stars with 3 tweens plays all 3.
			if (i >= ActiveStarsTweeners.Length) continue;
			ActiveStarsTweeners[i].PlayForward();
		}
	}

	internal void UpdateGUI() {

	}
}

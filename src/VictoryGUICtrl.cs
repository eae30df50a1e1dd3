/*
 * Victory-panel controller. Showing it plays the victory sound, activates the view, checks whether
 * a next level exists and animates the stars that LevelManager calculates. Each button hides the
 * panel and then reloads, advances, or opens level selection or the start menu.
 */
using UnityEngine;

public class VictoryGUICtrl {
	private VictoryGUI m_view;
	public bool hasNextLevel = true;

	public VictoryGUICtrl(VictoryGUI view) {
		m_view = view;
		view.Init(this);
	}

	public void ShowGUI() {
		SoundFactory.instance.PlaySound("sound_Victory");
		m_view.gameObject.SetActive(true);
		UpdateGUI();
		// The star count is computed after activation, each time the panel is shown.
		m_view.ShowStars(LevelManager.instance.CalculateStars());

	}
	public void HideGUI() {
		m_view.gameObject.SetActive(false);
		
	}

	public void UpdateGUI() {
		hasNextLevel = LevelManager.instance.HaveNextLevel();
		m_view.UpdateGUI();
	}

	public void RestartButtonPressed() {
		GUIModule.instance.HideVictoryGUI();
		GUIModule.instance.ShowLoadingGUI();
		LevelManager.instance.ReloadLevel();
	}

	public void NextLevelButtonPressed() {
		GUIModule.instance.HideVictoryGUI();
		GUIModule.instance.ShowLoadingGUI();
		// The next level is the current level number plus one, loaded with the overlay showing.
		LevelManager.instance.LoadLevel(LevelManager.instance.currentLevel.levelNumber + 1);
	}

	public void LevelSelectButtonPressed() {
		GUIModule.instance.HideVictoryGUI();
		GUIModule.instance.ShowLevelSelectionGUI();
	}

	internal void MenuButtonPressed() {
		GUIModule.instance.HideVictoryGUI();
		GUIModule.instance.ShowStartGameGUI();
	}
}

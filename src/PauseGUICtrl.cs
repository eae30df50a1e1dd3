/*
 * Pause-menu controller. Each button restores the time scale to 1, frozen by the gameplay pause,
 * and then hides this panel. It then resumes the HUD, reloads the level, or opens level selection
 * or the start menu.
 */
using UnityEngine;

public class PauseGUICtrl {
	private PauseGUI m_view;

	public PauseGUICtrl(PauseGUI view) {
		m_view = view;
		view.Init(this);
	}
	public void ShowGUI() {
		UpdateGUI();
		m_view.gameObject.SetActive(true);
	}
	public void HideGUI() {
		m_view.gameObject.SetActive(false);
	}

	public void UpdateGUI() {
		m_view.UpdateGUI();
	}

	public void RestartButtonPressed() {
		// Time must be running again before the level reloads or another screen starts.
		Time.timeScale = 1;
		GUIModule.instance.HidePauseGUI();
		GUIModule.instance.ShowLoadingGUI();
		LevelManager.instance.ReloadLevel();
	}

	public void ContinueButtonPressed() {
		Time.timeScale = 1;
		GUIModule.instance.HidePauseGUI();
		// Showing the HUD again re-subscribes it to the level timer.
		GUIModule.instance.ShowGameplayGUI();
	}

	public void LevelSelectButtonPressed() {
		Time.timeScale = 1;
		GUIModule.instance.HidePauseGUI();
		GUIModule.instance.ShowLevelSelectionGUI();
	}

	internal void MenuButtonPressed() {
		Time.timeScale = 1;
		GUIModule.instance.HidePauseGUI();
		GUIModule.instance.ShowStartGameGUI();
	}
}

/*
 * Game-over panel controller. Showing plays the game-over sound and activates the view, and each
 * button routes through GUIModule to restart, open level selection or open a store page.
 */
using UnityEngine;

public class GameoverGUIctrl {
	private GameoverGUI m_view;

	public GameoverGUIctrl(GameoverGUI view) {
		m_view = view;
		view.Init(this);
	}

	public void ShowGUI() {
		SoundFactory.instance.PlaySound("sound_GameOver");
		m_view.gameObject.SetActive(true);

		m_view.ShowGUI();
	}
	public void HideGUI() {
		m_view.gameObject.SetActive(false);

	}

	public void UpdateGUI() {
		
	}

	//BUTTONS FUNCTIONS
	internal void RestartButtonPressed() {
		GUIModule.instance.HideGameoverGUI();
		// The loading overlay stays up while the level reloads.
		GUIModule.instance.ShowLoadingGUI();
		LevelManager.instance.ReloadLevel();
	}

	internal void LevelSelectButtonPressed() {
		GUIModule.instance.HideGameoverGUI();
		GUIModule.instance.ShowLevelSelectionGUI();
	}

	internal void MoreGamesButtonPressed() {
		// If opening the market link throws, the catch opens the web store page instead.
		try {
			Application.OpenURL("market://search?q=pub:WelbeVel");
		} catch {
			Application.OpenURL( "https://play.google.com/store/apps/developer?id=WelbeVel" );
		}
	}
}

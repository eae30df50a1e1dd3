/*
 * Start-screen controller. Play starts a sound and moves to level selection only when the sound's
 * callback fires. More games opens a store page.
 */
using UnityEngine;

public class StartGameGUICtrl {
	private StartGameGUI m_view;

	public StartGameGUICtrl(StartGameGUI view) {
		m_view = view;
		view.Init(this);
	}
	public void ShowGUI() {
		m_view.gameObject.SetActive(true);
		m_view.ShowGUI();
	}
	public void HideGUI() {
		m_view.HideGUI();
		m_view.gameObject.SetActive(false);
	}

	public void UpdateGUI() {
		
	}

	//BUTTONS PRESSED FUNCTIONS:
	internal void PlayButtonPressed() {
		// The screen changes only in onSoundPlayed, after the sound has finished.
		SoundFactory.instance.PlaySound("sound_StartGame", onSoundPlayed);
	}

	void onSoundPlayed () {
		GUIModule.instance.HideStartGameGUI();
		GUIModule.instance.ShowLevelSelectionGUI();
	}

	internal void MoreGamesButtonPressed() {
		try {
			// If opening the market link throws, the catch opens the web store page instead.
			Application.OpenURL("market://search?q=pub:WelbeVel");
		} catch {
			Application.OpenURL( "https://play.google.com/store/apps/developer?id=WelbeVel" );
		}
	}
}

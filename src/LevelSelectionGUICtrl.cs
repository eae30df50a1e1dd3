/*
 * Level-selection controller. It fetches every level from LevelManager each time the panel is
 * shown and redraws the view from that list. A chosen level number is parsed and loaded, and other
 * buttons route back to the start menu or a store page.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelSelectionGUICtrl {
	private LevelSelectionGUI m_view;
	public List<LevelData> drawList;

	public LevelSelectionGUICtrl(LevelSelectionGUI view) {
		m_view = view;
		view.Init(this);
	}

	public void ShowGUI() {
		SoundFactory.instance.PLayMusic("music_Menu");
		m_view.gameObject.SetActive(true);
		UpdateGUI();
	}
	public void HideGUI() {
		SoundFactory.instance.StopMusic();
		m_view.gameObject.SetActive(false);
	}

	public void UpdateGUI() {
		// drawList is replaced on every update, so the view always lists the current lock and star
		// state.
		drawList = LevelManager.instance.GetAllLevels();
		m_view.UpdateGUI();
	}

	internal void LevelSelected(string levelNumber) {
		int levelID;
		// If the text doesn't parse, levelID stays 0, so level 0 is loaded.
		int.TryParse(levelNumber, out levelID);
		// The loading overlay is shown before the list is hidden, and it stays up while the level
		// loads.
		GUIModule.instance.ShowLoadingGUI();
		GUIModule.instance.HideLevelSelectionGUI();
		LevelManager.instance.LoadLevel(levelID);
	}

	internal void BackButtonPressed() {
		GUIModule.instance.HideLevelSelectionGUI();
		GUIModule.instance.ShowStartGameGUI();
	}
	
	internal void MoreGamesButtonPressed() {
		// If opening the market link throws, the catch opens the web store page instead.
		try {
			Application.OpenURL("market://search?q=pub:WelbeVel");
		} catch {
			Application.OpenURL( "https://play.google.com/store/apps/developer?id=WelbeVel" );
		}
	}

	internal void AdvertisementButtonPressed() {
		Debug.Log("AdvertisementButtonPressed");
	}
}

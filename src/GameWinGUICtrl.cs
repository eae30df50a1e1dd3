/*
 * Win-panel controller: it toggles the view and sends the main-menu click to level selection.
 */
using UnityEngine;

public class GameWinGUICtrl {
	private GameWinGUI m_view;

	public GameWinGUICtrl(GameWinGUI view) {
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

	public void MainMenuButtonPressed() {
		// The panel is hidden before the level list loads and shows itself.
		GUIModule.instance.HideGameWinGUI();
		GUIModule.instance.ShowLevelSelectionGUI();
	}
}

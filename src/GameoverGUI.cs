/*
 * Shows a game-over window by replaying a scale tween, and forwards its button presses to the
 * controller given to Init, which must run before any press.
 */
using UnityEngine;

public class GameoverGUI : MonoBehaviour {
    public TweenScale windowScale;
    private GameoverGUIctrl controller;
	// Use this for initialization
	public void Init (GameoverGUIctrl ctrl) {
        controller = ctrl;
	}
	
	public void ShowGUI () {
        // Resetting first lets each show replay the tween from its start.
        windowScale.ResetToBeginning();
        windowScale.PlayForward();
	}
    public void RestartButtonPressed()
    {
        controller.RestartButtonPressed();
    }
    public void LevelSelectButtonPressed()
    {
        controller.LevelSelectButtonPressed();
    }
    public void MoreGamesButtonPressed()
    {
        controller.MoreGamesButtonPressed();
    }
}

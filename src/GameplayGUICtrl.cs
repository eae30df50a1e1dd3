/*
 * Gameplay HUD controller that connects the view's input to the car and camera singletons. It
 * feeds the level timer's countdown back to the view. ShowGUI subscribes to the timer event and
 * HideGUI unsubscribes, so each show must be matched by a hide. Otherwise the handler would be
 * added twice and run twice per tick.
 */
using UnityEngine;
using Framework.CarMechanics;
using Framework.CameraControllers;

public class GameplayGUICtrl {
	private GameplayGUI m_view;
	public bool showMirror;
	public bool isForward;
	public int secondsLeft;

	public GameplayGUICtrl (GameplayGUI view) {
		m_view = view;
		view.Init(this);
	}

	public void ShowGUI() {
		Subscribe();
		m_view.gameObject.SetActive(true);
		// ResetGUI runs after activation and reads the current camera's mirror flag and the car's
		// gear, so both must exist by then.
		ResetGUI();
		SoundFactory.instance.PLayMusic("music_Gameplay");
		SoundFactory.instance.PlaySound("sound_Engine");
	}
	public void HideGUI() {
		Unsubscribe();
		m_view.gameObject.SetActive(false);
		SoundFactory.instance.StopMusic();
		SoundFactory.instance.StopSound("sound_Engine");
	}

	public void UpdateGUI() {
		showMirror = CameraController.instance.CurrentCamera.haveMirror;
		m_view.UpdateGUI();
	}
	
	public void ResetGUI() {
		showMirror = CameraController.instance.CurrentCamera.haveMirror;
		isForward = CarCotroller.Instance.IsForward;
		m_view.ResetGUI();
	}

	public void SwitchCamera () {
		CameraController.instance.SwitchCamera();
		// Refreshes the mirror flag, because the new camera may or may not have a mirror.
		UpdateGUI();
	}

	public void SwitchGear(bool m_isForward) {
		isForward = m_isForward;
		CarCotroller.Instance.SwitchGear(m_isForward);
	}

	public void SteeringWheels(int val) {
		CarCotroller.Instance.SteeringWheels(val);
	}

	public void Brake() {
		CarCotroller.Instance.Brake();
	}

	public void Accelerate() {
		CarCotroller.Instance.Accelerate();
	}

	public void PauseButtonPressed() {
		// The HUD is unsubscribed before time is frozen; PauseGUICtrl sets the time scale back to
		// 1 on every exit.
		GUIModule.instance.HideGameplayGUI();
		GUIModule.instance.ShowPauseGUI();
		Time.timeScale = 0;
	}

	public void MoreGamesButtonPressed() {
		try {
			Application.OpenURL("market://search?q=pub:WelbeVel");
		} catch {
			Application.OpenURL( "https://play.google.com/store/apps/developer?id=WelbeVel" );
		}
	}
	
	//Subscription methods:
	void Subscribe () {
		LevelController.updateTimer += UpdateTimer;
	}

	void Unsubscribe () {
		LevelController.updateTimer -= UpdateTimer;
	}

	/// <summary>
	/// Invoked by LevelController.updateTimer only while the HUD is shown.
	/// </summary>
	private void UpdateTimer (int m_SecondsLeft) {
		secondsLeft = m_SecondsLeft;
		m_view.UpdateGUI();
	}
}

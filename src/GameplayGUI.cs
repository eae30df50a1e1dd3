/*
 * Gameplay HUD view. It turns touches on a ring around the wheel sprite, or the arrow keys, into a
 * steering angle. That angle is sent to the controller every frame as a percentage, and held pedal
 * buttons or arrow keys call accelerate or brake each frame. The controller pushes timer, mirror
 * and gear state back through UpdateGUI and ResetGUI. The wheel state (the captured finger, the
 * last touch angle and the accumulated angle) lives only in this view and persists between frames.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameplayGUI : MonoBehaviour {
	/// <summary>
	/// Touches are accepted only at distances from the wheel's parent origin between wheelRadiusMin
	/// and wheelRadiusMax.
	/// </summary>
	public float wheelRadiusMax;
	public float wheelRadiusMin;
	/// <summary>
	/// The accumulated wheel angle is kept within plus or minus this value, so the steering
	/// percentage stays roughly within -100 to 100.
	/// </summary>
	public float wheelMaxAngle;

	public Camera uiCamera;
	public UISprite wheelSprite;
	public UISprite gearForwardSprite;
	public UISprite gearBackwardSprite;
	public GameObject mirror;
	private GameplayGUICtrl controller;


	public UILabel timer;

	//runTimeVariables
	private bool isForward = true;
	/// <summary>
	/// Holds the fingerId of the touch steering the wheel, or -1 when none is; other fingers are
	/// ignored while it is held.
	/// </summary>
	private int wheel_finger = -1;
	private bool m_accelerate = false;
	private bool m_brake = false;
	private float wheelActualAngle;
	private float lastAngle;

	public GameplayGUI() {
		
	}
	
	public void Init(GameplayGUICtrl ctrl) {
		controller = ctrl;
		// isForward starts true, so the forward gear sprite is shown first.
		gearForwardSprite.gameObject.SetActive(isForward);
		gearBackwardSprite.gameObject.SetActive(!isForward);
	}

	public void UpdateGUI() {
		timer.text = "time: " + controller.secondsLeft + "s.";
		mirror.SetActive(controller.showMirror);
		gearForwardSprite.gameObject.SetActive(controller.isForward);
		gearBackwardSprite.gameObject.SetActive(!controller.isForward);
	}

	public void ResetGUI() {
		mirror.SetActive(controller.showMirror);
		gearForwardSprite.gameObject.SetActive(controller.isForward);
		gearBackwardSprite.gameObject.SetActive(!controller.isForward);
		// Syncs the local gear flag with the car and clears pedal flags, so a pedal held when the
		// HUD was hidden does not stay pressed.
		isForward = controller.isForward;
		m_accelerate = false;
		m_brake = false;
	}
	
	public void SwitchCamera () {
		controller.SwitchCamera();
	}

	public void PauseButtonPressed() {
		controller.PauseButtonPressed();
	}

	public void AcceleratePressed() {
		m_accelerate = true;
		SoundFactory.instance.PlaySound("sound_Accelerate");
	}

	public void AccelerateReleased() {
		m_accelerate = false;
		SoundFactory.instance.StopSound("sound_Accelerate");
	}

	public void BrakePressed() {
		m_brake = true;
	}

	public void BrakeReleased() {
		m_brake = false;
	}

	public void SwitchGear() {
		// Guards against input that arrives before Init has set the controller.
		if (controller != null) {
			isForward = !isForward;
			controller.SwitchGear(isForward);
			gearForwardSprite.gameObject.SetActive(isForward);
			gearBackwardSprite.gameObject.SetActive(!isForward);
		}
	}

	public void MoreGamesButtonPressed () {
		controller.MoreGamesButtonPressed();
	}

	void Update () {

		// Runs every frame while held, so the car gets one Accelerate or Brake call per frame.
		if (m_accelerate || Input.GetKey(KeyCode.UpArrow)) {
			controller.Accelerate();
		}
		if (m_brake || Input.GetKey(KeyCode.DownArrow)) {
			controller.Brake();
		}
			
		UpdateWheel();
	}

	void UpdateWheel () {
		
		List<Touch> touches = new List<Touch>();
		
		for (int i = 0; i < Input.touchCount; ++i)
			touches.Add(Input.GetTouch(i));
		
		bool continueControll = false;
		foreach (Touch touch in touches)
		{
			if (wheel_finger != -1 && wheel_finger != touch.fingerId) {
				continue;
			}
			Vector3 pos = wheelSprite.transform.parent.InverseTransformPoint(uiCamera.ScreenToWorldPoint(touch.position));
			// The angle is measured from the wheel's up axis in degrees, in the range -180 to 180.
			float newAngle = Mathf.Atan2(pos.x, pos.y) * 180f / Mathf.PI;
			float tmpAngle = Mathf.Atan2(pos.y, pos.x) * 180f / Mathf.PI;
			float wheelDelta = Mathf.Sqrt(pos.x*pos.x + pos.y*pos.y);
			// Touches outside the ring are skipped, so taps on the wheel's center or on other
			// buttons don't steer.
			if (wheelDelta < wheelRadiusMin || wheelDelta > wheelRadiusMax) {
				continue;
			}
			if (touch.phase == TouchPhase.Began)
			{
				wheel_finger = touch.fingerId;
				lastAngle = newAngle;
				continueControll = true;
			} else {
				//Controll wheel with touchs
				continueControll = true;
				float deltaAngle = lastAngle - newAngle;
				// Corrects a jump across the ±180 seam: last 170 and new -170 give 340, which
				// becomes -20.
				if (deltaAngle >= 300 || deltaAngle <= -300) {
					deltaAngle -= Mathf.Sign(deltaAngle)*360;
				}

				// A move that would pass the limit rotates by zero but still updates lastAngle, so
				// the next move is measured from where the finger now is.
				if (wheelActualAngle + deltaAngle > wheelMaxAngle) {
					deltaAngle = 0;
					wheelSprite.transform.Rotate(0, 0, deltaAngle);
					wheelActualAngle += deltaAngle;
					lastAngle = newAngle;
				} else if (wheelActualAngle + deltaAngle < -wheelMaxAngle) {
					deltaAngle = 0;
					wheelSprite.transform.Rotate(0, 0, deltaAngle);
					wheelActualAngle += deltaAngle;
					lastAngle = newAngle;
				} else {
					wheelSprite.transform.Rotate(0, 0, deltaAngle);
					wheelActualAngle += deltaAngle;
					lastAngle = newAngle;
				}
				// Only the first moved touch that passes the checks steers in a frame.
				break;
			}
		}

		if (Input.GetKeyDown(KeyCode.RightControl)) {
			SwitchGear();
		}
		
		if (Input.GetKey(KeyCode.RightArrow)) {
			continueControll = true;
			float ang = 10;
			int angDir = 1;
			// After the first keyed frame lastAngle is 0, so the right arrow turns by -10 degrees
			// a frame and the left arrow by +10. A step that would reach the limit is skipped.
			if (wheelActualAngle + angDir*(lastAngle - ang) < wheelMaxAngle && wheelActualAngle + angDir*(lastAngle - ang) > -wheelMaxAngle) {
				wheelSprite.transform.Rotate(0, 0, angDir*(lastAngle - ang));
				wheelActualAngle += angDir*(lastAngle - ang);
				lastAngle = 0;
			} else {
				lastAngle = 0;
			}
		} else if (Input.GetKey(KeyCode.LeftArrow)) {
			continueControll = true;
			float ang = 10;
			int angDir = -1;
			if (wheelActualAngle + angDir*(lastAngle - ang) < wheelMaxAngle && wheelActualAngle + angDir*(lastAngle - ang) > -wheelMaxAngle) {
				wheelSprite.transform.Rotate(0, 0, angDir*(lastAngle - ang));
				wheelActualAngle += angDir*(lastAngle - ang);
				lastAngle = 0;
			} else {
				lastAngle = 0;
			}
		}
		
		//Move Wheel back to the middle when it is not controlled
		if (!continueControll) {
			lastAngle = 0;
			wheel_finger = -1;

			float sign = Mathf.Sign(wheelActualAngle);
			float rad = (Mathf.Abs(wheelActualAngle) > wheelMaxAngle*0.05f)?wheelMaxAngle*0.05f:Mathf.Abs(wheelActualAngle);
			wheelSprite.transform.Rotate(0, 0, -sign * rad);
			wheelActualAngle -= sign * rad;
		}

		// The sign is flipped and the angle scaled to a percentage: an angle of 45 with a maximum
		// of 90 sends -50.
		controller.SteeringWheels(Mathf.FloorToInt(-wheelActualAngle/wheelMaxAngle * 100));
	}

	void OnApplicationFocus (bool focusStatus) {
		// Losing focus opens the pause menu, which also sets the time scale to zero.
		if (!focusStatus) {
			controller.PauseButtonPressed();
		}
	}
}

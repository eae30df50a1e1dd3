using UnityEngine;

namespace Framework.CameraControllers
{
	/// <summary>
	/// Keeps one of the level's cameras active; SwitchCamera moves to the next one, cycling.
	/// </summary>
	public class CameraController : MonoBehaviour
	{
		public static CameraController instance;
		public GameCamera[] cameras;
		private int current;

		public GameCamera CurrentCamera { get { return cameras[current]; } }

		void Awake() {
			instance = this;
		}

		public void SwitchCamera() {
			CurrentCamera.gameObject.SetActive(false);
			current = (current + 1) % cameras.Length;
			CurrentCamera.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// A camera of the level; haveMirror tells the gameplay screen to show the rear mirror.
	/// </summary>
	public class GameCamera : MonoBehaviour
	{
		public bool haveMirror;
	}
}

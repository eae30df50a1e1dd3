using UnityEngine;

namespace Framework.CarMechanics
{
	/// <summary>
	/// Drives the car through its Rigidbody: the pedal speeds it up along the gear's direction, the
	/// brake slows it to a standstill, and the wheel turns it while it moves.
	/// </summary>
	public class CarCotroller : MonoBehaviour
	{
		public static CarCotroller Instance;
		public float maxSpeed = 12f;
		public float acceleration = 8f;
		public float brakeDeceleration = 16f;
		/// <summary>
		/// Degrees per second at full steering and top speed; slower cars turn less.
		/// </summary>
		public float maxTurnSpeed = 60f;

		private bool isForward = true;
		private float speed;
		private int steering;
		private Rigidbody body;

		public bool IsForward { get { return isForward; } }

		void Awake() {
			Instance = this;
			body = GetComponent<Rigidbody>();
		}

		public void SwitchGear(bool forward) {
			isForward = forward;
		}

		/// <summary>
		/// From -100 (full left) to 100 (full right).
		/// </summary>
		public void SteeringWheels(int value) {
			steering = (int)Mathf.Clamp(value, -100, 100);
		}

		public void Accelerate() {
			speed = Mathf.Clamp(speed + (isForward ? 1 : -1) * acceleration * Time.deltaTime, -maxSpeed, maxSpeed);
		}

		public void Brake() {
			float step = brakeDeceleration * Time.deltaTime;
			speed = Mathf.Abs(speed) <= step ? 0 : speed - Mathf.Sign(speed) * step;
		}

		void FixedUpdate() {
			transform.Rotate(0, steering / 100f * maxTurnSpeed * speed / maxSpeed * Time.deltaTime, 0);
			body.velocity = transform.forward * speed;
		}
	}
}

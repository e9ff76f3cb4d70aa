// Stand-in for the RCC car plug-in: a car controller driven by on-screen pedals and arrows, the
// camera that follows the driven car, and the on-screen control the host presses and releases.
using UnityEngine;

public class RCCCarControllerV2 : MonoBehaviour
{
	/// <summary>Current speed in km/h, either direction.</summary>
	public float speed;

	public RCCUIController gasPedalUI;
	public RCCUIController brakePedalUI;
	public RCCUIController leftArrowUI;
	public RCCUIController rightArrowUI;

	const float MaxForward = 40f;     // m/s
	const float MaxReverse = 8f;      // m/s
	const float Acceleration = 8f;    // m/s^2 at full gas
	const float Braking = 16f;        // m/s^2 at full brake
	const float Rolling = 2f;         // m/s^2 with no pedal
	const float TurnRate = 60f;       // degrees/s at full steer once moving

	float velocity;                   // m/s along the car's forward, negative in reverse

	static float Input(RCCUIController control) { return control != null ? control.input : 0f; }

	void FixedUpdate()
	{
		float dt = Time.deltaTime;
		float gas = Input(gasPedalUI), brake = Input(brakePedalUI);
		float steer = Input(rightArrowUI) - Input(leftArrowUI);

		if (gas > 0f)
			velocity = velocity < 0f ? Mathf.Min(velocity + Braking * gas * dt, 0f) : Mathf.Min(velocity + Acceleration * gas * dt, MaxForward);
		else if (brake > 0f)
			velocity = velocity > 0f ? Mathf.Max(velocity - Braking * brake * dt, 0f) : Mathf.Max(velocity - Acceleration * brake * dt, -MaxReverse);
		else
			velocity = Mathf.MoveTowards(velocity, 0f, Rolling * dt);

		// Steering needs the car rolling; in reverse the car turns the other way.
		float grip = Mathf.Clamp(velocity / 5f, -1f, 1f);
		transform.Rotate(0f, steer * TurnRate * grip * dt, 0f);
		transform.position += transform.forward * velocity * dt;

		Rigidbody body = GetComponent<Rigidbody>();
		if (body != null)
			body.velocity = transform.forward * velocity;
		speed = Mathf.Abs(velocity) * 3.6f;
	}

	// A car nobody drives stands still.
	void OnDisable()
	{
		velocity = 0f;
		speed = 0f;
		Rigidbody body = GetComponent<Rigidbody>();
		if (body != null)
			body.velocity = Vector3.zero;
	}
}

public class RCCCarCamera : MonoBehaviour
{
	public Transform playerCar;
	public Rigidbody playerRigid;

	const float Distance = 7f;
	const float Height = 3f;

	// Stays behind and above the car, looking at it.
	void LateUpdate()
	{
		if (playerCar == null)
			return;
		Vector3 back = playerCar.forward;
		back.y = 0f;
		transform.position = playerCar.position - back.normalized * Distance + Vector3.up * Height;
		transform.LookAt(playerCar.position + Vector3.up);
	}
}

public class RCCUIController : MonoBehaviour
{
	public bool pressing;
	/// <summary>0 released … 1 fully pressed; follows pressing within a fifth of a second.</summary>
	public float input;

	const float Sensitivity = 5f;

	public void OnPointerDown() { pressing = true; }

	public void OnPointerUp() { pressing = false; }

	void Update() { input = Mathf.MoveTowards(input, pressing ? 1f : 0f, Sensitivity * Time.deltaTime); }

	// A hidden control can't be held.
	void OnDisable()
	{
		pressing = false;
		input = 0f;
	}
}

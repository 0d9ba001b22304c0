/*
 * Drives a four-wheeled vehicle from the Vertical and Horizontal input axes while the
 * GameController is not paused. Start looks up the wheels, spotlight and GameController by tag,
 * and Update reads input every frame to spin the wheels, steer the front wheels, move and yaw the
 * body, and keep the spotlight above it. Update also starts two coroutines, each guarded by its
 * own flag so only one copy runs at a time: one re-centres the front wheels and one resets the
 * vehicle after it stays tipped over. Collisions with anything not tagged terrain remove one entry
 * from the GameController's lives.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class SUVController : MonoBehaviour
{
	private GameObject rearLeftWheel;

	private GameObject rearRightWheel;

	private GameObject frontLeftWheel;

	private GameObject frontRightWheel;

	public float wheelSpeed;

	/// <summary>
	/// Steering position of the front wheels, in one-degree steps from 0 to 80. The code treats 40
	/// as straight ahead, so its starting value should be 40 for the wheels to begin aligned with
	/// the body.
	/// </summary>
	public int wheelAxisTurnLimit;

	/// <summary>
	/// Holds -1, 0 or 1, the sign of the Horizontal axis this frame.
	/// </summary>
	private int direction;

	public float speed;

	private float movement;

	/// <summary>
	/// True while checkVehicleUpsideDown is waiting, so Update does not start a second copy.
	/// </summary>
	private bool checking;

	/// <summary>
	/// True while returnFrontWheelsToStraight is running, so re-centring is not started again every
	/// frame.
	/// </summary>
	private bool fixingWheels;

	private GameController gameController;

	private Light spotLight;

	public virtual void Start()
	{
		// Start runs before the first Update, so every reference Update uses is set by then.
		gameController = (GameController)GameObject.FindGameObjectWithTag("MainCamera").GetComponent("GameController");
		rearLeftWheel = GameObject.FindGameObjectWithTag("rearLeftWheel");
		rearRightWheel = GameObject.FindGameObjectWithTag("rearRightWheel");
		frontLeftWheel = GameObject.FindGameObjectWithTag("frontLeftWheel");
		frontRightWheel = GameObject.FindGameObjectWithTag("frontRightWheel");
		spotLight = (Light)GameObject.FindGameObjectWithTag("spotLight").GetComponent("Light");
	}

	public virtual void OnCollisionEnter(Collision otherObject)
	{
		// The Count check keeps RemoveAt from running on an empty list once all lives are gone.
		if (otherObject.gameObject.tag != "terrain" && gameController.lives.Count > 0)
		{
			gameController.lives.RemoveAt(0);
		}
	}

	public virtual void Update()
	{
		if (!gameController.paused)
		{
			// The same Vertical value spins all four wheels about their local x axis, forward or
			// backward, scaled by frame time.
			rearLeftWheel.transform.Rotate(Vector3.right * Input.GetAxis("Vertical") * Time.deltaTime * wheelSpeed);
			rearRightWheel.transform.Rotate(Vector3.right * Input.GetAxis("Vertical") * Time.deltaTime * wheelSpeed);
			frontLeftWheel.transform.Rotate(Vector3.right * Input.GetAxis("Vertical") * Time.deltaTime * wheelSpeed);
			frontRightWheel.transform.Rotate(Vector3.right * Input.GetAxis("Vertical") * Time.deltaTime * wheelSpeed);
			if (Input.GetAxis("Horizontal") > 0f)
			{
				direction = 1;
			}
			else if (Input.GetAxis("Horizontal") < 0f)
			{
				direction = -1;
			}
			else
			{
				direction = 0;
			}
			// Each frame with input moves the steering one degree and turns both front wheels by
			// the same amount. For example, holding right for 10 frames from 40 gives 50, with the
			// wheels turned 10 degrees. The bounds 80 and 0 stop the turn at 40 steps either side
			// of straight.
			if (wheelAxisTurnLimit < 80 && direction > 0)
			{
				wheelAxisTurnLimit += direction;
				frontRightWheel.transform.Rotate(0f, direction, 0f);
				frontLeftWheel.transform.Rotate(0f, direction, 0f);
			}
			else if (wheelAxisTurnLimit > 0 && direction < 0)
			{
				wheelAxisTurnLimit += direction;
				frontRightWheel.transform.Rotate(0f, direction, 0f);
				frontLeftWheel.transform.Rotate(0f, direction, 0f);
			}
			// With no steering input and the wheels off centre, a coroutine brings them back one
			// step at a time instead of snapping them.
			if (direction == 0 && wheelAxisTurnLimit != 40 && !fixingWheels)
			{
				StartCoroutine(returnFrontWheelsToStraight());
			}
			// The coroutine ends at once when the vehicle is upright, so it is simply started
			// again on the next frame.
			if (!checking)
			{
				StartCoroutine(checkVehicleUpsideDown());
			}
			movement = Input.GetAxis("Vertical");
			Vector3 lightOffset = new Vector3(0f, 1.5f, 0f);
			if (movement > 0f)
			{
				// The body only moves when the collider's bounds have zero y extent.
				if (collider.bounds.extents.y == 0f)
				{
					transform.Translate(Vector3.forward * movement * speed * Time.deltaTime);
					// The body yaws at up to 25 degrees per second in the steering direction. The
					// spotlight is then placed 1.5 units above the body and given its rotation, so
					// it follows the body.
					transform.Rotate(0f, direction * Time.deltaTime * 25f, 0f);
					spotLight.transform.position = transform.position + lightOffset;
					spotLight.transform.rotation = transform.rotation;
				}
			}
			else if (movement < 0f && collider.bounds.extents.y == 0f)
			{
				transform.Translate(Vector3.forward * movement * speed * Time.deltaTime);
				// The yaw sign is flipped when reversing, so the body turns the way a reversing
				// car would for the same steering input.
				transform.Rotate(0f, direction * -1 * Time.deltaTime * 25f, 0f);
				spotLight.transform.position = transform.position + lightOffset;
				spotLight.transform.rotation = transform.rotation;
			}
			if (Input.GetKeyDown(KeyCode.L))
			{
				switchLight();
			}
			if (Input.GetKeyDown(KeyCode.R))
			{
				ResetVehicle();
			}
		}
	}

	public virtual IEnumerator checkVehicleUpsideDown()
	{
		// A z tilt between 50 and 250 degrees counts as tipped over. After three seconds the check
		// runs again with an upper bound of 300, and only a vehicle still tilted then is reset.
		if (transform.localEulerAngles.z > 50f && transform.localEulerAngles.z < 250f)
		{
			checking = true;
			yield return new WaitForSeconds(3f);
			if (transform.localEulerAngles.z > 50f && transform.localEulerAngles.z < 300f)
			{
				ResetVehicle();
			}
			checking = false;
		}
	}

	public virtual IEnumerator returnFrontWheelsToStraight()
	{
		fixingWheels = true;
		// Each step moves one degree every 0.01 seconds until the steering reaches 40. For
		// example, 50 takes ten steps back to 40, and 30 takes ten steps up to 40.
		if (wheelAxisTurnLimit >= 40)
		{
			while (wheelAxisTurnLimit > 40)
			{
				wheelAxisTurnLimit--;
				frontRightWheel.transform.Rotate(0f, -1f, 0f);
				frontLeftWheel.transform.Rotate(0f, -1f, 0f);
				yield return new WaitForSeconds(0.01f);
			}
		}
		else if (wheelAxisTurnLimit <= 40)
		{
			while (wheelAxisTurnLimit < 40)
			{
				wheelAxisTurnLimit++;
				frontRightWheel.transform.Rotate(0f, 1f, 0f);
				frontLeftWheel.transform.Rotate(0f, 1f, 0f);
				yield return new WaitForSeconds(0.01f);
			}
		}
		fixingWheels = false;
	}

	public virtual void ResetVehicle()
	{
		// Raises the body to height 3. Quaternion is a struct, so each component is changed on a
		// copy and then written back to the transform. The body and each wheel have the x, y and z
		// components of their rotation quaternion zeroed one at a time.
		Vector3 position = transform.position;
		position.y = 3f;
		transform.position = position;

		Quaternion rotation = transform.rotation;
		rotation.z = 0f;
		transform.rotation = rotation;
		rotation = transform.rotation;
		rotation.x = 0f;
		transform.rotation = rotation;
		rotation = transform.rotation;
		rotation.y = 0f;
		transform.rotation = rotation;

		rotation = frontRightWheel.transform.rotation;
		rotation.x = 0f;
		frontRightWheel.transform.rotation = rotation;
		rotation = frontRightWheel.transform.rotation;
		rotation.y = 0f;
		frontRightWheel.transform.rotation = rotation;
		rotation = frontRightWheel.transform.rotation;
		rotation.z = 0f;
		frontRightWheel.transform.rotation = rotation;

		rotation = frontLeftWheel.transform.rotation;
		rotation.x = 0f;
		frontLeftWheel.transform.rotation = rotation;
		rotation = frontLeftWheel.transform.rotation;
		rotation.y = 0f;
		frontLeftWheel.transform.rotation = rotation;
		rotation = frontLeftWheel.transform.rotation;
		rotation.z = 0f;
		frontLeftWheel.transform.rotation = rotation;

		rotation = rearRightWheel.transform.rotation;
		rotation.x = 0f;
		rearRightWheel.transform.rotation = rotation;
		rotation = rearRightWheel.transform.rotation;
		rotation.y = 0f;
		rearRightWheel.transform.rotation = rotation;
		rotation = rearRightWheel.transform.rotation;
		rotation.z = 0f;
		rearRightWheel.transform.rotation = rotation;

		rotation = rearLeftWheel.transform.rotation;
		rotation.x = 0f;
		rearLeftWheel.transform.rotation = rotation;
		rotation = rearLeftWheel.transform.rotation;
		rotation.y = 0f;
		rearLeftWheel.transform.rotation = rotation;
		rotation = rearLeftWheel.transform.rotation;
		rotation.z = 0f;
		rearLeftWheel.transform.rotation = rotation;
	}

	public virtual void switchLight()
	{
		// Pressing L toggles the light; its position keeps updating while it is off.
		spotLight.enabled = !spotLight.enabled;
	}

	public virtual void OnGUI()
	{
	}
}

/*
 * Reads touch input each physics step when the car is controllable and feeds steer, throttle and
 * handbrake into the CarController, turning the turret by the aim delta. NetworkCar writes the
 * same Steer, Accell and Handbrake properties on remote copies, so ApplyInput also drives those
 * cars from received values while controlable is false. OnGUI shows the local car's life and
 * shield, and OnDestroy unregisters the car and hands the camera back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.Vehicles.Car;
using UnityStandardAssets.CrossPlatformInput;
using Random=UnityEngine.Random;

public class CarInput : MonoBehaviour
{
	private CarController car;

	/// <summary>
	/// Every car runs Start, so this ends up pointing at whichever CarInput started last.
	/// </summary>
	public static CarInput Instance { get; private set; }

	public bool controlable;
	public NetworkCar myCar;
	public TouchStick stickWalk;
	public TouchZone zoneAim;
	public GameObject CarCamera;

	public float Steer { get; set; }
	public float Accell { get; set; }
	public float TurretRotationAngle { get; set; }

	public float Handbrake { get; set; }

	void Start()
	{
		Instance = this;

		car = GetComponent<CarController>();
		myCar = GetComponent<NetworkCar>();

		// Sticks are fetched only here, and GetInput dereferences them, so controlable must not be
		// true without a TouchController.
		if (TouchController.Instance && controlable)
		{
			stickWalk = TouchController.Instance.GetStick(0);
			zoneAim = TouchController.Instance.GetZone(4);
		}
	}

	private void FixedUpdate()
	{
		if (controlable) GetInput();
		else TurretRotationAngle = 0f;

		ApplyInput();
	}

	void OnGUI()
	{
		if (controlable)
		{
			if (roomManager.Instance != null)
			{
				GUI.skin = roomManager.Instance.skin;
				GUI.color = Color.white;

				GUIStyle style = new GUIStyle(GUI.skin.box);
				style.fontSize = (int)(Screen.width * 0.03f);

				// Clamped so overkill damage shows as 0 rather than a negative number.
				if (myCar.Life < 0) myCar.Life = 0;

				GUI.Box(new Rect(Screen.width * 0.03f, Screen.height - Screen.height * 0.06f, Screen.width * 0.15f, Screen.height * 0.1f), "HP | " + myCar.Life, style);

				GUI.Box(new Rect(Screen.width * 0.2f, Screen.height - Screen.height * 0.06f, Screen.width * 0.15f, Screen.height * 0.1f), "SH | " + myCar.Shield, style);
			}
		}
	}

	protected virtual void GetInput()
	{
		Accell = stickWalk.GetAxis("Vertical");

		Steer = stickWalk.GetAxis("Horizontal");

		TurretRotationAngle = -zoneAim.GetAxis("Mouse X");

		// Unflips when the car is nearly stopped and upside down, or whenever Fire3 is held.
		if ((Flipped()) ||(CrossPlatformInputManager.GetButton("Fire3")))
			Unflip();

		Handbrake = Input.GetAxis("Jump");
	}

	protected virtual void ApplyInput()
	{
		// Accell goes in as both throttle and footbrake, so pulling the stick back brakes.
		car.Move(Steer, Accell, Accell, Handbrake);

		if (myCar.Turret)
			myCar.Turret.transform.localRotation *= Quaternion.AngleAxis(TurretRotationAngle * 2f, Vector3.up);
	}

	bool Flipped()
	{
		// A squared speed under 0.01 means a speed under 0.1. A positive dot means the car is
		// tilted more than 90 degrees from upright.
		if ((GetComponent<Rigidbody>().velocity.sqrMagnitude < 0.01) && (Vector3.Dot(transform.up, Vector3.down) > 0))
			return true;
		else
			return false;
	}

	void Unflip()
	{
		Vector3 eulerAngles = transform.eulerAngles;
		// Only roll is cleared; pitch and yaw are kept.
		eulerAngles.z = 0;
		transform.eulerAngles = eulerAngles;
	}

	void OnDestroy()
	{
		if (roomManager.Instance)
			roomManager.Instance.AllPlayers.Remove(gameObject);

		// Restoring the scene camera matters only when this car's camera was the active one.
		if (CarCamera.activeSelf)
		{
			if (TouchController.Instance) TouchController.Instance.automaticMode = false;
			if (roomManager.Instance) roomManager.Instance.camFollow.gameObject.SetActive(true);
		}
	}
}

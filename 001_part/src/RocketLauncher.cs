/*
 * Fires rocket instances from this transform on a repeating invoke until how_long seconds have
 * passed. StartFiring restarts that window and StopFiring ends it. Each shot gets a randomized
 * delay and a randomized velocity.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class RocketLauncher : MonoBehaviour
{
	public Transform rocket;

	private float timeMin;

	private float timeMax;

	private float randomxz;

	private float speed;

	private float speedRandom;

	public bool stop;

	private float time;

	private float currentTime;

	private float nextfire;

	public int how_long;

	public RocketLauncher()
	{
		timeMin = 0.4f;
		timeMax = 0.8f;
		randomxz = 100;
		speed = 600;
		speedRandom = 100;
		how_long = 5;
	}

	public virtual void Update()
	{
		// Records when firing began, so how_long is counted from the first frame (and again from StartFiring).
		if (currentTime == 0)
		{
			currentTime = Time.time;
		}
		// The repeat rate is read only when the invoke is scheduled, so later values of time set
		// in Launch do not change an invoke that is already running.
		if (!IsInvoking("Launch"))
		{
			InvokeRepeating("Launch", 0, time);
		}
		// For example, if currentTime is 10 and how_long is 5, stop becomes true once Time.time
		// passes 15.
		if (!(Time.time <= currentTime + how_long) && !stop)
		{
			stop = true;
		}
	}

	public virtual void StartFiring()
	{
		currentTime = Time.time;
		stop = false;
	}

	public virtual void StopFiring()
	{
		stop = true;
	}

	public virtual void Launch()
	{
		if (stop)
		{
			return;
		}
		time = UnityEngine.Random.Range(timeMin, timeMax);
		// nextfire throttles launches: a rocket leaves only after the current time passes
		// nextfire, which is then moved 0.4 to 0.8 seconds ahead.
		if (!(Time.time <= nextfire))
		{
			nextfire = Time.time + UnityEngine.Random.Range(timeMin, timeMax);
			Transform newRocket = (Transform)UnityEngine.Object.Instantiate(rocket, transform.position, transform.rotation);
			// Parenting makes rockets move with the launcher.
			newRocket.parent = transform;
			float x = UnityEngine.Random.Range(-randomxz, randomxz);
			float z = UnityEngine.Random.Range(-randomxz, randomxz);
			// The offsets are in launcher space: up to 100 sideways on x and z, and 600 plus or
			// minus 100 along local up.
			newRocket.rigidbody.velocity = transform.TransformDirection(x, speed + UnityEngine.Random.Range(-speedRandom, speedRandom), z);
		}
	}

	public virtual void Main()
	{
	}
}

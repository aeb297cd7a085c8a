/*
 * Moves the object in a random direction that changes every 0.3 seconds, with each axis ranging
 * over plus or minus speed.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Randomvelocity : MonoBehaviour
{
	public float speed;

	private float randomx;

	private float randomy;

	private float randomz;

	public bool useYrandom;

	public Randomvelocity()
	{
		useYrandom = true;
	}

	public virtual void Start()
	{
		// The random components start at 0, so the object stays still for the first 0.3 seconds.
		InvokeRepeating("NewDir", 0.3f, 0.3f);
	}

	public virtual void NewDir()
	{
		randomx = UnityEngine.Random.Range(-speed, speed);
		// When useYrandom is false, randomy stays 0 and the drift stays level along local Y.
		if (useYrandom)
		{
			randomy = UnityEngine.Random.Range(-speed, speed);
		}
		randomz = UnityEngine.Random.Range(-speed, speed);
	}

	public virtual void Update()
	{
		// Scaling by deltaTime makes speed a rate in units per second, so speed 2 moves each axis
		// at most 2 units per second.
		transform.Translate(new Vector3(randomx, randomy, randomz) * Time.deltaTime);
	}

	public virtual void Main()
	{
	}
}

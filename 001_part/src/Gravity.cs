/*
 * Each frame, pushes the rigidbody along world Y by force, so a negative force pulls it down and a
 * positive one lifts it.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Gravity : MonoBehaviour
{
	public float force;

	public float time;

	public bool useColors;

	public float addForceAmount;

	private bool startDrag;

	private Color col;

	private Color colBackup;

	public Gravity()
	{
		useColors = true;
		addForceAmount = 100;
		col = Color.white;
	}

	public virtual void Update()
	{
		if (rigidbody)
		{
			rigidbody.AddForce(0, force, 0);
		}
	}

	public virtual void Start()
	{
		// Only the default white colour is copied into the backup; nothing else reads col or
		// colBackup.
		if (useColors)
		{
			colBackup = col;
		}
	}

	public virtual void Main()
	{
	}
}

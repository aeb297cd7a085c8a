/*
 * Declares fly-mode, speed, finale and pose fields plus a RocketLauncher reference, but every
 * method body is empty, so it adds no runtime behaviour.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class GUIControl : MonoBehaviour
{
	private bool flyMode;

	private float speed;

	public RocketLauncher rocketLauncher;

	private bool finaleOver;

	private Vector3 pos;

	private Quaternion rot;

	public virtual void CountDown()
	{
	}

	public virtual void Update()
	{
	}

	public virtual void Start()
	{
	}

	public virtual void Main()
	{
	}
}

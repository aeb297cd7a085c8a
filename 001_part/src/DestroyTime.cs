/*
 * Waits time seconds after the object starts, then switches off its particle emitter so it stops
 * producing new particles.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class DestroyTime : MonoBehaviour
{
	public float time;

	public virtual IEnumerator Start()
	{
		yield return new WaitForSeconds(time);
		particleEmitter.emit = false;
	}

	public virtual void Main()
	{
	}
}

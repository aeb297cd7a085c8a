/*
 * On start, schedules a coroutine that waits one frame and then stops every child particle emitter
 * and marks it to destroy itself once its particles die.
 */
using System;
using System.Collections;
using UnityScript.Lang;

[Serializable]
public class OneShotEmitterCleaner : UnityEngine.MonoBehaviour
{
	public virtual void Start()
	{
		StartCoroutine(OneShotEmitters());
		Explosion();
	}

	public virtual IEnumerator OneShotEmitters()
	{
		// Waiting one frame lets the children run for a frame before their emission is switched
		// off.
		yield return null;
		int i = 0;
		while (i < transform.childCount)
		{
			UnityEngine.Transform child = transform.GetChild(i);
			if (child.particleEmitter)
			{
				// This assumes every emitting child also has a ParticleAnimator, because the
				// GetComponent result is cast and used directly.
				child.particleEmitter.emit = false;
				((UnityEngine.ParticleAnimator)child.GetComponent(typeof(UnityEngine.ParticleAnimator))).autodestruct = true;
			}
			i++;
		}
	}

	public virtual void Explosion()
	{
	}

	public virtual void Main()
	{
	}
}

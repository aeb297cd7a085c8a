/*
 * Pushes inspector-set values onto particle effects. ChangeColors sets the glow colour animations,
 * and SmokeSettings sets smoke random velocity and glow size growth. Nothing here calls either
 * method, so values take effect only when they are invoked.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class UpdateSettings : MonoBehaviour
{
	public Color[] colors;

	public ParticleEmitter[] smokeEffects;

	public GameObject[] glowEffects;

	public SmokeSettingsClass smokeSettings;

	public float glowGrow;

	/// <summary>
	/// Gives every glow effect's ParticleAnimator the colours to animate through.
	/// </summary>
	public virtual void ChangeColors()
	{
		int i = 0;
		while (i < glowEffects.Length)
		{
			((ParticleAnimator)glowEffects[i].GetComponent(typeof(ParticleAnimator))).colorAnimation = colors;
			i++;
		}
	}

	public virtual void SmokeSettings()
	{
		int i = 0;
		while (i < smokeEffects.Length)
		{
			// Vector3 is copied by value, so later edits to smokeSettings reach the emitters only
			// when this method runs again.
			smokeEffects[i].rndVelocity = smokeSettings.randomVelocity;
			i++;
		}
		i = 0;
		// Every glow object must carry a ParticleAnimator, because the cast result is used without
		// a check.
		while (i < glowEffects.Length)
		{
			((ParticleAnimator)glowEffects[i].GetComponent(typeof(ParticleAnimator))).sizeGrow = glowGrow;
			i++;
		}
	}

	public virtual void Main()
	{
	}
}

/*
 * Serializable holder for the random velocity that UpdateSettings.SmokeSettings copies onto each
 * smoke emitter.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class SmokeSettingsClass
{
	public Vector3 randomVelocity;

	public SmokeSettingsClass()
	{
	}
}

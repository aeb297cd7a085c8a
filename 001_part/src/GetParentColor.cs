/*
 * Each frame, while the object has a parent, copies the parent's material colour onto this
 * object's own material.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class GetParentColor : MonoBehaviour
{
	public virtual void Update()
	{
		if (transform.parent)
		{
			renderer.material.color = transform.parent.renderer.material.color;
		}
	}

	public virtual void Main()
	{
	}
}

using UnityEngine;
using System;
using System.Collections.Generic;

// A chain of bodies between pointA and pointB, one a unit of length, each tied to the one before by a
// CharacterJoint; the first is tied to pointA. The rope builds it when it starts.
public class Rope : MonoBehaviour {

	public GameObject pointA;
	public GameObject pointB;
	public List<GameObject> ropeJoints 	= new List<GameObject>();

	void Start()
	{
		Vector3 from 				= pointA.transform.position;
		Vector3 to 					= pointB.transform.position;
		int count 					= Math.Max(1, (int)Vector3.Distance(from, to));
		Rigidbody previous 			= pointA.rigidbody;
		for(int i = 1; i <= count; i++)
		{
			GameObject joint 			= new GameObject("rope_joint_" + i);
			joint.transform.position 	= from + (to - from) * i / (count + 1);
			joint.AddComponent("Rigidbody");
			CharacterJoint link 		= joint.AddComponent("CharacterJoint") as CharacterJoint;
			link.connectedBody 			= previous;
			previous 					= joint.rigidbody;
			ropeJoints.Add(joint);
		}
	}
}

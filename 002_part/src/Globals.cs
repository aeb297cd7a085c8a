using UnityEngine;

public class Globals : MonoBehaviour {

	// Plays the sound clip of that name.
	public void PlaySound(string name)
	{
		AudioSource.PlayClipAtPoint(Resources.Load(name) as AudioClip, transform.position);
	}

	// A whole number from min to max, both ends included: (1, 2) gives 1 or 2.
	public int getRandomInteger(int min, int max)
	{
		return Random.Range(min, max + 1);
	}
}

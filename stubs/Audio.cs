// Stand-in for the Unity engine: audio and loaded resources. Nothing is heard: a clip played is printed and
// its name recorded in AudioSource.played, for the host to read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object { }

	public class AudioSource : Component
	{
		public static readonly List<string> played = new List<string>();

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			played.Add(clip.name);
			Console.WriteLine("sound: " + clip.name);
		}
	}

	public static class Resources
	{
		// The game's sound assets are not shipped: a load gives a blank clip of that name in their place.
		public static Object Load(string path) => new AudioClip { name = path };
	}
}

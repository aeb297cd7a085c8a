// Stand-in for the Unity engine: Input. The host sets the pointer and presses or lets go of a button;
// a press or release is seen by GetMouseButtonDown or GetMouseButtonUp during the next frame only.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		public static Vector3 mousePosition;
		static readonly HashSet<int> down = new HashSet<int>(), up = new HashSet<int>();

		public static bool GetMouseButtonDown(int button) => down.Contains(button);
		public static bool GetMouseButtonUp(int button) => up.Contains(button);

		public static void SetMouseButton(int button, bool pressed) => (pressed ? down : up).Add(button);

		internal static void EndFrame()
		{
			down.Clear();
			up.Clear();
		}
	}
}

// Stand-in for UnityScript's runtime, which the Unity engine ships for scripts converted from UnityScript.
// The converted scripts only name the namespace; nothing in it is called.
namespace UnityScript.Lang
{
	public static class UnityBuiltins { }
}

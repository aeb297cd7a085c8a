// Stand-in for the Unity engine: the legacy particle components. They hold their settings; no particles are made.
namespace UnityEngine
{
	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public Vector3 rndVelocity;
	}

	public class ParticleAnimator : Component
	{
		public bool autodestruct;
		public float sizeGrow;
		public Color[] colorAnimation;
	}
}

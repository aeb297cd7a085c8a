// The host's part: plays the ice scene's swipe and a few seconds of the fireworks scene, and prints what each job did.
using System;
using System.Linq;
using UnityEngine;

// Ice resets the engine first, so time, frame count and the recorded sounds all start from zero.
Console.WriteLine("== ice: a swipe from (-1, 1) to (7, 1) across both squares ==");
Main main = Scenes.Ice();
// Swipe spends three frames; Main.Update stores the press point on the first and, on the third,
// when the release shows, copies slice_object_list and calls splitObjects.
Scenes.Swipe(-1, 1, 7, 1);
// A kinematic body reads as fixed; otherwise a FallingObject component, made true by Object's bool
// conversion, reads as falling, and no such component as hanging.
foreach (GameObject piece in main.slice_object_list)
	Console.WriteLine($"{piece.name} at {piece.transform.position}: {piece.GetComponent<MeshFilter>().mesh.triangles.Length / 3} triangles (both faces), "
		+ (piece.rigidbody.isKinematic ? "fixed" : piece.GetComponent("FallingObject") ? "falling" : "hanging"));
Console.WriteLine($"cuts {main.cuts_text_a.text}/{main.cuts_text_b.text}; sounds played: {string.Join(", ", AudioSource.played)}");

Console.WriteLine("== fireworks: 3 seconds ==");
// Show resets the engine again, so the ice objects take no more frames and the clock restarts.
Fireworks show = Scenes.Show();
show.settings.SmokeSettings();
show.settings.ChangeColors();
ParticleAnimator glow = (ParticleAnimator)show.settings.glowEffects[1].GetComponent(typeof(ParticleAnimator));
Console.WriteLine($"smoke random velocity {show.settings.smokeEffects[1].rndVelocity}; glow growth {glow.sizeGrow}, colours {string.Join(" ", glow.colorAnimation)}");
Transform launcher = show.launcher.transform;
// Holds the last frame's launcher.stop, so the stop is printed once, on the frame it first turns
// true.
bool stopped = false;
while (Time.time < 3)
{
	int before = launcher.childCount;
	Engine.Frame();
	for (int i = before; i < launcher.childCount; i++)
		Console.WriteLine($"{Time.time:F2}s rocket {i + 1} launched, velocity {launcher.GetChild(i).rigidbody.velocity}");
	if (show.launcher.stop && !stopped)
		Console.WriteLine($"{Time.time:F2}s the launcher stopped");
	stopped = show.launcher.stop;
	if (Time.frameCount <= 2)
		Console.WriteLine($"{Time.time:F2}s explosion: " + string.Join(", ", Enumerable.Range(0, 2).Select(i => show.explosion.transform.GetChild(i))
			.Select(b => $"{b.name} emitting {b.particleEmitter.emit}, autodestruct {((ParticleAnimator)b.GetComponent(typeof(ParticleAnimator))).autodestruct}")));
	// At 0.02 seconds a frame, this prints twice a second.
	if (Time.frameCount % 25 == 0)
		Console.WriteLine($"{Time.time:F2}s spark at {show.spark.transform.position}");
}
Transform trail = launcher.GetChild(0).GetChild(0);
Console.WriteLine($"first rocket's trail: emitting {trail.particleEmitter.emit}, colour {trail.renderer.material.color} (rocket {trail.parent.renderer.material.color})");

/*
 * Checks the effect helpers and components by running them in the test world and comparing the
 * results with hand-computed numbers. Each test starts from a cleared world, builds its own
 * objects or takes them from the stadium, advances a fixed number of frames and then checks
 * positions, colours, UV coordinates and whether objects have been destroyed. The static helpers
 * compare values within a small tolerance and collect the confetti pieces that a firework has
 * spawned.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EffectTests
{
	/// <summary>
	/// xUnit creates a new instance of the class for every test, so the world is reset before each
	/// test runs.
	/// </summary>
	public EffectTests()
	{
		World.Reset();
	}

	static Vector2 Uv(float u, float v)
	{
		return new Vector2 { x = u, y = v };
	}

	/// <summary>
	/// Passes when the two points are less than 0.002 apart, and reports both values when they are
	/// not.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True((expected - actual).magnitude < 0.002f, expected + " != " + actual);
	}

	/// <summary>
	/// Puts each UV pair into a Vector3 with z = 0, so it can use the same distance check.
	/// </summary>
	static void Near(float u, float v, Vector2 actual)
	{
		Near(new Vector3(u, v, 0f), new Vector3(actual.x, actual.y, 0f));
	}

	/// <summary>
	/// Instantiate gives a clone its source's name followed by "(Clone)", so this finds only
	/// spawned confetti pieces and skips the prefab itself.
	/// </summary>
	static GameObject[] Pieces()
	{
		return Object.FindObjectsOfType(typeof(GameObject)).Cast<GameObject>().Where(o => o.name == "confettiPiece(Clone)").ToArray();
	}

	[Fact]
	public void WaveFormsDriveTheShaderHelpers()
	{
		// Advances the world clock first, because the wave functions depend on the current time as
		// well as on their arguments.
		World.Frames(25);
		// Each case gives a wave form, a phase and the value expected for base 1, amplitude 2 and
		// frequency 2. The cast to 99 checks what an unknown wave form returns.
		var cases = new[] { (WaveForm.sinus, -0.625f, -1f), (WaveForm.triangle, -0.4375f, 0f), (WaveForm.triangle, -0.1875f, 2f), (WaveForm.square, -0.375f, 3f), (WaveForm.square, -0.2f, -1f), (WaveForm.sawtooth, -0.375f, 1.5f), (WaveForm.inverseSawtooth, -0.375f, 2.5f), ((WaveForm) 99, 0f, 3f) };
		foreach (var (wave, phase, value) in cases)
		{
			Assert.Equal(value, FXShader.Eval(wave, 1f, 2f, 2f, phase), 3);
		}
		// Noise is random, so the test only checks the range from base minus amplitude to base
		// plus amplitude: 1 − 2 = −1 and 1 + 2 = 3.
		Assert.InRange(FXShader.Eval(WaveForm.noise, 1f, 2f, 2f, 0f), -1f, 3f);

		var uv = new[] { Uv(1f, 0.5f), Uv(0.5f, 1f) };
		Vector2[] turned = FXShader.tcRotate(uv, 180f);
		Near(0.5f, 1f, turned[0]);
		Near(1f, 0.5f, turned[1]);
		Near(1.25f, 0.625f, FXShader.tcScroll(uv, 0.5f, 0.25f)[0]);
		Near(0.75f, 0.5f, FXShader.tcStretch(uv, WaveForm.square, 0f, 2f, 1f, -0.25f)[0]);
		Near(1f, 0.8536f, FXShader.tcTurbulence(uv, 0.5f, 1f, 0f)[0]);
		Near(new Vector3(1f, 0.75f, 0f), FXShader.vertWave(new[] { Vector3.right }, new[] { Vector3.up }, WaveForm.sawtooth, 0f, 1f, 1f, 0f, 0.25f)[0]);
		Near(new Vector3(0.7f, 2f, 0f), FXShader.PointOnWave(new Vector3(0f, 2f, 0f), Vector3.right, WaveForm.sawtooth, 0f, 1f, 1f, 0f, 0.1f));
		// Starts from two default colours. The sawtooth result is written into every channel,
		// including alpha.
		Color grey = FXShader.rgbGen(new Color[2], WaveForm.sawtooth, 0.5f, 0.5f, 1f, -0.25f)[1];
		Assert.Equal(new[] { 0.625f, 0.625f, 0.625f, 0.625f }, new[] { grey.r, grey.g, grey.b, grey.a });

		var root = new GameObject("fx");
		root.AddComponent<MeshRenderer>().material = new Material { color = Color.red };
		var leaf = new GameObject("leaf");
		// Places the leaf two levels below the root, under a "mid" object that has no renderer.
		// The alpha change must reach it through that object.
		leaf.transform.parent = new GameObject("mid") { transform = { parent = root.transform } }.transform;
		leaf.AddComponent<MeshRenderer>().material = new Material();
		FXShader.SetMaterialAlpha(root.transform, 0.3f);
		// The alpha is replaced and the red channel is kept.
		Assert.Equal(new Color(1f, 0f, 0f, 0.3f), root.renderer.material.color);
		Assert.Equal(0.3f, leaf.renderer.material.color.a);
	}

	[Fact]
	public void ScalersFollowTheirWaveOrTimer()
	{
		var pulse = new GameObject("pulse");
		pulse.transform.localScale = new Vector3(1f, 4f, 1f);
		var scale = pulse.AddComponent<Scale>();
		// A negative base with yAxis off should change x and z only. The y scale of 4 stays the
		// same, as the check below confirms.
		scale.@base = -3f;
		scale.yAxis = false;
		var grow = new GameObject("grow");
		grow.transform.localScale = new Vector3(1f, 2f, 1f);
		// By the 10-frame check the scale has tripled, from (1, 2, 1) to (3, 6, 3). The object has
		// been destroyed by the later check.
		grow.AddComponent<TimedScale>().duration = 0.4f;
		var plane = new GameObject("plane");
		// The plane's mesh has a single UV, which tcStretchAndScroll changes in place.
		Mesh mesh = plane.AddComponent<MeshFilter>().mesh;
		mesh.uv = new[] { Uv(1f, 0f) };
		plane.AddComponent<tcStretchAndScroll>();
		World.Frames(10);
		Near(new Vector3(3f, 6f, 3f), grow.transform.localScale);
		World.Frames(15);
		Near(new Vector3(2f, 4f, 2f), pulse.transform.localScale);
		Near(0.9167f, 0.4583f, mesh.uv[0]);
		// Unity's overloaded == reports a destroyed object as null.
		Assert.True(grow == null);
	}

	[Fact]
	public void FlashAndSpikeDieOnTimeWhileLightsFade()
	{
		World.Stadium(true);
		GameObject prefab = World.Find<Crowd>().photoFlash;
		var fly = prefab.GetComponent<FlyAndDie>();
		// The prefab is changed before it is instantiated, so the clone has these fade settings
		// and the light colour.
		fly.fadeOut = true;
		fly.fadeSeconds = 1f;
		prefab.GetComponent<Light>().color = new Color(1f, 0.8f, 0.6f);
		var flash = (GameObject) Object.Instantiate(prefab);
		var spike = (GameObject) Object.Instantiate(World.Find<InGameMenu>().footballPrefab.GetComponent<FootballBehaviour>().spike);
		spike.GetComponent<TimedObjectDestructor>().detachChildren = true;
		var sparks = new GameObject("sparks");
		sparks.transform.parent = spike.transform;
		var light = sparks.AddComponent<Light>();
		var emitter = sparks.AddComponent<ParticleEmitter>();
		fly = sparks.AddComponent<FlyAndDie>();
		// Chained assignment sets emitter, fadeOut and onlyFadeIfNoParent to true. The sparks are
		// parented to the spike, so their fade waits until the spike releases them.
		fly.emitter = fly.fadeOut = fly.onlyFadeIfNoParent = true;
		fly.fadeSeconds = 1f;
		var piece = new GameObject("piece");
		piece.AddComponent<MeshRenderer>().material = new Material();
		piece.AddComponent<FlyAndDie>().fadeOut = true;
		piece.GetComponent<FlyAndDie>().fadeSeconds = 1f;
		World.Frames(4);
		// After 4 frames at 0.02 s each, 0.08 of the one-second fade has passed, so alpha is 1 −
		// 0.08 = 0.92.
		Assert.Equal(0.92f, piece.renderer.material.color.a, 3);
		Color c = flash.GetComponent<Light>().color;
		// Each light channel goes down by the same 0.08: (1, 0.8, 0.6) becomes (0.92, 0.72, 0.52).
		Near(new Vector3(0.92f, 0.72f, 0.52f), new Vector3(c.r, c.g, c.b));
		// The sparks are still parented, so their light has not started to fade.
		Assert.Equal(1f, light.color.r);
		World.Frames(14);
		Assert.True(flash == null && spike == null);
		// detachChildren on the spike's destructor unparents the sparks before the spike is
		// destroyed, so the sparks keep running.
		Assert.Null(sparks.transform.parent);
		Assert.Equal(0.64f, light.color.b, 3);
		Assert.True(emitter.emit);
		World.Frames(10);
		Assert.False(emitter.emit);
		World.Frames(25);
		Assert.True(sparks == null);
	}

	[Fact]
	public void ConfettiBurstsAroundItsHolderAndTintFades()
	{
		World.Stadium(true);
		var holder = new GameObject("holder");
		GameObject prefab = World.Find<InGameMenu>().playerPrefab.GetComponent<BlobNetCode>().confetti;
		GameObject piece = prefab.GetComponent<ConfettiFirework>().confetti;
		piece.GetComponent<FlyAndDie>().fadeOut = true;
		piece.GetComponent<FlyAndDie>().fadeSeconds = 10f;
		// The firework is spawned at height 2 and then parented, so it moves with the holder.
		var firework = (GameObject) Object.Instantiate(prefab, new Vector3(0f, 2f, 0f), Quaternion.identity);
		firework.transform.parent = holder.transform;
		firework.GetComponent<ConfettiFirework>().onlyOnJump = true;
		var glow = new GameObject("glow");
		glow.AddComponent<MeshRenderer>().material = new Material();
		glow.renderer.material.SetColor("_TintColor", new Color(1f, 0.5f, 0f, 0.2f));
		glow.AddComponent<FadeAlpha>();
		World.Frames(10);
		// onlyOnJump is set and nothing jumps, so no pieces appear while the holder stays still.
		Assert.Empty(Pieces());
		// The tint alpha starts at 0.2. After 10 frames it should be one third.
		Assert.Equal(1f / 3f, glow.renderer.material.GetColor("_TintColor").a, 3);
		holder.transform.position = new Vector3(5f, 1f, 0f);
		World.Frames(40);
		Assert.True(glow == null);
		GameObject[] pieces = Pieces();
		Assert.Equal(2, pieces.Length);
		// The holder moved to (5, 1, 0), so the firework is at (5, 3, 0). Every piece must lie
		// within one unit of it.
		Assert.All(pieces, p => Assert.InRange((p.transform.position - new Vector3(5f, 3f, 0f)).magnitude, 0f, 1f));
		// A piece's alpha follows its own FlyAndDie timer over the 10-second fade, which is read
		// through the private field "timer".
		Assert.All(pieces, p => Assert.Equal(1f - World.Field<float>(p.GetComponent<FlyAndDie>(), "timer") / 10f, p.renderer.material.color.a, 4));
		// The prefab piece itself must still be fully opaque, so the fade applies only to the
		// clones.
		Assert.Equal(1f, piece.renderer.material.color.a);
		World.Frames(310);
		Assert.True(firework == null);
		Assert.Empty(Pieces());
	}

	[Fact]
	public void RotatorsTurnAboutOwnAxesAndBillboardsFaceCamera()
	{
		var spin = new GameObject("spin");
		// Starts rolled 90° about z, so the checks below are on an already rotated object.
		spin.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
		spin.AddComponent<Rotate>();
		Quaternion start = Quaternion.Euler(30f, 60f, 90f);
		Vector3[] axes = { Vector3.up, Vector3.right, Vector3.forward };
		GameObject[] dice = axes.Select(axis =>
		{
			var d = new GameObject("dice");
			d.transform.rotation = start;
			// Each die rotates about a different axis from the same start rotation.
			d.AddComponent<RandomRotate>().rotateAxy = axis;
			return d;
		}).ToArray();
		var cam = new GameObject("cam") { tag = "MainCamera" };
		cam.AddComponent<Camera>();
		cam.transform.position = new Vector3(3f, 4f, -5f);
		var plane = World.Add<BillboardPlaneMainCamera>("plane", new Vector3(1f, 0f, 1f));
		World.Frames(50);
		Near(new Vector3(-1f, 0f, 0f), spin.transform.up);
		Near(new Vector3(0f, 0.2588f, 0.9659f), spin.transform.forward);
		for (int i = 0; i < 3; i++)
		{
			// Rotating about its own axis leaves that axis unchanged, so the axis rotated by start
			// must still point the same way. The component has also removed itself.
			Near(start * axes[i], dice[i].transform.rotation * axes[i]);
			Assert.True(dice[i].GetComponent<RandomRotate>() == null);
		}
		// Checks that at least one die really turned, so the axis checks above are not passing
		// only because nothing moved.
		Assert.Contains(dice, d => (d.transform.rotation * Vector3.one - start * Vector3.one).magnitude > 0.001f);
		// The plane's up vector points at the camera: (3, 4, −5) − (1, 0, 1) = (2, 4, −6),
		// normalised.
		Near(new Vector3(2f, 4f, -6f).normalized, plane.transform.up);
	}

	[Fact]
	public void EmitterSkeletonAndAnimSpeed()
	{
		var fx = new GameObject("fx");
		var emitter = fx.AddComponent<ParticleEmitter>();
		fx.AddComponent<EmitMessage>();
		var root = new GameObject("root");
		root.AddComponent<ShowSkeleton>();
		var arm = new GameObject("arm");
		arm.transform.parent = root.transform;
		arm.transform.position = new Vector3(0f, 1f, 0f);
		var hand = new GameObject("hand");
		hand.transform.parent = arm.transform;
		hand.transform.position = new Vector3(1f, 1f, 0f);
		var animation = root.AddComponent<Animation>();
		animation.AddClip(new AnimationClip("run", 0.5f), "run");
		root.AddComponent<ChangeAnimSpeed>().clipname = "run";
		// One frame lets the components start. ChangeAnimSpeed should set the 0.5-second clip to
		// speed 2 and then remove itself.
		World.Frames(1);
		fx.SendMessage("Emitting", false);
		Assert.False(emitter.emit);
		fx.SendMessage("Emitting", true);
		Assert.True(emitter.emit);
		Assert.Equal(2f, animation["run"].speed);
		Assert.True(root.GetComponent<ChangeAnimSpeed>() == null);

		Vector3 elbow = arm.transform.position;
		// At start the skeleton logs one debug line for each bone: root to elbow, then elbow to
		// hand.
		Assert.Equal(new[] { new[] { Vector3.zero, elbow }, new[] { elbow, hand.transform.position } }, Debug.drawn);
		root.SendMessage("OnDrawGizmos");
		// Gizmos draws a sphere at each of the three joints with a line between each pair. Entry 3
		// is the second bone's line, which runs from the hand back to the elbow.
		Assert.Equal(new[] { "sphere", "line", "sphere", "line", "sphere" }, Gizmos.drawn.Select(d => d.Split(' ')[0]));
		Assert.Equal("line " + hand.transform.position + " " + elbow, Gizmos.drawn[3]);
	}
}

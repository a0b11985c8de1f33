/*
 * Checks the smaller helper components: cameras that follow or look at a target, objects that face
 * the ball or the mouse, GUI aligners, the frame counter, render settings applied from the main
 * camera, dropping objects on a dedicated server, and a texture streamed from a file. Each test
 * resets the world, builds its objects with World.Add, advances frames and compares the results
 * with numbers derived from an 800 × 600 screen and 0.02 s frames.
 */
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

public class HelperTests
{
	public HelperTests()
	{
		World.Reset();
	}

	[Fact]
	public void CamerasEaseTowardsTheirTargetAndFollowersStickToIt()
	{
		var target = new GameObject("target").transform;
		target.position = new Vector3(10f, 0f, 0f);
		target.eulerAngles = new Vector3(0f, 90f, 0f);
		var cam = World.Add<SmoothFollow>("cam", new Vector3(0f, 0f, -10f));
		cam.target = target;
		var smooth = World.Add<SmoothLookAt>("smooth", Vector3.zero);
		smooth.gameObject.AddComponent<Rigidbody>();
		smooth.target = target;
		var sharp = World.Add<SmoothLookAt>("sharp", Vector3.zero);
		sharp.target = target;
		sharp.smooth = false;
		var follow = World.Add<Follow>("follow", Vector3.zero);
		follow.followObj = target;
		follow.offset = new Vector3(0f, 1f, 0f);
		World.Frames(1);
		float yaw = 5.4f * Mathf.PI / 180f;
		// After one frame the camera is still 10 units from the target but has turned 5.4° towards
		// the target's yaw of 90°. That gives x = 10 − 10·sin(5.4°) and z = −10·cos(5.4°).
		Assert.Equal(10f - 10f * Mathf.Sin(yaw), cam.transform.position.x, 3);
		Assert.Equal(0.2f, cam.transform.position.y, 3);
		Assert.Equal(-10f * Mathf.Cos(yaw), cam.transform.position.z, 3);
		Assert.Equal(10.8f, smooth.transform.eulerAngles.y, 2);
		// Adding a Rigidbody makes SmoothLookAt freeze its rotation. The smooth looker turns 10.8°
		// in the first frame, while the sharp one snaps straight to 90°.
		Assert.True(smooth.rigidbody.freezeRotation);
		Assert.Equal(90f, sharp.transform.eulerAngles.y, 2);
		Assert.Equal(new Vector3(10f, 1f, 0f), follow.transform.position);

		World.Frames(300);
		// Once settled, the camera is 10 behind the target along its facing and 5 above it, at (0,
		// 5, 0). The pitch is atan(5/10) ≈ 26.57°.
		Assert.Equal(0f, Vector3.Distance(new Vector3(0f, 5f, 0f), cam.transform.position), 2);
		Assert.Equal(90f, cam.transform.eulerAngles.y, 1);
		Assert.Equal(26.57f, cam.transform.eulerAngles.x, 1);
		Assert.Equal(90f, smooth.transform.eulerAngles.y, 2);
		target.position = new Vector3(20f, 0f, 0f);
		World.Frames(1);
		// Follow copies the target's position plus its offset every frame, so it keeps up with a
		// target that jumps.
		Assert.Equal(new Vector3(20f, 1f, 0f), follow.transform.position);
	}

	[Fact]
	public void FacersTurnTowardsTheBallAndTheMouse()
	{
		Global.football = new GameObject("ball").transform;
		Global.football.position = new Vector3(10f, 0f, 0f);
		var facer = World.Add<YLookAtBall>("facer", Vector3.zero);
		var mouse = World.Add<MouseAngle>("mouse", Vector3.zero);
		Device.SetMouse(new Vector3(800f, 300f, 0f));
		World.Frames(1);
		// After one frame the facer has turned 7.2° towards the ball at +x, and after 20 more
		// frames it faces the ball fully at 90°.
		Assert.Equal(7.2f, facer.transform.eulerAngles.y, 2);
		// The mouse is to the right of the screen centre (400, 300), so the yaw is 90°. A mouse
		// straight below the centre gives 180°.
		Assert.Equal(90f, mouse.transform.eulerAngles.y, 2);
		World.Frames(20);
		Assert.Equal(90f, facer.transform.eulerAngles.y, 2);
		Device.SetMouse(new Vector3(400f, 0f, 0f));
		World.Frames(1);
		Assert.Equal(180f, mouse.transform.eulerAngles.y, 2);
	}

	[Fact]
	public void GuiAlignersPlaceTextsAndTexturesAndFrameCountShowsTheRate()
	{
		var bl = World.Add<GUIText>("bl", Vector3.zero);
		var blAlign = bl.gameObject.AddComponent<AlignGuiTextBL>();
		blAlign.topX = 15;
		blAlign.topY = 25;
		blAlign.color = Color.red;
		var tl = World.Add<GUIText>("tl", Vector3.zero);
		var tlAlign = tl.gameObject.AddComponent<AlignGuiTextTL>();
		tlAlign.topX = 15;
		tlAlign.topY = 25;
		var bc = World.Add<GUITexture>("bc", Vector3.zero);
		bc.texture = new Texture2D(200, 50);
		var bcAlign = bc.gameObject.AddComponent<AlignGuiTextureBC>();
		bcAlign.bottomX = 10;
		bcAlign.bottomY = 60;
		var tr = World.Add<GUITexture>("tr", Vector3.zero);
		tr.texture = new Texture2D(64, 32);
		var trAlign = tr.gameObject.AddComponent<AlignGuiTextureTL>();
		trAlign.topX = 5;
		trAlign.topY = 10;
		var fps = World.Add<GUIText>("fps", Vector3.zero);
		fps.gameObject.AddComponent<FrameCount>();
		World.Frames(1);
		void Check()
		{
			Assert.Equal(new Vector2 { x = 15f, y = 25f }, bl.pixelOffset);
			// The top-left text's y offset is the screen height minus topY: 600 − 25 = 575.
			Assert.Equal(new Vector2 { x = 15f, y = 575f }, tl.pixelOffset);
			// The bottom-centre texture is centred and then shifted: (800 − 200)/2 + 10 = 310,
			// with y = bottomY = 60.
			Assert.Equal(new Rect(310f, 60f, 200f, 50f), bc.pixelInset);
		}
		Check();
		Assert.Equal(Color.red, bl.material.color);
		// A text without a set colour ends up black.
		Assert.Equal(new Color(0f, 0f, 0f, 1f), tl.material.color);
		// The top-left texture's y is 600 − 10 − 32 = 558. It is placed by its top edge.
		Assert.Equal(new Rect(5f, 558f, 64f, 32f), tr.pixelInset);
		bl.pixelOffset = tl.pixelOffset = new Vector2();
		bc.pixelInset = new Rect();
		// After the offsets are cleared, the resolution-change message makes the aligners apply
		// the same values again.
		World.Broadcast("ScreenResolutionChanged", null);
		Check();
		blAlign.enabled = false;
		blAlign.topX = 40;
		// Turning the component off and on again applies the new topX straight away.
		blAlign.enabled = true;
		Assert.Equal(40f, bl.pixelOffset.x);

		World.Frames(148);
		// Nothing is shown until 150 frames have passed. At 0.02 s per frame the counter then
		// shows "50".
		Assert.Equal("", fps.text);
		World.Frames(2);
		Assert.Equal("50", fps.text);
		World.Frames(1, 0.04f);
		Assert.Equal("50", fps.text);
		// One slow frame leaves the display unchanged. 25 frames of 0.04 s bring it down to "25".
		World.Frames(25, 0.04f);
		Assert.Equal("25", fps.text);
	}

	[Fact]
	public void SceneSettingsApplyOnTheMainCameraAndDedicatedServersDropObjects()
	{
		var main = World.Add<SceneRenderSettings>("cam", Vector3.zero);
		main.tag = "MainCamera";
		main.fog = true;
		main.fogColor = Color.red;
		var other = World.Add<SceneRenderSettings>("other", Vector3.zero);
		other.fogDensity = 0.9f;
		RenderSettings.fog = false;
		RenderSettings.fogColor = Color.green;
		RenderSettings.fogDensity = 0.2f;
		RenderSettings.flareStrength = 0.7f;
		var kept = new GameObject("kept");
		World.Add<DestroyOnDedicatedServer>("client", Vector3.zero).objsToDestroy = new[] { kept, null };
		World.Frames(1);
		// The object tagged MainCamera gets a camera, and its fog and flare settings replace the
		// global render settings.
		Assert.True(main.camera);
		Assert.True(RenderSettings.fog);
		Assert.Equal(Color.red, RenderSettings.fogColor);
		Assert.Equal(0.01f, RenderSettings.fogDensity);
		Assert.Equal(1f, RenderSettings.flareStrength);
		// The global values from before the change are saved in the main object's private _global_
		// fields.
		Assert.False(World.Field<bool>(main, "_global_fog"));
		Assert.Equal(Color.green, World.Field<Color>(main, "_global_fogColor"));
		Assert.Equal(0.2f, World.Field<float>(main, "_global_fogDensity"));
		Assert.Equal(0.7f, World.Field<float>(main, "_global_flareStrength"));
		// The untagged object only logs a message and does not apply its own fog density.
		Assert.Contains("w/0 MainCamera-tag", World.log.ToString());
		RenderSettings.fogDensity = 0.4f;
		// Reset copies the current global fog density but keeps the fog colour that was already
		// set.
		main.Reset();
		Assert.Equal(0.4f, main.fogDensity);
		Assert.Equal(Color.red, main.fogColor);

		// On a dedicated server the listed objects are destroyed, and null entries are skipped.
		// The client-side list from earlier left "kept" alive.
		MasterServer.dedicatedServer = true;
		var dropped = new GameObject("dropped");
		World.Add<DestroyOnDedicatedServer>("server", Vector3.zero).objsToDestroy = new[] { null, dropped };
		World.Frames(1);
		Assert.True(dropped == null);
		Assert.True(kept);
	}

	[Fact]
	public void StreamedTextureTakesAPngOfTheWantedSizeOnly()
	{
		string png = World.folder + "/logo.png";
		// Writes a small PNG file for the streamed textures to load.
		File.WriteAllBytes(png, new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 1, 0, 0, 0, 0, 64, 8, 6, 0, 0, 0, 245, 93, 169, 190 });
		var old = new Texture2D(8, 8);
		// Builds a renderer whose material starts with the same placeholder texture, with a URL
		// and a wanted width.
		StreamedTexture Screen(string url, int width)
		{
			var s = World.Add<MeshRenderer>("screen", Vector3.zero).gameObject.AddComponent<StreamedTexture>();
			s.renderer.material = new Material { mainTexture = old };
			s.url = url;
			s.wid = width;
			return s;
		}
		var wrong = Screen("file://" + png, 128);
		var right = Screen("file://" + png, 256);
		var missing = Screen("file://" + World.folder + "/none.png", 256);
		// Loading runs in the background, so this polls for up to 200 rounds of 5 ms plus one
		// frame, until the right screen has a new texture and the missing file has been logged.
		for (int i = 0; i < 200 && (right.renderer.material.mainTexture == old || !World.log.ToString().Contains("none.png")); i++)
		{
			Thread.Sleep(5);
			World.Frames(1);
		}
		World.Frames(2);
		Assert.Equal(256, right.renderer.material.mainTexture.width);
		Assert.Equal(64, right.renderer.material.mainTexture.height);
		// A width that does not match, or a file that is missing, leaves the placeholder texture
		// in place.
		Assert.Same(old, wrong.renderer.material.mainTexture);
		Assert.Same(old, missing.renderer.material.mainTexture);
		Assert.Contains("none.png", World.log.ToString());
	}
}

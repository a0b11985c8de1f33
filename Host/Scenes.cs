// The scene builders that stand in for the engine's scenes: each builds the objects, parts and
// prefabs that the scripts look up. Art and sounds are blank placeholders with a name and size.
using System;
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// Maps each scene name to its builder in PlayerLoop.scenes. Program calls this before loading
	/// "loader", so both names are in place before any level is asked for.
	/// </summary>
	public static void Register()
	{
		PlayerLoop.scenes["loader"] = Loader;
		PlayerLoop.scenes["1_Stadium"] = Stadium;
	}

	/// <summary>
	/// The menu and the lobby; the menu is kept across levels, so coming back keeps the one there.
	/// </summary>
	static void Loader()
	{
		// A root object named _Menu, left from an earlier load, makes this builder return at once,
		// so the menu, its NetworkView and its settings are not built a second time.
		if (GameObject.Find("/_Menu"))
		{
			return;
		}
		var menu = new GameObject("_Menu");
		menu.AddComponent<NetworkView>();
		var gameMenu = menu.AddComponent<GameMenu>();
		// "1_Stadium" here and in supportedNetworkLevels is the same key that Register gives to
		// Stadium, so renaming one means renaming all three.
		gameMenu.gameLevelName = "1_Stadium";
		menu.AddComponent<NetworkLevelLoad>().supportedNetworkLevels = new[] { "1_Stadium" };
		// The version text is a GUIText on a child named version, handed to GameMenu through its
		// field rather than looked up.
		gameMenu.version = Part("version", menu).AddComponent<GUIText>();
	}

	static void Stadium()
	{
		// Camera.main returns the first active object tagged MainCamera whose Camera is enabled,
		// so this tag is what lets scripts reach this camera through Camera.main.
		var cam = new GameObject("_MainCamera") { tag = "MainCamera" };
		cam.AddComponent<Camera>();
		cam.AddComponent<CamFollow>().speed = 15f;
		cam.AddComponent<AudioListener>();
		// Starts 12 up and 30 back from the centre, then LookAt turns it to face the origin,
		// halfway between the goals at x = -27 and 27.
		cam.transform.position = new Vector3(0f, 12f, -30f);
		cam.transform.LookAt(Vector3.zero);
		Part("dedServerCamPlane", cam, typeof(MeshRenderer));

		var crosshair = new GameObject("_Crosshair");
		crosshair.AddComponent<Crosshair>();
		crosshair.AddComponent<LineRenderer>();
		new GameObject("LevelManager").AddComponent<LevelManager>();

		var ingame = new GameObject("InGameMenu");
		ingame.AddComponent<NetworkView>();
		var menu = ingame.AddComponent<InGameMenu>();
		menu.playerPrefab = Player();
		menu.footballPrefab = Football();
		menu.f1HelpTextureEN = new Texture2D(512, 256) { name = "help_english" };
		menu.f1HelpTextureDE = new Texture2D(512, 256) { name = "help_deutsch" };
		var chat = new GameObject("Chat");
		chat.AddComponent<NetworkView>();
		chat.AddComponent<Chat>();

		// The referee figure stands at z = -12 facing +z (yaw 0). Its whistle is a 0.6 second
		// placeholder clip on the AudioSource that Figure adds.
		var refBlob = Figure("RefereeBlob", new Vector3(0f, 0f, -12f), 0f);
		refBlob.audio.clip = new AudioClip("whistle", 0.6f);
		var refAI = refBlob.AddComponent<RefereeBlob>();
		refAI.whistlePrefab = PlayerLoop.Prefab(new GameObject("whistle"));
		refAI.clothPrefab = PlayerLoop.Prefab(new GameObject("cloth"));
		var referee = new GameObject("Referee");
		referee.AddComponent<NetworkView>();
		var rules = referee.AddComponent<Referee>();
		rules.refereeText = referee.AddComponent<GUIText>();
		// Referee lives on its own object and gets both the text and the referee figure's script
		// through fields, not by lookup.
		rules.refAI = refAI;
		// Side -1 builds GoalLeft at x = -27 and its keeper at x = -25 with yaw 90, facing +x.
		// Side 1 mirrors this at x = 27 and 25 with yaw 270. Each keeper therefore stands 2 units
		// in front of its goal, facing the middle.
		foreach (int side in new[] { -1, 1 })
		{
			var goal = Part(side < 0 ? "GoalLeft" : "GoalRight", referee, typeof(BoxCollider));
			goal.transform.position = new Vector3(side * 27f, 1f, 0f);
			goal.AddComponent<GoalTrigger>().isLeftGoal = side < 0;
			var keeper = Figure(side < 0 ? "GoalKeeperLeft" : "GoalKeeperRight", new Vector3(side * 25f, 0f, 0f), side < 0 ? 90f : 270f);
			keeper.AddComponent<NetworkView>();
			// Built inside out: spine under the keeper, back under spine, neck under back, head
			// under neck. All of them sit at local zero with no turn, so the head's local y of 2
			// puts it 2 units above the keeper's origin.
			var head = Part("head", Part("neck", Part("back", Part("spine", keeper))));
			head.transform.localPosition = new Vector3(0f, 2f, 0f);
			keeper.AddComponent<GoalKeeper2>().hat = PlayerLoop.Prefab(new GameObject("hat"));
		}

		var hud = new GameObject("updateHUD");
		hud.AddComponent<updateHUD>();
		// Both fitness bars are children of updateHUD, each with a GUITexture and no texture set.
		Part("fitnessBar", hud, typeof(GUITexture));
		Part("fitnessBarBack", hud, typeof(GUITexture));

		var crowd = new GameObject("Crowd");
		crowd.AddComponent<AudioSource>().loop = true;
		var fans = crowd.AddComponent<Crowd>();
		fans.goalClip = new AudioClip("goal", 3f);
		var flash = new GameObject("photoFlash");
		flash.AddComponent<Light>();
		flash.AddComponent<FlyAndDie>().deleteTimeOut = 0.1f;
		fans.photoFlash = PlayerLoop.Prefab(flash);
	}

	static GameObject Player()
	{
		// Only the root gets layer 8; Part sets no layer on the children below it.
		var blob = new GameObject("Blob") { layer = 8 };
		blob.AddComponent<NetworkView>();
		blob.AddComponent<CharacterController>();
		blob.AddComponent<AudioSource>();
		Animate(blob, "run", "jump", "shoot");
		Part("shadowPlane", blob, typeof(MeshRenderer));
		var body = Part("body", blob, typeof(SkinnedMeshRenderer));
		// The parts start with the team A materials, while the team B ones are only handed to
		// BlobNetCode.
		body.renderer.material = new Material { name = "blobTeamA" };
		Part("trail", blob, typeof(TrailRenderer)).renderer.material = new Material { name = "trailTeamA" };
		// The back sits 0.8 above the body and is the single entry in BlobAni.blobbyBack.
		var back = Part("back", body);
		back.transform.localPosition = new Vector3(0f, 0.8f, 0f);
		blob.AddComponent<BlobControl>().enabled = false;
		blob.AddComponent<BlobAni>().blobbyBack = new[] { back.transform };
		var net = blob.AddComponent<BlobNetCode>();
		var nameDisplay = new GameObject("nameDisplay");
		Part("text", nameDisplay, typeof(TextMesh));
		net.nameDisplayPrefab = PlayerLoop.Prefab(nameDisplay);
		net.shadowWithArrowMat = new Material { name = "shadowWithArrow" };
		net.blobTeamBMat = new Material { name = "blobTeamB" };
		net.trailTeamBMat = new Material { name = "trailTeamB" };
		net.confetti = Confetti();
		net.jumpSounds = new[] { new AudioClip("jump1", 0.4f), new AudioClip("jump2", 0.4f) };
		blob.AddComponent<ThirdPersonNetworkInit>();
		blob.AddComponent<NetworkInterpolatedTransform>();
		// Each builder returns the object passed through PlayerLoop.Prefab. Nested prefabs such as
		// the name display, confetti and spike are made the same way before the outer one.
		return PlayerLoop.Prefab(blob);
	}

	static GameObject Football()
	{
		var ball = new GameObject("Football");
		ball.AddComponent<NetworkView>();
		ball.AddComponent<Rigidbody>();
		ball.AddComponent<SphereCollider>();
		ball.AddComponent<AudioSource>();
		ball.AddComponent<TrailRenderer>();
		Part("GrassParticles", ball, typeof(ParticleEmitter));
		Part("shadowPlane", ball, typeof(MeshRenderer));
		var football = ball.AddComponent<FootballBehaviour>();
		football.metallImpactAudioClip = new AudioClip("post", 0.5f);
		football.blubImpactAudioClip = new[] { new AudioClip("blub1", 0.3f), new AudioClip("blub2", 0.3f) };
		football.ballHitClips = new[] { new AudioClip("hit1", 0.3f), new AudioClip("hit2", 0.3f) };
		var spike = new GameObject("spike");
		spike.AddComponent<TimedObjectDestructor>().timeOut = 0.3f;
		football.spike = PlayerLoop.Prefab(spike);
		return PlayerLoop.Prefab(ball);
	}

	static GameObject Confetti()
	{
		var piece = new GameObject("confettiPiece");
		piece.AddComponent<MeshRenderer>().material = new Material { name = "confetti" };
		piece.AddComponent<FlyAndDie>().deleteTimeOut = 2f;
		var firework = new GameObject("confetti");
		// Two prefab levels: the firework prefab holds the piece prefab, and each piece has its
		// own confetti material and FlyAndDie at 2.
		firework.AddComponent<ConfettiFirework>().confetti = PlayerLoop.Prefab(piece);
		return PlayerLoop.Prefab(firework);
	}

	/// <summary>
	/// A figure that walks and jumps: controller, clips, sound and a shadow below it.
	/// </summary>
	public static GameObject Figure(string name, Vector3 position, float yaw)
	{
		// Player builds its blob with the same controller, sound, clips and shadow but not through
		// Figure, so a change here does not reach the player.
		var figure = new GameObject(name);
		figure.transform.position = position;
		figure.transform.eulerAngles = new Vector3(0f, yaw, 0f);
		figure.AddComponent<CharacterController>();
		figure.AddComponent<AudioSource>();
		Animate(figure, "run", "jump", "shoot");
		Part("shadowPlane", figure, typeof(MeshRenderer));
		return figure;
	}

	static void Animate(GameObject go, params string[] clips)
	{
		var animation = go.AddComponent<Animation>();
		foreach (string clip in clips)
		{
			// Each clip is 0.5 seconds long and stored under its own name, so animation["jump"]
			// finds it. In the stub Animation, a WrapMode.Once state at speed 1 counts as playing
			// for those 0.5 seconds.
			animation.AddClip(new AnimationClip(clip, 0.5f), clip);
		}
	}

	public static GameObject Part(string name, GameObject parent, params Type[] components)
	{
		var part = new GameObject(name);
		// The child starts at its parent's origin with no turn of its own, so a localPosition set
		// afterwards is an offset from the parent. Returning the child lets calls nest, as for the
		// keeper's head.
		part.transform.parent = parent.transform;
		part.transform.localPosition = Vector3.zero;
		part.transform.localRotation = Quaternion.identity;
		foreach (Type type in components)
		{
			part.AddComponent(type);
		}
		return part;
	}
}

// The host's part: one builder per scene with just the objects that the scene's scripts look up or
// bind, blank placeholder clips, fonts and materials, and the scene's buttons.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
	/// <summary>
	/// Every button the scene builders register, with the name Click looks for and the action it
	/// runs; loads do not clear it, so entries of earlier scenes stay and Click has to skip those
	/// whose object is gone or hidden.
	/// </summary>
	static readonly List<(string name, GameObject button, Action click)> buttons = new List<(string, GameObject, Action)> ();

	public static void Register ()
	{
		buttons.Clear ();
		Engine.RegisterScene ("Scene_Menu", Menu);
		Engine.RegisterScene ("Stage", StageSelect);
		Engine.RegisterScene ("Stage_38", StaffRoll);
		Engine.RegisterScene ("Pause", Pause);
		// Stage_38 is left out because RegisterScene replaces by name, so registering it here
		// would drop the staff roll builder set above.
		for (int i = 1; i <= 43; i++)
			if (i != 38) Engine.RegisterScene ("Stage_" + i, PlainStage);
		Engine.RegisterScene ("Stage_End", PlainStage);
	}

	/// <summary>Presses the shown button of that name; false when the scene has none.</summary>
	public static bool Click (string name)
	{
		// When nothing matches, FirstOrDefault gives the default tuple, whose click is null, so
		// nothing runs and false returns; with several shown buttons of one name the earliest
		// registered wins.
		var found = buttons.FirstOrDefault (b => b.name == name && b.button && b.button.activeInHierarchy);
		found.click?.Invoke ();
		return found.click != null;
	}

	public static GameObject Obj (string name, Vector3 position = default, string tag = "Untagged", string layer = "Default", Transform parent = null)
	{
		var g = new GameObject (name) { tag = tag, layer = LayerMask.NameToLayer (layer) };
		g.transform.position = position;
		g.transform.parent = parent;
		return g;
	}

	/// <summary>
	/// Scenes are built inside Engine.Build, which holds Awake back until the builder returns, so
	/// fields set in setup or after this call are in place when Awake runs.
	/// </summary>
	public static T With<T> (GameObject g, Action<T> setup = null) where T : Component
	{
		var c = g.AddComponent<T> ();
		setup?.Invoke (c);
		return c;
	}

	/// <summary>
	/// A silent mono clip at 8000 samples per second; the default 0.5 s gives 4000 samples.
	/// </summary>
	public static AudioClip Clip (string name, float seconds = 0.5f) => AudioClip.Create (name, (int)(seconds * 8000), 1, 8000, false);
	public static AudioClip[] Clips (params string[] names) => names.Select (n => Clip (n)).ToArray ();
	static GameObject Panel (string name, Color color, bool active = true)
	{
		var g = Obj (name);
		With<Image> (g, i => i.color = color);
		g.SetActive (active);
		return g;
	}
	static GameObject Label (string name, Transform parent = null)
	{
		var g = Obj (name, parent: parent);
		With<Text> (g);
		return g;
	}
	/// <summary>
	/// Records the object under the name for Click and hands it back, so callers can keep it in a
	/// field or reparent it.
	/// </summary>
	static GameObject Button (string name, GameObject button, Action click)
	{
		buttons.Add ((name, button, click));
		return button;
	}
	static GameObject Speaker (string name, float volume = 1)
	{
		var g = Obj (name);
		With<AudioSource> (g, a => a.volume = volume);
		return g;
	}
	/// <summary>
	/// A pitch of 90 turns forward to straight down, so the camera looks at the floor from above;
	/// the MainCamera tag is what PlainStage uses to find it again.
	/// </summary>
	static void Camera (Vector3 position)
	{
		var cam = Obj ("Main Camera", position, "MainCamera");
		cam.transform.rotation = Quaternion.Euler (90, 0, 0);
		With<Camera> (cam);
	}
	public static GameObject Box (string name, Vector3 position, Vector3 size, string tag = "Untagged", string layer = "Default", bool trigger = false)
	{
		var g = Obj (name, position, tag, layer);
		With<BoxCollider> (g, b => { b.size = size; b.isTrigger = trigger; });
		return g;
	}

	static void Menu ()
	{
		var menu = Obj ("Menu");
		var start = With<StartFunc> (menu);
		start.fader = Panel ("Fader", Color.black);
		start.sanbaeFader = Panel ("LogoFader", Color.black);
		start.sanbaePanel = Panel ("LogoPanel", Color.white);
		start.headsetFader = Panel ("HeadsetFader", Color.black);
		start.headsetPanel = Panel ("HeadsetPanel", Color.white);
		start.bgmObject = Speaker ("BGM");
		start.click = Panel ("Click", Color.white, false);
		Button ("start", Panel ("StartButton", Color.white), start.OnClickStartBtn);
	}

	static void StageSelect ()
	{
		var block = Box ("Block", Vector3.zero, Vector3.one);
		With<Animator> (block);
		With<TextMesh> (Obj ("Label", parent: block.transform));
		// The block is made an asset after its label child is added, so both are skipped by scene
		// callbacks and outlive level loads, which remove only scene objects.
		Engine.Asset (block);

		var root = Obj ("StageController");
		With<AudioSource> (root);
		var stage = With<StageController> (root);
		stage.stageBlock = block;
		stage.audioClip = Clips ("door_knob", "door_open");
		stage.fadeOutPanel = Panel ("FadeOutPanel", Color.black);
		stage.staffButton = Button ("staff", Panel ("StaffButton", Color.white), stage.StaffRollOpen);
		// The exit, achievements and language buttons start hidden, so Click finds them only once
		// something shows them; the staff button is shown from the start.
		stage.exitButton = Button ("exit", Panel ("ExitButton", Color.white, false), stage.QuitApplication);
		stage.gamecenterButton = Button ("achievements", Panel ("GamecenterButton", Color.white, false), stage.GamecenterOpen);
		stage.demoLocalButton = Button ("language", Panel ("LanguageButton", Color.white, false), stage.englishCallback);
		// Parented to the language button, so it is hidden along with it.
		Label ("LanguageLabel", stage.demoLocalButton.transform);
		Camera (new Vector3 (0, 5, 0.7f));
		// The floor's top is at y -3, 8 units under the camera at height 5.
		Box ("Floor", new Vector3 (0, -3.5f, 0), new Vector3 (200, 1, 200), layer: "Floor");
	}

	static void StaffRoll ()
	{
		var root = Obj ("StaffRoll");
		// Volume 0 keeps this source silent.
		With<AudioSource> (root, a => a.volume = 0);
		var roll = With<StaffRollController> (root);
		roll.staffRollObject = Obj ("Roll");
		roll.staffRollObject.AddComponent<RectTransform> ();
		roll.sanbaeObject = Panel ("Picture", Color.white);
		roll.exitBtn = Button ("exit", Panel ("ExitButton", Color.white, false), roll.exitBtnCallback);
	}

	static void Pause ()
	{
		var root = Obj ("PauseMenu");
		var pause = With<PauseFunc> (root);
		// Tagged Pause; the five buttons below are parented to it, so hiding the screen makes them
		// unclickable, while the pause button itself stays outside it.
		var screen = Obj ("PauseScreen", tag: "Pause");
		pause.lightObject1 = Label ("ShadowLabel", screen.transform);
		pause.lightObject2 = Label ("ControlLabel", screen.transform);
		Button ("pause", Panel ("PauseButton", Color.white), pause.OnClickPauseBtn);
		foreach (var (name, click) in new (string, Action)[] { ("resume", pause.OnClickResumeBtn), ("restart", pause.OnClickRestartBtn),
			("stages", pause.OnClickStageBtn), ("shadow", pause.OnClickLightBtn), ("control", pause.OnClickLightControlBtn) })
			Button (name, Panel (name + "Button", Color.white), click).transform.parent = screen.transform;
	}

	static void PlainStage ()
	{
		var controller = Obj ("Controller");
		// A move stick centred at (200, 200) and a turn stick at (1080, 200), each of radius 100,
		// under the one Controller object that GameController is given.
		foreach (var (name, x) in new[] { ("MoveController", 200f), ("TurnController", 1080f) })
			With<UltimateJoystick> (Obj (name, parent: controller.transform), j => { j.joystickName = name; j.centre = new Vector2 (x, 200); j.radius = 100; });

		var game = Obj ("GameController", tag: "GameController");
		With<AudioSource> (game);
		With<LineRenderer> (game);
		var gc = With<GameController> (game);
		gc.audioClip = Clips ("death", "heartbeat");
		gc.controllerObject = controller;

		var fader = Obj ("Fader", tag: "Fader");
		With<Image> (fader, i => i.color = Color.black);
		var fade = With<SceneFadeInOut> (fader);
		fade.text1 = Label ("StageNumber");
		fade.text2 = Label ("StageName");
		fade.bgmObject = Speaker ("BGM");
		(fade.krFont, fade.enFont, fade.jpFont) = (new Font ("Korean"), new Font ("English"), new Font ("Japanese"));

		// The collider is 2 high and its centre is raised by 1, so it spans y 0 to 2 and stands on
		// the floor, whose top is at y 0.
		var player = Box ("Player", Vector3.zero, new Vector3 (0.6f, 2, 0.6f), "Player", "Stage");
		player.GetComponent<BoxCollider> ().center = new Vector3 (0, 1, 0);
		With<Rigidbody> (player);
		With<NavMeshAgent> (player);
		With<AudioSource> (player);
		With<Animator> (player);
		With<Light> (Obj ("Flashlight", new Vector3 (0, 1.5f, 0.3f), parent: player.transform), l => l.intensity = 2);
		var move = With<PlayerMove> (player);
		move.chkPrint = Obj ("TapMarker");
		With<SpriteRenderer> (move.chkPrint);
		move.footStepLeftImage = new[] { Obj ("FootprintLeft") };
		move.footStepRightImage = new[] { Obj ("FootprintRight") };
		// Thirteen clips in fixed slots: run steps at 0 to 3, walk steps at 6 to 9, the start
		// music at 12, and placeholders at 4, 5, 10 and 11.
		move.footStep = Clips ("run_step1", "run_step2", "run_step3", "run_step4", "unused", "unused", "walk_step1", "walk_step2", "walk_step3", "walk_step4", "unused", "unused", "start_music");

		Camera (new Vector3 (0, 14, 0));
		var second = Obj ("Second Camera");
		// Must follow the Camera call, which makes the MainCamera-tagged object this lookup finds;
		// the second camera keeps the default origin position and no rotation of its own.
		var follow = With<CameraMove> (GameObject.FindGameObjectWithTag ("MainCamera"));
		follow.secondCamera = With<Camera> (second);
		Box ("Floor", new Vector3 (0, -0.5f, 0), new Vector3 (60, 1, 60), layer: "Floor");

		// Placed at (-6, 0, 14) and turned to face +x; its patrol list is an empty array rather
		// than null.
		var zombie = Box ("Zombie", new Vector3 (-6, 0, 14), new Vector3 (0.6f, 2, 0.6f), "Enemy");
		zombie.transform.rotation = Quaternion.LookRotation (Vector3.right);
		With<NavMeshAgent> (zombie);
		With<Animator> (zombie);
		With<AudioSource> (zombie);
		With<EnemySight> (zombie);
		With<EnemyAI> (zombie, ai => { ai.zombieAudio = Clips ("zombie_idle", "zombie_chase", "zombie_attack", "zombie_bite"); ai.patrolWayPoints = new Transform[0]; });

		// The door stands at z 7, between the player at the origin and the exit at z 12.
		var door = Box ("Door", new Vector3 (0, 1, 7), new Vector3 (2, 2, 0.2f), "Door", "Stage");
		With<Animator> (door);
		With<AudioSource> (door);
		With<DoorOpenClose> (door, d => d.sound = Clips ("door_close", "door_open", "door_locked"));

		var exit = Box ("Exit", new Vector3 (0, 1, 12), new Vector3 (2, 2, 2), trigger: true);
		With<StageClearController> (exit);
	}
}

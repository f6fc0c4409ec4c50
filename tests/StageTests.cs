/*
 * Runs stage scenes frame by frame and checks the gameplay flow: the intro fade, clearing and
 * failing a stage, the heartbeat alarm near a zombie, the pause menu settings, touch, drag and
 * joystick movement, footsteps and the following camera. Each test loads a scene with a stage
 * number and advances simulated time with Run. It feeds taps or presses, then asserts on
 * components, Data fields and traced log lines. ClearFrom, BeatsWithZombieAt, Screen,
 * AssertWalkStopsWhen and HoldSticks hold the setup that several tests repeat.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StageTests : EngineTest
{
	/// <summary>
	/// Each read of these properties runs the lookup again, so it reflects the scene that is loaded
	/// at that moment.
	/// </summary>
	static SceneFadeInOut Fade => Find<SceneFadeInOut> ();
	static Image Fader => Fade.GetComponent<Image> ();
	static PlayerMove Move => Player.GetComponent<PlayerMove> ();

	[Fact]
	public void J11_StageIntro ()
	{
		Load ("Stage_1", 1);
		var number = Fade.text1.GetComponent<Text> ();
		var title = Fade.text2.GetComponent<Text> ();
		Assert.Equal ("Door . 1", number.text);
		Assert.Equal (Data.stageNameList[1], title.text);
		Assert.Same (Fade.enFont, title.font);
		// At 1.9 seconds the fader is still fully opaque, while both title texts have faded in
		// together past half alpha.
		Run (1.9f);
		Assert.Equal (1, Fader.color.a);
		Assert.True (number.color.a > 0.5f && title.color.a == number.color.a);
		Run (1);
		Assert.True (Fader.color.a < 1);
		// Progress for door_01 is reported only after the fade finishes, not while the fader is
		// still clearing.
		Assert.False (Traced ("ReportProgress door_01"));
		Run (7);
		Assert.False (Fader.enabled);
		Assert.True (Traced ("ReportProgress door_01 0 ok"));
		Assert.False (number.enabled || title.enabled);
	}

	[Fact]
	public void J12_StageClear ()
	{
		Data.demoIs = false;
		Load ("Stage_1", 1);
		Run (8.5f);
		// Placing the player at z = 12 sets stageClear within 0.1 seconds. Stage_1 stays loaded
		// through the green-tinted fade and is replaced by Stage_2 about five seconds after
		// clearing.
		Player.transform.position = new Vector3 (0, 0, 12);
		Run (0.1f);
		Assert.True (Game.stageClear);
		Run (2);
		Assert.True (Fader.color.g > 0.5f && Fader.color.a < 0.95f);
		Assert.Equal ("Stage_1", Application.loadedLevelName);
		Run (3);
		Assert.Equal ("Stage_2", Application.loadedLevelName);
		Assert.Equal ((2, 2), (Data.nowStage, Data.clearStage));
		Assert.True (Traced ("ReportProgress door_01 100 ok") && Traced ("[analytics] 1 StageClear"));
	}

	/// <summary>
	/// Resets the engine and sets demo mode and clearStage. It then loads Stage_1 under the given
	/// stage number, forces stageClear, waits ten seconds and returns the scene loaded by then.
	/// </summary>
	static string ClearFrom (int nowStage, bool demo)
	{
		Engine.Reset ();
		Data.demoIs = demo;
		Data.clearStage = nowStage;
		Load ("Stage_1", nowStage);
		Run (0.1f);
		Game.stageClear = true;
		Run (10);
		return Application.loadedLevelName;
	}

	[Fact]
	public void StageClearLeadsToTheNextScene ()
	{
		// The next scene is not simply the next number. In the full game, stage 26 leads to
		// Stage_38 and raises clearStage to 27, while stage 27 ends at the menu. In demo mode,
		// stage 2 leads to Stage_34 and stage 4 ends at the menu.
		Assert.Equal ("Stage_38", ClearFrom (26, false));
		Assert.Equal (27, Data.clearStage);
		Assert.Equal ("Scene_Menu", ClearFrom (27, false));
		Assert.Equal ("Stage_34", ClearFrom (2, true));
		Assert.Equal ("Scene_Menu", ClearFrom (4, true));
	}

	[Fact]
	public void J13_DeathAndRetry ()
	{
		// Running first makes Time.time nonzero, so the playTime in the analytics line must be
		// counted from the scene load.
		Run (5);
		Load ("Stage_1", 1);
		float loaded = Time.time;
		Run (8.5f);
		Player.transform.position = new Vector3 (2, 0, 3);
		Game.life = false;
		Run (0.1f);
		Assert.Equal (1, Count ("[sound] death on GameController"));
		Run (4.3f);
		Assert.True (Fader.color.r > 0.5f && Fader.color.g == 0);
		Assert.Equal (1, Count ("[load] Stage_1"));
		// Polls for up to 120 frames of 1/30 s. StageFail reports the whole seconds since load and
		// the player's x and z at death, and Stage_1 is loaded a second time.
		for (int frame = 0; frame < 120 && !Traced ("StageFail"); frame++) Run (1 / 30f);
		Assert.True (Traced ($"[analytics] 1 StageFail playTime={(int)(Time.time - loaded)} positionX=2 positionZ=3"));
		Assert.Equal (2, Count ("[load] Stage_1"));
	}

	/// <summary>
	/// Parks the zombie 20 units away for one frame so every call starts from far off. It then sets
	/// the zombie at the given x distance and counts heartbeats over 4.5 seconds.
	/// </summary>
	static int BeatsWithZombieAt (float distance)
	{
		var zombie = GameObject.FindWithTag ("Enemy");
		zombie.transform.position = Player.transform.position + new Vector3 (20, 0, 0);
		Run (1 / 30f);
		zombie.transform.position = Player.transform.position + new Vector3 (distance, 0, 0);
		int before = Count ("[sound] heartbeat");
		Run (4.5f);
		return Count ("[sound] heartbeat") - before;
	}

	[Fact]
	public void J14_ZombieAlarm ()
	{
		Load ("Stage_1", 1);
		GameObject.FindWithTag ("Enemy").GetComponent<EnemyAI> ().enabled = false;
		Run (4.5f);
		// The expected counts are 0 at 12, 2 at 10, 3 at 8 and 7 at 5. The fader shows only once
		// beats start.
		Assert.Equal (0, BeatsWithZombieAt (12));
		Assert.False (Fader.enabled);
		Assert.Equal (2, BeatsWithZombieAt (10));
		Assert.True (Fader.enabled);
		Assert.Equal (3, BeatsWithZombieAt (8));
		Assert.Equal (7, BeatsWithZombieAt (5));
	}

	[Fact]
	public void J15_PauseMenu ()
	{
		Load ("Stage_1", 2);
		Run (0.1f);
		var pause = Find<PauseFunc> ();
		Assert.Null (GameObject.FindWithTag ("Pause"));
		Scenes.Click ("pause");
		Assert.NotNull (GameObject.FindWithTag ("Pause"));
		Assert.Equal (0, Time.timeScale);
		Scenes.Click ("resume");
		Assert.Null (GameObject.FindWithTag ("Pause"));
		// After resume, timeScale stays 0 for at least 0.1 seconds and is back to 1 by 0.25
		// seconds.
		Run (0.1f);
		Assert.Equal (0, Time.timeScale);
		Run (0.15f);
		Assert.Equal (1, Time.timeScale);

		Scenes.Click ("pause");
		Assert.Equal ("Shadow : On", pause.lightObject1.GetComponent<Text> ().text);
		Scenes.Click ("shadow");
		// Turning shadows off gives lightMax 1 and quality level 0; turning them on again gives 0
		// and 1.
		Assert.Equal ((1, "Shadow : Off", 0), (Data.lightMax, pause.lightObject1.GetComponent<Text> ().text, QualitySettings.GetQualityLevel ()));
		Scenes.Click ("shadow");
		Assert.Equal ((0, "Shadow : On", 1), (Data.lightMax, pause.lightObject1.GetComponent<Text> ().text, QualitySettings.GetQualityLevel ()));
		Assert.Equal ("Control : Basic", pause.lightObject2.GetComponent<Text> ().text);
		Scenes.Click ("control");
		Assert.Equal ((1, "Control : Joystick", true), (Data.lightControl, pause.lightObject2.GetComponent<Text> ().text, Game.controllerObject.activeSelf));
		Scenes.Click ("control");
		Assert.Equal ((0, "Control : Basic", false), (Data.lightControl, pause.lightObject2.GetComponent<Text> ().text, Game.controllerObject.activeSelf));

		// Each Escape release toggles the menu: the first closes it, the second opens it again.
		Input.KeyUp (KeyCode.Escape);
		Run (1 / 30f);
		Assert.Null (GameObject.FindWithTag ("Pause"));
		Input.KeyUp (KeyCode.Escape);
		Run (1 / 30f);
		Assert.NotNull (GameObject.FindWithTag ("Pause"));
		Scenes.Click ("resume");
		Run (0.3f);
		Engine.Focus (false);
		Assert.Equal (0, Time.timeScale);

		// Restart sets timeScale back to 1 after the focus loss and reloads Stage_2, the scene for
		// stage 2.
		Scenes.Click ("restart");
		Assert.Equal (1, Time.timeScale);
		Run (1 / 30f);
		Assert.Equal ("Stage_2", Application.loadedLevelName);
		Run (0.1f);
		Scenes.Click ("pause");
		Scenes.Click ("stages");
		Run (1 / 30f);
		Assert.Equal ("Stage", Application.loadedLevelName);
	}

	/// <summary>
	/// Maps a world point to screen pixels around the centre (640, 360) at 72 pixels per unit, with
	/// world z on screen y. For example, a point 3 units past the camera in z lands at (640, 576).
	/// </summary>
	static Vector2 Screen (Vector3 world)
	{
		var cam = Camera.main.transform.position;
		return new Vector2 (640 + (world.x - cam.x) * 72, 360 + (world.z - cam.z) * 72);
	}

	[Fact]
	public void J16_PlayerWalksByTouch ()
	{
		Load ("Stage_1", 1);
		Run (2.1f);
		Assert.True (Traced ("[sound] start_music on Player"));
		Run (1.6f);
		Near (new Vector3 (0, 0, 1.5f), Player.transform.position);

		var target = new Vector3 (1, 0, 4);
		var at = Screen (target);
		Tap (at.x, at.y);
		Near (target, Move.chkPrint.transform.position);
		Run (1);
		Assert.False (Move.isRunState);
		Assert.Equal (2, Game.GetComponent<LineRenderer> ().points.Length);
		Near (target, Game.GetComponent<LineRenderer> ().points[1]);
		Run (2);
		Assert.True (Move.chkPrint.GetComponent<Renderer> ().material.color.a < 0.2f);
		Near (target, Player.transform.position);

		at = Screen (new Vector3 (1, 0, 9));
		Tap (at.x, at.y);
		// A second tap on the same spot switches to running.
		Tap (at.x, at.y);
		Assert.True (Move.isRunState);
		AssertWalkStopsWhen (() => Game.stageClear = true);
	}

	/// <summary>
	/// After half a second, applies end, waits 0.1 seconds, then checks the player stays put for
	/// another half second.
	/// </summary>
	static void AssertWalkStopsWhen (System.Action end)
	{
		Run (0.5f);
		end ();
		Run (0.1f);
		var stopped = Player.transform.position;
		Run (0.5f);
		Near (stopped, Player.transform.position);
	}

	[Fact]
	public void NoRunningAfterStage25 ()
	{
		Load ("Stage_1", 26);
		Run (4);
		Tap (640, 500);
		Tap (640, 500);
		Assert.False (Move.isRunState);
	}

	[Fact]
	public void DeathStopsThePlayer ()
	{
		Load ("Stage_1", 1);
		Run (4);
		Tap (640, 700);
		AssertWalkStopsWhen (() => Game.life = false);
	}

	[Fact]
	public void DragTurnsThePlayer ()
	{
		Load ("Stage_1", 1);
		Run (4);
		Input.Press (new Vector2 (640, 300));
		Run (0.1f);
		// Dragging left 40 pixels per frame turns the player toward negative x without moving it
		// from its start point.
		for (int i = 1; i <= 5; i++) { Input.Press (new Vector2 (640 - 40 * i, 300)); Run (1 / 30f); }
		Input.Release ();
		Run (1 / 30f);
		Near (new Vector3 (0, 0, 1.5f), Player.transform.position);
		Assert.True (Player.transform.forward.x < -0.9f);
	}

	[Fact]
	public void J17_PlayerTurnsToThePointer ()
	{
		Load ("Stage_1", 1);
		Run (4);
		// This spot is three world units right of centre, so the player and its light turn toward
		// positive x.
		Tap (640 + 3 * 72, 360);
		Run (0.1f);
		Assert.Equal (1, Player.transform.forward.x, 2);
		Assert.True (Player.GetComponentInChildren<Light> ().transform.forward.x > 0.5f);
	}

	/// <summary>
	/// Holds every finger, each on its own touch index, in 1/30 s frames for the given seconds,
	/// then releases all of them and runs one more frame.
	/// </summary>
	static void HoldSticks (float seconds, params Vector2[] fingers)
	{
		for (float t = 0; t < seconds; t += 1 / 30f) {
			for (int i = 0; i < fingers.Length; i++) Input.Press (fingers[i], i);
			Run (1 / 30f);
		}
		for (int i = 0; i < fingers.Length; i++) Input.Release (i);
		Run (1 / 30f);
	}

	[Fact]
	public void J18_JoystickControl ()
	{
		Data.lightControl = 1;
		Load ("Stage_1", 1);
		Run (4);
		Assert.True (Game.controllerObject.activeSelf);
		var start = Player.transform.position;
		HoldSticks (1, new Vector2 (300, 200), new Vector2 (980, 200));
		// With two sticks held for one second, the player covers about 2.6 × 1.3 ≈ 3.4 units in x.
		// One stick alone covers 1.3 units in z without running.
		Assert.Equal (2.6f * 1.3f, Player.transform.position.x - start.x, 1);
		Assert.True (Player.transform.forward.x < -0.99f);
		Assert.True (Traced ("run_step"));

		start = Player.transform.position;
		HoldSticks (1, new Vector2 (200, 250));
		Assert.Equal (1.3f, Player.transform.position.z - start.z, 1);
		Assert.False (Move.isRunState);
	}

	[Fact]
	public void J19_Footsteps ()
	{
		Load ("Stage_1", 1);
		Run (4);
		int walkSteps = Count ("walk_step");
		Tap (640, 360 + 3 * 72);
		Run (1.5f);
		Assert.True (Count ("walk_step") >= walkSteps + 2);
		// One footprint image must lie within half a unit of the player.
		var feet = Move.footStepLeftImage.Concat (Move.footStepRightImage).Select (f => Vector3.Distance (f.transform.position, Player.transform.position));
		Assert.True (feet.Min () < 0.5f);
		Run (2);
		// Once the walk ends, no further steps are counted.
		int stopped = Count ("walk_step");
		Run (1);
		Assert.Equal (stopped, Count ("walk_step"));
		Assert.Equal (0, Count ("run_step"));
		Tap (640, 360 + 3 * 72);
		Tap (640, 360 + 3 * 72);
		Run (1);
		Assert.True (Count ("run_step") >= 2);
	}

	[Fact]
	public void J20_CameraFollow ()
	{
		Load ("Stage_1", 1);
		var cam = Camera.main.GetComponent<CameraMove> ();
		Run (5);
		// The camera rests 14 units above the player. With eventIs set, it moves gradually, lying
		// between 0 and 1 in x after 0.1 seconds, and the second camera ends at the same spot.
		Near (new Vector3 (0, 14, 1.5f), cam.transform.position);
		cam.eventIs = true;
		cam.eventTargetPosition = new Vector3 (5, 0, 5);
		Run (0.1f);
		Assert.True (cam.transform.position.x > 0 && cam.transform.position.x < 1);
		Run (5);
		Near (new Vector3 (5, 14, 5), cam.transform.position);
		Near (cam.transform.position, cam.secondCamera.transform.position);
	}
}

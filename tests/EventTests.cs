/*
 * Checks the stage event scripts by placing a trigger box at (4, 0, 4) that carries event_clip and
 * the script under test. That script's references are filled in by a setup callback inside Build,
 * so they exist before Awake runs. Enter teleports the player into the box. The tests then read
 * the tutorials' tutorNo animator values, the player light's intensity sequence, the camera's
 * event mode, moved or tipped objects and the sound trace.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class EventTests : EngineTest
{
	static Light PlayerLight => Player.GetComponentInChildren<Light> ();
	static CameraMove Cam => Camera.main.GetComponent<CameraMove> ();

	static GameObject Tutor (string name)
	{
		// A bare object with an Animator, whose tutorNo integer stands in for a tutorial panel's
		// state.
		var t = Scenes.Obj (name);
		Scenes.With<Animator> (t);
		return t;
	}
	static int TutorNo (GameObject tutor) => tutor.GetComponent<Animator> ().GetInteger ("tutorNo");

	/// <summary>An event trigger at (4, 0, 4) with a clip; the player steps in with Enter.</summary>
	static T Event<T> (Action<T> setup = null) where T : MonoBehaviour => Build (() => {
		// A one-unit trigger box, so Enter places the player at its centre.
		var e = Scenes.Box ("Event", new Vector3 (4, 0, 4), Vector3.one, trigger: true);
		Scenes.With<AudioSource> (e, a => a.clip = Scenes.Clip ("event_clip"));
		// Adds the script and runs setup on it; the returned component is the event script itself,
		// not the box.
		return Scenes.With (e, setup);
	});
	static void Enter () => Player.transform.position = new Vector3 (4, 0, 4);

	// The player light's intensity over the frames, each run of one value once.
	static float[] Intensities (float seconds)
	{
		var seen = new System.Collections.Generic.List<float> ();
		// Frames are counted as (int)(seconds * 30), for example 22 frames for 0.75 s and 30
		// frames for 1 s.
		for (int i = 0; i < (int)(seconds * 30); i++) {
			Run (1 / 30f);
			// Only changes are recorded, so a flicker of 2, 1, 3, 0 appears once each however many
			// frames each value lasts. A value that returns after a different one is recorded
			// again.
			if (seen.Count == 0 || seen[^1] != PlayerLight.intensity) seen.Add (PlayerLight.intensity);
		}
		return seen.ToArray ();
	}

	[Fact]
	public void J38_Stage1Event ()
	{
		Stage ();
		var e = Event<Stage1Event> (s => (s.tutor1, s.tutor2, s.tap1, s.tap2) = (Tutor ("t1"), Tutor ("t2"), Tutor ("p1"), Tutor ("p2")));
		Run (0.1f);
		// Before the player enters, both the first tutorial and the first tap prompt show 3.
		Assert.Equal ((3, 3), (TutorNo (e.tutor1), TutorNo (e.tap1)));
		Enter ();
		Assert.Equal (new float[] { 2, 1, 3, 0 }, Intensities (0.75f));
		Assert.Equal ((2, 2), (TutorNo (e.tutor1), TutorNo (e.tap1)));
		Assert.True (Traced ("[sound] event_clip on Event"));
		Assert.True (e.gameObject.activeSelf);
		// The event stays active after its flicker until the player turns to yaw 90 (facing +x).
		// Then it deactivates, setting the first pair to 0 and the second pair to 1.
		Player.transform.rotation = Quaternion.Euler (0, 90, 0);
		Run (0.1f);
		Assert.False (e.gameObject.activeSelf);
		Assert.Equal ((0, 0, 1, 1), (TutorNo (e.tutor1), TutorNo (e.tap1), TutorNo (e.tutor2), TutorNo (e.tap2)));
	}

	[Fact]
	public void J39_Stage2EventAndStage19Event ()
	{
		Stage ();
		var e = Event<Stage2Event> (s => (s.tutor1, s.player) = (Tutor ("t1"), Player));
		var e19 = Event<Stage19Event> (s => s.tutor1 = Tutor ("t19"));
		Run (0.1f);
		// Before entering, the Stage2 tutorial shows 2 and the Stage19 tutorial shows 3.
		Assert.Equal ((2, 3), (TutorNo (e.tutor1), TutorNo (e19.tutor1)));
		Enter ();
		Run (0.1f);
		Assert.Equal (0, TutorNo (e.tutor1));

		// A fresh engine checks the second way to reach 0: turning to yaw -90 without ever
		// entering the trigger.
		Engine.Reset ();
		Stage ();
		e = Event<Stage2Event> (s => (s.tutor1, s.player) = (Tutor ("t1"), Player));
		Run (0.1f);
		Player.transform.rotation = Quaternion.Euler (0, -90, 0);
		Run (0.1f);
		Assert.Equal (0, TutorNo (e.tutor1));
	}

	[Fact]
	public void J40_Stage12Event ()
	{
		Stage ();
		// No reference is given to Stage12Event; the EventTarget tag is the only link to this
		// object.
		var target = Scenes.Obj ("Target", new Vector3 (-3, 2, 0), "EventTarget");
		Event<Stage12Event> ();
		Run (0.1f);
		Assert.Equal (2, target.transform.position.y);
		Enter ();
		Run (0.1f);
		// Entering drops the target from y 2 to the floor, keeping its x and z.
		Assert.Equal (new Vector3 (-3, 0, 0), target.transform.position);
	}

	[Fact]
	public void J41_Stage30Event ()
	{
		Stage ();
		var e = Event<Stage30Event> ();
		Run (0.1f);
		Enter ();
		// This event's flicker over 30 frames runs 2, 4, 1, 2, 0, and the event deactivates
		// shortly after.
		Assert.Equal (new float[] { 2, 4, 1, 2, 0 }, Intensities (1));
		Assert.True (Traced ("[sound] event_clip on Event"));
		Run (0.1f);
		Assert.False (e.gameObject.activeSelf);
	}

	[Fact]
	public void J42_Stage31Event ()
	{
		Stage ();
		var door = Build (() => {
			var d = Scenes.Box ("EventDoor", new Vector3 (-3, 1, 4), new Vector3 (2, 2, 0.2f));
			Scenes.With<AudioSource> (d);
			Scenes.With<Stage31DoorEvent> (d, s => s.doorSound = Scenes.Clips ("knock1", "knock2", "door_fall"));
			return d;
		});
		var mark = Scenes.Obj ("CameraMark", new Vector3 (-3, 0, 6));
		var e = Event<Stage31Event> (s => (s.eventDoor, s.camera, s.cameraMoveEventPosition) = (door, Camera.main.gameObject, mark));
		// Before the player enters, 6.1 s produces exactly one knock of each kind.
		Run (6.1f);
		Assert.Equal ((1, 1), (Count ("[sound] knock2"), Count ("[sound] knock1")));
		Enter ();
		Assert.Equal (new float[] { 2, 1, 3, 0 }, Intensities (0.75f));
		Run (1);
		Assert.True (Cam.eventIs);
		// Camera event mode aims at the mark's position one second after the flicker.
		Assert.Equal (mark.transform.position, Cam.eventTargetPosition);
		Run (1.7f);
		Assert.False (door.GetComponent<BoxCollider> ().enabled);
		Assert.Equal (1, Count ("[sound] door_fall on EventDoor"));
		// 1.7 s later, the door has fallen: its collider is off, its rotation is (90, 90, 0) and
		// it has moved 1.5 units toward +z.
		Assert.Equal (Quaternion.Euler (90, 90, 0), door.transform.rotation);
		Near (new Vector3 (-3, 0, 5.5f), door.transform.position);
		// 2.7 s more releases the camera and deactivates the event.
		Run (2.7f);
		Assert.False (Cam.eventIs);
		Assert.False (e.gameObject.activeSelf);
	}

	[Fact]
	public void J43_Stage32Event ()
	{
		Stage ();
		var shelf = Scenes.Box ("Shelf", new Vector3 (-3, 1, 0), Vector3.one);
		var e = Event<Stage32Event> (s => s.eventObject = shelf);
		Run (0.1f);
		Enter ();
		Run (1 / 30f);
		// The player is moved one frame after entering; within 0.3 s they are turned to face +z.
		Player.transform.position = new Vector3 (4, 0, 3);
		Run (0.3f);
		Assert.True (Player.transform.forward.z > 0.99f);
		Run (0.5f);
		Assert.True (Traced ("[sound] event_clip on Event"));
		Assert.False (shelf.GetComponent<BoxCollider> ().enabled);
		// The shelf is tipped 90 degrees about z and its collider is switched off.
		Assert.Equal (Quaternion.Euler (0, 0, 90), shelf.transform.rotation);
	}

	[Fact]
	public void J44_Stage3_1Event ()
	{
		Stage ();
		Event<Stage3_1Event> ();
		Run (0.1f);
		// Nothing plays before entry, and exactly one play follows within 2 s of it.
		Assert.False (Traced ("event_clip"));
		Enter ();
		Run (2);
		Assert.Equal (1, Count ("[sound] event_clip on Event"));
	}

	[Fact]
	public void J45_Stage3_2Event ()
	{
		Stage ();
		// Target, Spot and Lamp start at the origin; Spot2 and Mark are placed to the side so that
		// their positions can be told apart.
		var (target, spot, spot2, lamp, mark) = (Scenes.Obj ("Target"), Scenes.Obj ("Spot"), Scenes.Obj ("Spot2", new Vector3 (-5, 0, 2)), Scenes.Obj ("Lamp"), Scenes.Obj ("Mark", new Vector3 (-5, 0, 3)));
		var l = Scenes.With<Light> (lamp);
		var lampScript = Scenes.With<Lamp> (lamp, s => { s.eventLampIs = true; s.onTime = 3; });
		var e = Event<Stage3_2Event> (s => (s.eventTarget, s.eventTargetPosition, s.eventTargetPosition2, s.eventLamp, s.cameraObject, s.cameraMoveEventPosition)
			= (target, spot, spot2, lamp, Camera.main.gameObject, mark));
		Run (0.1f);
		Enter ();
		Run (0.1f);
		// On entry, both the target and the first spot are moved to the second spot's position.
		Assert.Equal (spot2.transform.position, target.transform.position);
		Assert.Equal (spot2.transform.position, spot.transform.position);
		Assert.True (lampScript.eventTriggerPass);
		Assert.True (Cam.eventIs);
		// The lamp's onTime of 3 switches it off before 3.2 s have passed. The camera then sits
		// about 14 units above the mark, within 0.2.
		Run (3.2f);
		Assert.False (lamp.activeSelf);
		Near (new Vector3 (-5, 14, 3), Cam.transform.position, 0.2f);
		Run (4);
		Assert.False (Cam.eventIs);
		Assert.False (e.gameObject.activeSelf);
	}

	[Fact]
	public void J46_Stage43Event ()
	{
		Stage ();
		// Zombie3 is registered as an asset, so it is not in the scene until the event creates a
		// copy.
		var zombie3 = Engine.Asset (Scenes.Obj ("Zombie3"));
		var spawn = Scenes.Obj ("Spawn", new Vector3 (-2, 0, -2));
		Event<Stage43Event> (s => (s.zombie3, s.target) = (zombie3, spawn));
		Run (0.1f);
		Assert.DoesNotContain (UnityEngine.Object.FindObjectsOfType (typeof (Transform)), t => t.name == "Zombie3");
		Enter ();
		Run (1);
		var spawned = UnityEngine.Object.FindObjectsOfType (typeof (Transform)).Where (t => t.name == "Zombie3").Cast<Transform> ().ToArray ();
		// Exactly one copy appears, placed at the spawn point.
		Assert.Single (spawned);
		Assert.Equal (spawn.transform.position, spawned[0].position);
	}
}

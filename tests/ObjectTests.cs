/*
 * Checks the scene object scripts: doors and keys, lamps, walking event targets, the flashlight
 * ray mesh, mesh merging, sorting layers, the clock text, movement sounds, the listener, quit,
 * light switching and the last stage's news sequence. Objects are built inside Build so their
 * fields are set before Awake. Tests that need the player, the door or the GameController call
 * Stage first, while tests of standalone scripts add objects to a scene with none of those.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ObjectTests : EngineTest
{
	/// <summary>
	/// The stage's first Door-tagged object.
	/// </summary>
	static GameObject Door => GameObject.FindWithTag ("Door");

	[Fact]
	public void J26_DoorsAndKeys ()
	{
		Stage ();
		// Standing at z 4 opens the door. This disables its collider and plays the open sound
		// once; returning to z 1.5 closes it again.
		Player.transform.position = new Vector3 (0, 0, 4);
		Run (0.3f);
		Assert.True (Door.GetComponent<Animator> ().GetBool ("IsOpen"));
		Assert.False (Door.GetComponent<BoxCollider> ().enabled);
		Assert.Equal (1, Count ("[sound] door_open on Door"));
		Player.transform.position = new Vector3 (0, 0, 1.5f);
		Run (0.3f);
		Assert.False (Door.GetComponent<Animator> ().GetBool ("IsOpen"));
		Assert.True (Door.GetComponent<BoxCollider> ().enabled);
		Assert.Equal (1, Count ("[sound] door_close on Door"));

		// While key is set, approaching only plays the locked sound and the door stays shut.
		Door.GetComponent<DoorOpenClose> ().key = true;
		var key = Build (() => {
			var k = Scenes.Box ("Key", new Vector3 (3, 0, 1.5f), Vector3.one, trigger: true);
			Scenes.With<AudioSource> (k, a => a.clip = Scenes.Clip ("key_pickup"));
			Scenes.With<Key> (k, s => s.door = Door);
			return k;
		});
		Player.transform.position = new Vector3 (0, 0, 4);
		Run (1);
		Assert.False (Door.GetComponent<Animator> ().GetBool ("IsOpen"));
		Assert.Equal (1, Count ("[sound] door_locked on Door"));
		Player.transform.position = new Vector3 (3, 0, 1.5f);
		Run (0.5f);
		// Entering the key's trigger at (3, 0, 1.5) plays the pickup sound once and clears the
		// door's key flag.
		Assert.Equal (1, Count ("[sound] key_pickup on Key"));
		Assert.False (Door.GetComponent<DoorOpenClose> ().key);
		// Unity's bool conversion is false for a destroyed object, so the key is still present
		// here and is destroyed within the next second.
		Assert.True (key);
		Run (1);
		Assert.False (key);
		Player.transform.position = new Vector3 (0, 0, 4);
		Run (0.3f);
		Assert.True (Door.GetComponent<Animator> ().GetBool ("IsOpen"));
	}

	[Fact]
	public void TouchDoorToggles ()
	{
		Stage ();
		var door = Door.GetComponent<DoorOpenClose> ();
		door.TouchDoor ();
		// Each call to TouchDoor flips IsOpen and the collider's isTrigger together, with one
		// sound per call.
		Assert.True (Door.GetComponent<Animator> ().GetBool ("IsOpen") && Door.GetComponent<BoxCollider> ().isTrigger);
		door.TouchDoor ();
		Assert.False (Door.GetComponent<Animator> ().GetBool ("IsOpen") || Door.GetComponent<BoxCollider> ().isTrigger);
		Assert.Equal ((1, 1), (Count ("[sound] door_open"), Count ("[sound] door_close")));
	}

	[Fact]
	public void J27_Lamps ()
	{
		Stage ();
		var (lamp, eventLamp) = Build (() => {
			var l = Scenes.Obj ("Lamp");
			Scenes.With<Light> (l);
			Scenes.With<Lamp> (l);
			var e = Scenes.Obj ("EventLamp", tag: "EventLamp");
			Scenes.With<Light> (e);
			Scenes.With<Lamp> (e, s => { s.eventLampIs = true; s.onTime = 2; });
			// The trigger that starts the event lamp sits at (5, 0, 5).
			Scenes.With<EventTriggerController> (Scenes.Box ("Trigger", new Vector3 (5, 0, 5), Vector3.one, trigger: true));
			return (l, e);
		});
		var seen = Enumerable.Range (0, 60).Select (_ => { Run (1 / 30f); return lamp.GetComponent<Light> ().intensity; }).Distinct ();
		// The ordinary lamp flickers, taking more than two distinct intensities over 60 frames.
		Assert.True (seen.Count () > 2);
		Assert.True (eventLamp.activeSelf);
		Player.transform.position = new Vector3 (5, 0, 5);
		// The event lamp has onTime 2, so after the player enters it is still on at 1.9 s and off
		// by 2.2 s.
		Run (1.9f);
		Assert.True (eventLamp.activeSelf);
		Run (0.3f);
		Assert.False (eventLamp.activeSelf);
	}

	[Fact]
	public void J28_EventTarget ()
	{
		Stage ();
		// The footprint is registered as an asset, so only copies left by the walker appear in the
		// scene.
		var print = Engine.Asset (Scenes.Obj ("EventPrint"));
		Scenes.With<SpriteRenderer> (print);
		var (walker, goal) = Build (() => {
			var w = Scenes.Obj ("Walker", new Vector3 (-4, 0, 0), "EventTarget");
			Scenes.With<AudioSource> (w);
			var g = Scenes.Obj ("Goal", new Vector3 (-4, 0, 0));
			Scenes.With<EventTarget> (w, t => { t.hitPosition = g; t.footPrint = new[] { print, print }; t.footStep = Scenes.Clips ("e1", "e2", "e3", "e4", "e5", "e6"); });
			return (w, g);
		});
		Run (0.1f);
		// The goal starts on the walker, which stays still until the goal is moved 4 units along
		// z.
		goal.transform.position = new Vector3 (-4, 0, 4);
		Run (1.5f);
		Near (new Vector3 (-4, 0, 4), walker.transform.position);
		var prints = UnityEngine.Object.FindObjectsOfType (typeof (SpriteRenderer)).Where (p => p.name == "EventPrint").ToArray ();
		Assert.NotEmpty (prints);
		Assert.True (Traced ("[sound] e2 on Walker"));
		// The first footprint is already fading, and all of them are gone 8 s later.
		Assert.True (((SpriteRenderer)prints[0]).material.color.a < 1);
		Run (8);
		Assert.DoesNotContain (UnityEngine.Object.FindObjectsOfType (typeof (SpriteRenderer)), p => p.name == "EventPrint");
	}

	static LightBlock Flashlight (int lightMax)
	{
		// lightMax is set before Build so LightBlock's Awake reads the new value.
		Data.lightMax = lightMax;
		return Build (() => {
			// The wall is on the Stage layer, 1 unit thick, centred at z 5, so its near face is at
			// z 4.5.
			Scenes.Box ("Wall", new Vector3 (0, 3, 5), new Vector3 (60, 6, 1), layer: "Stage");
			var l = Scenes.Obj ("LightBlock");
			Scenes.With<LightBlock> (l, b => b.lightMaterial = new Material (Shader.Find ("Light")));
			return l.GetComponent<LightBlock> ();
		});
	}

	[Fact]
	public void J29_FlashlightMesh ()
	{
		var block = Flashlight (0);
		Run (1 / 30f);
		var mesh = block.GetComponent<MeshFilter> ().mesh;
		Assert.Equal (70, block.allVertices.Count);
		// 70 ray ends plus one extra vertex; the final triangle (0, 70, 1) closes the fan from the
		// last ray back to the first, around vertex 0.
		Assert.Equal (71, mesh.vertices.Length);
		Assert.Equal (new[] { 0, 70, 1 }, mesh.triangles.Skip (207));
		Assert.Equal (4.5f, mesh.vertices[36].z, 3);
		Assert.Same (block.lightMaterial, block.GetComponent<Renderer> ().sharedMaterial);
		Data.lightMax = 1;
		Run (1 / 30f);
		// With lightMax 1 there are 24 rays and 24 triangles, which is 72 indices.
		Assert.Equal (24, block.allVertices.Count);
		Assert.Equal (72, mesh.triangles.Length);
		// Rays pass what is not on the Stage layer, and reach 13 units: from 13.5 away nothing is lit.
		Build (() => Scenes.Box ("Crate", new Vector3 (0, 3, 2), new Vector3 (2, 2, 2)));
		Run (1 / 30f);
		Assert.All (block.allVertices, v => Assert.Equal (4.5f, v.pos.z, 3));
		block.transform.position = new Vector3 (0, 0, -9);
		Run (1 / 30f);
		Assert.Empty (block.allVertices);
	}

	[Fact]
	public void J30_StageCombineMesh ()
	{
		var target = new Material (Shader.Find ("Walls"));
		var parent = Build (() => {
			var p = Scenes.Obj ("Walls");
			Scenes.With<MeshFilter> (p);
			Scenes.With<MeshRenderer> (p);
			Scenes.With<MeshCollider> (p);
			Scenes.With<StageCombineMesh> (p, c => c.targetMaterial = target);
			// Each child carries the triangle (0,0,0), (1,0,0), (0,0,1), offset by its local
			// position.
			foreach (var at in new[] { new Vector3 (1, 0, 0), new Vector3 (0, 0, 2) }) {
				var child = Scenes.Obj ("Piece", at, parent: p.transform);
				Scenes.With<MeshFilter> (child, f => f.sharedMesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.right, Vector3.forward }, triangles = new[] { 0, 1, 2 } });
			}
			return p;
		});
		// The merged mesh is in the parent's own space, wherever the parent stands.
		parent.transform.position = new Vector3 (10, 0, 5);
		parent.transform.rotation = Quaternion.Euler (0, 90, 0);
		parent.transform.localScale = new Vector3 (2, 2, 2);
		Run (1 / 30f);
		var mesh = parent.GetComponent<MeshFilter> ().mesh;
		// Child (1, 0, 0) contributes the first three vertices and child (0, 0, 2) the last three,
		// in child order; the parent's position, rotation and scale do not appear in them.
		var expected = new[] { new Vector3 (1, 0, 0), new Vector3 (2, 0, 0), new Vector3 (1, 0, 1), new Vector3 (0, 0, 2), new Vector3 (1, 0, 2), new Vector3 (0, 0, 3) };
		Assert.Equal (expected.Length, mesh.vertices.Length);
		for (int i = 0; i < expected.Length; i++) Near (expected[i], mesh.vertices[i], 1e-4f);
		Assert.Equal (new[] { 0, 1, 2, 3, 4, 5 }, mesh.triangles);
		// A single merged mesh is shared with the collider, and no child keeps a MeshFilter.
		Assert.Same (mesh, parent.GetComponent<MeshCollider> ().sharedMesh);
		Assert.Same (target, parent.GetComponent<Renderer> ().sharedMaterial);
		Assert.True (parent.activeSelf);
		Assert.DoesNotContain (parent.GetComponentsInChildren<MeshFilter> (), f => f.gameObject != parent);
	}

	[Fact]
	public void J31_SortingLayer ()
	{
		var g = Build (() => {
			var o = Scenes.Obj ("Sprite");
			Scenes.With<SpriteRenderer> (o);
			Scenes.With<MeshRenderer> (o);
			var s = Scenes.With<SortingLayer> (o);
			// Both fields are private, so they are set by reflection before Awake applies them to
			// every renderer.
			typeof (SortingLayer).GetField ("layerName", BindingFlags.NonPublic | BindingFlags.Instance).SetValue (s, "Front");
			typeof (SortingLayer).GetField ("orderInLayer", BindingFlags.NonPublic | BindingFlags.Instance).SetValue (s, 4);
			return o;
		});
		Assert.All (g.GetComponents<Renderer> (), r => Assert.Equal (("Front", 4), (r.sortingLayerName, r.sortingOrder)));
	}

	[Fact]
	public void J32_Sec ()
	{
		var clock = Scenes.With<Text> (Scenes.Obj ("Clock"));
		Scenes.With<Sec> (clock.gameObject);
		Run (75.5f);
		// 75.5 s shows as minutes and whole seconds, "1 : 15".
		Assert.Equal ("1 : 15", clock.text);
	}

	[Fact]
	public void J33_MoveAudioPlayer ()
	{
		var crate = Scenes.Obj ("Crate");
		Scenes.With<AudioSource> (crate);
		Scenes.With<MoveAudioPlayer> (crate, m => m.moveAudio = Scenes.Clips ("scrape", "fall"));
		// No sound plays while the crate stays still.
		Run (2.1f);
		Assert.False (Traced ("[sound]"));
		// Ten frames of 0.05 units of movement each give exactly one scrape, and tipping the crate
		// 90 degrees about z gives one fall.
		for (int i = 0; i < 10; i++) { crate.transform.position += new Vector3 (0.05f, 0, 0); Run (1 / 30f); }
		Assert.Equal (1, Count ("[sound] scrape on Crate"));
		crate.transform.rotation = Quaternion.Euler (0, 0, 90);
		Run (1);
		Assert.Equal (1, Count ("[sound] fall on Crate"));
	}

	[Fact]
	public void J34_PlayerSoundListener ()
	{
		var ears = Scenes.Obj ("Listener");
		ears.transform.rotation = Quaternion.Euler (0, 45, 0);
		Scenes.With<PlayerSoundListener> (ears);
		Run (1 / 30f);
		// Within one frame, the listener's 45-degree turn is reset to identity.
		Assert.Equal (Quaternion.identity, ears.transform.rotation);
	}

	[Fact]
	public void J35_QuitScript ()
	{
		Scenes.With<QuitScript> (Scenes.Obj ("Quit"));
		Run (1 / 30f);
		Assert.False (Engine.QuitRequested);
		Input.KeyUp (KeyCode.Escape);
		Run (1 / 30f);
		Assert.True (Engine.QuitRequested);
	}

	[Fact]
	public void J36_LightChangeScript ()
	{
		var player = Scenes.Obj ("Player", tag: "Player");
		var own = Scenes.With<Light> (player, l => l.enabled = false);
		var newLight = Scenes.Obj ("NewLight", tag: "NewLight");
		var button = Scenes.With<lightChangeScript> (Scenes.Obj ("LightButton"));
		Run (1 / 30f);
		// The script finds its objects in the first frame. The first click hides NewLight and
		// enables the player's own light, and the second click reverses both.
		button.OnClickStartBtn ();
		Assert.False (newLight.activeSelf);
		Assert.True (own.enabled);
		button.OnClickStartBtn ();
		Assert.True (newLight.activeSelf);
		Assert.False (own.enabled);
	}

	[Fact]
	public void J37_LastStageController ()
	{
		Stage ();
		var tv = Build (() => {
			var t = Scenes.Box ("TV", new Vector3 (5, 0, 5), Vector3.one, trigger: true);
			Scenes.With<AudioSource> (t, a => a.clip = Scenes.Clip ("news"));
			Scenes.With<Light> (Scenes.Obj ("Screen", parent: t.transform));
			Scenes.With<LastStageController> (t, c => {
				c.faderObject = Scenes.Obj ("WhiteOut");
				Scenes.With<Image> (c.faderObject);
				c.lastTextObject2 = Scenes.Obj ("News");
				Scenes.With<Text> (c.lastTextObject2);
				(c.krFont, c.enFont, c.jpFont) = (new Font ("kr"), new Font ("en"), new Font ("jp"));
			});
			return t.GetComponent<LastStageController> ();
		});
		Run (0.1f);
		var news = tv.lastTextObject2.GetComponent<Text> ();
		// Before the player enters, the news text is transparent and set in enFont.
		Assert.Equal (0, news.canvasAlpha);
		Assert.Same (tv.enFont, news.font);
		Player.transform.position = new Vector3 (5, 0, 5);
		Run (0.1f);
		// Entering the TV trigger sets the screen light to 7 and plays the news clip.
		Assert.Equal (7, tv.GetComponentInChildren<Light> ().intensity);
		Assert.True (Traced ("[sound] news on TV"));
		Run (2.5f);
		// The news lines change at about 2.6, 8.6 and 15.6 s after entry, and the white fader has
		// started by the third line.
		Assert.StartsWith ("A schizophrenic patient", news.text);
		Assert.Equal (1, news.canvasAlpha);
		Run (6);
		Assert.StartsWith ("The patient tends", news.text);
		Run (7);
		Assert.StartsWith ("If you find anybody", news.text);
		Assert.True (tv.faderObject.GetComponent<Image> ().canvasAlpha > 0);
		Assert.False (Game.stageClear);
		Run (9);
		// The stage counts as cleared only between 15.6 and 24.6 s after entry.
		Assert.True (Game.stageClear);
	}
}

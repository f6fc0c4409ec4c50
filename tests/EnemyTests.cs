/*
 * Exercises the zombie enemy scripts on the staged level. Each test calls Stage, which leaves the
 * player at (0, 0, 1.5) facing +z. The test then either repositions the scene's Enemy-tagged
 * zombie or builds a new one with Zombie. It steps time with Run, which advances frames of 1/30 s,
 * and reads sight codes, animator parameters, agent speeds, positions and the sound trace. The
 * playerInSight field is read as a number the tests expect to be 0, 1, 2 or 3, depending on
 * distance, facing, running and walls.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests : EngineTest
{
	/// <summary>
	/// Stage disables PlayerMove, so tests only use it to set fields such as isRunState.
	/// </summary>
	static PlayerMove Move => Player.GetComponent<PlayerMove> ();

	/// <summary>
	/// Everything is created inside Build, so the audio and waypoint fields below are set before
	/// any script's Awake runs.
	/// </summary>
	static GameObject Zombie (Vector3 at, Vector3 facing, params Type[] scripts) => Build (() => {
		var z = Scenes.Box ("Zombie", at, new Vector3 (0.6f, 2, 0.6f), "Enemy");
		z.transform.rotation = Quaternion.LookRotation (facing);
		Scenes.With<NavMeshAgent> (z);
		Scenes.With<Animator> (z);
		Scenes.With<AudioSource> (z);
		// Scripts are added in the order given; the Type arguments must be MonoBehaviour types for
		// AddComponent to accept them.
		foreach (var t in scripts) z.AddComponent (t);
		// Each value is written to the component of the last listed script, so a zombieAudio or
		// patrolWayPoints field has to belong to that last type.
		foreach (var f in scripts.Select (t => t.GetField ("zombieAudio")).Where (f => f != null))
			f.SetValue (z.GetComponent (scripts.Last ()), Scenes.Clips ("zombie_idle", "zombie_chase", "zombie_attack", "zombie_bite"));
		foreach (var f in scripts.Select (t => t.GetField ("patrolWayPoints")).Where (f => f != null))
			f.SetValue (z.GetComponent (scripts.Last ()), new Transform[0]);
		return z;
	});

	/// <summary>
	/// FindWithTag returns a single Enemy-tagged object, which is the stage's own zombie in the
	/// tests that use this.
	/// </summary>
	static GameObject ExampleZombie => GameObject.FindWithTag ("Enemy");

	[Fact]
	public void J21_Zombie ()
	{
		Stage ();
		var zombie = ExampleZombie;
		// Puts the zombie 6 units along +x from the player, facing back toward them.
		zombie.transform.position = new Vector3 (7.5f, 0, 1.5f);
		zombie.transform.rotation = Quaternion.LookRotation (new Vector3 (-1, 0, 0));
		// 1.2 s is 36 frames.
		Run (1.2f);
		Assert.Equal (1, zombie.GetComponent<EnemySight> ().playerInSight);
		Assert.Equal (1, zombie.GetComponent<Animator> ().GetInteger ("ZombieStatus"));
		Assert.True (Traced ("[sound] zombie_chase on Zombie"));
		Assert.Equal (0, zombie.GetComponent<Animator> ().playing);
		Run (4);
		Assert.False (Game.life);
		Assert.True (zombie.GetComponent<Animator> ().GetBool ("AttackIs"));
		// After the kill, the player has been turned to face +x, toward the zombie.
		Assert.True (Player.transform.forward.x > 0.99f);
		Assert.Equal (0.5f, Player.GetComponentInChildren<Light> ().transform.localPosition.y, 3);
	}

	int SightAt (Vector3 at, Vector3 facing, bool running)
	{
		var zombie = ExampleZombie;
		// EnemyAI is turned off so only the sight script updates the code during the 36 frames.
		zombie.GetComponent<EnemyAI> ().enabled = false;
		zombie.transform.position = at;
		zombie.transform.rotation = Quaternion.LookRotation (facing);
		// Resetting the code means the result reflects only this placement, not an earlier call.
		zombie.GetComponent<EnemySight> ().playerInSight = 0;
		Move.isRunState = running;
		Run (1.2f);
		return zombie.GetComponent<EnemySight> ().playerInSight;
	}

	[Fact]
	public void ZombieSightCodesAndDistances ()
	{
		Stage ();
		var left = new Vector3 (-1, 0, 0);
		// Facing the player, the zombie does not see them from 8 units away (x 9.5) but does from
		// 7 units (x 8.5).
		Assert.Equal (0, SightAt (new Vector3 (9.5f, 0, 1.5f), left, false));
		Assert.Equal (1, SightAt (new Vector3 (8.5f, 0, 1.5f), left, false));
		// Facing away at 4.5 units, a walking player is not noticed but a running one is.
		Assert.Equal (0, SightAt (new Vector3 (6, 0, 1.5f), Vector3.right, false));
		Assert.Equal (1, SightAt (new Vector3 (6, 0, 1.5f), Vector3.right, true));
		// At 1.5 units, the code is 3 even though the zombie faces away.
		Assert.Equal (3, SightAt (new Vector3 (1.5f, 0, 1.5f), Vector3.right, false));
		// The wall sits on the Stage layer at x 3, between the zombie at x 5 and the player at x
		// 0, and blocks sight.
		Build (() => Scenes.Box ("Wall", new Vector3 (3, 1, 1.5f), new Vector3 (0.2f, 2, 4), layer: "Stage"));
		Assert.Equal (0, SightAt (new Vector3 (5, 0, 1.5f), left, false));
	}

	float ChaseSpeed ()
	{
		var zombie = ExampleZombie;
		// The AI stays enabled here; the zombie is moved back to x 8 on every call, so the second
		// call starts from the same place as the first.
		zombie.transform.position = new Vector3 (8, 0, 1.5f);
		zombie.GetComponent<EnemySight> ().playerInSight = 1;
		zombie.GetComponent<EnemySight> ().personalLastSighting = Player.transform.position;
		// Half a second is 15 frames of chasing, after which the agent's speed is read.
		Run (0.5f);
		return zombie.GetComponent<NavMeshAgent> ().speed;
	}

	[Fact]
	public void ZombieChasesFasterWithJoystickControl ()
	{
		Stage ();
		Assert.Equal (1.5f, ChaseSpeed ());
		Data.lightControl = 1;
		// With lightControl set to 1, the chase speed is 1.3 times the 1.5 default, giving 1.95.
		Assert.Equal (1.95f, ChaseSpeed (), 3);
	}

	[Fact]
	public void ZombiePatrolsItsWaypoints ()
	{
		Stage ();
		var zombie = Zombie (new Vector3 (20, 0, 20), Vector3.forward, typeof (EnemySight), typeof (EnemyAI));
		// Waypoint A is 2 units ahead of the zombie, and B is 2 units to the right of A.
		zombie.GetComponent<EnemyAI> ().patrolWayPoints = new[] { Scenes.Obj ("A", new Vector3 (20, 0, 22)).transform, Scenes.Obj ("B", new Vector3 (22, 0, 22)).transform };
		Run (2);
		Near (new Vector3 (20, 0, 22), zombie.transform.position);
		// The starting value of 9 is larger than any distance reached, since B lies 2 units from
		// A.
		float nearest = 9;
		// Over 90 frames, the closest approach to B is tracked, so the test passes if the zombie
		// touches B at any point rather than stopping there.
		for (int i = 0; i < 90; i++) { Run (1 / 30f); nearest = Math.Min (nearest, Vector3.Distance (zombie.transform.position, new Vector3 (22, 0, 22))); }
		Assert.True (nearest < 0.05f);
		Assert.Equal (1, zombie.GetComponent<Animator> ().GetInteger ("ZombieStatus"));
	}

	[Fact]
	public void ZombieWithoutSightStandsAndGrowls ()
	{
		Stage ();
		var zombie = ExampleZombie;
		Assert.Equal (0, zombie.GetComponent<Animator> ().GetInteger ("ZombieStatus"));
		// The stage's own zombie starts at (-6, 0, 14), well out of the player's range.
		Assert.Equal (new Vector3 (-6, 0, 14), zombie.transform.position);
		// Growls are counted relative to the number already traced during Stage.
		int growls = Count ("zombie_idle on Zombie");
		Run (6.1f);
		// 6.1 s (183 frames) adds exactly one idle growl.
		Assert.Equal (growls + 1, Count ("zombie_idle on Zombie"));
	}

	[Fact]
	public void J22_ZombieType2 ()
	{
		Stage ();
		// Starts 4 units ahead of the player, facing them, with the player also facing the zombie.
		var zombie = Zombie (new Vector3 (0, 0, 5.5f), -Vector3.forward, typeof (Enemy2Sight), typeof (Enemy2AI));
		var sight = zombie.GetComponent<Enemy2Sight> ();
		Run (0.2f);
		Assert.Equal (2, sight.playerInSight);
		Run (0.5f);
		Assert.Equal (5.4f, zombie.GetComponent<NavMeshAgent> ().speed, 3);
		// The zombie is now more than 4.5 units away after starting at 4, so at speed 5.4 it has
		// moved away from the player.
		Assert.True (Vector3.Distance (zombie.transform.position, Player.transform.position) > 4.5f);
		// Turning the player to face -z puts their back to the zombie, and the code changes from 2
		// to 1.
		Player.transform.rotation = Quaternion.LookRotation (-Vector3.forward);
		Run (1.5f);
		Assert.Equal (1, sight.playerInSight);
		Run (6);
		Assert.False (Game.life);
		Assert.True (Traced ("zombie_attack on Zombie"));
	}

	[Fact]
	public void J23_ZombieType3 ()
	{
		Stage ();
		// With camera following off, any change in the camera's position during the loop comes
		// from the zombie's scripts.
		Camera.main.GetComponent<CameraMove> ().enabled = false;
		var cam = Camera.main.transform.position;
		// Starts 10.5 units from the player, facing them.
		var zombie = Zombie (new Vector3 (12, 0, 1.5f), new Vector3 (-1, 0, 0), typeof (Enemy3Sight), typeof (Enemy3AI));
		bool jolted = false;
		for (int i = 0; i < 90; i++) { Run (1 / 30f); jolted |= Camera.main.transform.position != cam; }
		Assert.Equal (1, zombie.GetComponent<Enemy3Sight> ().playerInSight);
		Assert.True (jolted);
		// The zombie has advanced more than a unit toward the player.
		Assert.True (zombie.transform.position.x < 11);
		Run (6);
		Assert.False (Game.life);
		Assert.True (Player.transform.forward.x > 0.9f);

		var door = Build (() => {
			// The door is placed exactly where the zombie stands, with its Rigidbody fully frozen.
			var d = Scenes.Box ("Door", zombie.transform.position, Vector3.one, "Door");
			Scenes.With<Rigidbody> (d, r => r.constraints = RigidbodyConstraints.FreezeAll);
			Scenes.With<Animator> (d);
			Scenes.With<AudioSource> (d);
			Scenes.With<DoorOpenClose> (d, o => o.sound = Scenes.Clips ("close", "open", "locked"));
			Scenes.With<MoveAudioPlayer> (d, m => { m.moveAudio = Scenes.Clips ("scrape", "fall"); m.eventIs = true; });
			return d;
		});
		// A tenth of a second later, the door's constraints are released, DoorOpenClose is
		// switched off and MoveAudioPlayer's eventIs flag is cleared.
		Run (0.1f);
		Assert.Equal (RigidbodyConstraints.None, door.GetComponent<Rigidbody> ().constraints);
		Assert.False (door.GetComponent<DoorOpenClose> ().enabled);
		Assert.False (door.GetComponent<MoveAudioPlayer> ().eventIs);
	}

	[Fact]
	public void ZombieType3BacksOffForTwoSecondsThenChasesAgain ()
	{
		Stage ();
		var zombie = Zombie (new Vector3 (12, 0, 1.5f), new Vector3 (-1, 0, 0), typeof (Enemy3Sight), typeof (Enemy3AI));
		var nav = zombie.GetComponent<NavMeshAgent> ();
		// Forcing code 2 makes the zombie run at speed 6 for the first second. By 2.5 s it is down
		// to speed 2, and it still kills within 5 more seconds.
		zombie.GetComponent<Enemy3Sight> ().playerInSight = 2;
		Run (1);
		Assert.Equal (6, nav.speed);
		Run (1.5f);
		Assert.Equal (2, nav.speed);
		Run (5);
		Assert.False (Game.life);
	}

	[Fact]
	public void J24_GrabbingZombie ()
	{
		Stage ();
		var grabber = Build (() => {
			// The trigger spans x 2.5 to 3.5, so a player placed at x 2.6 is inside it.
			var g = Scenes.Box ("Grabber", new Vector3 (3, 1, 1.5f), new Vector3 (1, 2, 1), trigger: true);
			Scenes.With<Animator> (g);
			Scenes.With<Enemy4AI> (g);
			return g;
		});
		Run (0.1f);
		Player.transform.position = new Vector3 (2.6f, 0, 1.5f);
		Run (0.1f);
		Assert.True (grabber.GetComponent<Animator> ().GetBool ("hold"));
		// While held, the player is turned to face +x with no z component.
		Assert.True (Player.transform.forward.x > 0.3f && Math.Abs (Player.transform.forward.z) < 0.01f);
		// Moving the player away while held gets snapped back to (2.6, 0, 1.5) within 0.1 s.
		Player.transform.position = new Vector3 (0, 0, 5);
		Run (0.1f);
		Near (new Vector3 (2.6f, 0, 1.5f), Player.transform.position);
		// After 3 s the hold ends and the player can be moved freely again.
		Run (3);
		Assert.False (grabber.GetComponent<Animator> ().GetBool ("hold"));
		Player.transform.position = new Vector3 (0, 0, 5);
		Run (0.1f);
		Near (new Vector3 (0, 0, 5), Player.transform.position);
	}

	[Fact]
	public void J25_Zombie1Move ()
	{
		Stage ();
		var zombie = Build (() => {
			var z = Scenes.Obj ("Zombie1", new Vector3 (12, 0, 1.5f));
			Scenes.With<NavMeshAgent> (z);
			Scenes.With<Zombie1Move> (z);
			return z;
		});
		Run (1);
		Assert.Equal (Zombie1Move.MonsterState.idle, zombie.GetComponent<Zombie1Move> ().monsterState);
		// At 10.5 units away, the zombie stays idle and does not move.
		Near (new Vector3 (12, 0, 1.5f), zombie.transform.position);
		// At 7.5 units away, the zombie switches to trace and has passed x 8.5 within half a
		// second.
		zombie.transform.position = new Vector3 (9, 0, 1.5f);
		Run (0.5f);
		Assert.Equal (Zombie1Move.MonsterState.trace, zombie.GetComponent<Zombie1Move> ().monsterState);
		Assert.True (zombie.transform.position.x < 8.5f);
		Run (3);
		Assert.Equal (Zombie1Move.MonsterState.attack, zombie.GetComponent<Zombie1Move> ().monsterState);
		var stopped = zombie.transform.position;
		Run (0.5f);
		Near (stopped, zombie.transform.position);
		// In attack state, the zombie stops within 0.5 units of the player and stays there.
		Assert.True (Vector3.Distance (stopped, Player.transform.position) <= 0.5f);
	}
}

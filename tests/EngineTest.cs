using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>Each test starts on a fresh stand-in engine with its own save folder.</summary>
public abstract class EngineTest : IDisposable
{
	protected readonly string dataDir = Directory.CreateTempSubdirectory ("game-test").FullName;

	protected EngineTest ()
	{
		Engine.Reset ();
		Environment.SetEnvironmentVariable ("PERSISTENT_DATA_PATH", dataDir);
	}

	public void Dispose ()
	{
		Engine.Reset ();
		Directory.Delete (dataDir, true);
	}

	protected static DataManager Data => Singleton<DataManager>.Instance;
	protected static GameObject Player => GameObject.FindWithTag ("Player");
	protected static GameController Game => Find<GameController> ();
	protected static T Find<T> () where T : UnityEngine.Object => (T)UnityEngine.Object.FindObjectOfType (typeof (T));

	/// <summary>Loads a scene of the example host, as the game reaches it.</summary>
	protected static void Load (string scene, int nowStage = 0)
	{
		Scenes.Register ();
		Data.nowStage = nowStage;
		Engine.Load (scene);
	}

	/// <summary>The plain stage after the player's intro walk: the player stands at (0, 0, 1.5) facing +z,
	/// no longer turned by the pointer.</summary>
	protected static void Stage ()
	{
		Load ("Stage_1", 1);
		Run (4);
		Player.GetComponent<PlayerMove> ().enabled = false;
		Player.transform.rotation = Quaternion.identity;
	}

	/// <summary>Adds objects to the running scene; their Awake runs once all are built.</summary>
	protected static T Build<T> (Func<T> builder)
	{
		T made = default;
		Engine.Build (() => made = builder ());
		return made;
	}

	protected static void Tap (float x, float y)
	{
		Input.Press (new Vector2 (x, y));
		Run (1 / 30f);
		Input.Release ();
		Run (1 / 30f);
	}

	protected static void Run (float seconds)
	{
		for (float t = 0; t < seconds - 1e-4f; t += 1 / 30f) Engine.Frame (1 / 30f);
	}

	protected static bool Traced (string text) => Engine.Trace.Any (l => l.Contains (text));
	protected static void Near (Vector3 expected, Vector3 actual, float tolerance = 0.05f) =>
		Assert.True (Vector3.Distance (expected, actual) < tolerance, $"expected {expected}, got {actual}");
	protected static int Count (string text) => Engine.Trace.Count (l => l.Contains (text));
}

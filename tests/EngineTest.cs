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

	protected static void Run (float seconds)
	{
		for (float t = 0; t < seconds - 1e-4f; t += 1 / 30f) Engine.Frame (1 / 30f);
	}

	protected static bool Traced (string text) => Engine.Trace.Any (l => l.Contains (text));
}

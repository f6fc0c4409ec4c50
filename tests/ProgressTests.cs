/*
 * Tests saving and restoring player progress through Data.Save and Data.Load. They also check that
 * demo mode writes no save file, that a save holding another serialized type is refused with the
 * defaults kept, and that the DataManager singleton survives a scene load.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

public class ProgressTests : EngineTest
{
	[Serializable]
	class OtherData { public int clearStage = 9; }

	[Fact]
	public void J05_SaveAndLoadProgress ()
	{
		Data.Load ();
		Assert.Equal ((1, 0, 1, 0, 0), (Data.clearStage, Data.nowStage, Data.beforeStage, Data.lightMax, Data.lightControl));

		Data.demoIs = false;
		Data.clearStage = 5; Data.nowStage = 3; Data.beforeStage = 2; Data.lightMax = 1; Data.lightControl = 1;
		Data.Save ();
		// Every field is zeroed before loading, so the next assertion can only pass if Load reads
		// the values back from the saved file.
		Data.clearStage = Data.nowStage = Data.beforeStage = Data.lightMax = Data.lightControl = 0;
		Data.Load ();
		Assert.Equal ((5, 3, 2, 1, 1), (Data.clearStage, Data.nowStage, Data.beforeStage, Data.lightMax, Data.lightControl));
	}

	[Fact]
	public void DemoBuildSavesNothing ()
	{
		Assert.True (Data.demoIs);
		Data.Save ();
		Assert.False (File.Exists (Path.Combine (dataDir, "playerInfo.dat")));
	}

	[Fact]
	public void SaveFileOfAnotherTypeIsRefused ()
	{
		// OtherData has a field with the same name but is a different type, so Load must throw
		// instead of taking its clearStage of 9, and clearStage stays at 1.
		using (var file = File.Create (Path.Combine (dataDir, "playerInfo.dat")))
			new BinaryFormatter ().Serialize (file, new OtherData ());
		Assert.Throws<SerializationException> (() => Data.Load ());
		Assert.Equal (1, Data.clearStage);
	}

	[Fact]
	public void J10_Singleton ()
	{
		DataManager first = Singleton<DataManager>.Instance;
		Assert.Equal ("Stage", first.stageList[0]);
		Assert.Same (first, Singleton<DataManager>.Instance);
		// Loading another scene must neither replace the first instance nor add a second
		// DataManager.
		Engine.Load ("Anywhere");
		Assert.Same (first, Singleton<DataManager>.Instance);
		Assert.Single (UnityEngine.Object.FindObjectsOfType (typeof (DataManager)));
	}
}

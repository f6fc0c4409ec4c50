// Stand-in for the Play Games sign-in and achievements service (a sign-in service, not rebuilt):
// signs in a local player, reads the achievement descriptions from achievements.txt beside it,
// keeps each achievement's progress and writes the achievements out.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
	public struct PlayGamesClientConfiguration
	{
		public bool requireGooglePlus;
		public class Builder
		{
			bool googlePlus;
			public Builder RequireGooglePlus () { googlePlus = true; return this; }
			public PlayGamesClientConfiguration Build () => new PlayGamesClientConfiguration { requireGooglePlus = googlePlus };
		}
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform, ILocalUser
	{
		sealed class Achievement : IAchievementDescription
		{
			public string id { get; set; }
			public string title { get; set; }
			public string unachievedDescription { get; set; }
		}

		public static bool DebugLogEnabled;
		public static PlayGamesPlatform Instance { get; private set; }
		readonly Achievement[] achievements;
		readonly Dictionary<string, double> progress = new Dictionary<string, double> ();
		bool signedIn;

		PlayGamesPlatform (PlayGamesClientConfiguration config)
		{
			achievements = File.ReadAllLines (Path.Combine (AppContext.BaseDirectory, "achievements.txt"))
				.Where (l => l.Trim () != "").Select (l => l.Split ('\t'))
				.Select (f => new Achievement { id = f[0], title = f[1], unachievedDescription = f[2] }).ToArray ();
		}

		public static void InitializeInstance (PlayGamesClientConfiguration config) => Instance = new PlayGamesPlatform (config);
		public static PlayGamesPlatform Activate ()
		{
			Instance ??= new PlayGamesPlatform (new PlayGamesClientConfiguration ());
			Social.Active = Instance;
			return Instance;
		}

		static void Log (string line)
		{
			if (DebugLogEnabled) Engine.Write ("[PlayGames] " + line);
		}

		public ILocalUser localUser => this;
		public bool authenticated => signedIn;
		/// <summary>
		/// Sign-in always succeeds at once in this stub, with no account or network; the real
		/// service can fail.
		/// </summary>
		public void Authenticate (Action<bool> callback)
		{
			signedIn = true;
			Log ("signed in");
			callback (true);
		}

		public void LoadAchievementDescriptions (Action<IAchievementDescription[]> callback) =>
			callback (signedIn ? achievements.ToArray<IAchievementDescription> () : new IAchievementDescription[0]);

		public void ReportProgress (string achievementID, double value, Action<bool> callback)
		{
			bool known = signedIn && achievements.Any (a => a.id == achievementID);
			if (known) progress[achievementID] = Math.Max (value, progress.GetValueOrDefault (achievementID));
			Log ($"ReportProgress {achievementID} {value} {(known ? "ok" : "refused")}");
			callback (known);
		}

		public void ShowAchievementsUI ()
		{
			foreach (var a in achievements)
				Engine.Write ($"[achievements] {a.id} {a.title}: " + (progress.TryGetValue (a.id, out var p) ? p + "%" : "hidden"));
		}
	}
}

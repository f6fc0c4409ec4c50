// Stand-in for the game engine's UI, analytics, social and scene-management parts (host not
// rebuilt): graphics with their cross-fades, analytics events and achievements written out.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		internal static readonly List<Graphic> tweens = new List<Graphic> ();
		public Color color = Color.white;
		/// <summary>The canvas alpha and colour that CrossFadeAlpha and CrossFadeColor tween, apart from color.</summary>
		public float canvasAlpha { get; private set; } = 1;
		public Color canvasColor { get; private set; } = Color.white;
		float alphaFrom, alphaTo, alphaTime, alphaDuration;
		Color colorFrom, colorTo;
		float colorTime, colorDuration;
		bool alphaUnscaled, colorUnscaled, alphaOn, colorOn;

		public void CrossFadeAlpha (float alpha, float duration, bool ignoreTimeScale)
		{
			alphaFrom = canvasAlpha; alphaTo = alpha; alphaTime = 0; alphaDuration = duration; alphaUnscaled = ignoreTimeScale; alphaOn = true;
			Start ();
		}
		public void CrossFadeColor (Color target, float duration, bool ignoreTimeScale, bool useAlpha)
		{
			colorFrom = canvasColor; colorTo = useAlpha ? target : new Color (target.r, target.g, target.b, canvasColor.a);
			colorTime = 0; colorDuration = duration; colorUnscaled = ignoreTimeScale; colorOn = true;
			Start ();
		}
		void Start ()
		{
			if (!tweens.Contains (this)) tweens.Add (this);
			Advance (0, 0);
		}

		internal static void AdvanceAll (float unscaled, float scaled)
		{
			foreach (var g in tweens.ToList ()) g.Advance (unscaled, scaled);
		}
		void Advance (float unscaled, float scaled)
		{
			if (alphaOn) {
				alphaTime += alphaUnscaled ? unscaled : scaled;
				canvasAlpha = alphaDuration <= 0 ? alphaTo : Mathf.Lerp (alphaFrom, alphaTo, alphaTime / alphaDuration);
				alphaOn = canvasAlpha != alphaTo;
			}
			if (colorOn) {
				colorTime += colorUnscaled ? unscaled : scaled;
				canvasColor = colorDuration <= 0 ? colorTo : Color.Lerp (colorFrom, colorTo, colorTime / colorDuration);
				colorOn = colorTime < colorDuration;
			}
			if (!alphaOn && !colorOn) tweens.Remove (this);
		}
	}

	public class Image : Graphic { }

	public class Text : Graphic
	{
		public string text;
		public Font font;
	}
}

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		/// <summary>
		/// This stub returns nothing and only writes the event out; Unity's CustomEvent returns an
		/// AnalyticsResult.
		/// </summary>
		public static void CustomEvent (string customEventName, IDictionary<string, object> eventData) =>
			Engine.Write ($"[analytics] {customEventName} {string.Join (" ", eventData.Select (p => p.Key + "=" + p.Value))}");
	}
}

namespace UnityEngine.SceneManagement
{
	/// <summary>Scenes load through Application.LoadLevel in these scripts; this namespace only has to exist.</summary>
	public static class SceneManager { }
}

namespace UnityEngine.SocialPlatforms
{
	public interface IAchievementDescription
	{
		string id { get; }
		string title { get; }
		string unachievedDescription { get; }
	}
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate (Action<bool> callback);
	}
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress (string achievementID, double progress, Action<bool> callback);
		void LoadAchievementDescriptions (Action<IAchievementDescription[]> callback);
		void ShowAchievementsUI ();
	}
}

namespace UnityEngine
{
	public static class Social
	{
		// Before a platform is activated: nobody is signed in and nothing is reported.
		sealed class Offline : ISocialPlatform, ILocalUser
		{
			public ILocalUser localUser => this;
			public bool authenticated => false;
			public void Authenticate (Action<bool> callback) => callback (false);
			public void ReportProgress (string id, double progress, Action<bool> callback) => callback (false);
			public void LoadAchievementDescriptions (Action<IAchievementDescription[]> callback) => callback (new IAchievementDescription[0]);
			public void ShowAchievementsUI () => Engine.Write ("[achievements] not signed in");
		}
		static ISocialPlatform active;
		public static ISocialPlatform Active { get => active ??= new Offline (); set => active = value; }
		public static ILocalUser localUser => Active.localUser;
		public static void ReportProgress (string achievementID, double progress, Action<bool> callback) => Active.ReportProgress (achievementID, progress, callback);
		public static void LoadAchievementDescriptions (Action<IAchievementDescription[]> callback) => Active.LoadAchievementDescriptions (callback);
		public static void ShowAchievementsUI () => Active.ShowAchievementsUI ();
	}
}

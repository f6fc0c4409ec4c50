/*
 * Drives the title menu, the stage select row, the staff roll and the DataManager services.
 * SaveProgress writes a save into the test's temporary folder before a scene loads, so each scene
 * starts from that progress. Stage select input uses screen pixels with the centre at (640, 360).
 * The drag test converts 300 pixels to 300 / 72 world units, and a tap 1.5 × 72 pixels right of
 * centre picks the block one step over.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : EngineTest
{
	[Fact]
	public void J01_TitleMenu ()
	{
		// The save says 4 cleared, while memory is then set to 1. After the menu loads and runs
		// one frame, memory reads 4 again, so the menu reloads saved progress.
		SaveProgress (4, 3);
		Data.clearStage = 1;
		Load ("Scene_Menu");
		Run (1 / 30f);
		Assert.Equal (4, Data.clearStage);
		var menu = Find<StartFunc> ();
		var fader = menu.fader.GetComponent<Image> ();
		// The fader is clear by 1.1 s and nearly opaque by 4 s. The panels then switch, the
		// headset panel is gone after 5 s more, and the fader is disabled one second later.
		Run (1.1f);
		Assert.Equal (0, fader.canvasAlpha, 2);
		Run (2.9f);
		Assert.True (fader.canvasAlpha > 0.9f);
		Run (0.1f);
		Assert.False (menu.sanbaePanel.activeSelf);
		Assert.True (menu.headsetPanel.activeSelf);
		Run (5);
		Assert.False (menu.headsetPanel.activeSelf);
		Run (1);
		Assert.False (fader.enabled);

		Scenes.Click ("start");
		Assert.True (menu.click.activeSelf);
		Run (0.5f);
		Assert.True (fader.enabled);
		Assert.True (menu.bgmObject.GetComponent<AudioSource> ().volume < 1);
		// The Stage scene loads between 0.5 and 1.1 s after the click, while the music fades.
		Assert.NotEqual ("Stage", Application.loadedLevelName);
		Run (0.6f);
		Assert.Equal ("Stage", Application.loadedLevelName);
	}

	static void SaveProgress (int clearStage, int beforeStage)
	{
		// demoIs is cleared and the three values are written together through Data.Save.
		Data.demoIs = false;
		Data.clearStage = clearStage;
		Data.beforeStage = beforeStage;
		Data.Save ();
	}

	/// <summary>
	/// Both helpers read the StageController's children in order; Labels appends "b" to bold text.
	/// </summary>
	static string[] Blocks () => Find<StageController> ().GetComponentsInChildren<BoxCollider> ().Select (t => t.name).ToArray ();
	static string[] Labels () => Find<StageController> ().GetComponentsInChildren<TextMesh> ().Select (t => t.text + (t.fontStyle == FontStyle.Bold ? "b" : "")).ToArray ();

	[Fact]
	public void J02_StageSelectLayout ()
	{
		SaveProgress (3, 2);
		Data.nowStage = 5;
		Load ("Stage", 5);
		// Loading Stage resets nowStage to 0 even though it was set to 5.
		Assert.Equal (0, Data.nowStage);
		// With 3 cleared, blocks 1 to 3 are named and bold, the next block shows "?", and the rest
		// stay unnamed.
		Assert.Equal (new[] { "0", "1", "2", "3", "0", "0" }, Blocks ());
		Assert.Equal (new[] { "", "1b", "2b", "3b", "?", "" }, Labels ());
		Assert.True (Find<StageController> ().exitButton.activeSelf);
		Assert.False (Find<StageController> ().demoLocalButton.activeSelf);
		Run (1.1f);
		Assert.Equal (1.5f, Find<StageController> ().transform.position.x, 3);
		Assert.Equal (0, Find<StageController> ().fadeOutPanel.GetComponent<Image> ().canvasAlpha, 2);
	}

	[Fact]
	public void LastStageClearedShowsNoNextBlock ()
	{
		SaveProgress (27, 1);
		Load ("Stage");
		Assert.DoesNotContain ("?", Labels ());
		// With all 27 cleared there is no "?" block, and the row has 29 blocks.
		Assert.Equal ("27", Blocks ()[27]);
		Assert.Equal (29, Blocks ().Length);
	}

	[Fact]
	public void DemoStageSelectShowsLanguageButton ()
	{
		Load ("Stage");
		var stage = Find<StageController> ();
		Assert.True (stage.demoLocalButton.activeSelf);
		Assert.Equal (7, Data.stageNameList.Count);
		Assert.Equal ("오늘 밤 이곳에서 탈출한다", Data.stageNameList[1]);
	}

	[Fact]
	public void J03_StageSelectInput ()
	{
		SaveProgress (3, 1);
		Load ("Stage");
		var stage = Find<StageController> ();
		Run (0.2f);
		// A tap in the first 0.2 s selects nothing.
		Tap (640 + 1.5f * 72, 360);
		Run (0.1f);
		Assert.Equal (0, Data.nowStage);

		Input.Press (new Vector2 (640, 360));
		Run (0.1f);
		// Ten 30-pixel moves drag the row 300 pixels, or 300 / 72 ≈ 4.17 units.
		for (int i = 1; i <= 10; i++) { Input.Press (new Vector2 (640 + 30 * i, 360)); Run (1 / 30f); }
		Assert.Equal (300 / 72f, stage.transform.position.x, 2);
		Input.Press (new Vector2 (640 + 340, 360));
		Run (1 / 30f);
		Input.Release ();
		Run (3);
		// After the last move and release, the row glides and settles at 4.5 units.
		Assert.Equal (4.5f, stage.transform.position.x, 3);

		Tap (640, 360);
		Assert.Equal (0, Data.nowStage);
		Tap (640 + 1.5f * 72, 360);
		// With the row at 4.5, the centre tap hits no stage, while the tap 108 pixels right picks
		// stage 3.
		Assert.Equal (3, Data.nowStage);
		Run (1.1f);
		Assert.True (Traced ("[sound] door_knob") && Traced ("[sound] door_open"));
		Assert.True (stage.GetComponentsInChildren<BoxCollider> ().First (t => t.name == "3").GetComponent<Animator> ().GetBool ("Open"));
		Run (1.5f);
		Assert.NotEqual ("Stage_3", Application.loadedLevelName);
		Run (0.5f);
		// Stage 3 loads "Stage_34", entry 3 of stageList, between 2.6 and 3.1 s after the tap.
		Assert.Equal ("Stage_34", Application.loadedLevelName);
	}

	[Fact]
	public void StageRowGlideStopsAtTheStart ()
	{
		SaveProgress (3, 2);
		Load ("Stage");
		var stage = Find<StageController> ();
		Run (1.1f);
		Input.Press (new Vector2 (640, 360));
		Run (0.1f);
		// Dragging 400 pixels the other way and releasing settles the row at 0, not beyond it.
		for (int i = 1; i <= 10; i++) { Input.Press (new Vector2 (640 - 40 * i, 360)); Run (1 / 30f); }
		Input.Release ();
		Run (2);
		Assert.Equal (0, stage.transform.position.x);
	}

	[Fact]
	public void J04_StageSelectButtons ()
	{
		Load ("Stage");
		var stage = Find<StageController> ();
		Run (0.1f);
		Scenes.Click ("achievements");
		// With no save, the demo state lists the first achievement as hidden.
		Assert.True (Traced ("[achievements] door_01 Door 1: hidden"));

		Scenes.Click ("language");
		Assert.Equal ("English", stage.demoLocalButton.GetComponentInChildren<Text> ().text);
		Assert.Equal ("I'm gonna escape from this madness tonight.", Data.stageNameList[1]);
		Scenes.Click ("language");
		Assert.Equal ("Korean", stage.demoLocalButton.GetComponentInChildren<Text> ().text);
		Assert.Equal ("오늘 밤 이곳에서 탈출한다", Data.stageNameList[1]);

		// Quit is triggered by releasing Escape, through KeyUp.
		Input.KeyUp (KeyCode.Escape);
		Run (1 / 30f);
		Assert.True (Engine.QuitRequested);

		Scenes.Click ("staff");
		Run (1 / 30f);
		Assert.Equal ("Stage_38", Application.loadedLevelName);

		Engine.Reset ();
		Load ("Stage");
		Scenes.Click ("exit");
		Assert.True (Engine.QuitRequested);
	}

	[Fact]
	public void J06_StageNamesAndStageList ()
	{
		var culture = CultureInfo.CurrentUICulture;
		try {
			// Each culture is applied to a fresh engine; French has no list of its own and gets
			// the English names.
			foreach (var (lang, first) in new[] { ("ko-KR", "오늘 밤 이곳에서 탈출한다"), ("ja-JP", "今夜、ここから脱出する。"), ("fr-FR", "I'm gonna escape from this madness tonight.") }) {
				Engine.Reset ();
				CultureInfo.CurrentUICulture = new CultureInfo (lang);
				Assert.Equal (first, Data.stageNameList[1]);
				Assert.Equal (28, Data.stageNameList.Count);
			}
		} finally {
			// The culture is restored in finally so later tests on this thread start with the
			// original UI culture.
			CultureInfo.CurrentUICulture = culture;
		}
		Assert.True (Data.demoIs);
		Assert.Equal (new[] { "Stage", "Stage_1", "Stage_2", "Stage_34", "Stage_42" }, Data.stageList.Cast<string> ());
		Data.englishIs = true;
		// changeEnglish rebuilds the name list according to englishIs.
		Data.changeEnglish ();
		Assert.Equal ("I saw them eating other people.", Data.stageNameList[3]);
	}

	[Fact]
	public void J07_Achievements ()
	{
		// The first unlock, before any frame, reports nothing. One frame signs in and loads 27
		// descriptions, after which unlocks report 0 and ReportAchievement reports 100.
		Data.UnlockAchievement (3);
		Assert.DoesNotContain (Engine.Trace, l => l.Contains ("ReportProgress"));
		Run (1 / 30f);
		Assert.True (Traced ("[PlayGames] signed in"));
		Assert.True (Traced ("Got 27 achievement descriptions"));
		Data.UnlockAchievement (3);
		Assert.True (Traced ("ReportProgress door_03 0 ok"));
		Data.ReportAchievement (3);
		Assert.True (Traced ("ReportProgress door_03 100 ok"));
		Data.openAchievement ();
		Assert.True (Traced ("[achievements] door_03 Door 3: 100%"));
		Assert.True (Traced ("[achievements] door_04 Door 4: hidden"));
	}

	[Fact]
	public void J08_Analytics ()
	{
		Data.GameClear (3, 12.7f);
		Data.GameFail (2, 5.2f, 1.5f, -2.5f);
		// Values are truncated toward zero: 12.7 becomes 12, 5.2 becomes 5, 1.5 becomes 1 and -2.5
		// becomes -2. These two lines are the whole trace.
		Assert.Equal (new[] { "[analytics] 3 StageClear playTime=12", "[analytics] 2 StageFail playTime=5 positionX=1 positionZ=-2" }, Engine.Trace);
	}

	[Fact]
	public void J09_StaffRoll ()
	{
		Load ("Stage_38");
		var roll = Find<StaffRollController> ();
		var picture = roll.sanbaeObject.GetComponent<Image> ();
		Run (2);
		// After 2 s the exit button is shown and the music volume is 0.5.
		Assert.True (roll.exitBtn.activeSelf);
		Assert.Equal (0.5f, roll.GetComponent<AudioSource> ().volume, 1);
		Run (59.5f);
		// At 61.5 s the roll has scrolled to y 2000 to 2002 and the picture is fading; the Stage
		// scene loads by 65 s.
		Assert.InRange (roll.staffRollObject.transform.localPosition.y, 2000, 2002);
		Assert.True (picture.canvasAlpha < 1);
		Run (3.5f);
		Assert.Equal ("Stage", Application.loadedLevelName);
	}

	[Fact]
	public void StaffRollAfterTheLastStage ()
	{
		// Arriving from stage 27 hides the exit button, and the roll ends by loading Stage_37
		// instead of Stage.
		Load ("Stage_38", 27);
		Assert.False (Find<StaffRollController> ().exitBtn.activeSelf);
		Run (65.1f);
		Assert.Equal ("Stage_37", Application.loadedLevelName);
	}
}

/*
 * Holds game-wide state in a singleton: localized stage captions, the ordered scene names for each
 * stage, saved progress, achievements and analytics. Awake fills stageNameList by system language
 * and then runs demoChk, because demoIs decides which stageList gets built. Start activates Google
 * Play Games and authenticates. After a successful sign-in, the achievement descriptions load
 * asynchronously into achievementsList, and the report methods need that list before they do
 * anything. Save and Load move the five progress fields through a PlayerData snapshot written with
 * BinaryFormatter. Load falls back to InitGameData defaults when no save file exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

/// <summary>
/// Snapshot of the five progress fields that Save writes and Load reads back. The Serializable
/// attribute is what lets BinaryFormatter handle it.
/// </summary>
[Serializable]

class PlayerData
{
	public int clearStage;
	public int nowStage;
	public int beforeStage;
	public int lightMax;
	public int lightControl;
}

/// <summary>
/// Limits what Load may deserialize. Only the full type name of PlayerData maps to a type, and the
/// assembly name is ignored. Any other name throws SerializationException, so Load leaves without
/// copying anything.
/// </summary>
sealed class PlayerDataBinder : SerializationBinder
{
	public override Type BindToType (string assemblyName, string typeName)
	{
		if (typeName == typeof(PlayerData).FullName) {
			return typeof(PlayerData);
		}
		throw new SerializationException ("Unexpected type in save data: " + typeName);
	}
}

public class DataManager : Singleton<DataManager>
{

	public int maxStage = 20;
	/// <summary>
	/// Starts at 1 and InitGameData also resets it to 1. Load overwrites it from the save file.
	/// </summary>
	public int clearStage = 1;
	/// <summary>
	/// Set only by demoChk. When true, Awake builds the short stage list and Save writes nothing.
	/// </summary>
	public bool demoIs = false;
	public bool englishIs = false;
	public int nowStage;
	public int beforeStage;
	public int lightMax;
	public int lightControl;
	/// <summary>
	/// Scene names indexed by stage number. Index 0 is "Stage", the same scene
	/// PauseFunc.OnClickStageBtn loads, and OnClickRestartBtn reloads the entry at nowStage.
	/// </summary>
	public ArrayList stageList = new ArrayList ();
	/// <summary>
	/// Captions indexed like stage numbers, with a filler entry at index 0. Each language branch in
	/// Awake adds 28 entries, while changeEnglish replaces the list with 7.
	/// </summary>
	public ArrayList stageNameList = new ArrayList();
	public string[] stageNameListString = new string[30];
	/// <summary>
	/// Stays null until ProcessLoadedAchievements receives a non-empty array, so the report methods
	/// do nothing before then.
	/// </summary>
	IAchievementDescription[] achievementsList;
	
	// Achievement Code
	[DllImport("__Internal",EntryPoint="_ReportAchievement")]
	public static extern void _ReportAchievement(string achievementID, float progress);

	protected DataManager ()
	{
	}

	void Awake ()
	{
		// Any language other than Korean or Japanese falls through to the English captions.
		if (Application.systemLanguage == SystemLanguage.Korean) {
			stageNameList.Add ("공백");
			stageNameList.Add ("오늘 밤 이곳에서 탈출한다");
			stageNameList.Add ("그것들로부터 도망치려 한다");
			stageNameList.Add ("그것이 사람을 잡아먹는 장면을 목격했다");
			stageNameList.Add ("탈출을 위해 약을 끊었다");
			stageNameList.Add ("여긴 그것들로 가득차 있다");
			stageNameList.Add ("누군가 나를 여기로 끌고 왔다");
			stageNameList.Add ("처음엔 병원이라고 생각했다");
			stageNameList.Add ("처음부터 그것들이 있던건 아니었다");
			stageNameList.Add ("사람들이 이상한 행동을 보이기 시작했다");
			stageNameList.Add ("105호실에서 이상 환자가 나타났다고 들었다");
			stageNameList.Add ("105호실은 내가 있던 병실이다");
			stageNameList.Add ("그것은 마치 좀비와 같았다");
			stageNameList.Add ("의사에게 도움을 요청했다");
			stageNameList.Add ("105호실에는 나 혼자 남았다");
			stageNameList.Add ("다른 병실에도 그것들은 계속 늘어났다");
			stageNameList.Add ("그것들이 사람을 먹고있었다");
			stageNameList.Add ("의사에게 도움을 요청했다");
			stageNameList.Add ("R 이라고 적힌 약을 줄 뿐이었다");
			stageNameList.Add ("약을 먹으면 그것들이 보이지 않는다");
			stageNameList.Add ("문득 결론에 도달했다");
			stageNameList.Add ("여긴 실험실이다");
			stageNameList.Add ("영화나 게임에서 말하는 좀비 실험이다");
			stageNameList.Add ("단순히 음모론이라고 생각했다");
			stageNameList.Add ("이런데서 이런 이유로 죽을 순 없다");
			stageNameList.Add ("출구가 보이는 듯 하다");
			stageNameList.Add ("이미 밖은 그것들로 가득 차있었다");
			stageNameList.Add ("이제 그것들과의 전쟁이다");
		} else if (Application.systemLanguage == SystemLanguage.Japanese) {
			stageNameList.Add ("공백");
			stageNameList.Add ("今夜、ここから脱出する。");
			stageNameList.Add ("ソイツラから逃げるつもりだ。");
			stageNameList.Add ("ソレが人を食う姿を目撃した。");
			stageNameList.Add ("脱出する為、薬をやめた。");
			stageNameList.Add ("ここはソイツラで溢れている。");
			stageNameList.Add ("誰かが俺をここに連れて来た。");
			stageNameList.Add ("最初は、病院だと思った。");
			stageNameList.Add ("ソイツラは急に現れた。");
			stageNameList.Add ("人々が奇妙な行動をやり始めた。");
			stageNameList.Add ("105号室で異常患者が発生したと耳にした。");
			stageNameList.Add ("105号室は、俺がいた病室だ。");
			stageNameList.Add ("ソレはまるでゾンビ見たいだった。");
			stageNameList.Add ("医者に救いを求めた。");
			stageNameList.Add ("105号室には俺一人だけ残った。");
			stageNameList.Add ("他の病室にもソイツラは増えてきた。");
			stageNameList.Add ("ソイツラは人を食っていた。");
			stageNameList.Add ("医者に救いを求めた。");
			stageNameList.Add ("Rって書いてる薬をくれるだけだった。");
			stageNameList.Add ("薬を飲むと、ソイツラは見えなくなる。");
			stageNameList.Add ("まず一つの結論にたどり着いた。");
			stageNameList.Add ("ここは実験室だ。");
			stageNameList.Add ("映画やゲームでよく出てくる「ゾンビ実験」だ。");
			stageNameList.Add ("単純な陰謀論だと思った。");
			stageNameList.Add ("こんなところで、こんな理由で死ぬわけにはいかない。");
			stageNameList.Add ("出口が見えるような気がする。");
			stageNameList.Add ("外はもうソイツラで溢れてた。");
			stageNameList.Add ("必ず生き残る。");
		} else {
			stageNameList.Add ("Empty");
			stageNameList.Add ("I'm gonna escape from this madness tonight.");
			stageNameList.Add ("I have to run away from those.. Things.");
			stageNameList.Add ("I saw them eating other human beings.");
			stageNameList.Add ("I've even cut my medication for the escape plan.");
			stageNameList.Add ("This place is filled with those cruel things.");
			stageNameList.Add ("Somebody must have dragged me to this hell.");
			stageNameList.Add ("At first I thought this place was a hospital.");
			stageNameList.Add ("Those things weren't there at first.");
			stageNameList.Add ("People started acting all weird.");
			stageNameList.Add ("I heard Room 105 had an abnormal patient.");
			stageNameList.Add ("Room 105 was where I was staying.");
			stageNameList.Add ("It seemed like a zombie.");
			stageNameList.Add ("I called my doctor for help.");
			stageNameList.Add ("I was all alone at Room 105.");
			stageNameList.Add ("The number of those things kept growing.");
			stageNameList.Add ("They were actually eating human flesh.");
			stageNameList.Add ("I called my doctor for help.");
			stageNameList.Add ("All the doctor did was to give me some pills\nwhich had \"R\" written on them.");
			stageNameList.Add ("When I take those pills, all of them go away.");
			stageNameList.Add ("All of a sudden, I came to a conclusion.");
			stageNameList.Add ("This is a lab.");
			stageNameList.Add ("This must be one of those zombie experiments\nthat I saw on the films and video games.");
			stageNameList.Add ("I thought those were all a conspiracy.");
			stageNameList.Add ("I cannot die here, not like this.");
			stageNameList.Add ("I think I found the exit.");
			stageNameList.Add ("Those things were already piled up outside the building.");
			stageNameList.Add ("I will survive.");
		}

		// Has to run before stageList is filled, since demoIs selects which list is built.
		demoChk ();

		stageList.Add ("Stage");
		// The demo list has five entries (indices 0 to 4). The full list has 29, ending with
		// Stage_End at index 28.
		if (demoIs) {
			stageList.Add ("Stage_1");
			stageList.Add ("Stage_2");
			stageList.Add ("Stage_34");
			stageList.Add ("Stage_42");
		} else {
			stageList.Add ("Stage_1");
			stageList.Add ("Stage_2");
			stageList.Add ("Stage_3");
			stageList.Add ("Stage_4");
			stageList.Add ("Stage_34");
			stageList.Add ("Stage_19");
			stageList.Add ("Stage_6");
			stageList.Add ("Stage_35");
			stageList.Add ("Stage_16");
			stageList.Add ("Stage_12");
			stageList.Add ("Stage_32");
			stageList.Add ("Stage_10");
			stageList.Add ("Stage_30");
			stageList.Add ("Stage_31");
			stageList.Add ("Stage_8");
			stageList.Add ("Stage_18");
			stageList.Add ("Stage_21");
			stageList.Add ("Stage_22");
			stageList.Add ("Stage_15");
			stageList.Add ("Stage_26");
			stageList.Add ("Stage_43");
			stageList.Add ("Stage_42");
			stageList.Add ("Stage_41");
			stageList.Add ("Stage_40");
			stageList.Add ("Stage_39");
			stageList.Add ("Stage_36");
			stageList.Add ("Stage_37");
			stageList.Add ("Stage_End");
		}

		// Set here so the BinaryFormatter used by Save and Load runs with Mono's reflection-based
		// serializer.
		Environment.SetEnvironmentVariable ("MONO_REFLECTION_SERIALIZER", "yes");
	}
	

	// Use this for initialization
	void Start ()
	{

		// The instance must be initialized before Activate. Activate makes Play Games the platform
		// behind the Social API, so it must also come before Authenticate.
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
			.RequireGooglePlus()
				.Build();
		
		PlayGamesPlatform.InitializeInstance(config);
		PlayGamesPlatform.DebugLogEnabled = true;
		PlayGamesPlatform.Activate();
		Social.localUser.Authenticate(ProcessAuthentication);
	}

	/// <summary>
	/// Achievement numbers are 1-based: no 1 reports achievementsList[0] at 100.0 progress. The
	/// result callback is ignored, and nothing is sent until authentication and the description
	/// load have both succeeded.
	/// </summary>
	public void ReportAchievement(int no){
		if (Social.localUser.authenticated && achievementsList != null) {
			Social.ReportProgress(achievementsList[no-1].id, 100.0 , (bool success) => {});}}
	
	
	/// <summary>
	/// Same guard and 1-based index as ReportAchievement, but it reports 0.0 progress.
	/// </summary>
	public void UnlockAchievement(int no){
		if (Social.localUser.authenticated && achievementsList != null) {
			Social.ReportProgress(achievementsList[no-1].id, 0.0 , (bool success) => {});}}

	public void openAchievement(){
		Social.ShowAchievementsUI();
	}
	
	/// <summary>
	/// Callback from Authenticate. Only a successful sign-in goes on to load descriptions, which
	/// reach ProcessLoadedAchievements.
	/// </summary>
	void ProcessAuthentication(bool success)
	{
		if (success)
		{
			
			Social.LoadAchievementDescriptions(ProcessLoadedAchievements);
		}
		else
			Debug.Log("Failed to authenticate with Game Center.");
	}
	
	void ProcessLoadedAchievements(IAchievementDescription[] achievements)
	{
		// An empty array leaves achievementsList as it was (null on the first load), so the report
		// methods stay inactive. The loop only builds one log line per achievement.
		if (achievements.Length > 0)
		{
			achievementsList = achievements;
			Debug.Log("Got " + achievements.Length + " achievement descriptions");
			string text = "Achievement Descriptions:\n";
			foreach (IAchievementDescription achievement in achievements)
				text += "\t" + achievement.id +
				" " + achievement.title + " " +
					achievement.unachievedDescription + "\n";
			
			Debug.Log(text);
		}
		else
			Debug.Log("Failed to load achievement descriptions");
	}

	/// <summary>
	/// Rebuilds stageNameList from scratch with seven entries, in the language chosen by englishIs.
	/// It reads the flag but never changes it.
	/// </summary>
	public void changeEnglish(){
		stageNameList = new ArrayList ();
		if (englishIs) {
			stageNameList.Add ("Empty");
			stageNameList.Add ("I'm gonna escape from this madness tonight.");
			stageNameList.Add ("I have to run away from those.. Things.");
			stageNameList.Add ("I saw them eating other people.");
			stageNameList.Add ("I've even cut my medication for this.");
			stageNameList.Add ("This place is filled with those things.");
			stageNameList.Add ("Somebody must have dragged me in here.");
		} else {
			stageNameList.Add ("공백");
			stageNameList.Add ("오늘 밤 이곳에서 탈출한다");
			stageNameList.Add ("그것들로부터 도망치려 한다");
			stageNameList.Add ("그것이 사람을 잡아먹는 장면을 목격했다");
			stageNameList.Add ("탈출을 위해 약을 끊었다");
			stageNameList.Add ("여긴 그것들로 가득차 있다");
			stageNameList.Add ("누군가 나를 여기로 끌고 왔다");
		}

	}
	
	public void Save ()
	{
		// Demo mode never writes the file. Otherwise the snapshot goes to playerInfo.dat under
		// persistentDataPath.
		if (!demoIs) {
			BinaryFormatter bf = new BinaryFormatter ();
			FileStream file = File.Open (Application.persistentDataPath + "/playerInfo.dat", FileMode.OpenOrCreate);
			PlayerData data = new PlayerData ();
			data.clearStage = clearStage;
			data.nowStage = nowStage;
			data.beforeStage = beforeStage;
			data.lightMax = lightMax;
			data.lightControl = lightControl;
			bf.Serialize (file, data);
			file.Close ();
		}
	}
	
	public void Load ()
	{
		// A missing file means a first run: InitGameData supplies defaults and nothing is written.
		if (File.Exists (Application.persistentDataPath + "/playerInfo.dat")) {
			BinaryFormatter bf = new BinaryFormatter ();
			// The binder is set before Deserialize so only PlayerData can come back from the file.
			bf.Binder = new PlayerDataBinder ();
			FileStream file = File.Open (Application.persistentDataPath + "/playerInfo.dat", FileMode.Open);
			PlayerData data;
			// The finally closes the file even when Deserialize throws. The exception still leaves
			// Load, and the fields below are copied only after a successful read.
			try {
				data = (PlayerData)bf.Deserialize (file);
			} finally {
				file.Close ();
			}
			clearStage = data.clearStage;
			nowStage = data.nowStage;
			beforeStage = data.beforeStage;
			lightMax = data.lightMax;
			lightControl = data.lightControl;

		} else {
			InitGameData ();
		}
	}

	/// <summary>
	/// nowStage 0 points at stageList index 0, the "Stage" scene.
	/// </summary>
	private void InitGameData(){
		clearStage = 1;
		nowStage = 0;
		beforeStage = 1;
		lightMax = 0;
		lightControl = 0;
	}

	void demoChk ()
	{
		// A non-genuine install switches to demo mode. Nothing here sets demoIs back to false.
		if (!Application.genuine) {
			demoIs = true;
		}
	}

	/// <summary>
	/// Sends a custom Analytics event whose name carries the stage, so nowStage 3 gives "3
	/// StageClear". The parameter hides the field of the same name. playTime is truncated, so 12.9
	/// seconds is sent as 12.
	/// </summary>
	public void GameClear (int nowStage, float playTime)
	{
		string eventTitle = nowStage + " StageClear";
		var eventVal = new Dictionary<string, object> ();
		eventVal.Add ("playTime", (int)playTime);
		Analytics.CustomEvent (eventTitle, eventVal);
	}
	
	/// <summary>
	/// Like GameClear, plus the player's x and z, each cast to int, which truncates toward zero: x
	/// -2.7 becomes -2.
	/// </summary>
	public void GameFail (int nowStage, float playTime, float x, float z)
	{
		string eventTitle = nowStage + " StageFail";
		var eventVal = new Dictionary<string, object> ();
		eventVal.Add ("playTime", (int)playTime);
		eventVal.Add ("positionX", (int)x);
		eventVal.Add ("positionZ", (int)z);
		Analytics.CustomEvent (eventTitle, eventVal);
	}
}

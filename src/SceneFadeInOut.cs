/*
 * Drives a full-screen fader Image and the stage title texts. On load it waits two seconds, fades
 * the fader to clear, and fades the stage number and name in and then out. Other code calls
 * HeartBit and HeartBitOff to pulse the screen red. It calls ClearScene every frame to fade to
 * white and then black and load the next stage, and EndScene every frame to fade to red and reload
 * the current stage. Each public method only advances one frame per call, and all of them read and
 * write the shared fader color.
 */
using UnityEngine;
using UnityEngine.UI;

public class SceneFadeInOut : MonoBehaviour {
	
	public float fadeSpeed = 0.5f;
	public bool sceneStarting = true;
	private float sceneStartingDelay;
	private Image fader;
	private bool textStartFadeIn;
	public GameObject text1, text2;
	private Text stageText;
	private Text stageCommentText;
	private bool textStarting = true;
	/// <summary>
	/// Set to Time.time in Awake and turned into elapsed play time when the stage is cleared.
	/// </summary>
	private float playTime;
	
	public GameObject bgmObject;
	private AudioSource bgmFader;
	
	public Font krFont, enFont, jpFont;
	
	public GameObject player;
	
	/// <summary>
	/// The pulse's lerp rate. HeartBit sets it along with the hold time at peak red, and
	/// heartBitTimer counts that hold.
	/// </summary>
	private float heartBitSpeed =1f;
	private bool heartBitUp = true;
	private float heartBitDelayTime = 0.5f;
	private float heartBitTimer;
	
	private float timer;
	
	private bool clearFadeInIs;
	private bool clearAniEnd;
	private float clearAniTime;
	
	void Awake () {
		sceneStarting = true;
		textStarting = true;
		fader = GetComponent <Image> ();
		stageText = text1.GetComponent<Text>();
		stageText.text = "Door . " + Singleton<DataManager>.Instance.nowStage;
		
		stageCommentText = text2.GetComponent<Text>();
		if(Application.systemLanguage == SystemLanguage.Korean) {
			stageCommentText.font = krFont;
		} else if(Application.systemLanguage == SystemLanguage.Japanese) {
			stageCommentText.font = jpFont;
		} else {
			stageCommentText.font = enFont;
		}
		// stageNameList is indexed by nowStage, so it needs an entry for the current stage.
		stageCommentText.text = (string)Singleton<DataManager>.Instance.stageNameList[Singleton<DataManager>.Instance.nowStage];
		
		timer = 0;
		playTime = Time.time;
		
		bgmFader = bgmObject.GetComponent<AudioSource>();
		
		sceneStartingDelay = 0;
		
		player = GameObject.FindGameObjectWithTag("Player");
		
	}
	
	void Start () {
		// The texts start clear so TextStarting fades them in from nothing.
		stageText.color = Color.clear;
		stageCommentText.color = Color.clear;
	}


	void Update () {
		if(sceneStarting){
			// Two-second hold before the fader starts clearing.
			if(sceneStartingDelay < 2) {
				sceneStartingDelay += Time.deltaTime;
			} else {
				StartScene();
			}
		}
		if(textStarting){
			
			TextStarting();
			
		}
	}
	
	void FadeToClear () {
		// Lerp the colour of the texture between itself and transparent.
		fader.color = Color.Lerp(fader.color, Color.clear, fadeSpeed * Time.deltaTime);
	}

	void FadeToRed () {
		fader.color = Color.Lerp(fader.color, Color.red, fadeSpeed * Time.deltaTime);
		// Volume drops by 0.5/fadeSpeed per second, which is 1 per second at the default 0.5.
		bgmFader.volume -= 0.5f * Time.deltaTime / fadeSpeed;
	}

	void FadeToWhite () {
		// Stage 26 uses a slower fade, and fadeSpeed stays at 0.2 afterwards.
		if(Singleton<DataManager>.Instance.nowStage == 26){
			fadeSpeed = 0.2f;
		}
		bgmFader.volume -= 0.5f * Time.deltaTime / fadeSpeed * 0.5f;
		fader.color = Color.Lerp(fader.color, Color.white, fadeSpeed*2 * Time.deltaTime);
	}
	void FadeToBlack(){
		fader.CrossFadeColor(Color.black, 0.2f, false, true);
	}

	/// <summary>
	/// A distance of 1 to 3 picks a faster pulse with a shorter hold; any other value keeps the
	/// previous settings. Each call advances one frame: it fades toward clear until alpha is 0.05
	/// or less, then toward red until alpha reaches 0.23, holds there for heartBitDelayTime, and
	/// then clears again.
	/// </summary>
	public void HeartBit (int distance) {
		fader.enabled = true;
		if(distance == 1){
			heartBitSpeed = 0.5f;
			heartBitDelayTime = 0.5f;
		} else if(distance == 2){
			heartBitSpeed = 1f;
			heartBitDelayTime = 0.1f;
		} else if(distance == 3){
			heartBitSpeed = 1.5f;
			heartBitDelayTime = 0.05f;
		}
		if(heartBitUp){
			HeartBitClear();
			if(fader.color.a <= 0.05f){
				heartBitUp = false;
			}
		} else {
			if(fader.color.a >= 0.23f) {
				heartBitTimer += Time.deltaTime;
				if(heartBitTimer > heartBitDelayTime) {
					heartBitUp = true;
					heartBitTimer = 0;
				}
			} else {
				HeartBitRed();
			}
		}
	}
	void HeartBitRed () {
		fader.color = Color.Lerp(fader.color, Color.red, heartBitSpeed * Time.deltaTime);
	}
	void HeartBitClear () {
		// Lerp the colour of the texture between itself and transparent.
		fader.color = Color.Lerp(fader.color, Color.clear, heartBitSpeed * Time.deltaTime);
	}
	public void HeartBitOff () {
		
		fader.enabled = false;
		
		// 다른 화면으로 넘어갈 때 아주 가볍게 번쩍이는 문제 해결
		// 빨간색은 유지하고 알파값만 0으로 한다.
		fader.color = new Color(fader.color.r, fader.color.g, fader.color.b, 0);
		
	}
	
	void StartScene () {
		FadeToClear();
		// Lerp toward clear only approaches zero, so below 0.05 the color is snapped to clear. The
		// stage's achievement is unlocked once, here.
		if(fader.color.a <= 0.05f){
			Singleton<DataManager>.Instance.UnlockAchievement(Singleton<DataManager>.Instance.nowStage);
			fader.color = Color.clear;
			fader.enabled = false;
			sceneStarting = false;
		}
	}
	
	void TextStarting () {
		timer += Time.deltaTime;
		// Fades in at a rate of deltaTime until stageText alpha reaches 0.95; the comment text
		// copies the same color.
		if(!textStartFadeIn){
			stageText.color = Color.Lerp(stageText.color, Color.white, 1 * Time.deltaTime);
			if(stageText.color.a >= 0.95f){
				textStartFadeIn = true;
			}
			stageCommentText.color = stageText.color;
		}
		
		// Four seconds after Awake, the text fades slowly while alpha is above 0.4 and four times
		// faster below it. At 0.05 both texts are hidden and this step stops.
		if(timer > 4) {
			if(stageText.color.a > 0.4f) {
				stageText.color = Color.Lerp(stageText.color, Color.clear, 0.5f * Time.deltaTime);
			} else {
				stageText.color = Color.Lerp(stageText.color, Color.clear, 2 * Time.deltaTime);
			}
			
			stageCommentText.color = stageText.color;
			
			if(stageText.color.a <= 0.05f){
				stageText.color = Color.clear;
				stageText.enabled = false;
				stageCommentText.color = Color.clear;
				stageCommentText.enabled = false;
				textStarting = false;
			}
		}

	}
	
	public void ClearScene () {
		
		fader.enabled = true;
		
		// Two phases: FadeToWhite until alpha reaches 0.95, then FadeToBlack while clearAniTime
		// counts; 0.6 s into the black phase the stage is finished.
		if(clearFadeInIs){
			clearAniTime += Time.deltaTime;
			FadeToBlack();
		} else {
			FadeToWhite();
		}
		
		if(clearAniTime > 0.6f) {
			clearAniEnd = true;
		}
		
		if(fader.color.a >= 0.95f){
			clearFadeInIs = true;
		}
		
		if (clearAniEnd) {
			playTime = Time.time - playTime;
			Singleton<DataManager>.Instance.ReportAchievement(Singleton<DataManager>.Instance.nowStage);
			
			Singleton<DataManager>.Instance.GameClear(Singleton<DataManager>.Instance.nowStage, playTime);
			// In demo mode, the last stageList entry returns to the menu; otherwise stage 27 does.
			// Moving to a new stage raises clearStage by one when the new stage exceeds it. Stage
			// 27 loads a fixed scene name instead of its stageList entry.
			if(Singleton<DataManager>.Instance.demoIs){
				if(Singleton<DataManager>.Instance.nowStage == Singleton<DataManager>.Instance.stageList.Count - 1){
					Application.LoadLevel("Scene_Menu");
				} else {
					Singleton<DataManager>.Instance.nowStage++;
					if(Singleton<DataManager>.Instance.nowStage > Singleton<DataManager>.Instance.clearStage){
						Singleton<DataManager>.Instance.clearStage += 1;
					}
				Application.LoadLevel((string)Singleton<DataManager>.Instance.stageList[Singleton<DataManager>.Instance.nowStage]);
				}
			} else {
				if(Singleton<DataManager>.Instance.nowStage == 27){
					Application.LoadLevel("Scene_Menu");
				} else {
					Singleton<DataManager>.Instance.nowStage++;
					if(Singleton<DataManager>.Instance.nowStage > Singleton<DataManager>.Instance.clearStage){
						Singleton<DataManager>.Instance.clearStage += 1;
					}
					if(Singleton<DataManager>.Instance.nowStage == 27){
						Application.LoadLevel("Stage_38");
					}else{
						Application.LoadLevel((string)Singleton<DataManager>.Instance.stageList[Singleton<DataManager>.Instance.nowStage]);
					}
					
				}
			}
		}
	}
	
	
	public void EndScene () {
		
		fader.enabled = true;
		FadeToRed();
		
		// When the screen is nearly red, it records the failure with the elapsed time and the
		// player's x and z, then reloads the current stage's scene.
		if(fader.color.a >= 0.95f) {
			
			Singleton<DataManager>.Instance.GameFail(Singleton<DataManager>.Instance.nowStage, Time.time - playTime, player.transform.position.x, player.transform.position.z);
				Application.LoadLevel((string)Singleton<DataManager>.Instance.stageList[Singleton<DataManager>.Instance.nowStage]);          
			
		}
		
	}
	
}

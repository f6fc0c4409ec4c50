/*
 * Drives the pause menu: it hides the pause screen at start, freezes time on pause, and restores
 * time shortly after resume. Its buttons restart or leave the stage through DataManager's stage
 * list. Other buttons toggle the shadow and control settings stored on DataManager, update their
 * labels and notify PlayerMove.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseFunc : MonoBehaviour {

	private GameObject faderObject;
	private Image fader;
	
	public float fadeSpeed = 2f;

	private GameObject pauseScreen;

	public GameObject lightObject1;
	public GameObject lightObject2;
	private Image lightBtn1;
	private Image lightBtn2;
	private Text lightText;
	private Text lightControlText;

	private GameObject player;
	private PlayerMove playerMove;
	private float leftTime;
	private bool resumeBtnClick;
	
	// Use this for initialization
	void Start () {
		pauseScreen = GameObject.FindGameObjectWithTag ("Pause");
		pauseScreen.SetActive (false);
		player = GameObject.FindGameObjectWithTag ("Player");
		playerMove = player.GetComponent<PlayerMove> ();
		lightText = lightObject1.GetComponent<Text> ();
		lightControlText = lightObject2.GetComponent<Text> ();
		if (Singleton <DataManager>.Instance.lightMax == 0) {
			lightText.text = "Shadow : On";
		} else {
			lightText.text = "Shadow : Off";
		}
		if (Singleton <DataManager>.Instance.lightControl == 0) {
			lightControlText.text = "Control : Basic";
		} else {
			lightControlText.text = "Control : Joystick";
		}
	}


	// Update is called once per frame
	void Update () {
		// On Android the back key toggles between pause and resume.
		if (Application.platform == RuntimePlatform.Android && Input.GetKeyUp(KeyCode.Escape))
		{
			if(pauseScreen.activeSelf)
			{
				OnClickResumeBtn();
			}
			else
			{
				OnClickPauseBtn();
			}
		}

		// Time.timeScale is still 0 here, so the resume delay counts unscaled time. The game
		// restarts 0.2 s after the resume click.
		if (resumeBtnClick) {
			leftTime += Time.unscaledDeltaTime;
		}
		if (resumeBtnClick && leftTime > 0.2f) { 
			resumeBtnClick = false;
			Time.timeScale = 1;
		}

	}
																						 
	/// <summary>
	/// Losing focus pauses the game.
	/// </summary>
	void OnApplicationFocus(bool focusStatus) {
		if (!focusStatus)
			OnClickPauseBtn();
	}
	
	public void OnClickPauseBtn(){
		// Clearing resumeBtnClick cancels a resume that is still waiting out its 0.2 s delay.
		resumeBtnClick = false;
		pauseScreen.SetActive (true);
		Time.timeScale = 0;
	}
	
	public void OnClickResumeBtn(){
		leftTime = 0;
		resumeBtnClick = true;
		pauseScreen.SetActive (false);
	}
	
	private void ResumeBtn(){
		leftTime = 0;
		resumeBtnClick = true;
		pauseScreen.SetActive (false);
	}
	
	public void OnClickRestartBtn(){
		// Reloads the scene that stageList holds at nowStage. For nowStage 0, that is the Stage
		// scene.
		Application.LoadLevel (Singleton <DataManager>.Instance.stageList [Singleton <DataManager>.Instance.nowStage].ToString ());
		Time.timeScale = 1;
	}

	public void OnClickStageBtn(){
		Application.LoadLevel ("Stage");
		Time.timeScale = 1;
	}

	public void OnClickLightBtn(){
		// lightMax 0 is labelled as shadows on. Switching back to 0 also forces quality level 0.
		if (Singleton <DataManager>.Instance.lightMax == 0) {
			Singleton <DataManager>.Instance.lightMax = 1;
			lightText.text = "Shadow : Off";
		} else {
			Singleton <DataManager>.Instance.lightMax = 0;
			QualitySettings.SetQualityLevel (0, true);
			lightText.text = "Shadow : On";
		}
		playerMove.changeLightMax ();
	}

	public void OnClickLightControlBtn(){
		if (Singleton <DataManager>.Instance.lightControl == 0) {
			Singleton <DataManager>.Instance.lightControl = 1;
			lightControlText.text = "Control : Joystick";
		} else {
			Singleton <DataManager>.Instance.lightControl = 0;
			lightControlText.text = "Control : Basic";
		}
		playerMove.changeLightControl ();
	}

}

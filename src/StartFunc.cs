/*
 * Runs the title screen. After loading saved data it plays a timed intro that fades the shared
 * fader out and in twice, hiding one splash panel pair each time, and finally disables the fader
 * image. Pressing start turns the fader back on, fades to black, lowers the music, and loads the
 * Stage scene after one second.
 */
using UnityEngine;

public class StartFunc : MonoBehaviour {
    public GameObject fader;
    public GameObject sanbaeFader;
	public GameObject sanbaePanel;
    public GameObject headsetFader;
	public GameObject headsetPanel;

    public GameObject bgmObject;

	AudioSource bgmFader;

    private bool gameStart;
    private float startTimer;

	private float fadeInTimer;
	
    public GameObject click;

    private float fadeSpeed = 2f;

    bool gameStartIs;

	int sceneCount;

	void Start(){

		Singleton<DataManager>.Instance.Load ();

        // Restores normal time scale, which the deltaTime timers and time-scaled fades below rely
        // on.
        Time.timeScale = 1f;
        gameStart = false;
        startTimer = 0f;

		fadeInTimer = 0f;
		FadeIn ();

		bgmFader = bgmObject.GetComponent<AudioSource> ();
	}

	void FadeIn(){
		fader.GetComponent<UnityEngine.UI.Image>().CrossFadeAlpha(0, 1f, false);
	}

	void FadeOut(){
		fader.GetComponent<UnityEngine.UI.Image>().CrossFadeAlpha(1, 1f, false);
	}
	
	public void OnClickStartBtn(){
        gameStart = true;
        click.SetActive(true);

		FadeOut ();
	}
	
	// Update is called once per frame
	void Update () {

		fadeInTimer += Time.deltaTime;

		// sceneCount makes each step fire once and in order, with at most one step per frame.
		if (fadeInTimer > 3f && sceneCount == 0)
		{
			sceneCount = 1;
			FadeOut();
		}
		else if (fadeInTimer > 4f && sceneCount == 1)
		{
			sceneCount = 2;
			sanbaeFader.SetActive(false);
			sanbaePanel.SetActive(false);

			FadeIn();
		}
		else if (fadeInTimer > 8f && sceneCount == 2)
		{
			sceneCount = 3;
			FadeOut();
		}
		else if (fadeInTimer > 9f && sceneCount == 3)
		{
			sceneCount = 4;
			
			headsetFader.SetActive(false);
			headsetPanel.SetActive(false);
			
			FadeIn();
		}
		else if (fadeInTimer > 10f && sceneCount == 4)
		{
			sceneCount = 5;
			
			fader.GetComponent<UnityEngine.UI.Image>().enabled = false;
		}

	    if (gameStart)
	    {
			fader.GetComponent<UnityEngine.UI.Image>().enabled = true;

	        startTimer += Time.deltaTime;

			// Volume drops by 0.5 per second, so it falls by about half of full volume before the
			// scene loads.
			bgmFader.volume -= 0.5f * Time.deltaTime / 1f;
            
            if (startTimer > 1f)
            {
                gameStart = false;

                Application.LoadLevel("Stage");
            }
	    }
	}
}

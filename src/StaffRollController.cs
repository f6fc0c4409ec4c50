/*
 * Scrolls the staff roll upward at 47 units per second until its local y reaches 2000, fading the
 * music in over the first 4 seconds. After 61 seconds it fades out the image and the music, and
 * after 65 seconds it loads a scene chosen by nowStage. The exit button is shown only when
 * nowStage is 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class StaffRollController : MonoBehaviour {

	public GameObject staffRollObject, sanbaeObject;
	private Image sanbaeImage;
	private RectTransform staffRollTransform;
	
	private AudioSource bgmFader;
	
	private float leftTime;
	
	private bool sanbaeFadeOut;
	
	public GameObject exitBtn;

	// Use this for initialization
	void Start () {
		staffRollTransform = staffRollObject.GetComponent<RectTransform>();
		bgmFader = GetComponent<AudioSource>();
		
		sanbaeFadeOut = false;
		
		sanbaeImage = sanbaeObject.GetComponent<Image>();
		if(Singleton<DataManager>.Instance.nowStage == 0) {
			exitBtn.SetActive(true);
		}
	}
	public void exitBtnCallback() {
		Application.LoadLevel("Stage");
	}
	
	// Update is called once per frame
	void Update () {
		if(leftTime < 4){
			// At 0.25 per second for 4 seconds, the volume rises by up to 1.
			bgmFader.volume += Time.deltaTime * 0.25f;
		}
		leftTime += Time.deltaTime;
		if(staffRollTransform.localPosition.y < 2000) {
			staffRollTransform.localPosition += new Vector3(0, Time.deltaTime * 47, 0);
		}
		
		if(leftTime > 61) {
			if(!sanbaeFadeOut) {
				sanbaeImage.CrossFadeAlpha(0, 3, false);
				sanbaeFadeOut = true;
			}
			// Falls 0.3 per second, so about 1.2 is removed by the 65-second scene change.
			bgmFader.volume -= Time.deltaTime * 0.3f;
		}
		
		if(leftTime > 65) {
			if(Singleton<DataManager>.Instance.nowStage == 27) {
				Application.LoadLevel("Stage_37");
			} else {
				Application.LoadLevel("Stage");
			}
		}
	}
}

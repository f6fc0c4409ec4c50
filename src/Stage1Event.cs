/*
 * Tutorial trigger. When the player's collider enters, it switches the first hint animations,
 * plays a sound, and flickers the player's light. Once the player turns far enough either way, it
 * hides the first hints, shows the second ones, and deactivates its own object. Each hint's state
 * is chosen by the Animator integer tutorNo.
 */
using UnityEngine;

public class Stage1Event : MonoBehaviour {
	
	Collider chkCollider;
	private Light playerLight;
	public GameObject tutor1, tutor2, tap1, tap2;
	private AudioSource audioSource;
	private GameObject player;
	
	private bool isInTrigger;
	private bool soundPlayIs;
	private bool eventEnd;
	
	private float timer;
	
	// Use this for initialization
	void Start () {
		audioSource = GetComponent<AudioSource>();
		player = GameObject.FindGameObjectWithTag("Player");
		chkCollider = GameObject.FindGameObjectWithTag("Player").GetComponent<Collider>();
		playerLight = GameObject.FindGameObjectWithTag("Player").GetComponentInChildren<Light>();
		timer = 0;
		tutor1.GetComponent<Animator>().SetInteger("tutorNo", 3);
		tap1.GetComponent<Animator>().SetInteger("tutorNo", 3);
	}
	
	
	
	void OnTriggerStay(Collider other){
		// Only the player's collider counts.
		if(other == chkCollider){
			isInTrigger = true;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(isInTrigger) {
			if(!soundPlayIs){
				tutor1.GetComponent<Animator>().SetInteger("tutorNo", 2);
				tap1.GetComponent<Animator>().SetInteger("tutorNo", 2);
				soundPlayIs = true;
				audioSource.Play();
			} else if(soundPlayIs && !eventEnd) {
				timer += Time.deltaTime;
				// Flicker: 2 until 0.2 s, then 1, 3 from 0.3 s, 0 from 0.5 s, and 2 from 0.8 s.
				// After 1 s the light keeps its last value.
				if(timer > 1) {
				} else if(timer > 0.8f) {
					if(Singleton<DataManager>.Instance.lightMax == 0){
						playerLight.intensity = 2f;
					} else {
						playerLight.intensity = 2;
					}
				} else if(timer > 0.5f) {
					playerLight.intensity = 0;
				} else if(timer > 0.3f) {
					playerLight.intensity = 3;
				} else if(timer > 0.2f){
					playerLight.intensity = 1;
				} else {
					playerLight.intensity = 2;
				}
				
				// localRotation is a quaternion, so |y| > 0.3 means a turn of about 35 degrees
				// (2·asin 0.3) from the start.
				if(player.transform.localRotation.y > 0.3f || player.transform.localRotation.y < -0.3f) {
					eventEnd = true;
					gameObject.SetActive(false);
					tutor1.GetComponent<Animator>().SetInteger("tutorNo", 0);
					tap1.GetComponent<Animator>().SetInteger("tutorNo", 0);
					tutor2.GetComponent<Animator>().SetInteger("tutorNo", 1);
					tap2.GetComponent<Animator>().SetInteger("tutorNo", 1);
				}
				
			}
			if(eventEnd) {
		        
		    }
		}
	}
}

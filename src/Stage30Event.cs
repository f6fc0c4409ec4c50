/*
 * Once anything stays in the trigger, it plays its sound once, flickers the player's light for one
 * second, and then deactivates its own object.
 */
using UnityEngine;

public class Stage30Event : MonoBehaviour {
	
	private Light playerLight;
	private AudioSource audio;
	private bool isInTrigger;
	private bool soundPlayIs;
	private float timer;
	
	// Use this for initialization
	void Start () {
		audio = GetComponent<AudioSource>();
		playerLight = GameObject.FindGameObjectWithTag("Player").GetComponentInChildren<Light>();
		timer = 0;
		soundPlayIs = false;
	}
	
	void OnTriggerStay(Collider other) {
		isInTrigger = true;
	}
	
	// Update is called once per frame
	void Update () {
		if(isInTrigger){
			if(!soundPlayIs){
				soundPlayIs = true;
				audio.Play();
			}
			timer += Time.deltaTime;
			// Light sequence: 2, then 4 from 0.2 s, 1 from 0.3 s, 2 from 0.5 s, and 0 from 0.8 s.
			// Deactivation stops Update, so the last value set stays.
			if(timer > 1) {
				gameObject.SetActive(false);
			} else if(timer > 0.8f) {
				playerLight.intensity = 0f;
			} else if(timer > 0.5f) {
				playerLight.intensity = 2;
			} else if(timer > 0.3f) {
				playerLight.intensity = 1;
			} else if(timer > 0.2f){
				playerLight.intensity = 4;
			} else {
				playerLight.intensity = 2;
			}
		}
	}
}

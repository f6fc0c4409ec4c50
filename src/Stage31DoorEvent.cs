/*
 * Plays a door sound every 3 seconds, alternating doorSound[1] and doorSound[0] (soundFirstIs
 * starts false, so [1] comes first). When eventEnd is set from outside, it plays doorSound[2] once
 * and stops. doorSound needs at least three clips.
 */
using UnityEngine;

public class Stage31DoorEvent : MonoBehaviour {

	private AudioSource audio;
	public AudioClip[] doorSound;
	private float timer;
	private bool soundFirstIs;
	public bool eventEnd;
	private bool endSound;

	// Use this for initialization
	void Start () {
		audio = GetComponent<AudioSource>();
		timer = 0;
	}
	
	// Update is called once per frame
	void Update () {
		if(eventEnd) {
			if(!endSound) {
				audio.PlayOneShot(doorSound[2], 1);
				endSound = true;
			}
		}
		else {
			timer += Time.deltaTime;
			if(timer > 3) {
				timer = 0;
				if(soundFirstIs) {
					audio.PlayOneShot(doorSound[0], 1);
					soundFirstIs = false;
				} else {
					audio.PlayOneShot(doorSound[1], 1);
					soundFirstIs = true;
				}
			}
		}
	}
}

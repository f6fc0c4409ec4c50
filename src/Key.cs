/*
 * Unlocks its door when the player stands in its trigger. Enabling the AudioSource with
 * playOnAwake set plays its clip, the door's key flag is cleared, and the key object is destroyed
 * 1.2 seconds later.
 */
using UnityEngine;

public class Key : MonoBehaviour {
	public GameObject door;
	private DoorOpenClose doorController;
	private Collider player;
	private AudioSource audioSource;

	// Use this for initialization
	void Start () {
		doorController = door.GetComponent<DoorOpenClose> ();
		player = GameObject.FindGameObjectWithTag("Player").GetComponent<Collider>();
		audioSource = GetComponent<AudioSource> ();
		audioSource.enabled = false;
		audioSource.playOnAwake = true;
	}

	void OnTriggerStay(Collider other){
		if (other == player) {
			audioSource.enabled = true;
			doorController.key = false;
			Invoke("desObject",1.2f);  
		}
	}

	private void desObject(){
		Destroy (gameObject);
	}
}

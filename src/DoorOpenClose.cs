/*
 * Opens and closes a door either by player distance or by a direct touch, using the Animator's
 * IsOpen flag, the BoxCollider and three sounds: index 0 close, 1 open, 2 locked. Start begins a
 * coroutine that checks the distance every 0.2 seconds for the object's lifetime. While key is
 * true the door stays shut and only plays the locked sound. Key clears the flag, after which the
 * door opens within 3.5 units and closes beyond that.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

public class DoorOpenClose : MonoBehaviour {
	private Animator anim;
	private BoxCollider blockMove;
	public AudioClip[] sound;
	private AudioSource audioSource;
	private GameObject player;
	private GameObject eventTarget;
	private bool doorOpenIs;
	public bool key;
	public bool keySound;
	private bool keySoundIs;

	// Use this for initialization
	void Start () {
		anim = GetComponent<Animator> ();
		blockMove = GetComponent<BoxCollider> ();
		audioSource = GetComponent<AudioSource> ();
		player = GameObject.FindGameObjectWithTag ("Player");
		eventTarget = GameObject.FindGameObjectWithTag ("EventTarget");
		StartCoroutine (CheckPlayer (0.2f));
		blockMove.enabled = true;
		doorOpenIs = false;
		keySound = key;
	}

	/// <summary>
	/// Manual toggle that changes isTrigger rather than enabling or disabling the collider.
	/// </summary>
	public void TouchDoor(){
		audioSource.Stop ();
		if (!doorOpenIs) {
			doorOpenIs = true;
			anim.SetBool ("IsOpen", true);
			blockMove.isTrigger = true;
			audioSource.PlayOneShot (sound [1], 1);
		} else {
			doorOpenIs = false;
			anim.SetBool ("IsOpen", false);
			blockMove.isTrigger = false;
			audioSource.PlayOneShot (sound [0], 1);
		}
	}
	
	private IEnumerator CheckPlayer (float waitTime)
	{
		while (true) 
		{
			float playerDistance = Vector3.Distance (player.transform.position, transform.position);

			if (!key) {
					if (playerDistance < 3.5f) {
						if (!doorOpenIs) {
							doorOpenIs = true;
							anim.SetBool ("IsOpen", true);
							bool beforeBlockIs = blockMove.enabled;
							blockMove.enabled = false;
							if (beforeBlockIs && !blockMove.enabled) {
								audioSource.PlayOneShot (sound [1], 1);
							}
						}
					} else if (doorOpenIs) {
						doorOpenIs = false;
						anim.SetBool ("IsOpen", false);
						bool beforeBlockIs = blockMove.enabled;
						blockMove.enabled = true;
						// Sounds play only when the collider's enabled state actually flips. A
						// door opened by TouchDoor keeps its collider enabled, so it closes here
						// without the close sound.
						if (!beforeBlockIs && blockMove.enabled) {
							audioSource.PlayOneShot (sound [0], 1);
						}
					}
			} else {
				if (playerDistance < 3.5f) {
					// keySoundIs limits the locked sound to once per approach. It resets when the
					// player moves beyond 3.5 units.
					if (!doorOpenIs && !keySoundIs) {
						keySoundIs = true;
						audioSource.PlayOneShot (sound [2], 1);
					}
				} else {
					keySoundIs = false;
				}
			}
			yield return new WaitForSeconds (waitTime);
		}
	}
}

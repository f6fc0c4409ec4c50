/*
 * Once any collider stays in the trigger, turns the player toward this object for half a second.
 * After that it disables the event object's collider and swings the object to a 90-degree roll,
 * playing the sound once at 0.7 seconds.
 */
using UnityEngine;

public class Stage32Event : MonoBehaviour {

	public GameObject eventObject;

	GameObject player;

	AudioSource audio;
	
	Quaternion doorOriginRotation;
	Quaternion doorDownRotation;
	
	bool isInTrigger;
	bool soundPlayIs;
	float timer;
	
	// Use this for initialization
	void Start () {
		player = GameObject.FindGameObjectWithTag("Player");
		audio = GetComponent<AudioSource> ();
		timer = 0f;
		doorOriginRotation = eventObject.transform.rotation;
		doorDownRotation = Quaternion.Euler(0,0,90f);
	}

	void OnTriggerStay(Collider other)
	{
		isInTrigger = true;
	}
	
	// Update is called once per frame
	void Update () {
		if (isInTrigger)
		{
			timer += Time.deltaTime;

			if (timer > 0.7f && !soundPlayIs)
			{
				soundPlayIs = true;
				audio.Play();
			}

			if (timer > 0.5f)
			{
				eventObject.GetComponent<BoxCollider>().enabled = false;

				// The turn completes at 0.5 + 1/3, about 0.83 seconds; Slerp clamps t after that,
				// so the pose holds.
				eventObject.transform.rotation = Quaternion.Slerp(doorOriginRotation,doorDownRotation, (timer - 0.5f) * 3f);
			}
			else
			{
				player.transform.LookAt(new Vector3(transform.position.x,player.transform.position.y,transform.position.z));
			}
		}
	}
}

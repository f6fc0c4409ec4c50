/*
 * Plays a timed scripted scene once any collider stays in the trigger. The player's light
 * flickers, the camera is sent to an event position, a door drops and tilts out of the way, and
 * then the object turns itself off. Update measures time from the first trigger frame and picks
 * one step per frame from an else-if chain checked from the latest time down, so the spans from 1
 * to 1.5 seconds and 5 to 6 seconds do nothing.
 */
using UnityEngine;

public class Stage31Event : MonoBehaviour {

	public GameObject eventDoor;

	Light playerLight;

	AudioSource audio;

	Vector3 doorOriginPosition;
	Vector3 doorDownPosition;
	Quaternion doorOriginRotation;
	Quaternion doorDownRotation;

	public GameObject camera;

	public GameObject cameraMoveEventPosition;

	CameraMove cameraEvent;

	public GameObject light1;
	public GameObject light2;

	bool isInTrigger;
	bool soundPlayIs;
	float timer;

	// Use this for initialization
	void Start () {
		audio = GetComponent<AudioSource> ();

		playerLight = GameObject.FindGameObjectWithTag("Player").GetComponentInChildren<Light>();
		timer = 0f;
		doorOriginPosition = eventDoor.transform.position;
		// Resting spot of the fallen door, 1.5 units along its forward and 1 unit down.
		doorDownPosition = eventDoor.transform.position + eventDoor.transform.forward * 1.5f - eventDoor.transform.up;
		doorOriginRotation = eventDoor.transform.rotation;
		doorDownRotation = Quaternion.Euler(90f,90f,0f);

		cameraEvent = camera.GetComponent<CameraMove>();

	}

	void OnTriggerStay(Collider other)
	{
		isInTrigger = true;
	}
	
	// Update is called once per frame
	void Update () {
		if (isInTrigger)
		{

			if (!soundPlayIs)
			{
				soundPlayIs = true;
				audio.Play();
			}
			
			timer += Time.deltaTime;

			// Kept outside the chain, so eventEnd is set on every frame after 3.3 seconds.
			if (timer > 3.3f)
			{
				eventDoor.GetComponent<Stage31DoorEvent>().eventEnd = true;
			}

			if (timer > 6)
			{
				cameraEvent.eventIs = false;

				// Deactivating the object stops Update, so the scene runs only once.
				gameObject.SetActive(false);
			}
			else if (timer > 5)
			{

			}
			else if (timer > 3)
			{
				eventDoor.GetComponent<BoxCollider>().enabled = false;
				
				// t = (timer - 3) * 3, so at 3.2 seconds t is 0.6; it reaches 1 at about 3.33
				// seconds, and Slerp clamps t, so the door holds its end pose until 6 seconds.
				eventDoor.transform.position = Vector3.Slerp(doorOriginPosition,doorDownPosition, (timer - 3) * 3f);
				eventDoor.transform.rotation = Quaternion.Slerp(doorOriginRotation,doorDownRotation, (timer - 3) * 3f);
			}
			else if (timer > 1.5f)
			{
				cameraEvent.eventIs = true;
				cameraEvent.eventTargetPosition = cameraMoveEventPosition.transform.position;
			}
			else if (timer > 1)
			{
				
			}
			else if (timer > 0.8f)
			{
				playerLight.intensity = 2; 
			}
			else if (timer > 0.5f)
			{
				playerLight.intensity = 0; 
			}
			else if (timer > 0.3f)
			{
				playerLight.intensity = 3; 
			}
			else if (timer > 0.2f)
			{
				playerLight.intensity = 1; 
			}
			else
			{
				playerLight.intensity = 2;
			}

		}
	}
}

/*
 * On the first trigger frame, moves both the event target and its marker onto the second marker's
 * spot and sets the lamp's eventTriggerPass. For the next 7 seconds it keeps the camera in event
 * mode aimed at cameraMoveEventPosition, then releases the camera and deactivates itself.
 */
using UnityEngine;

public class Stage3_2Event : MonoBehaviour {

	public GameObject eventTarget;

	public GameObject eventTargetPosition;
	public GameObject eventTargetPosition2;

	public GameObject eventLamp;

	public GameObject cameraObject;

	public GameObject cameraMoveEventPosition;

	CameraMove cameraEvent;
	Lamp lamp;

	float timer;

	bool eventIs;
	bool isInTrigger;

	// Use this for initialization
	void Start () {

		lamp = eventLamp.GetComponent<Lamp>();
		cameraEvent = cameraObject.GetComponent<CameraMove>();
		timer = 0;
	}
	
	// Update is called once per frame
	void Update () {
	
		if (isInTrigger)
		{
			if (!eventIs)
			{
				eventIs = true;
				eventTarget.transform.position = eventTargetPosition2.transform.position;
				eventTargetPosition.transform.position = eventTargetPosition2.transform.position;
				lamp.eventTriggerPass = true;
			}
			timer += Time.deltaTime;
			
			if (timer > 7)
			{

				cameraEvent.eventIs = false;
				
				gameObject.SetActive(false);
			}
			else
			{
				// Reassigned every frame, so the camera stays locked for the whole seven seconds.
				cameraEvent.eventIs = true;
				cameraEvent.eventTargetPosition = cameraMoveEventPosition.transform.position;
			}
		}
	}

	void OnTriggerStay(Collider other)
	{
		isInTrigger = true;
	}
}

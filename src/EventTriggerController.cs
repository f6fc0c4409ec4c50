/*
 * While any collider stays in this trigger, it sets eventTriggerPass on the Lamp tagged EventLamp,
 * which starts that lamp's countdown.
 */
using UnityEngine;

public class EventTriggerController : MonoBehaviour {

	private Lamp lamp;
	
	GameObject eventTarget;
	
	// Use this for initialization
	void Start () {
		lamp = GameObject.FindGameObjectWithTag("EventLamp").GetComponent<Lamp>();
	}
	
	void OnTriggerStay(Collider other){
		lamp.eventTriggerPass = true;
	}
}

/*
 * While anything stays in this trigger, it holds the object tagged EventTarget at y = 0 and keeps
 * its x and z.
 */
using UnityEngine;

public class Stage12Event : MonoBehaviour {
	public GameObject eventTarget;
	// Use this for initialization
	void Start () {
		eventTarget = GameObject.FindGameObjectWithTag("EventTarget");
	}
	
	void OnTriggerStay(Collider other){
		eventTarget.transform.position = new Vector3(eventTarget.transform.position.x, 0, eventTarget.transform.position.z);
	}
}

/*
 * Shows a hint (tutorNo 2) at start. It hides the hint (tutorNo 0) when the player's collider
 * stays in this trigger or when the player turns past a quaternion y of 0.3 either way.
 */
using UnityEngine;

public class Stage2Event : MonoBehaviour {
	public GameObject tutor1, player;
	
	// Use this for initialization
	void Start () {
		tutor1.GetComponent<Animator>().SetInteger("tutorNo", 2);
	}
	
	void OnTriggerStay(Collider other) {
		if(other == player.GetComponent<Collider>()) {
			tutor1.GetComponent<Animator>().SetInteger("tutorNo", 0);
		}
	}
	
	void Update () {
		if(player.transform.localRotation.y > 0.3f || player.transform.localRotation.y < -0.3f) {
			tutor1.GetComponent<Animator>().SetInteger("tutorNo", 0);
		}
	}
}

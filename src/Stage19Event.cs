using UnityEngine;

public class Stage19Event : MonoBehaviour {
	public GameObject tutor1;
	
	// Use this for initialization
	void Start () {
		tutor1.GetComponent<Animator>().SetInteger("tutorNo", 3);
	}
}

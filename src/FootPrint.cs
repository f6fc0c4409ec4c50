using UnityEngine;

public class FootPrint : MonoBehaviour {
	public GameObject footPrint;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}

using UnityEngine;
using UnityEngine.UI;

public class Sec : MonoBehaviour {

	private Text clock;
	
	private string timeStr;
	
	float sec;

	// Use this for initialization
	void Start () {
		sec = 0;
		clock = GetComponent<Text>();
	}
	
	// Update is called once per frame
	void Update () {
		sec += Time.deltaTime;
		timeStr = "" +(int)(sec/60f) + " : " + (int)(sec%60f);
		clock.text = timeStr;
	}
}

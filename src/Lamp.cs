/*
 * Flickers a Light at random forever through a coroutine. When eventLampIs and eventTriggerPass
 * are both set, it accumulates time and deactivates its object once that time exceeds onTime.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Lamp : MonoBehaviour {

	private Light lamp;
	private bool IsLampOn = true;
	
	int shine;
	
	public float onTime; // 소등까지 시간
	private float leftTime;
	
	public bool eventLampIs;
	public bool eventTriggerPass;
	
	float delayTime;

	// Use this for initialization
	void Start () {
		lamp = GetComponent<Light>();
		leftTime = 0;
		StartCoroutine(Animation());
		eventTriggerPass = false;
	}
	IEnumerator Animation(){
		while(true) {
			shine = Random.Range(0, 40);
			// Intensity ranges from 0 to 3.9 in steps of 0.1.
			lamp.intensity = shine * 0.1f;
			delayTime = Random.Range(10, 40);
			// Waits 0.10 to 0.39 seconds between flickers.
			yield return new WaitForSeconds(delayTime * 0.01f);
		}
	}
	
	// Update is called once per frame
	void Update () {
		// An onTime of zero or less turns the countdown off.
		if(onTime > 0){
			if(eventLampIs && eventTriggerPass){ // 여기에 몹 이벤트 조건
				leftTime += Time.deltaTime;
			}
			
			if(leftTime > onTime) {
				gameObject.SetActive(false);
			}
		}
	}
}

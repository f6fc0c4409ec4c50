/*
 * Walks this object across the ground toward the hitPosition object, leaving alternating left and
 * right footprints that fade away and playing a footstep clip for each print. Each frame, Update
 * runs three steps in order: check the target, take a step toward it, then spawn and fade prints.
 * isMoveState links the steps. Start sets it, HitPositionChangeChk raises it, and Move clears it
 * when the flattened destination is reached.
 */
using UnityEngine;
using System.Collections;

public class EventTarget : MonoBehaviour {

	bool isMoveState = false;
	public GameObject hitPosition;
	/// <summary>
	/// Captured once in Start and never updated, so later frames always compare against the
	/// starting target position.
	/// </summary>
	Vector3 beforeHitPosition;
	
	private AudioSource audioSource;
	
	private Vector3 movement;
	public GameObject[] footPrint;
	/// <summary>
	/// Prints that are still fading. Animating lowers each one's alpha and removes and destroys it
	/// once alpha falls to 0.05 or below.
	/// </summary>
	ArrayList footPrintList = new ArrayList();
	public AudioClip[] footStep;
	/// <summary>
	/// Flips between 0 and 1. At 0 it spawns footPrint[0] shifted 0.1 to its left; at 1 it spawns
	/// footPrint[1] shifted 0.1 to its right.
	/// </summary>
	int footStepCount = 0;
	private float repeatTime = 0.32f;
	/// <summary>
	/// Incremented before use and wrapped once it passes 5, so clips play in the order 1..5 then 0;
	/// footStep needs at least six clips.
	/// </summary>
	private int footStepSoundCount = 0;
	
	private float timer;
	Vector3 footPrintRotationEuler;
	
	// Use this for initialization
	void Start () {
		audioSource = GetComponent<AudioSource>();
		beforeHitPosition = hitPosition.transform.position;
		isMoveState = true;
	}
	
	// Update is called once per frame
	void Update () {
		HitPositionChangeChk ();
		Move ();
		Animating ();
	}
	void HitPositionChangeChk(){
		// Raised on every frame the target is anywhere other than its Start position.
		if(hitPosition.transform.position != beforeHitPosition){
			isMoveState = true;
		}
	}
	
	void Move() {
		if(isMoveState){
			Vector3 vectorToTarget = hitPosition.transform.position - transform.position;
			// Y is dropped so this object moves only horizontally and keeps its own height.
			Vector3 flatVectorToTarget = new Vector3(vectorToTarget.x, 0, vectorToTarget.z);
			
			Vector3 moveTo = transform.position + flatVectorToTarget;

			float speed = 3.0f;
			
			// MoveTowards moves at most speed*deltaTime (0.05 at 60 fps) and lands exactly on
			// moveTo when closer than that, which lets the equality check below end the move.
			Vector3 newPos = Vector3.MoveTowards (transform.position, moveTo,
	           	speed * Time.deltaTime);
			
			movement.Set(newPos.x - transform.position.x, 0, newPos.z - transform.position.z);
			
			transform.position = transform.position + movement;
			
			if(newPos == moveTo) {
				isMoveState = false;
			}
		}
	}
	void Animating() {
		if(isMoveState) {
			// Time only accumulates while no clip is playing, so the 0.3 s gap counts from the end
			// of the previous footstep sound.
			if(!audioSource.isPlaying){
			timer += Time.deltaTime;
			repeatTime = 0.3f;
			
			if(timer >= repeatTime) {
				if(footStepCount == 0){
					footStepCount = 1;
					Vector3 footPrintPosition = transform.position;
					footPrintPosition.y = 0;
					GameObject footPrintObject = (GameObject)Instantiate(footPrint[0], footPrintPosition, Quaternion.Euler(90, 0, 0));
					// The print faces from this object toward the target, and x is forced to 90 so
					// it lies flat.
					footPrintRotationEuler = Quaternion.LookRotation(hitPosition.transform.position-transform.position).eulerAngles;
					footPrintRotationEuler.x = 90;
			        footPrintObject.transform.rotation = Quaternion.Euler(footPrintRotationEuler);
					footPrintObject.transform.position += footPrintObject.transform.right * -0.1f;
					footPrintList.Add(footPrintObject);
				} else {
					footStepCount = 0;
					Vector3 footPrintPosition = transform.position;
					footPrintPosition.y = 0;
					GameObject footPrintObject =(GameObject) Instantiate(footPrint[1], footPrintPosition, Quaternion.Euler(90, 0, 0));
					footPrintRotationEuler = Quaternion.LookRotation(hitPosition.transform.position-transform.position).eulerAngles;
					footPrintRotationEuler.x = 90;
					footPrintObject.transform.rotation = Quaternion.Euler(footPrintRotationEuler);
					footPrintObject.transform.position += footPrintObject.transform.right * 0.1f;
					footPrintList.Add(footPrintObject);
				}

				footStepSoundCount++;
				
				if(footStepSoundCount > 5) {
						footStepSoundCount = 0;
					}
				
				// Integer Random.Range excludes 8, so the pitch runs from 1.00 to 1.07.
				audioSource.pitch = 1 + Random.Range(0,8) * 0.01f;
				audioSource.PlayOneShot(footStep[footStepSoundCount], 1);
				timer = 0;
			}
			}
		}
		
		// Fading runs even when not moving. Each frame, Lerp removes about 0.5*deltaTime of the
		// remaining alpha; at 60 fps, 1 becomes about 0.992.
		if(footPrintList.Count > 0){
			for(int i=0; i <= footPrintList.Count-1; i++){
				GameObject tempFootPrint = (GameObject)footPrintList[i];
				Color tempColor = tempFootPrint.GetComponent<Renderer>().material.color;
				tempColor.a = Mathf.Lerp(tempColor.a, 0, 0.5f * Time.deltaTime);
				if(tempColor.a > 0.05){
					tempFootPrint.GetComponent<Renderer>().material.color = tempColor;
				} else {
					footPrintList.RemoveAt(i);
					Destroy(tempFootPrint);
				}
			}
		}
		
	}
}

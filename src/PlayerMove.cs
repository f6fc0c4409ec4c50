/*
 * Drives the player character each frame. After a two-second delay it plays a start sound and
 * walks the body to a point 1.5 units ahead, then hands control to one of two schemes chosen by
 * DataManager's lightControl value. With 0 it uses tap-to-move through the NavMeshAgent and aims
 * the body and light at the pointer; with any other value it uses two on-screen joysticks and
 * moves the Rigidbody directly. Animating reads the shared isMoveState and isRunState flags to set
 * the animator status, play footstep clips and place two footprint objects.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
public class PlayerMove : MonoBehaviour {
	private Vector3 movement;
	private Rigidbody playerRigidbody;
	/// <summary>
	/// Layer masks for raycasts; every floor raycast below passes floorMask, so taps, drags and
	/// turning only register on floor colliders.
	/// </summary>
	private int floorMask;
	private int doorMask;
	private AudioSource audioSource;
	private GameController gController;
	/// <summary>
	/// Speeds in units per second: moveSpeed for walking and runSpeed while isRunState is set.
	/// JoystickMove scales both by 1.3.
	/// </summary>
	private float        moveSpeed            = 1f;
	private float        runSpeed            = 2.6f;
	private float        camRayLength         = 100f;
	private DoorOpenClose        doorController = null;
	private ArrayList   chkPrintList =new ArrayList();
	private int controlType;
	Animator anim;
	NavMeshAgent nav;

	Light playerLight;
	public GameObject		shadowMaskObject;

    /// <summary>
    /// Caches components. The scene needs an object tagged "GameController" carrying a
    /// GameController, or the lookup on the next line throws.
    /// </summary>
    void Awake(){
	    audioSource 	 = GetComponent <AudioSource> ();
		floorMask = LayerMask.GetMask ("Floor");
		doorMask = LayerMask.GetMask ("Door");
		nav = GetComponent<NavMeshAgent> ();
		playerRigidbody = GetComponent<Rigidbody>();
	    gController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
		anim = GetComponent <Animator> ();
    }

	/// <summary>
	/// Reapplies the lighting setting and saves it, except on stages 1, 13 and 14, where nothing is
	/// changed or saved. lightMax 0 selects quality level 1 and any other value selects level 0;
	/// intensity is 2 either way. playerLight is assigned in Start, so this needs Start to have
	/// run.
	/// </summary>
	public void changeLightMax(){
		if (Singleton<DataManager>.Instance.nowStage != 1&& Singleton<DataManager>.Instance.nowStage != 13 && Singleton<DataManager>.Instance.nowStage != 14) {
			if (Singleton<DataManager>.Instance.lightMax == 0) {
				QualitySettings.SetQualityLevel (1, true);
				playerLight.intensity = 2;
			} else {
				QualitySettings.SetQualityLevel (0, true);
				playerLight.intensity = 2;
			}
			Singleton<DataManager>.Instance.Save();
		}
	}

	public GameObject chkPrint;
	private float chkDistance;
	/// <summary>
	/// Switches control schemes at runtime: it halts the agent, drops any pending tap, saves,
	/// refreshes the touch controller, shows the tap marker only in tap mode (lightControl 0), and
	/// clears the drawn path and isMoveState so footsteps wind down.
	/// </summary>
	public void changeLightControl(){
		nav.Stop();
		touchPosition= Vector3.zero;
		Singleton<DataManager>.Instance.Save();
		gController.TouchController ();
		if (Singleton<DataManager>.Instance.lightControl == 0) {
			chkPrint.GetComponent<SpriteRenderer> ().enabled = true;
		}else{
			chkPrint.GetComponent<SpriteRenderer> ().enabled = false;
		}
		gController.linePath =null;
		gController.OffDrawGizmoSelected ();
		isMoveState = false;
	}




	/////////
	private bool startIs;
	/// <summary>
	/// startMusicIs stops the start sound from replaying every frame. startDelay counts seconds
	/// before anything moves. oneTouchTime is when the last tap was accepted.
	/// </summary>
	private bool startMusicIs;
	private float startDelay;
	private float backMoveDistance;
	private float oneTouchTime;
	private float walkToRunTime;
	private float modifyMoveSpeed;
	private float doubleTouchTime = 0.3f;
	/// <summary>
	/// A pending tap point. Vector3.zero means none, so a tap that lands exactly on the world
	/// origin is dropped.
	/// </summary>
	private Vector3 touchPosition = Vector3.zero;
	void Start(){
		startIs = false;
		// Target for the intro walk: 1.5 units in front of the spawn facing.
		hitPosition = transform.position + (transform.forward * 1.5f);
		startDelay = 0;
		oneTouchTime = Time.time;

		// playerLight is assigned here and not in Awake.
		playerLight = GetComponentInChildren<Light> ();
		if (Singleton<DataManager>.Instance.nowStage != 1&& Singleton<DataManager>.Instance.nowStage != 13 && Singleton<DataManager>.Instance.nowStage != 14) {
			if (Singleton<DataManager>.Instance.lightMax == 0) {
				QualitySettings.SetQualityLevel (1, true);
				playerLight.intensity = 2;
			} else {
				QualitySettings.SetQualityLevel (0, true);
				playerLight.intensity = 2;
			}
		}

		if (Singleton<DataManager>.Instance.lightControl == 0) {
			chkPrint.GetComponent<SpriteRenderer> ().enabled = true;
		}else{
			chkPrint.GetComponent<SpriteRenderer> ().enabled = false;
		}
		gController.TouchController ();

	}

	void StartMusicPlay(){
		// Plays clip index 12 once at full volume; the flag keeps it to a single play.
		audioSource.PlayOneShot(footStep[12], 1f);
		startMusicIs = true;
	}

	/// <summary>
	/// Intro walk. The offset to hitPosition is flattened to XZ and stepped at moveSpeed through
	/// MovePosition. When MoveTowards lands exactly on the target, startIs becomes true and normal
	/// control begins. For example, a target 1.5 units away at speed 1 takes about 1.5 s.
	/// </summary>
	void StartMoveAnimation(){
		Vector3 chkHitPosition = hitPosition-transform.position;
		Vector3 moveToPosition = new Vector3 (chkHitPosition.x, 0, chkHitPosition.z);
		Vector3 moveTo = transform.position + moveToPosition;
		Vector3 newPosition = Vector3.MoveTowards (transform.position,moveTo , moveSpeed * Time.deltaTime);
		movement.Set (newPosition.x - transform.position.x, 0f, newPosition.z - transform.position.z);
		playerRigidbody.MovePosition (transform.position + movement);


		isMoveState = true;
		if (newPosition == moveTo) {
			isMoveState = false;
			startIs = true;
		}

	}

	void Update(){
		// For the first 2 s of accumulated frame time nothing happens. After that the intro walk
		// runs until startIs, then input runs only while gController.life holds and time is not
		// paused. Animating runs after the movement so it sees this frame's flags.
		if (startDelay < 2.0f) {
			startDelay += Time.deltaTime;
		} else {
			if (startIs && gController.life) {
				if (Time.timeScale != 0) {
					if (Singleton<DataManager>.Instance.lightControl == 0) {
						Move ();
						Turning ();
					} else {
						JoystickMove ();
						JoystickTurning ();
					}
					Animating ();
				}
			} else if (!startIs) {
				if (!startMusicIs) {
					StartMusicPlay ();
				}
				StartMoveAnimation ();
				Animating ();
			}else if (!gController.life) {
				// Once life is false, the agent is halted every frame.
				nav.Stop ();
			}
		}
			
	}

	/////////
	void JoystickMove(){
		// The "MoveController" stick at rest means idle. A deflection distance above 0.8 means
		// run, but stages above 25 never run.
		if(!gController.stageClear){
			var horizontal = UltimateJoystick.GetPosition("MoveController").x;
			var vertical = UltimateJoystick.GetPosition("MoveController").y;
			var distance = UltimateJoystick.GetDistance("MoveController");

			if (horizontal == 0 && vertical == 0) {
				isMoveState = false;
				isRunState = false;
			} else {
				isMoveState = true;
				if (distance > 0.8f) {
					isRunState = true;
				} else {
					isRunState = false;
				}
				if (Singleton<DataManager>.Instance.nowStage > 25) {
					isRunState = false;
				}
			}
			if (isRunState) {
				modifyMoveSpeed = runSpeed;
			} else {
				modifyMoveSpeed = moveSpeed;
			}
			movement.Set (horizontal, 0f, vertical);
			// Normalizing makes speed independent of how far the stick is pushed. Running gives
			// 2.6 × 1.3 = 3.38 units per second and walking 1.3.
			movement = movement.normalized * Time.deltaTime * modifyMoveSpeed *1.3f;
			playerRigidbody.MovePosition (transform.position + movement);

			// hitPosition tracks the joystick step, so Move starts from the current spot if the
			// scheme is switched.
			hitPosition = transform.position + movement;
		}
	}

	//////

	private Vector3 hitPosition;
	/// <summary>
	/// isMoveState and isRunState are shared with Animating and the footstep methods. The public
	/// isRunState selects run animation, step interval and clip set.
	/// </summary>
	private bool isMoveState;
	public bool isRunState;
	public bool isDoubleTouch;
	void Move(){
		// In tap mode the NavMeshAgent does the actual moving. The MoveTowards step here only
		// feeds the movement vector, which footprints use for facing. It also ends the move once
		// the body is within one step of the flattened target.
		if (isMoveState && !gController.stageClear) {
			Vector3 chkHitPosition = hitPosition-transform.position;
			Vector3 moveToPosition = new Vector3 (chkHitPosition.x, 0, chkHitPosition.z);
			Vector3 moveTo = transform.position + moveToPosition;
			if (isRunState) {
				modifyMoveSpeed = runSpeed;
			} else {
				modifyMoveSpeed = moveSpeed;
			}
			Vector3 newPosition = Vector3.MoveTowards (transform.position, moveTo, modifyMoveSpeed * Time.deltaTime);
			movement.Set (newPosition.x - transform.position.x, 0f, newPosition.z - transform.position.z);
			nav.destination = hitPosition;
			nav.speed = modifyMoveSpeed;
			nav.Resume ();
			OnDrawGizmosSelected ();
			if (newPosition == moveTo) {
				isMoveState = false;
				isRunState = false;
			}
			Color alphaColor = chkPrint.GetComponent<Renderer> ().material.color;
			// Marker alpha is the current distance divided by the distance at tap time. Tapping 3
			// units away and then standing 1.5 away gives alpha 0.5, so the marker fades as the
			// player arrives. chkDistance is never below 0.6, so the division is safe from zero.
			alphaColor.a = Vector3.Distance (transform.position, chkPrint.transform.position) / chkDistance;
			chkPrint.GetComponent<Renderer> ().material.color = alphaColor;
		}
		if (gController.stageClear) {
			nav.Stop ();
		}
		// Only the first touch is read. Began records a floor point, Moved beyond 0.6 floor units
		// becomes a drag that rotates the player, and Ended without a drag becomes a move target.
		if (Input.touchCount > 0) {
			if (Input.GetTouch (0).phase == TouchPhase.Began) {
				Ray camRay = Camera.main.ScreenPointToRay(Input.touches[0].position);
				RaycastHit floorHit;
				if(Physics.Raycast (camRay, out floorHit, camRayLength, floorMask)){
					dragBeforePosition = floorHit.point;
				}
			}
			if (Input.GetTouch (0).phase == TouchPhase.Moved) {
				if (!isDrag) {
					Ray camRay = Camera.main.ScreenPointToRay(Input.touches[0].position);
					RaycastHit floorHit;
					if(Physics.Raycast (camRay, out floorHit, camRayLength, floorMask)){
						float distance = Vector3.Distance (dragBeforePosition, floorHit.point);
						if (distance > 0.6f) {
							isDrag = true;
							// From here until Ended, every Moved event goes straight to
							// DragTurning.
							dragBeforePosition = Vector3.zero;
							DragTurning (Input.touches[0].position);
						}

					}
				}else{
					DragTurning (Input.touches[0].position);
				}
			}
			if (Input.GetTouch (0).phase == TouchPhase.Ended) {
				if (!isDrag) {
					Ray camRay = Camera.main.ScreenPointToRay (Input.touches [0].position);
					RaycastHit floorHit;
					if (Physics.Raycast (camRay, out floorHit, camRayLength, floorMask)) {
						touchPosition = floorHit.point;

					}
				}
				// Cleared on every Ended so the next touch starts as a possible tap.
				isDrag = false;

				}

			}

		if (touchPosition != Vector3.zero) {
			// A second tap within 0.3 s of the previous one runs. Taps at 10.0 s and 10.2 s run,
			// while 10.0 s and 10.5 s walk. Stages above 25 always walk.
			if (Time.time - oneTouchTime < doubleTouchTime) {  
				isRunState = true;
			} else {
				isRunState = false;
			}
			if (Singleton<DataManager>.Instance.nowStage > 25) {
				isRunState = false;
			}
			oneTouchTime = Time.time;
			hitPosition = touchPosition;
			isMoveState = true;
			Vector3 chkPosition = hitPosition;
			// The marker sits at ground height 0. Its start distance is clamped to 0.6 so the
			// alpha ratio above stays finite.
			chkPosition.y = 0;
			chkDistance = Vector3.Distance (transform.position, chkPosition);
			if (chkDistance < 0.6f) {
				chkDistance = 0.6f;
			}
			chkPrint.transform.position = chkPosition;
			chkPrint.GetComponent<Renderer> ().material.color = Color.white;
			// Consumed, so the same tap is processed once.
			touchPosition = Vector3.zero;
		}
	}
	//이동 경로 그리기
	void OnDrawGizmosSelected()
	{
		// Unity calls this in the editor for a selected object, and Move also calls it every
		// moving frame. Either way it passes the agent's current path to GameController to draw.
		if (nav == null || nav.path == null)
			return;
		gController.linePath = nav.path;
		gController.OnDrawGizmosSelected ();
	}

	//Joystick으로 조작 하기
	void JoystickTurning(){
		// The "TurnController" stick sets facing. At rest the last facing is kept. The position
		// terms cancel, so the body looks along the stick direction.
		Vector3 turnDirection = new Vector3 (UltimateJoystick.GetPosition ("TurnController").x, 0, UltimateJoystick.GetPosition ("TurnController").y);
		if (turnDirection != Vector3.zero) {
			Vector3 lookDirection = transform.position + (turnDirection * 5 )- transform.position;
			lookDirection.y = 0;
			Quaternion newRotation = Quaternion.LookRotation (lookDirection);
			playerRigidbody.MoveRotation (newRotation);
		 }

		if (turnDirection != Vector3.zero) {
			Light playerLight2 = GetComponentInChildren<Light> ();
			// Aims the light at a point 5 units along the stick direction, measured from the
			// light, plus 1.3 units along the player's forward.
			Vector3 lightLookDirection = transform.position + (turnDirection * 5) - playerLight2.transform.position + (transform.forward*1.3f);
			Quaternion newLightRotation = Quaternion.LookRotation (lightLookDirection);
			playerLight2.transform.rotation = newLightRotation;
		}

	}
		
	private bool isDrag;
	private Vector3 dragBeforePosition;
	private Vector2 dragNewPosition;
	/// <summary>
	/// Faces the body toward the floor point under a dragged finger, flattened so it only turns
	/// around the vertical axis.
	/// </summary>
	void DragTurning(Vector3 dragPosition){
		Ray camRay = Camera.main.ScreenPointToRay (dragPosition);
		RaycastHit floorHit;
		if (Physics.Raycast (camRay, out floorHit, camRayLength, floorMask)) {
			Vector3 playerToMouse = floorHit.point - transform.position;
			playerToMouse.y = 0;
			Debug.Log (playerToMouse);
			Quaternion newRotation = Quaternion.LookRotation (playerToMouse);
			playerRigidbody.MoveRotation (newRotation);
		}
	}

	//회전 시키기
	void Turning(){
		// Faces the body toward the floor point under the mouse position, then aims the child
		// light at that point.
		Ray camRay = Camera.main.ScreenPointToRay (Input.mousePosition);
		RaycastHit floorHit;

		if (Physics.Raycast (camRay, out floorHit, camRayLength, floorMask)) {
			Vector3 playerToMouse = floorHit.point - transform.position;
			playerToMouse.y = 0;

			Quaternion newRotation = Quaternion.LookRotation (playerToMouse);
			playerRigidbody.MoveRotation (newRotation);
	
		}
		if (Physics.Raycast (camRay, out floorHit, camRayLength, floorMask)) {
			Light playerLight2 = GetComponentInChildren<Light> ();
			if (Singleton<DataManager>.Instance.lightControl == 1) {
				Vector3 lightLookDirection = floorHit.point - playerLight2.transform.position + (transform.forward * -1.3f);
				lightLookDirection = new Vector3 (lightLookDirection.x * -1, lightLookDirection.y, lightLookDirection.z * -1);
				Quaternion newLightRotation = Quaternion.LookRotation (lightLookDirection);
				playerLight2.transform.rotation = newLightRotation;
			} else {
				// The light looks at the hit point shifted 2 units along the player's forward, so
				// the beam lands ahead of the cursor.
				Vector3 lightLookDirection = floorHit.point - playerLight2.transform.position + (transform.forward * 2);
				Quaternion newLightRotation = Quaternion.LookRotation (lightLookDirection);
				playerLight2.transform.rotation = newLightRotation;
			}
		}
	}

	/// <summary>
	/// Clip indexes used here are 0–3 for running steps, 6–9 for walking steps and 12 for the start
	/// sound. Animating uses only element 0 of each footprint array; the Trail methods cycle
	/// indexes 0–14, so they need 15 entries.
	/// </summary>
	public GameObject[] footStepLeftImage;
	public GameObject[] footStepRightImage;
	/// <summary>
	/// leftFootStepCount flips between 0 and 1 as the step parity. Outside the Trail methods
	/// rightFootStepCount stays 0, so equality means the left foot.
	/// </summary>
	private int leftFootStepCount;
	private int rightFootStepCount;
	public AudioClip[]  footStep;
	private int footStepCount;
	private int footStepSoundCount;
	private float timer;

	/// <summary>
	/// While moving, the status is 1 or 2 and steps play. On the first idle frame after moving,
	/// LastFootStepStart plays one closing step, then LastFootStepAnimation runs until its 0.3 s
	/// timer ends.
	/// </summary>
	void Animating(){
		if (isMoveState && !gController.stageClear) {
			moveStartIs = true;
			FootStepAnimation ();
		} else {
			anim.SetInteger ("PlayerAniStatus", 0);
			if (moveStartIs) {
				moveLastIs = true;
				LastFootStepStart ();
			}
			if (moveLastIs) {
				LastFootStepAnimation ();
			}
		}
	}
		
	private Vector3 footPrintRotationEuler;
	private bool moveStartIs;
	private bool moveLastIs;
	/// <summary>
	/// Seconds between step sounds; the animation methods overwrite it every frame.
	/// </summary>
	private float repeatTime = 0.32f;

	/// <summary>
	/// Walking steps every 0.6 s at half volume and running every 0.4 s at full volume.
	/// </summary>
	void FootStepAnimation(){
		timer += Time.deltaTime;
		if (isRunState) {
			repeatTime = 0.4f;
			anim.SetInteger ("PlayerAniStatus", 2);
		} else {
			repeatTime = 0.6f;
			anim.SetInteger ("PlayerAniStatus", 1);
		}

		if (leftFootStepCount == rightFootStepCount) {
			Vector3 footPosition = playerRigidbody.position;
			footPosition.y=0;
			GameObject tmpObject = footStepLeftImage [0];
			// Each frame the current foot's print moves 20% of the way to the body's ground point
			// and faces the movement direction. Setting x to 90 lays the sprite flat.
			tmpObject.transform.position = Vector3.Lerp (tmpObject.transform.position, footPosition, 0.2f);
			footPrintRotationEuler = Quaternion.LookRotation (movement).eulerAngles;
			footPrintRotationEuler.x = 90;
			tmpObject.transform.rotation = Quaternion.Euler (footPrintRotationEuler);
		} else {
			Vector3 footPosition = playerRigidbody.position;
			footPosition.y=0;
			GameObject tmpObject = footStepRightImage [0];
			tmpObject.transform.position = Vector3.Lerp (tmpObject.transform.position, footPosition, 0.2f);
			footPrintRotationEuler = Quaternion.LookRotation (movement).eulerAngles;
			footPrintRotationEuler.x = 90;
			tmpObject.transform.rotation = Quaternion.Euler (footPrintRotationEuler);
			// Adding 0.06 after every 20% ease settles the right print about 0.3 units to its
			// right of the target, since 0.2 × d = 0.06 gives d = 0.3.
			tmpObject.transform.position += (tmpObject.transform.right * 0.06f);
		}

		if (timer >= repeatTime) {
			footStepSoundCount++;
			// The sound index is incremented before use. Walking from zero plays clips 7, 8, 9,
			// then wraps to 6.
			if (footStepSoundCount > 3) {
				footStepSoundCount = 0;
			}
			if (isRunState) {
				audioSource.PlayOneShot (footStep [footStepSoundCount], 1f);
				if (leftFootStepCount == 0) {
					leftFootStepCount = 1;
				} else {
					leftFootStepCount = 0;
				}
			} else {
				audioSource.PlayOneShot (footStep [footStepSoundCount+6], 0.5f);
				if (leftFootStepCount == 0) {
					leftFootStepCount = 1;
				} else {
					leftFootStepCount = 0;
				}
			}

			timer = 0;
		}
	}


	/// <summary>
	/// Plays one closing step and flips parity on the first stop frame. Clearing moveStartIs makes
	/// this run once per stop.
	/// </summary>
	void LastFootStepStart(){
		moveStartIs = false;
		footStepSoundCount++;
		if (footStepSoundCount > 3) {
			footStepSoundCount = 0;
		}
		if (isRunState) {
			audioSource.PlayOneShot (footStep [footStepSoundCount], 1f);
			if (leftFootStepCount == 0) {
				leftFootStepCount = 1;
			} else {
				leftFootStepCount = 0;
			}
		} else {
			audioSource.PlayOneShot (footStep [footStepSoundCount+6], 0.5f);
			if (leftFootStepCount == 0) {
				leftFootStepCount = 1;
			} else {
				leftFootStepCount = 0;
			}
		}
		timer = 0;
	}


	void LastFootStepAnimation(){
		timer += Time.deltaTime;
		repeatTime = 0.3f;
		// The idle print copies the other print's rotation and eases toward it. The −0.06 per
		// frame settles it about 0.3 units to the other side, leaving the two prints side by side.
		if (leftFootStepCount == rightFootStepCount) {
			GameObject tmpObject = footStepRightImage [0];
			Vector3 lastFootPosition = tmpObject.transform.position;
			lastFootPosition.y=0;

			GameObject newTmpObject = footStepLeftImage [0];
			newTmpObject.transform.rotation = tmpObject.transform.rotation;
			newTmpObject.transform.position = Vector3.Lerp ( newTmpObject.transform.position, lastFootPosition, 0.2f);
			newTmpObject.transform.position += (newTmpObject.transform.right * -0.06f);
		} else {
			GameObject tmpObject = footStepLeftImage [0];
			Vector3 lastFootPosition = tmpObject.transform.position;
			lastFootPosition.y=0;

			GameObject newTmpObject = footStepRightImage [0];
			newTmpObject.transform.rotation = tmpObject.transform.rotation;
			newTmpObject.transform.position = Vector3.Lerp ( newTmpObject.transform.position, lastFootPosition, 0.2f);
			newTmpObject.transform.position += (newTmpObject.transform.right * 0.06f);
		}

		if (timer >= repeatTime) {
			// After 0.3 s a final step sounds and the stop sequence ends.
			moveLastIs = false;
			footStepSoundCount++;
			if (footStepSoundCount > 3) {
				footStepSoundCount = 0;
			}
			if (isRunState) {
				audioSource.PlayOneShot (footStep [footStepSoundCount], 1f);
			} else {
				audioSource.PlayOneShot (footStep [footStepSoundCount+6], 0.5f);
			}
			timer = 0;
		}
	}

	private ArrayList footPrintList = new ArrayList();
	/// <summary>
	/// Trail variant: each step places the next of 15 prints at the body's exact ground point. The
	/// print faces the agent's next path corner when the path has more than two corners, otherwise
	/// hitPosition, and is shifted 0.1 sideways.
	/// </summary>
	void TrailFootStepAnimation(){
		timer += Time.deltaTime;
		if (isRunState) {
			repeatTime = 0.33f;
			anim.SetInteger ("PlayerAniStatus", 2);
		} else {
			repeatTime = 0.58f;
			anim.SetInteger ("PlayerAniStatus", 1);
		}

		if (timer >= repeatTime) {
			if (leftFootStepCount == rightFootStepCount) {
				Vector3 footPosition = playerRigidbody.position;
				footPosition.y=0;
				GameObject tmpObject = footStepLeftImage [leftFootStepCount];
				tmpObject.transform.position = footPosition;
				if (nav.path.corners.Length > 2) {
					footPrintRotationEuler = Quaternion.LookRotation (nav.path.corners [1] - transform.position).eulerAngles;
				} else {
					footPrintRotationEuler = Quaternion.LookRotation (hitPosition - transform.position).eulerAngles;
				}
				footPrintRotationEuler.x = 90;
				tmpObject.transform.rotation = Quaternion.Euler (footPrintRotationEuler);
				tmpObject.transform.position += (tmpObject.transform.right * -0.1f);
				footPrintList.Add (tmpObject);
				leftFootStepCount++;
				if (leftFootStepCount > 14) {
					leftFootStepCount = 0;
				}
			} else {
				Vector3 footPosition = playerRigidbody.position;
				footPosition.y=0;
				GameObject tmpObject = footStepRightImage [rightFootStepCount];
				tmpObject.transform.position = footPosition;
				if (nav.path.corners.Length > 2) {
					footPrintRotationEuler = Quaternion.LookRotation (nav.path.corners [1] - transform.position).eulerAngles;
				} else {
					footPrintRotationEuler = Quaternion.LookRotation (hitPosition - transform.position).eulerAngles;
				}
				footPrintRotationEuler.x = 90;
				tmpObject.transform.rotation = Quaternion.Euler (footPrintRotationEuler);
				tmpObject.transform.position += (tmpObject.transform.right * 0.1f);
				footPrintList.Add (tmpObject);
				rightFootStepCount++;
				if (rightFootStepCount > 14) {
					rightFootStepCount = 0;
				}
			}
			footStepSoundCount++;
			if (footStepSoundCount > 3) {
				footStepSoundCount = 0;
			}
			if (isRunState) {
				audioSource.PlayOneShot (footStep [footStepSoundCount], 1f);
			} else {
				audioSource.PlayOneShot (footStep [footStepSoundCount+6], 0.5f);
			}
			timer = 0;
			// Keeps only the 30 newest references. The print objects themselves are reused as the
			// index wraps past 14.
			if (footPrintList.Count > 30) {
				footPrintList.RemoveAt (0);
			}
		}
	}

	/// <summary>
	/// After 0.3 s places a closing print 0.2 units beside the newest list entry, copying its
	/// rotation. footPrintList must not be empty here, or the index on the next lines fails.
	/// </summary>
	void TrailLastFootStepAnimation(){
		timer += Time.deltaTime;
		repeatTime = 0.3f;
		if (timer >= repeatTime) {
			if (leftFootStepCount == rightFootStepCount) {
				Debug.Log (footPrintList.Count);
				GameObject tmpObject = footPrintList [footPrintList.Count-1] as GameObject;
				Vector3 lastFootPosition = tmpObject.transform.position;
				lastFootPosition.y=0;
				GameObject tmpObject2 = footStepLeftImage [leftFootStepCount];
				tmpObject2.transform.rotation = tmpObject.transform.rotation;
				tmpObject2.transform.position = lastFootPosition;
				tmpObject2.transform.position += (tmpObject2.transform.right * -0.2f);
				footPrintList.Add (tmpObject2);
				leftFootStepCount++;
				if (leftFootStepCount > 14) {
					leftFootStepCount = 0;
				}
			} else {
				GameObject tmpObject = footPrintList [footPrintList.Count-1] as GameObject;
				Vector3 lastFootPosition = tmpObject.transform.position;
				lastFootPosition.y=0;
				GameObject tmpObject2 = footStepRightImage [rightFootStepCount];
				tmpObject2.transform.rotation = tmpObject.transform.rotation;
				tmpObject2.transform.position = lastFootPosition;
				tmpObject2.transform.position += (tmpObject2.transform.right * 0.2f);
				footPrintList.Add (tmpObject2);
				rightFootStepCount++;
				if (rightFootStepCount > 14) {
					rightFootStepCount = 0;
				}
			}
			moveStartIs = false;
			footStepSoundCount++;
			if (footStepSoundCount > 3) {
				footStepSoundCount = 0;
			}
			if (isRunState) {
				audioSource.PlayOneShot (footStep [footStepSoundCount], 1f);
			} else {
				audioSource.PlayOneShot (footStep [footStepSoundCount+6], 0.5f);
			}
			timer = 0;
			if (footPrintList.Count > 30) {
				footPrintList.RemoveAt (0);
			}
		}
	}
}

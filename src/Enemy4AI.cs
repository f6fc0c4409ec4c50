using UnityEngine;

/// <summary>
/// Pins whatever enters its trigger at its entry position for 3 seconds while the hold animation
/// plays.
/// </summary>
public class Enemy4AI : MonoBehaviour {
	
	private GameObject lockObject; // lock object
	private Vector3 lockPosition; // lock Object's position
	
	private Animator anim; // animation component

	private Transform player;            // Reference to the player's transform.
	
	private float timer;
	
	private bool left;				// moving direction is left if it is true

	private bool lockMove;			// stop zombie movement when it is true

	private Vector3 targetPosition;

	// zombie which can kidnap the player.
	


	// Use this for initialization
	void Start () 
	{
		// setting timer to 0
		timer = 0.0f;

		// Zombie1 did not lock the player
		lockObject = null;

		// setting animator component
		anim = GetComponent<Animator> ();

		// The Player tag is looked up once, so a scene without it throws here.
		player = GameObject.FindGameObjectWithTag("Player").transform;

		left = false;

		lockMove = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// checking lockObject on zombie hand 
		if(lockObject != null)
		{
			// add timer
			timer += Time.deltaTime;
		
			
			// lock the lockObject position if lockObject existed
			lockObject.transform.position = lockPosition;
			
			// if lock duration is over
			// release the lockObject 
			if( timer > 3.0f )
			{
				// Releases after just over 3 s. Until then the held object is put back at its
				// entry position every frame, overriding its own movement.
				anim.SetBool("hold", false);
				lockObject = null;
				timer = 0.0f;
			}
		}
	}
	
	// detect player collider for locking the player
	void OnTriggerEnter(Collider other)
	{
		// Any collider entering turns the player toward the zombie. A new entry while holding
		// replaces the held object and keeps the running timer.
		player.LookAt (transform.position);

		lockMove = false;

		
		// Lock object's game object
		lockObject = other.gameObject;
		
		// Lock objet's position
		lockPosition = lockObject.transform.position;
		
		// hold animation parameter
		anim.SetBool("hold", true);

		Debug.Log ("OnTriggerEnter");
	}
}

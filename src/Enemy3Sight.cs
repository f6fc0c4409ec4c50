using UnityEngine;
using System.Collections;

/// <summary>
/// Sets playerInSight for Enemy3AI: 1 (chase), or 3 when the target is nearer than 3 units. It also
/// stores the target's position as the chase destination. No line of sight is tested.
/// </summary>
public class Enemy3Sight : MonoBehaviour {

	public float fieldOfViewAngle = 100.0f;	             // Number of degrees, centred on forward, for the enemy see.
	public float personalFieldOfViewAngle = 40.0f;	     // Number of degrees, centred on forward, for the enemy see.


	public int playerInSight;
	public Vector3 personalLastSighting;
	
	private NavMeshAgent nav;               // Reference to the NavMeshAgent.
	private SphereCollider col;             // Reference to the sphere collider trigger component.
	private Animator anim;
	
	private GameObject player;              // Reference to the player.
	
	private Animator playerAnim;            // Reference to the player's animator component.
	
	private Vector3 previousSighting;     	// Where the player was sighted last time.
	public bool eventZombieIs;
	
	private GameController gController;

	private int stageMask;
	// check print object
	public GameObject checkPrint;

	// Awake()
	void Awake ()
	{
		// only stage layer
		stageMask = LayerMask.GetMask("Stage");

		// Setting up the references.
		nav = GetComponent<NavMeshAgent>();
		anim = GetComponent<Animator>();

		if(eventZombieIs)
		{
			// Must match the tag choice in Enemy3AI.Awake.
			player = GameObject.FindGameObjectWithTag("EventTarget");
		}
		else
		{
			player = GameObject.FindGameObjectWithTag("Player");
		}




		// setting gameController component
		gController = GameObject.FindGameObjectWithTag ("GameController").GetComponent<GameController> ();
		

		// Setting the personal target transform.
		personalLastSighting = transform.position;


		// The first check runs at once, and later ones follow a second apart.
		StartCoroutine(CheckPlayer(1.0f));
	}
	
	void OnCollisionEnter(Collision other)
	{
		Debug.Log (other.gameObject.tag);

		// Any object tagged Door must carry DoorOpenClose and MoveAudioPlayer, since both are
		// fetched without a check. Freeing every constraint lets physics push the door loose.
		if (other.gameObject.tag.CompareTo ("Door") == 0) 
		{
			other.gameObject.GetComponent<DoorOpenClose>().enabled = false;
			other.rigidbody.constraints = RigidbodyConstraints.None;
			other.gameObject.GetComponent<MoveAudioPlayer>().eventIs = false;
		}
	}

	IEnumerator CheckPlayer(float waitTime)
	{
		while(true)
		{

			// set zombie state
			playerInSight = 1;// zombie moving state
			
			float playerDistance = Vector3.Distance(transform.position, player.transform.position);
			
			// zombie attack
			if(playerDistance < 3.0f)
			{
				playerInSight = 3; // zombie attack state
			}
			// find last player position
			personalLastSighting = player.transform.position;
			
			yield return new WaitForSeconds (waitTime);
		}
	}
	
	
	
	
}

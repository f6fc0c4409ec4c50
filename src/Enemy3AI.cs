using UnityEngine;

/// <summary>
/// Drives one zombie from the code Enemy3Sight writes into playerInSight: 1 chases, 2 backs off, 3
/// attacks, and anything else stops. Once AttackIs is set, Update does nothing more.
/// </summary>
public class Enemy3AI : MonoBehaviour {

	public Transform[] patrolWayPoints; // List of positions for patrolling

	private Enemy3Sight enemySight;			// Reference to the Enemy3Sight script.
	private NavMeshAgent nav;               // Reference to the NavMeshAgent.
	private Transform player;               // Reference to the player's transform.
	private float chaseTimer;               // A timer for the chaseWaitTime.
	private float patrolTimer;              // A timer for the patrolWaitTime.
	private int wayPointIndex;              // A counter for the way point array.
	
	private Animator anim;					// Reference to the animator
	private AudioSource audio;				// Reference to the audiosource
	public AudioClip[] zombieAudio;			// zombie audio list

	private float moveSpeed = 2.0f;			// drunk zombie movement speed

	private GameController gController;		 // Reference to gameController
	private bool AttackIs;			// Attack if it is true
	private GameObject cameraObject;	// camera object

	public float patrolSpeed = 2.0f;
	public float chaseSpeed = 5.0f;
	
	public float chaseWaitTime = 5.0f;     // the time to chase after player disappear
	public float patrolWaitTime = 1.0f;
	
	private int beforePlayerInSight;
	public enum MonsterState {idle, trace, attack, die};

	private bool shineIs;			// shine if it is true
	private float shineTimer;   	// timer for turn off shine
	private float walkTimer = 0.2f;

	private float timer; 			// alert timer 

	// Awake()
	void Awake () 
	{
		// Setting up the references.
		enemySight = GetComponent<Enemy3Sight>();
		nav = GetComponent<NavMeshAgent>();
		
		// Set the navMeshAgent's speed
		nav.speed = moveSpeed;


		// set player target
		if(enemySight.eventZombieIs)
		{
			// Must choose the same tag as Enemy3Sight.Awake, or sight and movement would follow
			// different objects.
			player = GameObject.FindGameObjectWithTag("EventTarget").transform;
		}
		else
		{
			player = GameObject.FindGameObjectWithTag("Player").transform;
		}

		// setting animation
		anim = GetComponent<Animator>();

		// setting audio clip
		audio = GetComponent<AudioSource> ();

		// setting timer
		timer = 10f;
		
		// setting game controller component
		gController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();

		// setting Attack is false
		AttackIs = false;

		// setting camera object
		cameraObject = GameObject.FindGameObjectWithTag("MainCamera");
	}
	
	
	// Update is called once per frame
	void Update () 
	{
		// if AttackIs is false and stage is not cleared
		if(!AttackIs && !gController.stageClear)
		{
			// A state change resets the growl timer to 10, and 10 is at least 6, so the new
			// state's growl plays on the first frame rather than after six seconds.
			if (beforePlayerInSight != enemySight.playerInSight) 
			{
				timer = 10f;

				// if there are states changed, alert audio stopped
				beforePlayerInSight = enemySight.playerInSight;
				audio.Stop ();
			}

			// if it is not shine 
			if(!shineIs)
			{
				// zombie moving state
				if(enemySight.playerInSight == 1)
				{
					Moving ();
				}
				// zombie back moving state
				else if(enemySight.playerInSight == 2)
				{
					BackMoving ();
				}
				// zombie attack state
				else if(enemySight.playerInSight == 3 )
				{
					// Attack runs once, because it sets AttackIs and that stops Update from
					// calling any state again.
					Attack ();
				}
				// zombie stop state
				else
				{
					Stop ();
				}
			}
			// if zombie is shine
			else
			{
				BackMoving ();
			}

		}
		
	}


	// attack player
	void Attack()
	{
		// Aims 3 units ahead of the way the player faces.
		Vector3 attackTargetPosition = player.position + player.forward*3.0f;

		nav.destination = attackTargetPosition;



		nav.Resume();

		// setting animation parameter
		anim.SetBool("AttackIs", true);

		// playing audio clip
		audio.PlayOneShot (zombieAudio[2], 1.0f);

		// if it is not event zombie
		// disappear player and turn right zombie
		if(!enemySight.eventZombieIs)
		{
		
			// Only a normal zombie takes the player's life. LookAt uses the zombie's full
			// position, so the player can tilt as well as turn.
			gController.life = false;
			player.LookAt (transform.position);

		}

		AttackIs = true;

	}


	// back moving zombie
	void BackMoving()
	{
		// While shineIs is set, Update calls BackMoving every frame; after 2 s the zombie chases again.
		if (!shineIs) 
		{
			shineIs = true;

		}

		// linear transform from world coordinate into the player's coordinate
		Vector3 ZombiePositionForPlayer = player.InverseTransformPoint (transform.position);

		Quaternion rotation = Quaternion.identity;
		Vector3 target;

		// The flee offset is 8 units along the player's facing, whatever the zombie's distance.
		Vector3 diff = player.forward*8.0f;

		// A zombie on the player's right (local x > 0) turns the offset 40 degrees right. For a
		// player at the origin facing +z, the target is about (5.14, 0, 6.13).
		if (ZombiePositionForPlayer.x > 0.0f) 
		{
			rotation = Quaternion.Euler (0, 40,0);
			target = rotation * diff;
		}
		else
		{
			rotation = Quaternion.Euler (0, -40, 0);
			target = rotation * diff;
		}


		target = target + player.position;

		nav.destination = target;

		// Backing off runs at three times the base speed: 2 * 3 = 6.
		nav.speed = moveSpeed*3.0f;

		nav.Resume();

		// setting animation parameter
		anim.SetInteger("ZombieStatus", 1);



		// setting audio clip
		timer += Time.deltaTime;
		
		if (timer >= 6)
		{
			audio.PlayOneShot (zombieAudio[0], 1.0f);
			timer = 0;
		}

		// turn off shine
		shineTimer += Time.deltaTime;
		if (shineTimer >= 2.0f)
		{
			shineIs = false;
			shineTimer = 0f;
			enemySight.playerInSight = 1;
		}
	}


	// zombie stop
	void Stop()
	{
		// setting animation parameter
		anim.SetInteger("ZombieStatus", 0);


		// stop moving
		nav.Stop ();

		timer += Time.deltaTime;
		
		if (timer >= 6)
		{
			audio.PlayOneShot (zombieAudio[0], 1.0f);
			timer = 0;
		}


	}

	// zombie moving
	void Moving()
	{
		// setting animation parameter
		anim.SetInteger("ZombieStatus", 1);

		// Any nonzero lightControl makes the chase 30% faster: 2.0 becomes 2.6.
		if(DataManager.Instance.lightControl == 0)
		{
			nav.speed = moveSpeed;
		}
		else
		{
			nav.speed = moveSpeed*1.3f;
		}
		
		// setting target position
		nav.destination = enemySight.personalLastSighting;
		
		// zombie is moving 
		nav.Resume();

		timer += Time.deltaTime;
		
		if (timer >= 6)
		{
			audio.PlayOneShot (zombieAudio[1], 1.0f);
			timer = 0;
		}

		float distance = Vector3.Distance (transform.position, enemySight.personalLastSighting);
		
		// Within 1 unit of the last sighting the state drops to 0 (stop) until the next sight
		// check sets it again.
		if (distance < 1.0f)
		{
			enemySight.playerInSight = 0;
		}


		walkTimer += Time.deltaTime;
		
		// From 0.8 to 0.9 s the camera is nudged every frame. Integer Random.Range excludes its
		// upper bound, so each axis moves -0.2, -0.1, 0 or 0.1.
		if(walkTimer >= 0.8f)
		{

			int shakeX = Random.Range(-2,2);
			int shakeZ = Random.Range(-2,2);

			cameraObject.transform.position = new Vector3(cameraObject.transform.position.x + shakeX*0.1f, cameraObject.transform.position.y, cameraObject.transform.position.z + shakeZ*0.1f);

			// The reset comes only after 0.9, so the jolt lasts about a tenth of each 0.9 s cycle.
			if(walkTimer >= 0.9f)
				walkTimer = 0;
		}
	}
	

	// zombie patrol state
	void Patrolling()
	{
		nav.speed = patrolSpeed;
		
		// If near the next waypoint or there is no destination...
		if (nav.remainingDistance < nav.stoppingDistance) 
		{
			// ... increment the timer.
			patrolTimer += Time.deltaTime;
			
			// if waiting time is over 
			if (patrolTimer >= patrolWaitTime) 
			{
				if (wayPointIndex == patrolWayPoints.Length - 1)
					wayPointIndex = 0;
				else
					wayPointIndex++;
				
				// rest waiting timer
				patrolTimer = 0;
			}
		} 
		else 
		{
			// If not near a destination, reset the timer.
			patrolTimer = 0;  
		}
		
		// Set the destination to the patrolWayPoint.
		nav.destination = patrolWayPoints[wayPointIndex].position;
	}
	
	
	
}

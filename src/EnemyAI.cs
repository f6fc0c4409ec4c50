using UnityEngine;
using System.Collections;

/// <summary>
/// Uses the same state codes as Enemy3AI, read from EnemySight. Without 1, 2 or 3 it patrols when
/// waypoints exist and otherwise stands still. After Attack, Update does nothing more.
/// </summary>
public class EnemyAI : MonoBehaviour {



	public Transform[] patrolWayPoints; // List of positions for patrolling

	private EnemySight enemySight;			// Reference to the EnemySight script.
	private NavMeshAgent nav;               // Reference to the NavMeshAgent.
	private Transform player;               // Reference to the player's transform.
	private float chaseTimer;               // A timer for the chaseWaitTime.
	private float patrolTimer;              // A timer for the patrolWaitTime.
	private int wayPointIndex;              // A counter for the way point array.

	private Animator anim;					// Reference to the animator
	private AudioSource audio;				// Reference to the audio source
	public AudioClip[] zombieAudio;			// zombie audio clip
	
	private float moveSpeed = 1.5f;			// drunk zombie move speed;

	private GameController gController;		// gameController component
	private bool AttackIs;					// Attack  is true state		

	public float patrolSpeed = 2.0f;
	public float chaseSpeed = 5.0f;

	public float chaseWaitTime = 5.0f;     // the time to chase after player disappear
	public float patrolWaitTime = 1.0f;

	private int beforePlayerInSight;
	public enum MonsterState {idle, trace, attack, die};

	
	private bool shineIs;			// shine is true
	private float shineTimer;		// timer for turn off shine

	private float timer; // alert timer

	// Awake()
	void Awake () 
	{
		// Setting up the references.
		enemySight = GetComponent<EnemySight>();
		nav = GetComponent<NavMeshAgent>();
		
		// Set the navMeshAgent's speed
		nav.speed = moveSpeed;

		// set player target
		if(enemySight.eventZombieIs)
		{
			player = GameObject.FindGameObjectWithTag("EventTarget").transform;
		}
		else
		{
			player = GameObject.FindGameObjectWithTag("Player").transform;
		}

		// setting animation
		anim = GetComponent<Animator>();

		// setting audio clip;
		audio = GetComponent<AudioSource> ();

		// setting timer;
		timer = 10f;

		// setting game controller
		gController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();

		AttackIs = false;
	}


	void Start()
	{
		StartCoroutine (DelayStartAnimation());
	}

	IEnumerator DelayStartAnimation()
	{
		// Integer Random.Range excludes 200, so the delay is 0 to 1.99 s. Zombies placed together
		// therefore do not animate in step.
		float delayTime = Random.Range (0, 200) * 0.01f;

		yield return new WaitForSeconds (delayTime);
		anim.Play (0);
	}

	void Update () 
	{
		if(!AttackIs && !gController.stageClear)
		{

			// state of player is in sight is changed
			if (beforePlayerInSight != enemySight.playerInSight) 
			{

				// Reset to 10 so the new state's growl plays on its first frame.
				timer = 10f;
				beforePlayerInSight = enemySight.playerInSight;
				audio.Stop ();
			}

			// if zombie is not in shine state
			if(!shineIs)
			{
				// zombie moving state
				if(enemySight.playerInSight == 1)
				{
					Moving ();
				}
				// zombie back moving state
				else if(enemySight.playerInSight == 2 )
				{
					BackMoving();
				}
				// zombie attack state
				else if( enemySight.playerInSight == 3)
				{
					Attack ();
				}
				// patrol zombie
				else if(patrolWayPoints.Length > 0)
				{
					Patrolling ();
				}
				// zombie stop state
				else
				{
					Stop ();
				}

			}
			else
			{
				BackMoving();
			}

		}
	
	}

	// zombie attack state
	void Attack()
	{
		
		if (gController.life) 
		{
			// Turns the player toward the zombie at the player's own height, so the view turns
			// without tilting.
			player.LookAt (new Vector3 ( transform.position.x, player.position.y, transform.position.z ));

			// making a sound of spider
			if(enemySight.eventZombieIs)
			{
				// Event zombies need at least four clips in zombieAudio.
				audio.PlayOneShot (zombieAudio[3], 1.0f);
			}
			// changing screen which is a symbol of zombie loss of conciousness
			else
			{
				Light headLight = player.GetComponentInChildren<Light>();
		
				// This branch runs only while life is true, and the same attack sets life false
				// below, so a later attack skips it.
				headLight.transform.localPosition += new Vector3(0,-1,0);
			}
		}

		// Heads 1 unit in front of the player at a fixed speed of 2.
		Vector3 attackTargetPosition = player.position + player.forward;

		nav.destination = attackTargetPosition;

		nav.speed = 2.0f;

		// moving zombie
		nav.Resume();

		// setting animation parameter
		anim.SetBool("AttackIs", true);

		if(!enemySight.eventZombieIs)
		{
		
			gController.life = false;
		}

		// setting attack true state
		AttackIs = true;

	}



	// back moving zombie
	void BackMoving()
	{
		if (!shineIs) 
		{
			shineIs = true;

		}

		// setting target position
		Vector3 TargetPosition = transform.position + transform.forward*(-0.01f);

		// stop zombie movement
		nav.Stop ();

		// moving zombie backword
		transform.position = TargetPosition;

		// setting animation parameter
		anim.SetInteger("ZombieStatus", 2);

		timer += Time.deltaTime;

		if (timer >= 6)
		{
			audio.PlayOneShot (zombieAudio[0], 1.0f);
			timer = 0;
		}

		// if zombie is shinned, adding timer
		shineTimer += Time.deltaTime;

		// turn off shine
		if (shineTimer >= 2.0f) 
		{
			shineIs = false;
			shineTimer = 0f;

			// zombie state as zombie moving
			enemySight.playerInSight = 1;
		}



	}

	// zombie stop state
	void Stop()
	{		
		// setting animation parameter
		anim.SetInteger("ZombieStatus", 0);

		//stop moving
		nav.Stop ();

		// setting timer
		timer += Time.deltaTime;
		
		// zombie sound adjustment
		if (timer >= 6) 
		{
			audio.PlayOneShot (zombieAudio[0], 1.0f);
			timer = 0;
		}

	}


	// zombie moving
	void Moving()
	{
		
		// zombie moving speed is slow.
		if(DataManager.Instance.lightControl == 0)
		{
			nav.speed = moveSpeed;
		}
		else
		{
			nav.speed = moveSpeed*1.3f;
		}
		
		anim.SetInteger("ZombieStatus", 1);
		
		nav.destination = enemySight.personalLastSighting;
		
		nav.Resume();

		timer += Time.deltaTime;
		
		if (timer >= 6)
		{
			audio.PlayOneShot (zombieAudio[1], 1.0f);
			timer = 0;
		}

		float distance = Vector3.Distance (transform.position, enemySight.personalLastSighting);
		
		// Within 0.5 units of the last sighting the state drops to 0 until the next sight check.
		if (distance < 0.5f)
		{
			enemySight.playerInSight = 0;
		}
	}
	

	// patrolling zombie
	void Patrolling()
	{
		// patrol movement is slowish
		nav.speed = moveSpeed*0.8f;
		
		anim.SetInteger("ZombieStatus", 1);

		timer += Time.deltaTime;
		
		if (timer >= 6)
		{
			audio.PlayOneShot (zombieAudio[0], 1.0f);
			timer = 0;
		}


		// Needs a non-empty patrolWayPoints, and Update calls this only when Length > 0.
		float distance = Vector3.Distance (transform.position, patrolWayPoints [wayPointIndex].position);

		// checking way point
		// If near the next waypoint or there is no destination...
		if ( distance < 0.5f) 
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

using UnityEngine;
using System.Collections;

/// <summary>
/// The player counts only when a Stage-layer raycast within targetDistance hits the player object
/// itself. Running, or standing within the view cone, then gives 1, and nearer than 2 units gives
/// 3. Otherwise the state is left unchanged.
/// </summary>
public class EnemySight : MonoBehaviour {

	private float fieldOfViewAngle = 80.0f;	             // Number of degrees, centred on forward, for the enemy see.
	public float personalFieldOfViewAngle = 40.0f;	     // Number of degrees, centred on forward, for the enemy see.
	public float targetDistance = 9f;                 // How far the zombie can see.


	public int playerInSight;
	public bool eventZombieIs;
	public Vector3 personalLastSighting;

	private SphereCollider col;             // Reference to the sphere collider trigger component.

	private GameObject player;              // Reference to the player.

	private PlayerMove playerScript = null;

	private int stageMask;

	// Awake()
	void Awake ()
	{
		// only checking stage layer
		stageMask = LayerMask.GetMask("Stage");

		if(eventZombieIs)
		{
			player = GameObject.FindGameObjectWithTag("EventTarget");
		}
		else
		{
			player = GameObject.FindGameObjectWithTag("Player");
		}

		if(!eventZombieIs)
		{
			playerScript = player.GetComponent<PlayerMove>();
		}

	
		// Setting the personal target transform.
		personalLastSighting = transform.position;

		// Random.Range(0, 20) gives 0 to 19, so the wait is 0.90 to 1.09 s. This spreads the
		// checks of several zombies apart.
		float waitTime = 0.9f + (Random.Range (0, 20) *0.01f);
		StartCoroutine(CheckPlayer(waitTime));
	}


	IEnumerator CheckPlayer(float waitTime)
	{
		while(true)
		{
				// Create a vector from the enemy to the player and store the angle between it and forward.
				Vector3 direction = player.transform.position - transform.position;
				float angle = Vector3.Angle(direction, transform.forward);
				
				// RayCast
				RaycastHit hit;
				// The ray starts 1 unit above the pivot and tests only the Stage mask. The
				// player's own collider must be on Stage to be hit, and a wall in between is hit
				// first.
				if(Physics.Raycast(transform.position + transform.up, direction.normalized, out hit, targetDistance, stageMask))
				{
					if(hit.collider.gameObject == player)
					{
						if(!eventZombieIs)
						{
							// Only normal zombies get here, since playerScript stays null for
							// event zombies.
							if(playerScript.isRunState)
							{
								playerInSight = 1; // zombie moving state
								personalLastSighting = player.transform.position;
							}
						}
						
						
						// if zombie own field of view has player
						// zombie state as zombie moving
						if(angle < fieldOfViewAngle*0.5f)
						{
							playerInSight = 1; // zombie moving state
							personalLastSighting = player.transform.position;
						}
						
						// zombie attack state
						float playerDistance = Vector3.Distance(transform.position, player.transform.position);
						
						// zombie attack
						if(playerDistance < 2.0f)
						{
							playerInSight = 3; // zombie attack state
							personalLastSighting = player.transform.position;
						}
					}

				}
		
			yield return new WaitForSeconds (waitTime);
		}
	}





}

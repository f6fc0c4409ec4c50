/*
 * Drives a zombie's navigation, animation and sounds from the integer state that Enemy2Sight
 * writes into playerInSight. In that state, 0 patrols the waypoints or stands still, 1 chases to
 * the last sighting, 2 veers away to a point beside the player, and 3 starts a one-time attack.
 * Update reads the state each frame, and the handlers also write it back: Moving sets 0 on
 * reaching the sighting, and BackMoving sets 1 after two seconds. A single timer, reset whenever
 * the state changes, paces the groan clips in every handler. Once Attack has run, or
 * GameController reports the stage clear, Update does nothing more.
 */
using UnityEngine;

public class Enemy2AI : MonoBehaviour
{
    public enum MonsterState
    {
        idle,
        trace,
        attack,
        die,
    }

	public Transform[] patrolWayPoints;
	
	
	Enemy2Sight enemySight;
	
	
	NavMeshAgent nav;
	
	
	Transform player;

    /// <summary>
    /// Base speed that the handlers scale: chasing uses 2.7 or 3.51, and patrolling and veering use
    /// 5.4.
    /// </summary>
    float moveSpeed = 2.7f;
    public float patrolSpeed = 2.2f;
    public float chaseSpeed = 5f;
    public float chaseWaitTime = 5f;
    public float patrolWaitTime = 0.2f;

    float chaseTimer;
    float patrolTimer;
    int wayPointIndex;

	Animator anim;

	AudioSource audio;
	public AudioClip[] zombieAudio;

	GameController gController;

	/// <summary>
	/// Set only by Attack; while it is true Update skips all behaviour, so the attack happens once.
	/// </summary>
	bool AttackIs;

    /// <summary>
    /// Sight state seen on the previous frame, compared each frame to detect a change.
    /// </summary>
    int beforePlayerInSight;

	void Awake()
	{
        enemySight = GetComponent<Enemy2Sight>();
        nav = GetComponent<NavMeshAgent>();
        nav.speed = moveSpeed;

	    // The target is the EventTarget object for event zombies and the Player otherwise, the
	    // same choice Enemy2Sight makes, so an Enemy2Sight must sit on this object.
	    if (enemySight.eventZombieIs)
	    {
            player = GameObject.FindGameObjectWithTag("EventTarget").transform;
	    }
        else
	    {
            player = GameObject.FindGameObjectWithTag("Player").transform;
	    }

		anim = GetComponent<Animator>();

		audio = GetComponent<AudioSource> ();

        // Starting above every clip threshold (4 or 6 seconds) makes the first handler play its
        // sound on the first frame.
        timer = 10f;
		gController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();

		AttackIs = false;
	}

	bool shineIs;
	float shineTimer;

	float timer;

	void Update()
	{
		if(!AttackIs && !gController.stageClear)
		{
            // On any state change the timer jumps to 10 so the new state's clip plays at once, and
            // the clip already playing is cut off.
            if (beforePlayerInSight != enemySight.playerInSight)
		    {
		        timer = 10f;
                beforePlayerInSight = enemySight.playerInSight;

				audio.Stop();

		    }

		    // Once BackMoving has set shineIs, it keeps running for its full two seconds whatever
		    // the sight state says.
		    if (!shineIs)
		    {
		        if (enemySight.playerInSight == 1)
		        {
		            Moving();
		        }
                else if(enemySight.playerInSight == 2)
                {
                    BackMoving();
                }
				else if(enemySight.playerInSight == 3)
				{
					Attack();
				}

                else if (patrolWayPoints.Length > 0)
                {
                    Patrolling();
                }
                else
                {
                    Stop();
                }
		    }
		    else
		    {
                BackMoving();
		    }

		}
	}

	void Attack()
	{
		if(gController.life)
		{
			// Turns the player about the vertical axis only to face the zombie, because the target
			// keeps the player's own height.
			player.LookAt(new Vector3(transform.position.x,player.position.y,transform.position.z));
			
			if(!enemySight.eventZombieIs)
			{
				Light playerLight = player.GetComponentInChildren<Light>();
				
				playerLight.transform.localPosition += new Vector3(0,-1,0);				
			}

			// zombieAudio needs at least four clips; index 3 plays only while the player is alive,
			// and index 2 plays always.
			audio.PlayOneShot(zombieAudio[3],1);
		}
		
		
		// Because the player now faces the zombie, the point 1.4 units along the player's forward
		// lies toward the zombie.
		nav.destination = player.position + player.forward * 1.4f;
		nav.Resume();

		anim.SetBool ("AttackIs", true);
	
		audio.PlayOneShot(zombieAudio[2],1);

		if(!enemySight.eventZombieIs)
		{
			gController.life = false;
		}

		AttackIs = true;
	}

    void BackMoving()
    {
        if (!shineIs)
        {
            shineIs = true;
        }

        // direction runs from the player to the zombie, so a small angle to the player's forward
        // means the player is looking at the zombie; with personalFieldOfViewAngle at 60 the cone
        // is 30 degrees to either side.
        Vector3 direction = transform.position - player.transform.position;
        float angle = Vector3.Angle(direction, player.transform.forward);

        float distance = Vector3.Distance(transform.position, player.transform.position);

        if (angle < enemySight.personalFieldOfViewAngle * 0.5f && distance < 9)
        {
            Vector3 localPosition = player.InverseTransformPoint(transform.position);

            Quaternion rotation = Quaternion.identity;
            Vector3 pos;
            Vector3 target = player.forward * 8f;
            // localPosition.x > 0 means the zombie is on the player's right, so the point 8 units
            // ahead of the player is yawed 50 degrees to that side; with the player at the origin
            // facing +z, the destination is about (6.1, 0, 5.1).
            if (localPosition.x > 0)
            {
                rotation = Quaternion.Euler(0f, 50f, 0f);
                pos = rotation * target;
            }
            else
            {
                rotation = Quaternion.Euler(0f, -50f, 0f);
                pos = rotation * target;
            }

            pos += player.position;

            nav.destination = pos;
            nav.speed = moveSpeed * 2;
            nav.Resume();
            anim.SetInteger("ZombieStatus", 1);
        }

        timer += Time.deltaTime;

        if (timer >= 6.0f)
        {
            audio.PlayOneShot(zombieAudio[1], 1);
            timer = 0;
        }

        // After two seconds of veering, forcing state 1 sends the zombie back to chasing.
        shineTimer += Time.deltaTime;

        if (shineTimer >= 2.0f)
        {
            shineIs = false;
            shineTimer = 0f;
            enemySight.playerInSight = 1;
        }
    }

    void Stop()
    {
        anim.SetInteger("ZombieStatus", 0);
        nav.Stop();

        timer += Time.deltaTime;

        if (timer >= 4.0f)
        {
            audio.PlayOneShot(zombieAudio[0], 1);

            timer = 0;
        }
    }

	void Moving(){
        // Chase speed rises by 30 percent when lightControl is non-zero, so 2.7 becomes 3.51.
        if(Singleton<DataManager>.Instance.lightControl == 0)
	    {
            nav.speed = moveSpeed;
	    }
        else
	    {
            nav.speed = moveSpeed * 1.3f;
	    }

        anim.SetInteger("ZombieStatus", 1);
        // ... set the destination of the nav mesh agent to the player.
        nav.destination = enemySight.personalLastSighting;
        nav.Resume();
	
        timer += Time.deltaTime;

        if (timer >= 4.0f)
        {
            audio.PlayOneShot(zombieAudio[1], 1);

            timer = 0;
        }
        float distance = Vector3.Distance(transform.position, enemySight.personalLastSighting);

        // Within half a unit of the last sighting the chase ends, and state 0 sends Update back to
        // patrolling or stopping.
        if (distance < 0.5f)
        {
            enemySight.playerInSight = 0;
        }
	}
	
	void Patrolling()
	{
        nav.speed = moveSpeed * 2;
        anim.SetInteger("ZombieStatus", 1);
        timer += Time.deltaTime;

        if (timer >= 4.0f)
        {
            audio.PlayOneShot(zombieAudio[0], 1);
            timer = 0;
        }

		float distance = Vector3.Distance (transform.position, patrolWayPoints [wayPointIndex].position);
		
		// The zombie waits at a waypoint for patrolWaitTime, then moves to the next one, wrapping
		// from the last index to 0; leaving the 0.5 radius resets the wait.
		if (distance < 0.5f) {
			patrolTimer += Time.deltaTime;
			
			if(patrolTimer >= patrolWaitTime)
			{
				if(wayPointIndex == patrolWayPoints.Length -1)
				{
					wayPointIndex = 0;
				}
				else
				{
					wayPointIndex++;
				}
				
				patrolTimer =0f;
			}
			
		} 
		else
		{
			patrolTimer =0f;
		}

        nav.destination = patrolWayPoints[wayPointIndex].position;
	}
}

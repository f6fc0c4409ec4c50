/*
 * Decides every 0.3 seconds, in a coroutine started from Awake, whether the zombie perceives its
 * target, and writes the result into playerInSight and personalLastSighting for Enemy2AI. A check
 * counts only when a ray from one unit above the zombie, up to targetDistance long, reaches the
 * target first. The codes set here are 1 (seen, or heard running), 2 (target facing the zombie
 * within 6 units) and 3 (within 2 units). The code is never lowered here, so it holds until
 * Enemy2AI changes it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
public class Enemy2Sight : MonoBehaviour {

    public int playerInSight;

    public Vector3 personalLastSighting;
    private NavMeshAgent nav;
    private SphereCollider col;
    private Animator anim;
    private GameObject player;
    private PlayerMove playerScript;
    private Animator playerAnim;
    private Vector3 previousSighting;
    public bool eventZombieIs;

    public float fieldOfViewAngle = 110f;
    public float personalFieldOfViewAngle = 60f;

    public float targetDistance = 9f;

    private GameController gController;

    private int stageMask;

    public GameObject checkPrint;

    // Use this for initialization
    void Awake()
    {
        // The ray tests only Stage-layer colliders, so the target is detected only if its own
        // collider is on that layer and is the nearest one hit.
        stageMask = LayerMask.GetMask("Stage");

        nav = GetComponent<NavMeshAgent>();
        
        anim = GetComponent<Animator>();

		if(eventZombieIs)
		{
			player = GameObject.FindGameObjectWithTag("EventTarget");
		}
		else
		{
	        player = GameObject.FindGameObjectWithTag("Player");
	        

	        playerScript = player.GetComponent<PlayerMove>();
		}

        gController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();

        // Starting at the zombie's own position means a chase before any sighting heads to where
        // the zombie already stands.
        personalLastSighting = transform.position;

        StartCoroutine(CheckPlayer(0.3f));
    }

    IEnumerator CheckPlayer(float waitTime)
    {
        while (true)
        {
            Vector3 direction = player.transform.position - transform.position;
            float angle = Vector3.Angle(direction, transform.forward); RaycastHit hit;
            if (Physics.Raycast(transform.position + transform.up, direction.normalized, out hit, targetDistance, stageMask))
            {
                if (hit.collider.gameObject == player)
                {
					if(!eventZombieIs)
					{
						// A running player is noticed from any direction within range, not just
						// inside the view cone.
						if (playerScript.isRunState)
	                    {
	                        playerInSight = 1;
	                        personalLastSighting = player.transform.position;
	                    }
					}
					
                    if (angle < fieldOfViewAngle * 0.5f)
                    {
                        playerInSight = 1;
                        personalLastSighting = player.transform.position;
                    }

                    Vector3 playerDirection = transform.position - player.transform.position;
                    float playerAngle = Vector3.Angle(playerDirection, player.transform.forward);

                    float playerDistance = Vector3.Distance(transform.position, player.transform.position);

                    // Code 2 takes precedence over 3: a target within 2 units that faces the
                    // zombie inside both cones gets 2, not an attack.
                    if (playerAngle < personalFieldOfViewAngle * 0.5f && angle < fieldOfViewAngle * 0.5f && playerDistance < 6f)
                    {
                        playerInSight = 2;
                    }
                    else if(playerDistance<2f)
                    {
                        playerInSight = 3;
                        personalLastSighting = player.transform.position;
                    }
                }
            }

            yield return new WaitForSeconds(waitTime);
        }
    }
}

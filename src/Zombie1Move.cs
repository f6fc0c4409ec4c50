using UnityEngine;
using System.Collections;

/// <summary>
/// Polls distance every 0.2 s and acts every frame. Beyond 10 units it stands, within 10 it walks
/// to the player, and within 0.4 it stops.
/// </summary>
[RequireComponent (typeof (NavMeshAgent))]
public class Zombie1Move : MonoBehaviour
{
	
	private Transform monsterTr;
	private Transform playerTr;
	private NavMeshAgent nvAgent;
	
	// state of zombie1

	public enum MonsterState {idle, trace, attack, die};
	public MonsterState monsterState = MonsterState.idle;	// monster state
	private bool isDie = false;
	

	// attacking detection
	private float traceDist = 10.0f;
	private float attackDist = 0.4f;


	
	
	void Start ()
	{
		
		monsterTr = GetComponent<Transform>();
		playerTr = GameObject.FindWithTag("Player").GetComponent<Transform>();
		nvAgent = GetComponent<NavMeshAgent>();
		
		// Co-routines state control
		StartCoroutine(CheckMonsterState());
		StartCoroutine(MonsterAction());
		
	}
	
	
	// zombie state control
	IEnumerator CheckMonsterState()
	{
		while(!isDie)
		{
			// The wait comes first, so for the first 0.2 s the state stays idle and the agent
			// stays stopped.
			yield return new WaitForSeconds(0.2f);
			
			// distacne between player and zombie
			float dist = Vector3.Distance(playerTr.position , monsterTr.position);
			
			// attack distance
			if(dist <= attackDist )
			{
				monsterState = MonsterState.attack;
			}
			// trace distance
			else if(dist <= traceDist)
			{
				monsterState = MonsterState.trace;
			}
			// idle state
			else
			{
				monsterState = MonsterState.idle;
			}
		}
	}
	
	
	IEnumerator MonsterAction()
	{
		// unless zomble die
		while(!isDie)
		{
			// control trace, attack, and attack action
			switch(monsterState)
			{
				case MonsterState.idle:
					nvAgent.Stop();
				break;
				
				case MonsterState.trace:
					// Setting the destination every frame tracks a moving player.
					nvAgent.destination = playerTr.position;
				
					nvAgent.Resume();
				break;
				
				// Attack only halts the agent; no damage is applied here.
				case MonsterState.attack:
					nvAgent.Stop();
				break;
			}
			
			yield return null;
		}
	}
	


}

/*
 * Spawns a single zombie3 copy at target's position once any collider stays in this trigger.
 */
using UnityEngine;

public class Stage43Event : MonoBehaviour {

	public GameObject zombie3;
	public GameObject target;

	private bool createIs;

	// Use this for initialization
	void Start () {
	
		createIs = false;
	}

	void OnTriggerStay(Collider other)
	{
		if (!createIs) 
		{
			// Set first; OnTriggerStay repeats each physics step.
			createIs = true;
			CreateZombie ();
		}
	}

	void CreateZombie()
	{
		Instantiate (zombie3, target.transform.position, Quaternion.Euler(0,0,0));
	}

}

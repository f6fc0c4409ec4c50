/*
 * Each OnClickStartBtn call swaps between the NewLight-tagged object and the player's Light,
 * leaving one on.
 */
using UnityEngine;

public class lightChangeScript : MonoBehaviour {

	private GameObject player;
	private Light playerLight;

	private GameObject newLight;

	// Use this for initialization
	void Start () 
	{
		player = GameObject.FindGameObjectWithTag("Player");

		playerLight = player.GetComponent<Light>();

		newLight = GameObject.FindGameObjectWithTag ("NewLight");
		
	}


	/// <summary>
	/// Starts true, so the first click turns NewLight off and the player's light on.
	/// </summary>
	private bool newLightIs = true;

	public void OnClickStartBtn()
	{
		newLightIs = !newLightIs;

		if (newLightIs) 
		{
			newLight.SetActive(true);
			playerLight.enabled = false;
		}
		else 
		{
			newLight.SetActive(false);
			playerLight.enabled = true;
		}
		
	}
	
	// Update is called once per frame
	void Update () 
	{
	}


}

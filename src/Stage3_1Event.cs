using UnityEngine;

public class Stage3_1Event : MonoBehaviour {

	AudioSource audioSource;

	bool playSoundIs;
	bool isInTrigger;

	// Use this for initialization
	void Start () {

		audioSource = GetComponent<AudioSource> ();
	}
	
	// Update is called once per frame
	void Update () {
	
		if (isInTrigger)
		{

			if (!playSoundIs)
			{
				playSoundIs = true;
				audioSource.Play();
			}
		}
	}

	void OnTriggerStay(Collider other)
	{
		isInTrigger = true;
	}
}

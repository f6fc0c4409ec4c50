/*
 * Runs a stage's life cycle. On death it plays a sound and calls EndScene after timeToDie, and on
 * clear it calls ClearScene. Otherwise, after a 4 second start delay, it drives a heartbeat
 * warning from the nearest enemy's distance. Awake loads the Pause scene additively and gathers
 * the fader, player and line renderer. Start records the previous stage and saves.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour {
	private int stage;
	public float timeToDie = 1.5f;
	public float enemyAlertDistance = 11f;
	private ArrayList zombie = new ArrayList();
	private float startDelayTime = 4f;
	public bool life;
	public bool stageClear;
	public AudioClip[] audioClip;
	private float enemyDistance;
	private SceneFadeInOut fadeOut;
	private float timer;
	private float alertTimer;
	private AudioSource audioSource;
	private GameObject player;
	public bool pauseIs;
	private float sceneStartingDelay;
	private LineRenderer line;
	public NavMeshPath linePath;
	public GameObject controllerObject;

	void Awake(){
		Application.LoadLevelAdditive ("Pause");
		audioSource = GetComponent<AudioSource> ();
		fadeOut = GameObject.FindGameObjectWithTag ("Fader").GetComponent<SceneFadeInOut> ();
		player = GameObject.FindGameObjectWithTag ("Player");
		line = GetComponent<LineRenderer> ();
		line.material = new Material (Shader.Find ("Sprites/Default")) { color = Color.red };
		linePath = null;
		startDelayTime = 4f;
	}

	/// <summary>
	/// Shows controllerObject only when the lightControl setting is nonzero.
	/// </summary>
	public void TouchController(){
		if (Singleton <DataManager>.Instance.lightControl == 0) {
			controllerObject.SetActive(false);
		} else {
			controllerObject.SetActive(true);
		}
	}
	
	// Use this for initialization
	void Start () {
		life = true;
		stageClear = false;
		timer = 0;
		alertTimer = 0;
		// Enemies are collected once here, so anything tagged Enemy that appears later is not
		// tracked.
		if (GameObject.FindGameObjectsWithTag ("Enemy").Length > 0) {
			GameObject[] allZombie = GameObject.FindGameObjectsWithTag ("Enemy");
			foreach (GameObject temp in allZombie)
				zombie.Add (temp);
		}
		stage = 1;
		Time.timeScale = 1;
		// beforeStage takes the current nowStage and is saved at every stage start.
		Singleton <DataManager>.Instance.beforeStage = Singleton <DataManager>.Instance.nowStage;
		Singleton <DataManager>.Instance.Save ();
	}

	/// <summary>
	/// Copies the path corners into the line renderer. It does nothing while linePath is null.
	/// </summary>
	public void OnDrawGizmosSelected() {
		if (linePath != null) {
			line.enabled = true;
			line.SetVertexCount (linePath.corners.Length);
			for (int i = 0; i < linePath.corners.Length; i++) {
				line.SetPosition (i, linePath.corners [i]);
			}
		}
	}

	public void OffDrawGizmoSelected() {
		line.enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		if (!life) {
			// timer is exactly 0 only on the first frame after death, so the death clip plays
			// once. Once timer passes timeToDie (1.5 s by default), EndScene is called every
			// frame.
			if(timer == 0){
				audioSource.PlayOneShot(audioClip[0],1);
			}
			timer += Time.deltaTime;
			if(timer > timeToDie){
				//reload
				fadeOut.EndScene();
			}
		} else if (stageClear) {
			fadeOut.ClearScene ();
		} else if (sceneStartingDelay > startDelayTime) {
			//player life
			if (zombie.Count > 0) {
				for (int i = 0; i < zombie.Count; i++) {
					GameObject temp = zombie [i] as GameObject;
					float distance = Vector3.Distance (temp.transform.position, player.transform.position);
					if (i == 0) {
						enemyDistance = distance;
					} else if (enemyDistance > distance) {
						enemyDistance = distance;
					}
				}
				// Three tiers within enemyAlertDistance. Beyond 9, the beat repeats every 1.6 s at
				// volume 0.6 with level 1. Beyond 6, it repeats every 1.2 s at 0.8 with level 2.
				// Otherwise it repeats every 0.6 s at full volume with level 3. A nearest enemy at
				// 7.5 lands in level 2.
				if (enemyDistance < enemyAlertDistance) {
					alertTimer += Time.deltaTime;
					if (enemyDistance > 9) {
						if (alertTimer > 1.6f) {
							audioSource.PlayOneShot(audioClip[1],0.6f);
							alertTimer = 0;
						}
						fadeOut.HeartBit(1);
					} else if (enemyDistance > 6) {
						if (alertTimer > 1.2f) {
							audioSource.PlayOneShot(audioClip[1],0.8f);
							alertTimer = 0;
						}
						fadeOut.HeartBit(2);
					} else if (enemyDistance <= 6) {
						if (alertTimer > 0.6f) {
							audioSource.PlayOneShot(audioClip[1],1);
							alertTimer = 0;
						}
						fadeOut.HeartBit(3);
					}
				} else {
					fadeOut.HeartBitOff();
					alertTimer = 0;
				}
			}
		} else {
			// Uses scaled time, so the start delay does not advance while paused.
			sceneStartingDelay += Time.deltaTime;
		}
	}
}

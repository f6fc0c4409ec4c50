/*
 * Runs the stage selection screen. Awake loads saved progress and lays out one block per cleared
 * stage in a row along negative x under this object, and Update then slides the whole row by
 * moving this object. Control passes through three modes in order: a one-second slide to the last
 * played stage, then touch dragging and flinging with decay, and, after a tap on a numbered block,
 * a timed sequence that plays two clips, opens the block's animator, fades the UI and loads the
 * chosen scene. A block's name is its stage number; blocks named "0" are padding or the locked
 * next stage and cannot be entered.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TheNextFlow.UnityPlugins;

public class StageController : MonoBehaviour {

	public GameObject stageBlock;

	List<GameObject> stageBlockList = new List<GameObject>();

	/// <summary>
	/// Number of cleared stages from DataManager; it also serves as the scroll limit in 1.5-unit
	/// steps.
	/// </summary>
	int stage;

	int floorMask;

	AudioSource audioSource;
	Animator anim;

	public AudioClip[] audioClip;

	bool startAnimationIs = true;

	public GameObject fadeOutPanel;

	public GameObject staffButton;
	public GameObject exitButton;
	public GameObject demoLocalButton;
	
	public GameObject gamecenterButton;

	[SerializeField]
	float stageDistance;

	int count;

	bool isDrag;
	Vector3 dragStartPosition;
	Vector3 dragBeforePosition;
	Vector3 dragNewPosition;

	bool isEnter;
	
	float animationTime;
	float autoMoveDistance;

	float endAnimationTime;
	int endAnimationNo;

	void Awake()
	{
		endAnimationTime = 0;

		audioSource = GetComponent<AudioSource> ();
		floorMask = LayerMask.GetMask ("Floor");
		Singleton<DataManager>.Instance.Load ();
		Singleton<DataManager>.Instance.nowStage = 0;
		stage = Singleton<DataManager>.Instance.clearStage;

		GameObject startStage = (GameObject) Instantiate(stageBlock,new Vector3(1.5f,0,0.7f), Quaternion.Euler(0, 0, 0));
		startStage.transform.parent = transform;
		startStage.name = "0";
		stageBlockList.Add (startStage);

		// Blocks sit 1.5 units apart starting at x = 0. With clearStage 2 the row is a blank at
		// 1.5, "1" at 0, "2" at -1.5, "?" at -3, and a blank end block at -4.5.
		for (int i=0; i<stage+1; i++)
		{
			
			if(i == stage)
			{
				// If the current index is 27 or more, no "?" block is made; stage drops by one,
				// which ends the loop and places the end block and the scroll limit just after the
				// last numbered block.
				if (i < 27)
				{
					GameObject nextStage = (GameObject) Instantiate(stageBlock,new Vector3(i*-1.5f,0,0.7f), Quaternion.Euler(0, 0, 0));
					nextStage.name = "0";
					TextMesh text = nextStage.GetComponentInChildren<TextMesh>();
					text.text = "?";
					nextStage.transform.parent = transform;
					stageBlockList.Add(nextStage);
				}
				else
				{
					stage--;
				}
				
			}
			else
			{
				
				GameObject clearStage = (GameObject) Instantiate(stageBlock,new Vector3(i*-1.5f,0,0.7f), Quaternion.Euler(0, 0, 0));
				clearStage.name = (i+1) + "";
				TextMesh text = clearStage.GetComponentInChildren<TextMesh>();
				text.text = "" + (i+1);
				text.fontStyle = FontStyle.Bold;
				clearStage.transform.parent = transform;
				stageBlockList.Add(clearStage);
			}

		}

		GameObject endStage = (GameObject) Instantiate(stageBlock,new Vector3((stage+1)*-1.5f,0,0.7f), Quaternion.Euler(0, 0, 0));
		endStage.transform.parent = transform;
		endStage.name = "0";
		stageBlockList.Add (endStage);

		isEnter = false;
		// Measured from this object's current position to the previously played stage's slot; from
		// the origin with beforeStage 4 this is 4.5, the x that brings block "4" to x = 0.
		stageDistance = Vector3.Distance(transform.position,new Vector3((Singleton<DataManager>.Instance.beforeStage-1) * -1.5f,0,0));
		FadeIn ();

		exitButton.SetActive (true);

		gamecenterButton.SetActive (true);

		// Demo builds show the language button and start in the non-English setting.
		if (Singleton<DataManager>.Instance.demoIs)
		{
			demoLocalButton.SetActive(true);

			Singleton<DataManager>.Instance.englishIs = false;
			Singleton<DataManager>.Instance.changeEnglish();
		}
		
	}

	/// <summary>
	/// Toggles DataManager's language flag and relabels the button, then applies the change through
	/// changeEnglish.
	/// </summary>
	public void englishCallback()
	{
		if(Singleton<DataManager>.Instance.englishIs)
		{
			Singleton<DataManager>.Instance.englishIs = false;
			demoLocalButton.GetComponentInChildren<UnityEngine.UI.Text>().text = "Korean";
		}
		else
		{
			Singleton<DataManager>.Instance.englishIs = true;
			demoLocalButton.GetComponentInChildren<UnityEngine.UI.Text>().text = "English";
		}
		Singleton<DataManager>.Instance.changeEnglish();
	}

	void FadeIn()
	{
		// FadeIn and FadeOut run opposite 0.5-second fades: here the cover panel clears and the
		// buttons appear, and FadeOut reverses both.
		fadeOutPanel.GetComponent<UnityEngine.UI.Image>().CrossFadeAlpha(0, 0.5f, false);
		exitButton.GetComponent<UnityEngine.UI.Image>().CrossFadeAlpha(1, 0.5f, false);
		staffButton.GetComponent<UnityEngine.UI.Image>().CrossFadeAlpha(1, 0.5f, false);

		gamecenterButton.GetComponent<UnityEngine.UI.Image>().CrossFadeAlpha(1, 0.5f, false);

	}

	void FadeOut()
	{
		fadeOutPanel.GetComponent<UnityEngine.UI.Image>().CrossFadeAlpha(1, 0.5f, false);
		exitButton.GetComponent<UnityEngine.UI.Image>().CrossFadeAlpha(0, 0.5f, false);
		staffButton.GetComponent<UnityEngine.UI.Image>().CrossFadeAlpha(0, 0.5f, false);

		gamecenterButton.GetComponent<UnityEngine.UI.Image>().CrossFadeAlpha(0, 0.5f, false);
	}

	// Update is called once per frame
	void Update () {

		if(!isEnter)
		{
			if(startAnimationIs)
			{
				StartAnimation();
			}
			else
			{
				Move();
			}
		}
		else
		{
			EndAnimation();
		}

		// Escape quits at once in every mode, without showing the confirmation dialog.
		if (Input.GetKeyUp (KeyCode.Escape)) {
			Quit ();
		}

	}

	void Popup()
	{
		// count is 1 while the dialog is open and returns to 0 if the player declines.
		count = 1;
		TheNextFlow.UnityPlugins.MobileNativePopups.OpenAlertDialog("Exit","Are you sure you want to quit the game?","Yes","No",delegate() {
			
			Quit ();
			
		}, delegate() {
			
			count = 0;
			
		});

	}

	void Quit()
	{
		Application.Quit();
	}

	void StartAnimation()
	{
		animationTime += Time.deltaTime;

		// Lerp clamps t at 1, so after one second x equals stageDistance exactly and the equality
		// test ends the intro.
		transform.position = Vector3.Lerp (new Vector3 (0, 0, 0), new Vector3(stageDistance, 0, 0), animationTime);
		
		if(transform.position.x == stageDistance)
		{
			startAnimationIs = false;
		}
	}

	void Move()
	{
		if(!isEnter)
		{
			// Fling momentum applies only while no drag is active, and is cleared once its size
			// falls to 0.0001 or less.
			if (!isDrag && (autoMoveDistance > 0.0001f || autoMoveDistance < -0.0001f))
			{
				AutoMove();
			}
			else
			{
				autoMoveDistance = 0f;
			}

			if(Input.touchCount > 0)
			{
				if (Input.GetTouch(0).phase == TouchPhase.Began)
				{
					Ray ray = Camera.main.ScreenPointToRay(Input.touches[0].position);
					RaycastHit floorHit;
					
					// Perform the raycast and if it hits something on the floor layer...
					if(Physics.Raycast (ray, out floorHit, 20f, floorMask))
					{
						dragBeforePosition = new Vector3(floorHit.point.x, 0f, 0f);
						dragStartPosition = dragBeforePosition;
					}
				}

				if (Input.GetTouch(0).phase == TouchPhase.Moved)
				{
					Ray ray = Camera.main.ScreenPointToRay(Input.touches[0].position);
					RaycastHit floorHit;
					
					// Perform the raycast and if it hits something on the floor layer...
					if(Physics.Raycast (ray, out floorHit, 20f, floorMask))
					{
						dragNewPosition = new Vector3(floorHit.point.x, 0f, 0f);

						if(!isDrag)
						{
							// A touch becomes a drag only after moving more than 0.5 units along x
							// on the floor, so small jitter still counts as a tap.
							if(dragNewPosition.x - dragBeforePosition.x < -0.5f || dragNewPosition.x - dragBeforePosition.x > 0.5f)
							{
								isDrag = true;
							}
						}

						if(isDrag)
						{
							DragMove();
						}
					}
				}

				if (Input.GetTouch(0).phase == TouchPhase.Ended)
				{
					Ray ray = Camera.main.ScreenPointToRay(Input.touches[0].position);
					RaycastHit stageHit;
					
					if(!isDrag)
					{
						// The tap ray, up to 7 units long, hits any layer, and a hit block's name
						// is parsed as the stage number.
						if (Physics.Raycast(ray, out stageHit, 7f))
						{
							
							GameObject hittedObject = stageHit.collider.gameObject;

							Debug.Log(hittedObject.name);

							if(string.Compare(hittedObject.name,"0")!=0)
							{
								anim = hittedObject.GetComponent<Animator>();

								OpenStage(int.Parse(hittedObject.name));
							}
						}
					}
					else if(Physics.Raycast (ray, out stageHit, 20f, floorMask))
					{
						isDrag = false;
						dragNewPosition = new Vector3(stageHit.point.x, 0f, 0f);
						
						// Fling speed is the x change since the last moved frame, and AutoMove
						// applies it once per frame.
						autoMoveDistance = dragNewPosition.x - dragBeforePosition.x;
					}
					isDrag = false;
				}

			}

			// These clamps keep the row between the first block and block stage+1 at the origin,
			// and stop any fling at either edge.
			if(transform.position.x < 0)
			{
				transform.position = new Vector3(0,0,0);
				autoMoveDistance = 0f;
			}

			if(transform.position.x > 1.5f*stage)
			{
				transform.position = new Vector3(1.5f*stage,0, 0);
				autoMoveDistance = 0f;
			}
		}
	}

	void EndAnimation()
	{
		endAnimationTime += Time.deltaTime;

		// Each step runs once as endAnimationNo advances: clip 0 at once, clip 1 and the Open
		// animation after 1 second, the fade at 2.5 seconds, and the scene load at 3 seconds.
		if(endAnimationNo == 0)
		{
			endAnimationNo = 1;
			audioSource.PlayOneShot(audioClip[0],1);
		}
		else if(endAnimationNo == 1 && endAnimationTime > 1)
		{
			endAnimationNo = 2;
			audioSource.PlayOneShot(audioClip[1],1);
			anim.SetBool("Open",true);
		}
		else if(endAnimationNo == 2 && endAnimationTime > 1 + 1.5f)
		{
			endAnimationNo = 3;
			FadeOut();
		}
		else if(endAnimationNo == 3 && endAnimationTime > 3)
		{
			endAnimationNo = 4;
			EnterStage();
		}
	}

	IEnumerator DelayStartAnimation()
	{
		audioSource.PlayOneShot(audioClip[0],1);
		yield return new WaitForSeconds(1f);

		audioSource.PlayOneShot(audioClip[1],1);
		anim.SetBool("Open",true);
		yield return new WaitForSeconds(2f);

		EnterStage();
	}

	public void QuitApplication()
	{
		Application.Quit();
	}

	void EnterStage()
	{
		// nowStage, set by OpenStage, indexes DataManager's stageList to get the scene name.
		Application.LoadLevel((string)Singleton<DataManager>.Instance.stageList[Singleton<DataManager>.Instance.nowStage]);
	}

	public void StaffRollOpen()
	{
		Application.LoadLevel("Stage_38");
	}

	public void GamecenterOpen()
	{
		Singleton<DataManager>.Instance.openAchievement ();
	}

	void OpenStage(int stageNo)
	{
		isEnter = true;

		Singleton<DataManager>.Instance.nowStage = stageNo;
	}

	void AutoMove()
	{
		transform.position = new Vector3(transform.position.x + autoMoveDistance, 0 ,0);
		// Each frame keeps 95 percent of the step, so a 0.2 fling moves 0.2, then 0.19, then
		// 0.1805, and so on.
		autoMoveDistance = autoMoveDistance *0.95f;
	}

	void DragMove()
	{
		transform.position = transform.position + (dragNewPosition - dragBeforePosition);
		dragBeforePosition = dragNewPosition;
	}
}

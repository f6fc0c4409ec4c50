/*
 * Plays movement sounds through the attached AudioSource. Clip 0 plays at volume 0.6 while the
 * position or rotation differs from the last recorded pose. Clip 1 plays once, when the X or Z
 * Euler angle first enters 60–120 or 240–300 degrees. Nothing happens during the first two seconds
 * or while eventIs is set. isPlayingAudio works as a lock until playingTime passes playTime, and
 * moveAudio needs at least two clips.
 */
using UnityEngine;

public class MoveAudioPlayer : MonoBehaviour {
  public AudioClip[] moveAudio;
  Vector3 beforePosition;
  Quaternion beforeRotation;
  AudioSource audioSource;
  bool isDrop;
  bool isPlayingAudio;
  float playTime;
  float playingTime;
  int audioNo;
  bool dropSoundPlayIs;
  private bool startIs;
  private float startTime;
  public bool eventIs;

  // Use this for initialization
  void Start () {
    beforePosition = transform.position;
    beforeRotation = transform.rotation;
    isDrop = false;
    isPlayingAudio = false;
    audioSource = GetComponent<AudioSource>();
    startIs = false;
    startTime = 0.0f;

    // An object that is already tipped at Start counts as dropped, so its falling clip never
    // plays.
    if((transform.rotation.eulerAngles.x > 60.0f && transform.rotation.eulerAngles.x < 120.0f)||
      (transform.rotation.eulerAngles.x < 300.0f && transform.rotation.eulerAngles.x > 240.0f)||
      (transform.rotation.eulerAngles.z > 60.0f && transform.rotation.eulerAngles.z < 120.0f)||
      (transform.rotation.eulerAngles.z < 300.0f && transform.rotation.eulerAngles.z > 240.0f)){
        isDrop = true;
    }
  }


  // Update is called once per frame
  void Update () {
    if(!startIs){
      // During these two seconds beforePosition is not updated, so the first later frame compares
      // against the Start pose.
      startTime += Time.deltaTime;
      if(startTime > 2.0f){
        startIs = true;
      }
    }else{
      if(!eventIs){
        if(isPlayingAudio){
          playingTime += Time.deltaTime;
          // Expiry also clears dropSoundPlayIs, so standing still can pause the source again.
          if(playingTime > playTime){
            isPlayingAudio = false;
            dropSoundPlayIs = false;
          }
        }

        if(isDrop == false){
          // isDrop is set false only in Start, so each object plays the falling clip at most once.
          if((transform.rotation.eulerAngles.x > 60.0f && transform.rotation.eulerAngles.x < 120.0f)||
            (transform.rotation.eulerAngles.x < 300.0f && transform.rotation.eulerAngles.x > 240.0f)||
            (transform.rotation.eulerAngles.z > 60.0f && transform.rotation.eulerAngles.z < 120.0f)||
            (transform.rotation.eulerAngles.z < 300.0f && transform.rotation.eulerAngles.z > 240.0f)){
            isDrop = true;
            // The falling clip holds the lock for three clip lengths. During that time, standing
            // still does not pause it, and moving does not start the scraping clip.
            playTime = moveAudio[1].length * 3.0f;
            playingTime = 0.0f;
            audioSource.PlayOneShot(moveAudio[1], 1.0f);
            dropSoundPlayIs = true;
            isPlayingAudio = true;
          }
        }

        // Exact comparison, so any small change in pose counts as movement.
        if((beforePosition != transform.position) || (beforeRotation != transform.rotation)){
          if(!isPlayingAudio){
            playTime = moveAudio[0].length;
            playingTime = 0.0f;
            audioSource.PlayOneShot(moveAudio[0], 0.6f);
            isPlayingAudio = true;
          }
          beforePosition = transform.position;
          beforeRotation = transform.rotation;
        }else{
          if(!dropSoundPlayIs){
            isPlayingAudio = false;
            // Pause halts everything on this source, and the next movement starts clip 0 afresh.
            audioSource.Pause();
          }
        }
      }
    }
  }
}

/*
 * Keeps the camera at a height of 14 and eases it each frame toward the object tagged "Player", or
 * toward eventTargetPosition while eventIs is set, then copies that position to secondCamera.
 * JoystickTurning sets the rotation from a mouse ray onto the Floor layer or from the
 * "TurnController" stick, chosen by DataManager.lightControl.
 */
using UnityEngine;

public class CameraMove : MonoBehaviour {
  private Transform target;
  public bool eventIs;
  public Camera secondCamera;
  private Vector3 offset;
  public float smoothing = 5.0f;
  private Quaternion defaultRotation;
  public Vector3 eventTargetPosition;

  void Start(){
    // Needs an object tagged Player at Start, and Update reads target every frame.
    target  = GameObject.FindGameObjectWithTag("Player").transform;
    offset = transform.position - target.position;
    transform.position = new Vector3(target.position.x, 14.0f ,target.position.z);
    defaultRotation = transform.rotation;
  }

  void Update(){
    if(!eventIs){
      Vector3 targetCamPos = new Vector3(target.position.x, 14.0f ,target.position.z);
      // Lerp clamps t, so with smoothing 5 at 60 fps (t about 0.083) each frame closes about 8% of
      // the remaining gap.
      transform.position = Vector3.Lerp (transform.position, targetCamPos, smoothing * Time.deltaTime); 
    } else{
      Vector3 eventTargetPos = new Vector3(eventTargetPosition.x, 14.0f ,eventTargetPosition.z);
      // Event mode uses a fixed rate of 2, about 3% per frame at 60 fps.
      transform.position = Vector3.Lerp (transform.position, eventTargetPos, 2.0f * Time.deltaTime); 
    }
    secondCamera.transform.position = transform.position;
  }

  void JoystickTurning(){
    if(Singleton<DataManager>.Instance.lightControl == 0){
      Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
      RaycastHit hit;
      // A ray longer than 20 units or off the Floor layer misses, and the rotation is left
      // unchanged.
      if (Physics.Raycast (ray, out hit, 20.0f,LayerMask.GetMask("Floor"))) {  // レイが地面オブジェクトに当たった時
        Vector3 lookvector = hit.point - transform.position;
        lookvector = new Vector3(-lookvector.z*0.8f,lookvector.y,lookvector.x*0.3f);
        lookvector.y = 0;
        transform.rotation = Quaternion.Euler(lookvector);
        transform.rotation*=Quaternion.Euler(90, 0, 0);
      }
    }else{
      //左スティック
      Vector3 joyVec = new Vector3( -UltimateJoystick.GetPosition("TurnController").y, 0, UltimateJoystick.GetPosition("TurnController").x );
      // A centered stick keeps the last rotation.
      if(joyVec != Vector3.zero){
        Vector3 lookvector = target.position + joyVec*5;
        transform.rotation = Quaternion.Euler(lookvector);
        transform.rotation*=Quaternion.Euler(90, 0, 0);
      }
    }
  }
}

/*
 * Pins this object's world rotation to identity every physics step.
 */
using UnityEngine;

public class PlayerSoundListener : MonoBehaviour {

	void FixedUpdate() {
		transform.rotation = Quaternion.Euler (0f, 0f, 0f);
	}
}

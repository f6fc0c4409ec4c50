// Stand-ins for two outside plug-ins that can't be had: the on-screen joystick (UltimateJoystick)
// and the native popup dialog (MobileNativePopups), which writes the dialog out.
using System;
using System.Linq;
using UnityEngine;

/// <summary>An on-screen stick: a touch that begins within radius of centre (screen pixels) holds it.</summary>
public class UltimateJoystick : MonoBehaviour
{
	public string joystickName;
	public Vector2 centre;
	public float radius = 100;
	int finger = -1, trackedFrame = -1;
	Vector2 offset;

	void Update () => Track ();

	void Track ()
	{
		if (trackedFrame == Engine.frameCount) return;
		trackedFrame = Engine.frameCount;
		foreach (var t in Input.touches)
			if (finger < 0 && t.phase == TouchPhase.Began && (t.position - centre).magnitude <= radius) finger = t.fingerId;
		var held = Input.touches.Where (t => t.fingerId == finger && t.phase != TouchPhase.Ended).ToArray ();
		if (held.Length == 0) { finger = -1; offset = Vector2.zero; return; }
		offset = (held[0].position - centre) / radius;
		if (offset.magnitude > 1) offset = offset.normalized;
	}

	static UltimateJoystick Find (string name) => FindObjectsOfType (typeof (UltimateJoystick)).Cast<UltimateJoystick> ()
		.FirstOrDefault (j => j.enabled && j.joystickName == name);

	public static Vector2 GetPosition (string joystickName)
	{
		var stick = Find (joystickName);
		if (stick == null) return Vector2.zero;
		stick.Track ();
		return stick.offset;
	}

	public static float GetDistance (string joystickName) => GetPosition (joystickName).magnitude;
}

namespace TheNextFlow.UnityPlugins
{
	public static class MobileNativePopups
	{
		public static void OpenAlertDialog (string title, string message, string accept, string cancel, Action onAccept, Action onCancel) =>
			Engine.Write ($"[dialog] {title}: {message} [{accept}] [{cancel}]");
	}
}

using UnityEngine;

// One point of LightBlock's light mesh: where a ray hit, or the end point when it hit nothing.
public class verts
{
	public Vector3 pos;
	public bool endpoint;
}

/*
 * Builds a fan-shaped light mesh every frame from raycasts. Update casts 13-unit rays against the
 * Stage layer across -35 to 35 degrees around forward and stores the hit points, in local space,
 * in allVertices. LateUpdate then rebuilds lightMesh as a fan from a center vertex at (0,3,0).
 * Start must run first so that the MeshFilter, the MeshRenderer and lightMesh exist.
 */
using UnityEngine;
using System.Collections.Generic;

public class LightBlock : MonoBehaviour
{
	public Material lightMaterial;
	private Mesh lightMesh;
	public List<verts> allVertices = new List<verts>();

	void Start()
	{
		MeshFilter meshFilter = (MeshFilter)gameObject.AddComponent(typeof(MeshFilter));
		MeshRenderer meshRenderer = gameObject.AddComponent(typeof(MeshRenderer)) as MeshRenderer;
		meshRenderer.sharedMaterial = lightMaterial;
		lightMesh = new Mesh();
		meshFilter.mesh = lightMesh;
		lightMesh.name = "Light Mesh";
		lightMesh.MarkDynamic();//Unityに「このメッシュは頂点数・三角数が変化する」と教えておく
	}


	//デバック用
	void drawLinePerVertex()
	{
		for(int i = 0; i < allVertices.Count; i++)
		{
			if (i < allVertices.Count - 1)
			{
				Debug.DrawLine (allVertices[i].pos, allVertices[i + 1].pos, Color.white);
			}
			else
			{
				Debug.DrawLine (allVertices[i].pos, allVertices[0].pos, Color.white);
			}
		}
	}

	//Updateの後のタイミングで実行
	void LateUpdate()
	{
		renderLightMesh();
	}

	void renderLightMesh()
	{
		// The extra slot at index 0 holds the fan center.
		Vector3[] vertices = new Vector3[allVertices.Count + 1];

		//最初の１つ目に原点
		vertices[0] = new Vector3(0, 3, 0);

		//０番目は別に定義したので、1から始める
		for(int i = 0; i < allVertices.Count; i++)
		{
			vertices[i + 1] = allVertices[i].pos;//allVerticesの位置情報を格納
		}

		//メッシュが大きいのでリセット
		lightMesh.Clear();

		//頂点数を登録
		lightMesh.vertices = vertices;

		//UVを登録
		Vector2[] uv = new Vector2[vertices.Length];
		for(int i = 0; i < vertices.Length; i++)
		{
			// UVs reuse each vertex's x and y, so the texture is mapped in mesh units.
			uv [i] = new Vector2 (vertices [i].x, vertices [i].y);
		}
		lightMesh.uv = uv;
		//ここでtrisはMesh頂点配置回数
		int VOffset = 0;//オフセット

		//trisは原点を基準にして頂点を登録
		int[] tris = new int[allVertices.Count * 3];
		// For 3 vertices this gives 0,1,2 then 0,2,3 then 0,3,1, with the last triangle wrapping
		// back to vertex 1. For no vertices the array is empty.
		for(int i = 0; i < allVertices.Count * 3; i += 3)
		{
			tris[i] = 0;
			tris[i + 1] = VOffset + 1;
			if(i == allVertices.Count * 3 - 3)
			{
				tris[i + 2] = 1;
			}
			else
			{
				tris[i + 2] = VOffset + 2;
			}
			VOffset = VOffset + 1;
		}

		lightMesh.triangles = tris;

		this.GetComponent<Renderer>().sharedMaterial = lightMaterial;
	}

	void resetBounds()
	{
		// Keeps the extents but moves the bounds center to the local origin.
		Bounds myBounds = lightMesh.bounds;
		myBounds.center = Vector3.zero;
		lightMesh.bounds = myBounds;
	}

	private int detail;

	// 情報をリセットする場合はClearを呼び出す
	void Update()
	{
		// Cleared first so that the list holds only this frame's hits.
		allVertices.Clear();
		if(Singleton<DataManager>.Instance.lightMax == 0)
		{
			// With lightMax 0 there is one ray per degree (70 rays). Otherwise there is one every
			// 3 degrees (-35, -32 … 34, which is 24 rays).
			detail = 1;	
		}else{
			detail = 3;
		}
		for (int i = -35; i < 35; i += detail)
		{
			verts newVert = new verts();//ライトメッシュ作成用verts
			Vector3 rayVector = this.transform.forward * 13.0f;//光の長さ
			Quaternion rayRotation = Quaternion.Euler(0.0f, i, 0.0f);//向きを変える

			Vector3 direction = rayRotation * rayVector;//向き

			RaycastHit hit;//レイを飛ばす

			// Rays start 2.5 units up the object's up axis. Since forward has unit length, the
			// range is 13.
			if (Physics.Raycast (this.transform.position + this.transform.up * 2.5f, direction, out hit, direction.magnitude, 1 << LayerMask.NameToLayer("Stage"))) {
				//もしなにかに違ったなら、xyz情報を登録
				newVert.pos = hit.point;
			}
			else
			{
				//で無い場合ゼロの「pos」を格納し、終点とする
				newVert.pos = Vector3.zero;
				newVert.endpoint = true;
			}
				
			// The mesh is drawn in this object's local space, so the hit points are converted here.
			if(!newVert.endpoint)
			{
				newVert.pos = this.transform.InverseTransformPoint(newVert.pos);
			}

			// Misses were stored as zero and are dropped here, so only hits reach the mesh. A hit
			// that lands exactly on the local origin is also dropped.
			if(!(newVert.pos.Equals(Vector3.zero)))
			{
				allVertices.Add(newVert);
			}
			
		}
	}
}

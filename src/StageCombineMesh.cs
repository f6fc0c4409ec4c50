using UnityEngine;

[RequireComponent (typeof (MeshRenderer))]
[RequireComponent (typeof (MeshFilter))]
[RequireComponent (typeof (MeshCollider))]

public class StageCombineMesh : MonoBehaviour {
  public Material targetMaterial;

  // Use this for initialization
  void Start () {
    //自信につけられているMeshFilterを取得
    MeshFilter meshFilter = GetComponent<MeshFilter>();
    //大きくなるから一応Clearしておく
    meshFilter.mesh.Clear();
    //子オブジェクトの持つMeshFilterを取得
    MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>();

    //子オブジェクトCombine配列の作成
    CombineInstance[] combine = new CombineInstance[meshFilters.Length];

    //親子のMeshFilterを参照していた場合はCombineしない
    //Combine情報の作成
    for(int i = 0; i < meshFilters.Length;i++){
      if(meshFilter != meshFilters[i]) {
        combine[i].mesh = meshFilters[i].sharedMesh;
        // The children's matrices, relative to this object, are baked into the merged vertices.
        combine[i].transform = transform.worldToLocalMatrix * meshFilters[i].transform.localToWorldMatrix;
      }

      //子オブジェクトを非表示に
      meshFilters[i].gameObject.SetActive(false);
    }

    //Combine
    meshFilter.mesh.CombineMeshes(combine);

    //親オブジェクトを表示にする
    transform.gameObject.SetActive(true);

    //combineしたメッシュをMeshColliderに適応させる
    transform.gameObject.GetComponent<MeshCollider> ().sharedMesh = transform.gameObject.GetComponent<MeshFilter> ().mesh;

    transform.gameObject.GetComponent<Renderer> ().material  = targetMaterial;
  }
}

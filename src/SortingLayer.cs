/*
 * Applies a sorting layer name and order to every Renderer on this object. It does so on Awake and
 * on each inspector change, in edit mode as well. Both property setters write through to all
 * renderers, and SortingLayerAttribute only marks layerName.
 */
using UnityEngine;

internal class SortingLayerAttribute : PropertyAttribute {}

[RequireComponent(typeof(Renderer))]
[ExecuteInEditMode]
public class SortingLayer : MonoBehaviour {

  [SortingLayer]
  [SerializeField]
  private string layerName = "Default";

  [SerializeField]
  private int orderInLayer;

  private Renderer _renderer;

  public string LayerName {
    get {
      return layerName;
    }

    set {
      layerName = value;
      foreach(var r in GetComponents<Renderer>()) {
        r.sortingLayerName = layerName;
      }
    }
  }

  public int OrderInLayer {
    get {
      return orderInLayer;
    }

    set {
      orderInLayer = value;
      foreach(var r in GetComponents<Renderer>()) {
        r.sortingOrder = orderInLayer;
      }
    }
  }

  void Awake ()
  {
    // Assigning the fields through the setters pushes the serialized values to the renderers.
    LayerName = layerName;
    OrderInLayer = orderInLayer;
  }

  void OnValidate() {
    LayerName = layerName;
    OrderInLayer = orderInLayer;
  }
}

using UnityEngine;

/// <summary>
/// One layer of a level. Obstacles sit under it, so a death reports the layer it happened on.
/// </summary>
public class LayerPrefab : MonoBehaviour {
    public float LayerSize;                 // Height of the layer; the respawn point is its middle
}

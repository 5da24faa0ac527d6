using UnityEngine;

/// <summary>
/// Puts the trail on the "Background" sorting layer with order 20000.
/// </summary>
public class OrderTrail : MonoBehaviour {
    // Use this for initialization
    void Start () {
        GetComponent<TrailRenderer>().sortingLayerName = "Background";
        // A high sorting order so the trail draws above other renderers on the same layer.
        GetComponent<TrailRenderer>().sortingOrder = 20000;
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}

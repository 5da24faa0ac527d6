/*
 * Behaviour that calls an empty sample method once when it starts.
 */
using UnityEngine;

public class NotifSample : MonoBehaviour {

	void Start () {
        Sample();
    }
	
	private void Sample()
    {
    }
}

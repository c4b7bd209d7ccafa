using UnityEngine;

public class RotateMe : MonoBehaviour {
    // Use this for initialization
    void Start () {		
	}
	
	// Update is called once per frame
	void Update () {
        // Turns 30 degrees per second around local z, independent of frame rate.
        transform.Rotate(Vector3.forward, 30 * Time.deltaTime);
	}
}

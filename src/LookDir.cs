using UnityEngine;

public class LookDir : MonoBehaviour {    
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    private void LateUpdate()
    {
        // LateUpdate runs after the camera has moved this frame. This faces the first camera
        // found.
        transform.LookAt(FindObjectOfType<Camera>().transform);
    }
}

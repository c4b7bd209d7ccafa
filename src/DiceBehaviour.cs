/*
 * On a left click, casts a ray from the main camera out to 1000 units. If the ray hits this
 * object, it kicks the rigidbody upward with an impulse of 10 and spins it with a unit torque on
 * every axis.
 */
using UnityEngine;

public class DiceBehaviour : MonoBehaviour {
    Ray ray;

    // Use this for initialization
    void Start () {		
	}
	
	// Update is called once per frame
	void Update () {		
		if(Input.GetMouseButtonDown(0))
        {
            ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            Debug.Log("Ray direction " + ray.direction);

            if (Physics.Raycast(ray, out hit, 1000.0f) && hit.transform != null && hit.transform.gameObject.Equals(gameObject)) {
                Debug.Log("Click me");

                var rb = GetComponent<Rigidbody>();
                rb.AddForce(new Vector3(0, 10, 0), ForceMode.Impulse);
                rb.AddTorque(new Vector3(1, 1, 1), ForceMode.Impulse);
            }            
        }
	}
}

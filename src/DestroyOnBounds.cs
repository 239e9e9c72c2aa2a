/*
 * Nudges the body's velocity each frame once it leaves a box. Above y 40 it pulls downward. Beyond
 * |x| 15 it pushes further outward and also downward.
 */
using UnityEngine;

public class DestroyOnBounds : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
		if(transform.position.y > 40f) {
			Vector3 vel = rigidbody.velocity;
			vel.y -= 1.5f * Time.deltaTime;
			rigidbody.velocity = vel;	
		}
		
		if(Mathf.Abs(transform.position.x) > 15f) {
			
			float factor = 1f;
			
			if(transform.position.x < 0f) {
				factor = -1f;
			}
			
			Vector3 vel = rigidbody.velocity;
			// factor takes the sign of x, so the push always points away from the centre line.
			vel.x += 1.5f * Time.deltaTime * factor;
			vel.y -= 1.5f * Time.deltaTime;
			rigidbody.velocity = vel;	
		}
	}
}

/*
 * Spins the object each frame around its own up, forward or right axis, or the matching world axis
 * when local is false, by speed times the frame time.
 */
using UnityEngine;

public class CESelfRotateAround : MonoBehaviour {

	public float speed = 3.0f;
	/// <summary>
	/// Only "up" and "forward" are matched exactly; any other value, including a misspelling, falls
	/// through to the right axis.
	/// </summary>
	public string rotateTo = "up";
	public bool local = true;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(rotateTo == "up"){
			Vector3 target = Vector3.up;
			if(local) target = transform.up;
			transform.RotateAround(target, speed * Time.deltaTime);
		}else if(rotateTo == "forward"){
			Vector3 target = Vector3.forward;
			if(local) target = transform.forward;
			transform.RotateAround(target, speed * Time.deltaTime);
		}else{
			Vector3 target = Vector3.right;
			if(local) target = transform.right;
			transform.RotateAround(target, speed * Time.deltaTime);
		}
	}
}

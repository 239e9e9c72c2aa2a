/*
 * Drives a top-down camera rig from named input axes. It pans the rig in its own horizontal plane,
 * eases its height toward a zoom offset that fades out, and, while the rotate axis is held, orbits
 * the rig around the ground point the child camera looks at.
 */
using UnityEngine;

public class CRTSCameraController : MonoBehaviour {

	public string axis_x;
	public string axis_y; 
	public string axis_zoom = "CamZoom";
	public string axis_rotate;
	
	public float movespeed = 3.0f;
	public float rotatespeed = 5.0f;
	public float zoomspeed = 5.0f;
	
	private float zoomfactor;
	private float zoomdecay = 0.9f;
	
	private Camera cam; 
	
	// Use this for initialization
	void Start () {
		cam = this.GetComponentInChildren<Camera>();
	}
	
	
	
	// Update is called once per frame
	void Update () {
		/* MOUSE */
		this.transform.Translate(Input.GetAxis(axis_x) * Time.deltaTime * -movespeed, 0.0f, Input.GetAxis(axis_y) * Time.deltaTime * -movespeed,Space.Self );
		
		Vector3 pos = this.transform.position;
		
		// Input is added and then scaled by zoomdecay each frame: a tick of 0.1 with zoomspeed 5
		// gives -4.5, then -4.05, then -3.645, so the push fades out rather than holding.
		zoomfactor += Input.GetAxis(axis_zoom) * -10.0f * zoomspeed;
		zoomfactor *= zoomdecay;
		
		pos.y += zoomfactor;
		this.transform.position = Vector3.Lerp(transform.position, pos, Time.deltaTime);
		
		/* ROTATIONS */
		float rotation = Input.GetAxis(axis_rotate);
		if(Mathf.Abs(rotation) > 0.01f){
			Ray r = new Ray(cam.transform.position, cam.transform.forward);
			RaycastHit rh = new RaycastHit();
			// Only layer 8 (mask 1 << 8) within 100 units is hit; with no hit the rig does not
			// rotate that frame.
			if(Physics.Raycast(r, out rh, 100.0f, 1 << 8)){
				this.transform.RotateAround(rh.point, Vector3.up, rotation * Time.deltaTime * rotatespeed);
			}
		}
			
	}
}

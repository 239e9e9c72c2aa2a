using UnityEngine;

public class PlaneFaceCamera : MonoBehaviour {
	private Transform cameraTransform;
	
	// Use this for initialization
	void Start () {
		GameObject mainCam = GameObject.FindGameObjectWithTag("MainCamera");
		cameraTransform = mainCam.transform;
	}
	
	// Update is called once per frame
	void Update () {
		transform.LookAt(cameraTransform);
		transform.RotateAround(transform.right, 90.0f * Mathf.Deg2Rad);
	}
}

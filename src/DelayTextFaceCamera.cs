using UnityEngine;

public class DelayTextFaceCamera : MonoBehaviour {

	private Transform cameraTransform;
	
	// Use this for initialization
	void Start () {
		GameObject mainCam = GameObject.FindGameObjectWithTag("MainCamera");
		cameraTransform = mainCam.transform;
	}
	
	// Update is called once per frame
	void Update () {
		transform.LookAt(cameraTransform);
		transform.RotateAround(Vector3.up, 135.0f);
	}
}

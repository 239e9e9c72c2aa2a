using UnityEngine;

public class DrawGizmo : MonoBehaviour {
	
	void OnDrawGizmos() {
		Gizmos.DrawCube(transform.position, Vector3.one * 0.2f);
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}

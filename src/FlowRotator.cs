/*
 * Once Input is called, Update spins the object about the up axis every frame; nothing resets it.
 */
using UnityEngine;

public class FlowRotator : MonoBehaviour, IFlowComponent {

	protected bool rotate = false;
	public float speed = 5f;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (rotate) {
			// Multiplying by deltaTime makes speed a per-second rate rather than a per-frame one.
			transform.RotateAround(Vector3.up, speed * Time.deltaTime);
		}
	}

	public void Input() {
		rotate = true;
	}

	public void Output() {
		//any behaviour needed to handle this output result goes here, not currently used
	}
}

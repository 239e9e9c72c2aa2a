using UnityEngine;

public class FlowEllipsoidParticleEmitter : MonoBehaviour, IFlowComponent {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
		
	}
	
	public void Input () 
	{
		ParticleEmitter particleEmitter = GetComponent<ParticleEmitter>();
		particleEmitter.emit = true;
	}
		
	public void Output () {}
}

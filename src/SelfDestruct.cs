using UnityEngine;

// An effect that removes itself lifetime seconds after destroy is set.
public class SelfDestruct : MonoBehaviour {
	public bool destroy = false;
	public float lifetime = 1.0f;
	
	void Update () {
		if(!destroy) return;
		
		lifetime -= Time.deltaTime;
		if(lifetime <= 0f) Destroy(gameObject);
	}
}

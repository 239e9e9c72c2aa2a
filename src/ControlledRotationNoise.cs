/*
 * Nudges each target's rotation with Perlin noise every frame. Time-shifted noise times scale is
 * added to the x, y and z parts of the current quaternion. The rotation is then slerped toward
 * that result rather than set to it.
 */
using UnityEngine;

public class ControlledRotationNoise : MonoBehaviour {
	
	public GameObject[] targets;
	
	public float speed = 1f;
	public float scale = 1f;
	
	private Perlin noise;
	private Vector3 timev = new Vector3();
	
	// Use this for initialization
	void Start () {
		noise = new Perlin();
	}
	
	// Update is called once per frame
	void Update () {
		timev.x = Time.time * speed + 0.1454353f;
		timev.y = Time.time * speed + 0.254325f;
		timev.z = Time.time * speed + 0.03551f;
	
		foreach (GameObject go in targets) {
			Quaternion vertex = go.transform.rotation;
			
			vertex.x += noise.Noise(timev.x + vertex.x, timev.x + vertex.y, timev.x + vertex.z) * scale;
			vertex.y += noise.Noise(timev.y + vertex.x, timev.y + vertex.y, timev.y + vertex.z) * scale;
			vertex.z += noise.Noise(timev.z + vertex.x, timev.z + vertex.y, timev.z + vertex.z) * scale;

			// The step fraction is Time.deltaTime, about 0.016 at 60 fps, so the rotation eases
			// toward the noisy target instead of jumping to it.
			go.transform.rotation = Quaternion.Slerp(go.transform.rotation, vertex, Time.deltaTime);
		}
	}
}

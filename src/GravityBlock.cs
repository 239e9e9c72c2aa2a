/*
 * Works like a gravity well. In each physics step while the game isn't paused, it pulls the
 * rigidbodies near it toward itself. Colliders tagged as parts of compound blocks push their
 * parent's rigidbody, and each parent is pushed only once per step. Colliders without a rigidbody
 * and the block's own collider are skipped.
 */
using UnityEngine;
using System.Collections;

public class GravityBlock : MonoBehaviour {
	
	private float timer;
	private TotemDeluxeGame tdg;
	private PackedSprite noiseSprite;
	
	public float strength = 10f;
	private float strength2 = 55f;
	private float radius2 = 7f;
	
	// Use this for initialization
	void Start () {
		tdg = GameObject.FindGameObjectWithTag("GameController").GetComponent<TotemDeluxeGame>();
		noiseSprite = GetComponentInChildren<PackedSprite>();
	}
	
	void FixedUpdate () {
		
		
		if(tdg.gamePaused) return;
		
		ArrayList uniqueColliders = new ArrayList();
		Collider[] cols  = Physics.OverlapSphere(transform.position,radius2);
		foreach(Collider col in cols)
		{
			Rigidbody target = null;
			
			if(col.tag == "idolCollider" || col.tag=="destroyBlock_child" || col.tag=="explosiveBlock_child")
			{
				// A block with several child colliders would otherwise receive the force once per
				// child.
				if(uniqueColliders.Contains(col.transform.parent.rigidbody)) continue;
				target = col.transform.parent.rigidbody;
				uniqueColliders.Add(col.transform.parent.rigidbody);
			}
			else
			{
				if(collider == col) continue;
				if(col.rigidbody==null) continue;
				target = col.rigidbody;
			}
			
			Vector3 dir = transform.position - col.transform.position;
			// The force is 55 divided by the distance, toward the block. At a distance of 5 it has
			// a magnitude of 11.
			target.AddForce(dir.normalized * strength2/dir.magnitude);
			
		}
		
		if(cols.Length>0)
		{
			Debug.Log("deathstarlen: " + cols.Length);
		}

		
	}
	
	void LateUpdate() {
		
	}
	
	                                            
}

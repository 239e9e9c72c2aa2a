/*
 * Fills the level-select background with falling blocks. After a random delay it spawns a random
 * prefab at a random free spawn point. Blocks are kept oldest first and trimmed to maxBlocks.
 * DestroyBlockTrigger removes a given block early.
 */
using UnityEngine;
using System.Collections;

public class LevelSelectBackground : MonoBehaviour {

	public GameObject[] prefabs;
	public Camera bgCamera;
	public Transform[] positions;
	public SpriteManager spriteManager;
	
	public float minSpawnTime = 0.1f;
	public float maxSpawnTime = 1.0f;
	private float delay = 0f;
	
	public int maxBlocks = 100;
	private ArrayList blocks;
	
	// Use this for initialization
	void Start () {
		blocks = new ArrayList();
	}
	
	// Update is called once per frame
	void Update () {
		
		delay -= Time.deltaTime;
		
		if(delay <= 0f){
			Transform pos = positions[Random.Range(0,positions.Length)];
			
			Collider[] col  = Physics.OverlapSphere(pos.position, 6f);
			// If the point is occupied, the delay stays expired, so the next frame tries another
			// random point.
			if(col.Length > 0) {
				return;
			}
			
			GameObject prefab = Instantiate(prefabs[Random.Range(0,prefabs.Length)], pos.position, Quaternion.Euler(new Vector3(0,0,Random.Range(0f,360f)))) as GameObject;
			prefab.layer = 8;
			prefab.rigidbody.AddForce(Vector3.down * 2, ForceMode.Impulse);
			
			if(prefab == null) {
				return;	
			}
			
			blocks.Add (prefab);
			// The next spawn waits between minSpawnTime and maxSpawnTime seconds.
			delay = Random.Range(minSpawnTime,maxSpawnTime);
		}
		
		// The oldest blocks are removed first until at most maxBlocks remain.
		while(blocks.Count > maxBlocks){
			Destroy(blocks[0] as GameObject);
			blocks.RemoveAt(0);
		}
		
	}
	
	public void DestroyBlockTrigger(GameObject sender) {
		
		if(sender == null) return;
		// The block is removed from the list as well as destroyed, so it isn't counted toward
		// maxBlocks.
		blocks.Remove(sender);
		Destroy(sender);
	}	
}

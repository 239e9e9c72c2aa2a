/*
 * Makes a block stick to what it touches: each collision with a tagged block or idol adds a
 * FixedJoint to that body and a feedback sprite at the contact point. Three parallel lists keep
 * joint, stuck object and sprite at the same index, so removals must hit the same index in all
 * three. After half a second, Update sweeps joints whose connected body has gone and removes their
 * entries and sprites. Repeat contacts with an object already held are ignored.
 */
using UnityEngine;
using System.Collections;

public class VelcroBlock : MonoBehaviour {
		
		protected ArrayList gameObjAL;
		protected ArrayList jointAL;
		protected ArrayList feedbackList;
		public GameObject feedbackPrefab;
	
	// Use this for initialization
	void Start ()
	{
		gameObjAL = new ArrayList();
		jointAL = new ArrayList();
		feedbackList = new ArrayList();
	}
	
	protected float timeSpan = 0;
	
	// Update is called once per frame
	void Update ()
	{
		// timeSpan is never reset, so after the first half second the sweep runs every frame.
		timeSpan += Time.deltaTime;
		
		if (timeSpan >= 0.5f)
		{
			if (jointAL == null)
				return;
			
			for (int i = 0; i < jointAL.Count; i++)
			{
				if (jointAL[i] == null)
					continue;
				
				FixedJoint fj = jointAL[i] as FixedJoint;
				
				// A destroyed connected body compares equal to null; i-- revisits the slot that
				// the removals shifted down.
				if (fj.connectedBody == null)
				{
					gameObjAL.RemoveAt(i);	
					jointAL.RemoveAt(i);
					Destroy(fj);
					
					GameObject feedback = feedbackList[i] as GameObject;
					
					Destroy(feedback);
					
					feedbackList.RemoveAt(i);	
					i--;
				}
			}
		}
		
		
	}
	
	void OnCollisionEnter (Collision collision)
	{
			Debug.Log("COL");
		GameObject origin = null;
		if (collision.gameObject.tag == "idolCollider")
		{
			// An idol collider child is mapped to its parent idol, which carries the rigidbody.
			origin = collision.gameObject.transform.parent.gameObject;
		}
		else if (collision.gameObject.tag == "destroyBlock" || collision.gameObject.tag == "velcroBlock" || 
				collision.gameObject.tag == "persistentBlock" || collision.gameObject.tag == "explosiveBlock" || 
				collision.gameObject.tag == "idol")
			origin = collision.gameObject;	
		else if (collision.gameObject.tag == "explosiveBlock_child" || collision.gameObject.tag == "destroyBlock_child" || collision.gameObject.tag == "persistentBlock_child")
			origin = collision.gameObject;
		else {
		Debug.Log("COL: " + collision.gameObject.tag);
			return;
		}
		
		if (InVelcroPool(origin))
			return;
		
		if (origin.rigidbody == null)
			return;
		
		FixedJoint joint = gameObject.AddComponent<FixedJoint>();
		
			Vector3 lp = collision.contacts[0].point;
			// z of -0.1 places the sprite just in front of the blocks.
			lp.z = -0.1f;
			
			GameObject feedbackClone = Instantiate(feedbackPrefab, lp, Quaternion.identity) as GameObject;
			PackedSprite psp = feedbackClone.GetComponent<PackedSprite>();
			// The sprite is registered with the manager tagged SPRITEMANAGER0 and parented to this
			// block so it moves with it.
			SpriteManager sm = GameObject.FindGameObjectWithTag("SPRITEMANAGER0").GetComponent<SpriteManager>();
			psp.manager = GameObject.FindGameObjectWithTag("SPRITEMANAGER0").GetComponent<SpriteManager>();
			
			sm.AddSprite(feedbackClone);
			psp.InitUVs();
			feedbackClone.transform.parent = transform;
		
		joint.connectedBody = origin.GetComponent<Rigidbody>();
		
		jointAL.Add(joint);
		gameObjAL.Add(origin);
		feedbackList.Add(feedbackClone);
	}
	
	protected bool InVelcroPool(GameObject gameObject)
	{
		foreach (Object obj in gameObjAL)
		{
			if (obj == null)
				continue;
			
			if ((obj as GameObject) == gameObject)
				return true;
		}
		
		return false;
	}
	
	void OnDisable()
	{
	}
}

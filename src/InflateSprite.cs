using UnityEngine;

public class InflateSprite : MonoBehaviour {
	
	private PackedSprite sprite;
	public float amount = 1f;
	public bool inflate = true;
	public float easeAmount = 1f;
	
	// Use this for initialization
	void Start () {
		sprite = GetComponent<PackedSprite>();
	}
	
	// Update is called once per frame
	void Update () {
		
		if(!inflate) return;
		sprite.width += amount * Time.deltaTime;
		sprite.height += amount * Time.deltaTime;
		amount *= easeAmount;
	}
}

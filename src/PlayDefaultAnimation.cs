/*
 * Flow target that plays the object's default Animation on Input. With stayhidden, it deactivates
 * itself and its direct children on Start and reactivates them before playing.
 */
using UnityEngine;

public class PlayDefaultAnimation : MonoBehaviour, IFlowComponent {

	public bool stayhidden = false;
	// Use this for initialization
	void Start () {
		if(stayhidden){
			for(int i = 0; i < transform.childCount; i++){
			
				Transform child = transform.GetChild(i);
				child.gameObject.active = false;
			}
			gameObject.active = false;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void Input () 
	{
		if(stayhidden){
			for(int i = 0; i < transform.childCount; i++){
			
				Transform child = transform.GetChild(i);
				child.gameObject.active = true;
			}
			gameObject.active = true;
		}
		
		animation.Play();
		
	}
	public void Output () {}
}

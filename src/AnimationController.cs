/*
 * Activates one background variant from children to match the running level. Awake moves this
 * object under makeParent and hides every child. Start then finds the game controller: mission
 * levels pick a child by level-number band, and other level types index children with bg_select.
 */
using UnityEngine;

public class AnimationController : MonoBehaviour {
	public GameObject[] children;
	public GameObject makeParent;
	
	protected TotemDeluxeGame game;
	
	void Awake () {
		transform.parent = makeParent.transform;
		
		foreach(GameObject go in children) {
			go.active = false;
		}
	}
	
	// Use this for initialization
	void Start () {
		game = GameObject.FindGameObjectWithTag("GameController").GetComponent<TotemDeluxeGame>();
		
		if(game.level_type == TotemLevelType.MISSION) {
			// Bands: up to 5 gives child 0, 6-10 gives 1, 11-18 gives 2, 19-28 gives 3, 29-38
			// gives 4, and above 38 gives 5. For example, level 12 fails > 18 but passes > 10, so
			// child 2 shows.
			if(game.level_number > 38) {
				children[5].active = true;
			} else if(game.level_number > 28) {
				children[4].active = true;
			} else if(game.level_number > 18) {
				children[3].active = true;
			} else if(game.level_number > 10) {
				children[2].active = true;
			} else if(game.level_number > 5) {
				children[1].active = true;
			} else {
				children[0].active = true;
			}
		} else {
			children[game.bg_select].active = true;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}

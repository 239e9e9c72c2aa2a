/*
 * Sets this renderer's texture to the background for the running level. Missions use the same
 * level bands as AnimationController, and other level types use bg_select. Only the texture is
 * copied, and the array is cleared afterwards.
 */
using UnityEngine;

public class BgMaterialReplacer : MonoBehaviour {
	public Material[] bgmaterials;
	
	// Use this for initialization
	void Awake () {
		int mindex = 0;
		TotemDeluxeGame game = GameObject.Find("_game").GetComponent<TotemDeluxeGame>();
		
		if(game.level_type == TotemLevelType.MISSION) {
			// Levels up to 5 keep the starting index 0. Level 6 passes only > 5 and picks index 1.
			if(game.level_number > 38) {
				mindex = 5;
			} else if(game.level_number > 28) {
				mindex = 4;
			} else if(game.level_number > 18) {
				mindex = 3;
			} else if(game.level_number > 10) {
				mindex = 2;
			} else if(game.level_number > 5) {
				mindex = 1;
			}
			Debug.Log("LEVEL NUMBER: " + game.level_number);
		} else {
			mindex = game.bg_select;
		}
		
		renderer.material.mainTexture = bgmaterials[mindex].mainTexture;
		bgmaterials = null;
	}
}

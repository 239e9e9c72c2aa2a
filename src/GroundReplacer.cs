/*
 * Chooses a ground background index: from the level number in mission levels, otherwise from
 * bg_select. Start applies the matching physic material, and the first Update plays the matching
 * sprite animation once.
 */
using UnityEngine;

public class GroundReplacer : MonoBehaviour
{
	public PhysicMaterial[] bgmaterials;
	private int anim_index = 0;
	bool playPending = true;
	
	 void Start ()
	{
		int bg_index = 0;
		
	    TotemDeluxeGame tdg = GameObject.Find ("_game").GetComponent <TotemDeluxeGame>();
		if(tdg.level_type == TotemLevelType.MISSION)
		{
			// Mission levels map to indices as follows: 1–5 → 0, 6–10 → 1, 11–18 → 2, 19–28 → 3,
			// 29–38 → 4, 39 and up → 5. Level 20, for example, gives 3.
			if (tdg.level_number > 38) {
			   bg_index = 5;
		    } else if (tdg.level_number > 28) {
			   bg_index = 4;
			} else if (tdg.level_number > 18) {
			   bg_index = 3;
			} else if (tdg.level_number > 10) {
			   bg_index = 2;
			} else if (tdg.level_number > 5) {
			
				bg_index = 1;
		    }
			
		    Debug.Log ("LEVEL NUMBER TTTTTTTTTTTT: " + tdg.level_number);
		}
	    else
		{
			bg_index = tdg.bg_select;
		}

	    anim_index = bg_index;
		// bg_index must be within bgmaterials, and the animation uses the same index.
		collider.material = bgmaterials[bg_index];
	}
	
	void Update ()
	{
		if(playPending) 
		{
		  PackedSprite sprite = GetComponent <PackedSprite>();
		  sprite.PlayAnim(anim_index,0);
			playPending = false;
		}
	}
}

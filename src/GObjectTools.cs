/*
 * Sets a GameObject and all its descendants active or inactive, recursing depth-first through each
 * child.
 */
using UnityEngine;

public class GObjectTools
{
	public static void RecursivelySwitchActive(GameObject target, bool setActive)
	{
		target.active = setActive;
		
		if(target.transform.childCount > 0)
		{
			for(int i = 0; i < target.transform.childCount; i++)
			{
				GameObject g = target.transform.GetChild(i).gameObject;
				RecursivelySwitchActive(g, setActive);
			}
		}
	}
}

/*
 * Two-value enum; by implicit numbering MISSION is 0 and DLC is 1.
 */
using UnityEngine;

public enum LSPANEL {
	MISSION,
	DLC,
}

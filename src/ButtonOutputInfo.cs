/*
 * Enumerates seven output kinds, from game objects to primitive values or none.
 */
using UnityEngine;

public enum ButtonOutputInfo
{
	THIS_GAMEOBJ,
	GAMEOBJECT,
	FLOAT,
	STRING,
	INT,
	BOOL,
	NONE,
}

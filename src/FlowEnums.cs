/*
 * Declares object filter kinds and trigger timing modes, numbered implicitly from zero.
 */
using UnityEngine;

public enum ObjectType {
	ALL,
	LAYER,
	TAG,
	LIST,
	NONE,
}

public enum TriggerBehavior
{
	ENTER,
	LEAVE,
	ENTERLEAVE,
	STAY,
}

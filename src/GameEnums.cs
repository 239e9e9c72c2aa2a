/*
 * Declares three plain enums whose values take implicit numbers from declaration order.
 */
using UnityEngine;

public enum LSLTYPE {
	MISSION,
	CHALLENGE,
}

public enum CreateUserMode {
	NEW,
	EDIT,
	BROWSE,
	DELETE
}

public enum TotemLevelType {
	MISSION,
	EXTRA,
	MULTIPLAYER,
	CUSTOM
}

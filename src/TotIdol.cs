using UnityEngine;

// The idol's own state: once dead, its death animation has been played.
public class TotIdol : MonoBehaviour {
	public bool dead = false;
}

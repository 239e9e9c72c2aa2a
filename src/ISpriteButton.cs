/*
 * Requires five parameterless void methods: out, over, pressed, released and action.
 */
using UnityEngine;

public interface ISpriteButton {

	void ButtonOut();

	void ButtonOver();

	void ButtonPressed();

	void ButtonReleased();

	void ButtonAction();

}

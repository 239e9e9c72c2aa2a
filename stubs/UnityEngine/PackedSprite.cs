// Stand-in for the outside sprite package's PackedSprite and SpriteManager (global namespace, as
// the scripts use them). It draws nothing: it keeps size, visibility and the current animation.
using UnityEngine;
using System.Collections.Generic;

public class PackedSprite : MonoBehaviour
{
	public float width = 1f, height = 1f;
	public bool hidden, paused;
	public string anim;
	public int frame;
	public SpriteManager manager;

	public void PlayAnim(int index) { PlayAnim(index, 0); }
	public void PlayAnim(int index, int frame) { Play(index.ToString(), frame); }
	public void PlayAnim(string name) { Play(name, 0); }
	void Play(string name, int frame) { anim = name; this.frame = frame; paused = false; }
	public void PauseAnim() { paused = true; }
	public void Hide(bool hide) { hidden = hide; }
	public void UpdateUVs() { }
	public void InitUVs() { }

	// A playing animation moves on a frame each engine frame.
	void Update() { if (anim != null && !paused) frame++; }
}

public class SpriteManager : MonoBehaviour
{
	public List<GameObject> sprites = new List<GameObject>();
	public void AddSprite(GameObject go) { sprites.Add(go); }
}

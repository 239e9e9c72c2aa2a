/*
 * Keeps one music object across scene loads. The first instance is stored in a static field,
 * detached from its parent and kept alive. Later instances destroy themselves in Awake. DestroyMe
 * stops the audio and removes the object.
 */
using UnityEngine;

public class GameMusicSingleton: MonoBehaviour {
	
	private static GameMusicSingleton _instance;
	public GameMusicSingleton instance {
		get { return _instance; }
		set { _instance = value; }
	}
	
	public int lastID = -1;
	
	void Awake() {
		if(instance != null && instance != this) {
			Destroy(this.gameObject);
			return;
		}
		
		instance = this;
		transform.parent = null;
		DontDestroyOnLoad(this.gameObject);
	}
	
	public void DestroyMe() {
		
		audio.Stop();
		Destroy(this.gameObject);
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

/*
 * Runs the congratulations screen. Start shows the cursor, destroys the persistent main-music
 * object if one exists, plays this object's music at the stored volume and hides objstoshow.
 * Update reveals those objects once after 6.5 seconds. OnGUI shows the exit button only from then
 * on, until a click starts the preloader.
 */
using UnityEngine;

public class CongratulationsScript : MonoBehaviour {
	public TotemPreloader preloader;
	public Transform backBtTransform;
	public GUISkin skin;
	public Camera camera;
	public GameObject[] objstoshow;

	private bool loading = false;
	private bool switched = false;
	private float delay = 6.5f;

	// Use this for initialization
	void Start () {
		Screen.showCursor = true;
		
		GameObject mainmusicgo = GameObject.FindGameObjectWithTag("mainMusic");
		if(mainmusicgo != null) mainmusicgo.GetComponent<GameMusicSingleton>().DestroyMe();
		
		audio.volume = SetupGameComponents.GetCurrentUserKeyFloat("sound_music");
		audio.Play();

		foreach(GameObject g in objstoshow) {
			g.active = false;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(delay > 0) {
			delay -= Time.deltaTime;
		}
		
		// switched makes the reveal happen only once, and delay stops counting down at zero or
		// below.
		if(delay <= 0 && !switched) {
			foreach(GameObject g in objstoshow) {
				g.active = true;
			}
			switched = true;
		}
	}
	
	void OnGUI() {
		// loading blocks repeated clicks after Load has started.
		if(loading || delay > 0) return;
		
		GUI.skin = skin;
		
		Vector3 pos = camera.WorldToScreenPoint(backBtTransform.position);
		if(GUI.Button(new Rect(pos.x-70, (Screen.height-pos.y)-12, 140, 24),"exit")) {
			preloader.gameObject.SetActiveRecursively(true);
			preloader.Load();
			loading = true;
		}
	}
}

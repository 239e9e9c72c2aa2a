/*
 * Shows the current user's achievement states and a back button. Start plays music at the stored
 * volume and sets each sprite from the stored achievement list. OnGUI then draws the back button
 * until a click hands control to the preloader.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AchievementsScript : MonoBehaviour {
	public TotemPreloader preloader;
	public Transform backBtTransform;
	public GUISkin skin;
	public Camera camera;
	public PackedSprite[] ac_sprites;

	private bool loading = false;

	// Use this for initialization
	void Start () {
		audio.volume = SetupGameComponents.GetCurrentUserKeyFloat("sound_music");
		audio.Play();
		
		// Entries match ac_sprites by index, so the list needs at least ac_sprites.Length entries.
		// Each entry must parse as an integer, or ToInt32 throws.
		string[] achievements = SetupGameComponents.GetCurrentUserKeyString("game_achievements").Split("#"[0]);
		
		for(int i = 0; i < ac_sprites.Length; i++) {
			int a = System.Convert.ToInt32(achievements[i]);
			
			if(a == 1) {
				ac_sprites[i].PlayAnim(i, 1);
			} else {
				ac_sprites[i].PlayAnim(i, 0);
			}
			
			ac_sprites[i].PauseAnim();
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnGUI() {
		// Once clicked, loading stays true, so the button disappears and Load runs only once.
		if(loading) return;
		
		GUI.skin = skin;
		
		Vector3 pos = camera.WorldToScreenPoint(backBtTransform.position);
		if(GUI.Button(new Rect(pos.x-70, (Screen.height-pos.y)-20, 140, 40),"back")) {
			preloader.gameObject.SetActiveRecursively(true);
			preloader.Load();
			loading = true;
		}
	}
}

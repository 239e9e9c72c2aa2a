/*
 * Plays music at the user's saved volume and draws a "back" button at the screen position of
 * backBtTransform. A click starts the preloader and stops GUI drawing.
 */
using UnityEngine;

[ExecuteInEditMode]
public class HowToPlayScript : MonoBehaviour {
	
	public TotemPreloader preloader;
	
	public Transform backBtTransform;
	
	public GUISkin skin;
	
	public Camera camera;
	
	private bool loading = false;
	
	// Use this for initialization
	void Start () {
		audio.volume = SetupGameComponents.GetCurrentUserKeyFloat("sound_music");	
		audio.Play();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	
	void OnGUI()
	{
		if(loading) return;
		
		GUI.skin = skin;
		
		Vector3 bbt = camera.WorldToScreenPoint(backBtTransform.position);
		
		// The 140x24 button is centred on the point, with y flipped for GUI coordinates.
		if(GUI.Button(new Rect(bbt.x-70,Screen.height-bbt.y-12,140,24),"back"))
		{
			preloader.gameObject.SetActiveRecursively(true);
			preloader.Load();
			loading = true;
		}
	}
}

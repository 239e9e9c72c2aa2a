using UnityEngine;

// The options menu: it leads to the player profiles and back to the main menu.
public class OptionsMenuScript : MonoBehaviour {
	public Transform bt_profiles;
	public Transform bt_back;
	
	public GUISkin skin;
	public MainMenuScript mainMenu;
	public CreateUserMenu createUserMenu;
	
	private Camera camera;
	
	// Use this for initialization
	void Start () {
		camera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
	}
	
	void OnGUI() {
		GUI.skin = skin;
		
		Vector3 posprofiles = camera.WorldToScreenPoint(bt_profiles.position);
		if(GUI.Button(new Rect(posprofiles.x - 80, (Screen.height - posprofiles.y)-15, 160, 30), "PLAYER PROFILES")) {
			createUserMenu.Open(CreateUserMode.BROWSE, true, -1);
			gameObject.SetActiveRecursively(false);
		}
		
		Vector3 posback = camera.WorldToScreenPoint(bt_back.position);
		if(GUI.Button(new Rect(posback.x - 80, (Screen.height - posback.y)-15, 160, 30), "back")) {
			mainMenu.ShowButtons();
			gameObject.SetActiveRecursively(false);
		}
	}
}

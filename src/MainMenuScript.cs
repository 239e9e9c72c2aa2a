/*
 * Runs the main menu. Awake sets the music volume from the user's settings. Start removes any
 * leftover music and, if no player is saved yet, opens user creation with the menu buttons hidden.
 * Most button handlers hide the buttons and load a scene through the preloader. Options swaps the
 * buttons for the options panel, and ShowButtons brings them back.
 */
using UnityEngine;

public class MainMenuScript : MonoBehaviour {
	
	
	public GameObject buttons_container;
	public GameObject buttons_manager;
	public GameObject preloader;
	public GameObject options;
	public CreateUserMenu createUserMenu;
	
	void Awake() {
		audio.volume = SetupGameComponents.GetCurrentUserKeyFloat("sound_music");
	}
	
	void Start()
	{
		Screen.showCursor = true;
		
		GameObject m = GameObject.FindGameObjectWithTag("mainMusic");
		
		if(m!=null)
		m.GetComponent<GameMusicSingleton>().DestroyMe();
		
		// The "players" value is split on '#'. Fewer than two parts, as with any value containing
		// no '#', counts as no saved player.
		if(PlayerPrefs.GetString("players").Split("#"[0]).Length<2)
		{
		    createUserMenu.Open(CreateUserMode.NEW,false,-1);
			
			// The menu buttons are hidden so they can't be used while the create-user menu is
			// open.
			buttons_manager.SetActiveRecursively(false);
			buttons_container.SetActiveRecursively(false);
		}
	}
	
	void Update() {}
	
	public void Play(bool val)
	{
		LoadNext("LevelSelect");
	}
	public void HowToPlay(bool val)
	{
		LoadNext("HowToPlay");
	}
	public void Achievements(bool val)
	{
		LoadNext("Achievements");
	}
	public void Credits(bool val)
	{
		LoadNext("Credits");
	}
	public void Quit(bool val)
	{
		Application.Quit();
	}
	public void Options(bool val)
	{
		buttons_manager.SetActiveRecursively(false);
		buttons_container.SetActiveRecursively(false);
		options.SetActiveRecursively(true);
	}
	
	private void ShowPreloader()
	{
		buttons_manager.SetActiveRecursively(false);
		buttons_container.SetActiveRecursively(false);
		preloader.SetActiveRecursively(true);
	}
	
	public void ShowButtons()
	{
		buttons_container.SetActiveRecursively(true);
		buttons_manager.SetActiveRecursively(true);
	}
	
	private void LoadNext(string level)
	{
		// The buttons are hidden first so no other choice can start a second load. Then the target
		// scene is set before Load is called.
		ShowPreloader();
		TotemPreloader tp = preloader.GetComponent<TotemPreloader>();
		tp.levelToLoad = level;
		tp.Load();
	}
}

/*
 * Shows the level select window. Start reads the player's progress through SetupGameComponents:
 * the highest beaten mission index and two '#'-separated lists holding play counts and best times
 * per level. OnGUI draws a window with two tabs; the mission tab lays out one tile per entry in
 * tex_mission_solved. Tiles index the progress arrays and tex_mission_locked by level, so these
 * must have at least as many entries. Clicking an unlocked tile starts the preloader for that
 * mission's scene.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LevelSelectScript : MonoBehaviour {
	
	public Transform startPosition;
	
	public GUISkin skin;
	
	/// <summary>
	/// Levels with an index up to and including this value are unlocked. A value of 2 opens Level 1
	/// to Level 3.
	/// </summary>
	private int cPlayer_lvlbeat_mission_max;
	private int [] cPlayer_lvl_mission_timesplayed;
	private float [] cPlayer_lvl_mission_besttime;
	
	private Texture tex_locked;
	public Texture[] tex_mission_solved;
	public Texture[] tex_mission_locked;
	
	private Vector2 levels_scroll = Vector2.zero;
	public TotemPreloader preloader;
	private bool isLoading = false;
	private LSPANEL currentPanel;
	
	// Use this for initialization
	void Start () {
		audio.volume = SetupGameComponents.GetCurrentUserKeyFloat("sound_music");	
		audio.Play();
		Screen.showCursor = true;
		
		GameObject m = GameObject.FindGameObjectWithTag("mainMusic");
		
		if(m!=null)
		m.GetComponent<GameMusicSingleton>().DestroyMe();
		
		tex_locked = Resources.Load("levels/locked",typeof(Texture)) as Texture;
		
		// load some variables
		cPlayer_lvlbeat_mission_max = SetupGameComponents.GetCurrentUserKeyInt("levels_mission_beat_max");
		// "#"[0] is the char '#'. Each part must parse with Convert.ToInt32, and the best times
		// must parse with Convert.ToSingle.
		string[] splittedTd = SetupGameComponents.GetCurrentUserKeyString("levels_mission_timesplayed").Split("#"[0]);
		cPlayer_lvl_mission_timesplayed = new int[splittedTd.Length];
		for( int i = 0 ; i < splittedTd.Length ; i ++ ){ cPlayer_lvl_mission_timesplayed[i] = System.Convert.ToInt32(splittedTd[i]); }
		
		string[] splittedBt = SetupGameComponents.GetCurrentUserKeyString("levels_mission_time_offlinebest").Split("#"[0]);
		cPlayer_lvl_mission_besttime = new float[splittedBt.Length];
		for( int i = 0 ; i < cPlayer_lvl_mission_besttime.Length ; i ++ ){ cPlayer_lvl_mission_besttime[i] = System.Convert.ToSingle(splittedBt[i]); }
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	//GUI
	void OnGUI()
	{
		GUI.skin = skin;
		
		if(isLoading) return;
		
		Vector3 pos = GameObject.FindGameObjectWithTag("MainCamera").camera.WorldToScreenPoint(startPosition.position);
		// The 800x600 window is centred on startPosition's screen point, with y flipped for GUI
		// coordinates.
		GUI.Window (7, new Rect (pos.x - 400, Screen.height - pos.y - 300, 800, 600), MainWindow, "Level Select");
	}
	
	
	protected void MainWindow(int windowID) {
		
		GUI.Box(new Rect(10,40 + 20,180,55 + 440),new GUIContent());
		
		// Regular Levels
		GUI.Box(new Rect(200,37,590,553),new GUIContent());
		
		
		// Main
		if(currentPanel == LSPANEL.MISSION)
		GUI.Label(new Rect(15,65,170,36),"Main Levels",skin.GetStyle("label_fakebt"));
		else		
		if(GUI.Button(new Rect(15,65,170,36),"Main Levels"))
		{
			currentPanel = LSPANEL.MISSION;	
		}
		
		// DLC
		if(currentPanel == LSPANEL.DLC)
		GUI.Label(new Rect(15,105,170,36),"DLC Packs",skin.GetStyle("label_fakebt"));
		else		
		if(GUI.Button(new Rect(15,105,170,36),"DLC Packs"))
		{
			currentPanel = LSPANEL.DLC;	
		}
		
		if(currentPanel == LSPANEL.MISSION)
		{
		// The content height is the number of rows times 138. With 10 levels there are 3 rows,
		// giving a height of 414.
		levels_scroll = GUI.BeginScrollView(new Rect(205,42,580,543),levels_scroll,new Rect(0,0,560,Mathf.Ceil(tex_mission_solved.Length/4f)*138));
		float xpos = 0;
		float ypos = 0;
		for(int i = 0; i< tex_mission_solved.Length ; i++ )
		{
			// Tiles sit at x 0, 138, 276 and 414. The next step reaches 552, which wraps, so a row
			// holds four tiles.
			if(xpos>=415)
			{
				xpos = 0;
				ypos+=138;
			}
			
			DrawLevelData(xpos,ypos,"Mission Level",i,LSLTYPE.MISSION,null,null);
			
			xpos+=138;
		}
		GUI.EndScrollView();
		}
		else
		GUI.Label(new Rect(205,42,580,543),"Downloadable Content will be available (for free) on the next update. Check www.gamesite.example for details.");
		
		
		if(GUI.Button(new Rect(635, 8, 155, 20), "back to Main Menu")) {
			preloader.levelToLoad = "MainMenu";
			preloader.gameObject.SetActiveRecursively(true);
			preloader.Load();
			isLoading = true;
		}
	}
	
	protected bool DrawLevelData(float xpos, float ypos, string levelName, int levelNum, LSLTYPE levelType, Texture screenCap_normal, Texture screenCap_unsolved)
	{
		GUI.BeginGroup(new Rect(xpos,ypos,134,134),new GUIContent());
		
		GUI.Box(new Rect(0,0,134,134),"Level " + (levelNum+1),skin.GetStyle("box_level"));
		// screenshot
		Texture tex = (cPlayer_lvlbeat_mission_max >= levelNum) ? tex_mission_solved[levelNum] : tex_mission_locked[levelNum];
		GUI.DrawTexture(new Rect(1,15,132,74),tex,ScaleMode.ScaleAndCrop);
		
		
		if(cPlayer_lvlbeat_mission_max < levelNum)
		{
			GUI.DrawTexture(new Rect(51,36,32,32),tex_locked);	
		}
		
		// The best time is rounded to one decimal, so 12.345 shows as 12.3. A value of zero or
		// less shows "-".
		GUI.Label(new Rect(4,93,126,15),"Best time: " + ((cPlayer_lvl_mission_besttime[levelNum] > 0) ? ((Mathf.Round(cPlayer_lvl_mission_besttime[levelNum] * 10)/10) + "") : "-"),skin.GetStyle("label_level"));
		GUI.Label(new Rect(4,112,126,15),"Play count: " + ((cPlayer_lvl_mission_timesplayed[levelNum] > 0) ? (cPlayer_lvl_mission_timesplayed[levelNum] + "") : "0"),skin.GetStyle("label_level"));
		
		// This blank-styled button is drawn last and covers the whole tile, so a click anywhere on
		// the tile counts.
		if(GUI.Button(new Rect(0,0,133,133),new GUIContent(),skin.GetStyle("blankButton")))
		{
			Debug.LogWarning("CLICKED " + levelNum);
			if(cPlayer_lvlbeat_mission_max >= levelNum)
			{
				// Scene names use the zero-based index, so the tile labelled "Level 3" loads
				// "mission2".
				preloader.levelToLoad = "mission" + levelNum;
				preloader.gameObject.SetActiveRecursively(true);
				preloader.Load();
				
				isLoading = true;
			}
		}
		
		
		GUI.EndGroup();
		
		return true;
	}
}

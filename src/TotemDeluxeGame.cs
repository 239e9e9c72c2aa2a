/*
 * Runs one level of a block-removal puzzle: the player clicks tagged blocks to destroy them,
 * explosive blocks also push nearby bodies, and the level is won once the block count reaches zero
 * and the idols have stayed nearly still for over a second. Update drives the frame in a fixed
 * order: delayed music start, pause toggling, camera follow, click handling, then a state chain
 * from playing to win-checking to won, or to game over once IdolTouchGround is called. Wins and
 * losses update per-user mission statistics through SetupGameComponents and may unlock
 * achievements before the next scene loads asynchronously. Pausing zeroes Time.timeScale, blurs
 * the camera and makes OnGUI draw the pause buttons.
 */
using UnityEngine;
using System.Collections;

public class TotemDeluxeGame : MonoBehaviour {
	
	/// <summary>
	/// Number of Update frames after a destroyed block during which further clicks are ignored;
	/// copied into destroy_delay and counted down there.
	/// </summary>
	protected const int DESTROY_DELAY = 15;
	
	private GameObject[] idols;
	/// <summary>
	/// Destroy blocks first, then explosive, then persistent; entries become null once destroyed
	/// and are skipped by GetHighestIdolTransform.
	/// </summary>
	private GameObject[] blocks;
	private GameObject[] destroyBlocks;
	private GameObject[] explosiveBlocks;
	private GameObject[] hardBlocks;
	
	public GUIText hud_blocksToDestroy;
	public GUIText hud_currentLevel;
	public GUIText hud_currentTime;
	public GameObject hud_paused;
	
	/// <summary>
	/// Edge flag so a held Fire1 axis acts at most once until it is released.
	/// </summary>
	protected bool firedown;
	
	public AudioClip[] music;
	public int thisSong_id;
	private AudioSource audioSource;
	public AudioSource explode_normal;
	public AudioSource explode_red;
	public AudioSource gsound_over;
	public AudioSource gsound_won;
	
	protected static float lastSong_time;
	protected static int lastSong_id = 0;
	
	protected int destroy_delay;
	
	public Texture2D[] cursor_textures;
	
	public GameObject explosionc_red;
	public GameObject explosionc_white;
	public GameObject checking_game;
	
	public PackedSprite gameOver_sprite;
	public PackedSprite gameWon_sprite;
	
	/// <summary>
	/// gameWonCheck is raised when blocksLeft reaches zero, gameWon once the idols have settled,
	/// gameOver when an idol touches ground.
	/// </summary>
	protected bool gameOver;
	protected bool gameWonCheck;
	protected bool gameWon;
	/// <summary>
	/// Each timer accumulates Time.deltaTime in its state and is set to -100 after firing so the
	/// scene load cannot start twice.
	/// </summary>
	protected float gameOverDelay;
	protected float gameWonCheckDelay;
	protected float gameWonDelay;
	
	public string nextLevel;
	public int level_number;
	public TotemLevelType level_type;
	public int bg_select;
	/// <summary>
	/// When set, the camera target also considers blocks, not just idols.
	/// </summary>
	public bool calcCamHeightWithBlocks;
	/// <summary>
	/// Raises the idol speed threshold for winning from 0.3 to 2.4.
	/// </summary>
	public bool permissiveVictory;
	
	protected GameObject _mainCam;
	protected GameObject _bgobj;
	
	protected float recheckf;
	
	protected bool paused;
	protected bool pauseKeyDown;
	
	private Texture bt_unpauseTex;
	private Texture bt_unpauseTex_over;
	private Texture bt_restartTex;
	private Texture bt_restartTex_over;
	private Texture bt_quitTex;
	private Texture bt_quitTex_over;
	
	protected GameObject musicSingleton;
	protected GameMusicSingleton musicSingletonComp;
	
	protected float levelTime;
	protected bool cheatKeyDown;
	
	/// <summary>
	/// Target count set per level and copied into blocksLeft at Start; the HUD shows blocksLeft.
	/// </summary>
	public int blocksToDestroy = 1;
	protected int blocksLeft = 1;
	
	/// <summary>
	/// The camera never goes below this default height, and the background offset is measured from
	/// these two positions.
	/// </summary>
	protected Vector3 _defaultCamPos = new Vector3(0f, 9.5f, -20f);
	protected Vector3 _defaultBgPos = new Vector3(0f, 17f, 2f);
	
	/// <summary>
	/// Counts down in Update; at zero InitMusic runs and the value becomes -10 so it never runs
	/// again.
	/// </summary>
	protected int musicDelayFrames = 10;
	protected float sound_efx_volume = 0.1f;
	
	public bool gamePaused
	{
		get { return paused; }
	}
	
	/// <summary>
	/// Blocks and idols are gathered once here, so objects created later are not tracked.
	/// </summary>
	void Start ()
	{
		hud_paused.active = false;
		Debug.Log(Time.fixedDeltaTime);
		// The system cursor is hidden because OnGUI draws its own.
		Screen.showCursor = false;
		
		sound_efx_volume = SetupGameComponents.GetCurrentUserKeyFloat("sound_efx");
		
		populateBlocks();
		idols = GameObject.FindGameObjectsWithTag("idol");
		
		blocksLeft = blocksToDestroy;
		hud_currentLevel.text = level_number.ToString();
		
		_mainCam = GameObject.FindGameObjectWithTag("MainCamera");
		_bgobj = GameObject.Find("___bg");
		
		bt_unpauseTex = Resources.Load("unpause_n", typeof(Texture)) as Texture;
		bt_unpauseTex_over = Resources.Load("unpause_over", typeof(Texture)) as Texture;
		bt_restartTex = Resources.Load("restart_n", typeof(Texture)) as Texture;
		bt_restartTex_over = Resources.Load("restart_over", typeof(Texture)) as Texture;
		bt_quitTex = Resources.Load("quit_n", typeof(Texture)) as Texture;
		bt_quitTex_over = Resources.Load("quit_over", typeof(Texture)) as Texture;
	}
	
	/// <summary>
	/// Picks a track and restarts playback only if it differs from lastID on the persistent music
	/// object, so the same song carries on across levels that map to it. Mission levels map by
	/// number: level 10 gives 0, 11 gives 1, 30 gives 2, 39 gives 3; other levels use thisSong_id.
	/// </summary>
	protected void InitMusic()
	{
		musicSingleton = GameObject.FindGameObjectWithTag("mainMusic");
		musicSingletonComp = musicSingleton.GetComponent<GameMusicSingleton>();
		
		int songId = 0;
		
		if (level_type == TotemLevelType.MISSION)
		{
			if (level_number > 38)
				songId = 3;
			else if (level_number > 28)
				songId = 2;
			else if (level_number > 10)
				songId = 1;
			else
				songId = 0;
		}
		else
		{
			songId = thisSong_id;
		}
		
		if (songId != musicSingletonComp.lastID)
		{
			Debug.Log(songId + " " + musicSingletonComp.lastID);
			musicSingletonComp.audio.clip = music[songId];
			musicSingletonComp.audio.loop = true;
			musicSingletonComp.audio.volume = 0.1f;
			musicSingletonComp.audio.Play();
			musicSingletonComp.lastID = songId;
		}
		
		// Replaces the 0.1 set above with the user's saved music volume.
		musicSingletonComp.audio.volume = SetupGameComponents.GetCurrentUserKeyFloat("sound_music");
	}
	
	protected void populateBlocks()
	{
		destroyBlocks = GameObject.FindGameObjectsWithTag("destroyBlock");
		explosiveBlocks = GameObject.FindGameObjectsWithTag("explosiveBlock");
		hardBlocks = GameObject.FindGameObjectsWithTag("persistentBlock");
		
		// Example: 3 destroy, 2 explosive and 4 persistent blocks give 9 slots, explosive starting
		// at 3 and persistent at 5.
		blocks = new GameObject[destroyBlocks.Length + explosiveBlocks.Length + hardBlocks.Length];
		
		int explosiveOffset = destroyBlocks.Length;
		int hardOffset = explosiveBlocks.Length + destroyBlocks.Length;
		
		destroyBlocks.CopyTo(blocks, 0);
		explosiveBlocks.CopyTo(blocks, explosiveOffset);
		hardBlocks.CopyTo(blocks, hardOffset);
	}
	
	void Update ()
	{
		if (musicDelayFrames > 0)
		{
			musicDelayFrames--;
			if (musicDelayFrames == 0)
			{
				InitMusic();
				musicDelayFrames = -10;
			}
		}
		
		// The pause key is read before the paused return below, so it still works while paused;
		// pauseKeyDown makes a held key toggle only once.
		if (Input.GetAxis("PauseKey").Equals(1f) && !pauseKeyDown)
		{
			PauseGame(!paused);
			pauseKeyDown = true;
		}
		else if (!Input.GetAxis("PauseKey").Equals(1f))
		{
			pauseKeyDown = false;
		}
		
		if (paused)
			return;
		
		UpdateCameraPosition();
		
		// The clock stops once win-checking begins, so the settle wait is not counted in the final
		// time.
		if (!gameWonCheck)
			levelTime += Time.deltaTime;
		
		hud_currentTime.text = Mathf.Floor(levelTime).ToString();
		
		// Keeps both end-of-level sprites at the camera's height.
		Vector3 spritePos = gameOver_sprite.gameObject.transform.position;
		spritePos.y = _mainCam.transform.position.y;
		gameOver_sprite.gameObject.transform.position = spritePos;
		gameWon_sprite.gameObject.transform.position = spritePos;
		
		hud_blocksToDestroy.text = blocksLeft.ToString();
		
		if (destroy_delay > 0)
			destroy_delay--;
		
		if (Input.GetAxis("Fire1").Equals(1f) && !firedown && destroy_delay <= 0 && !gameOver && !gameWonCheck)
		{
			Ray ray = Camera.mainCamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			
			if (Physics.Raycast(ray, out hit, 100f))
			{
				// Parts tagged _child resolve to their parent, so the whole block is removed.
				if (hit.collider.gameObject.tag == "explosiveBlock" || hit.collider.gameObject.tag == "explosiveBlock_child")
				{
					GameObject block = hit.collider.gameObject;
					if (hit.collider.gameObject.tag == "explosiveBlock_child")
						block = hit.collider.gameObject.transform.parent.gameObject;
					
					Vector3 effectPos = block.transform.position;
					// z of -5 places the effect in front of the blocks.
					effectPos.z = -5f;
					
					GameObject effect = Instantiate(explosionc_red, effectPos, Quaternion.identity) as GameObject;
					SelfDestruct selfDestruct = effect.GetComponent<SelfDestruct>();
					selfDestruct.destroy = true;
					InflateSprite inflate = effect.GetComponent<InflateSprite>();
					inflate.inflate = true;
					
					PackedSprite sprite = block.GetComponent<PackedSprite>();
					// Example: a 2 by 1 sprite gives radius 3 and magnitude 1001.
					float radius = sprite.width + sprite.height;
					float magnitude = sprite.width * sprite.height * 500.5f;
					// Position is taken before Destroy and passed to ExplodeAtPoint.
					Vector3 blockPos = block.transform.position;
					
					explode_red.gameObject.transform.position = block.transform.position;
					explode_red.volume = sound_efx_volume;
					explode_red.Play();
					
					Destroy(block);
					ExplodeAtPoint(blockPos, magnitude, radius);
					
					blocksLeft--;
					destroy_delay = DESTROY_DELAY;
				}
				else if (hit.collider.gameObject.tag == "destroyBlock" || hit.collider.gameObject.tag == "destroyBlock_child")
				{
					GameObject block = hit.collider.gameObject;
					if (hit.collider.gameObject.tag == "destroyBlock_child")
						block = hit.collider.gameObject.transform.parent.gameObject;
					
					Vector3 effectPos = block.transform.position;
					effectPos.z = -5f;
					
					GameObject effect = Instantiate(explosionc_white, effectPos, Quaternion.identity) as GameObject;
					SelfDestruct selfDestruct = effect.GetComponent<SelfDestruct>();
					selfDestruct.destroy = true;
					InflateSprite inflate = effect.GetComponent<InflateSprite>();
					inflate.inflate = true;
					
					explode_normal.gameObject.transform.position = block.transform.position;
					explode_normal.volume = sound_efx_volume;
					explode_normal.Play();
					
					Destroy(block);
					
					blocksLeft--;
					destroy_delay = DESTROY_DELAY;
				}
			}
			
			// Set even when the ray hits nothing, so a held button needs a release before the next
			// click.
			firedown = true;
		}
		else if (!Input.GetAxis("Fire1").Equals(1f))
		{
			firedown = false;
		}
		
		// Game over reloads the current scene after two seconds unless the level was already won.
		if (gameOver && !gameWon)
		{
			gameOverDelay += Time.deltaTime;
			if (gameOverDelay >= 2f)
			{
				gameOverDelay = -100f;
				StartCoroutine(LoadLevel(Application.loadedLevelName));
			}
		}
		else if (!gameOver && !gameWonCheck && blocksLeft <= 0)
		{
			// Shows the checking indicator while waiting for the idols to settle.
			checking_game.active = true;
			gameWonCheck = true;
		}
		else if (gameWonCheck && !gameWon)
		{
			bool idolsStill = true;
			// Speed threshold is 0.3, or 2.4 with permissiveVictory.
			float tolerance = 1f;
			if (permissiveVictory)
				tolerance = 8f;
			
			foreach (GameObject idol in idols)
			{
				if (Mathf.Abs(idol.rigidbody.velocity.magnitude) > 0.3f * tolerance)
				{
					idolsStill = false;
					break;
				}
			}
			
			// The delay is not reset when an idol moves, so the second of stillness need not be
			// continuous.
			if (idolsStill)
				gameWonCheckDelay += Time.deltaTime;
			
			if (gameWonCheckDelay > 1f)
			{
				gameWon_sprite.Hide(false);
				gameWon_sprite.PlayAnim(0);
				gsound_won.volume = sound_efx_volume;
				gsound_won.Play();
				checking_game.active = false;
				gameWon = true;
				
				float finalTime = levelTime;
				
				if (level_type == TotemLevelType.MISSION)
				{
					// Mission statistics are indexed by level_number - 1.
					SetupGameComponents.SetCurrentUserMissionPlayTimes(level_number - 1, SetupGameComponents.GetCurrentUserMissionPlayTimes(level_number - 1) + 1);
					SetupGameComponents.SetCurrentUserMissionTimesWon(level_number - 1, SetupGameComponents.GetCurrentUserMissionTimesWon(level_number - 1) + 1);
					SetupGameComponents.SetCurrentUserKeyInt("levels_mission_allplayed", SetupGameComponents.GetCurrentUserKeyInt("levels_mission_allplayed") + 1);
					SetupGameComponents.SetCurrentUserKeyInt("levels_mission_allwon", SetupGameComponents.GetCurrentUserKeyInt("levels_mission_allwon") + 1);
					
					float record = SetupGameComponents.GetCurrentUserMissionRecord(level_number - 1);
					// Only a lower time replaces the stored record.
					if (finalTime < record)
						SetupGameComponents.SetCurrentUserMissionRecord(level_number - 1, finalTime);
					
					if (SetupGameComponents.GetCurrentUserKeyInt("levels_mission_beat_max") < level_number)
						SetupGameComponents.SetCurrentUserKeyInt("levels_mission_beat_max", level_number);
					
					if (SetupGameComponents.GetCurrentUserKeyInt("levels_mission_allwon") >= 200)
						AchievementsSingleton.DoAchievement(6);
					
					if (level_number == 50)
						AchievementsSingleton.DoAchievement(0);
					
					if (SetupGameComponents.GetCurrentUserMissionTimesWon(level_number - 1) >= 10)
						AchievementsSingleton.DoAchievement(9);
					
					if (finalTime >= 300f)
						AchievementsSingleton.DoAchievement(8);
					
					// Entries are split on '#' and each must convert to at least 2;
					// System.Convert.ToInt32 throws on a non-numeric entry.
					string[] timesWon = SetupGameComponents.GetCurrentUserKeyString("levels_mission_timeswon").Split(new char[] { '#' });
					bool allWonTwice = true;
					foreach (string times in timesWon)
					{
						if (System.Convert.ToInt32(times) < 2)
						{
							allWonTwice = false;
							break;
						}
					}
					
					if (allWonTwice)
						AchievementsSingleton.DoAchievement(1);
					
					if (level_number == 10 && finalTime <= 25f)
						AchievementsSingleton.DoAchievement(2);
					
					if (level_number == 35 && finalTime <= 35f)
						AchievementsSingleton.DoAchievement(3);
					
					if (level_number == 41 && finalTime <= 9f)
						AchievementsSingleton.DoAchievement(4);
					
					if (level_number == 48 && finalTime <= 60f)
						AchievementsSingleton.DoAchievement(5);
				}
			}
		}
		else if (gameWon && !gameOver)
		{
			Debug.Log(gameWonDelay);
			gameWonDelay += Time.deltaTime;
			// After three seconds of the win display, nextLevel is loaded.
			if (gameWonDelay >= 3f)
			{
				StartCoroutine(LoadLevel());
				gameWonDelay = -100f;
			}
		}
	}
	
	/// <summary>
	/// The argument is not read: the branch follows the current paused value, so each call flips
	/// the state. Unpausing removes the blur, restores timeScale and resumes music; pausing does
	/// the reverse.
	/// </summary>
	public void PauseGame(bool pause)
	{
		if (paused)
		{
			BlurEffect blur = _mainCam.GetComponent<BlurEffect>();
			Destroy(blur);
			Time.timeScale = 1f;
			musicSingleton = GameObject.FindGameObjectWithTag("mainMusic");
			musicSingletonComp = musicSingleton.GetComponent<GameMusicSingleton>();
			musicSingletonComp.audio.Play();
			Debug.Log("UNPAUSELOL");
			hud_paused.active = false;
		}
		else
		{
			_mainCam.AddComponent<BlurEffect>();
			Time.timeScale = 0f;
			musicSingleton = GameObject.FindGameObjectWithTag("mainMusic");
			musicSingletonComp = musicSingleton.GetComponent<GameMusicSingleton>();
			musicSingletonComp.audio.Pause();
			Debug.Log("PAUSELOL");
			hud_paused.active = true;
		}
		
		paused = !paused;
	}
	
	/// <summary>
	/// Bodies with a rigidbody get the force directly; idol colliders without one push their
	/// parent, and pushedIdols ensures an idol with several colliders in range is pushed once.
	/// </summary>
	protected void ExplodeAtPoint(Vector3 pos, float mag, float radius)
	{
		ArrayList pushedIdols = new ArrayList();
		Collider[] colliders = Physics.OverlapSphere(pos, radius);
		
		foreach (Collider col in colliders)
		{
			if (!col)
				continue;
			
			if (col.rigidbody)
			{
				col.rigidbody.AddExplosionForce(mag, pos, radius);
			}
			else if (col.tag == "idolCollider")
			{
				bool alreadyPushed = false;
				foreach (Object obj in pushedIdols)
				{
					if (col.transform.parent.gameObject == (obj as GameObject))
					{
						alreadyPushed = true;
						break;
					}
				}
				
				if (!alreadyPushed)
				{
					pushedIdols.Add(col.transform.parent.gameObject);
					col.transform.parent.rigidbody.AddExplosionForce(mag, pos, radius);
				}
			}
		}
	}
	
	void OnGUI()
	{
		if (paused)
		{
			Vector3 mousePos = Input.mousePosition;
			// Input's origin is bottom-left while GUI's is top-left, so y is flipped before hover
			// tests.
			mousePos.y = Screen.height - mousePos.y;
			
			Rect restartRect = new Rect(Screen.width / 2f - 129f, Screen.height / 2f + 40f, 128f, 64f);
			Rect quitRect = new Rect(Screen.width / 2f + 1f, Screen.height / 2f + 40f, 128f, 64f);
			
			GUIContent quitContent, restartContent;
			
			if (restartRect.Contains(mousePos))
				restartContent = new GUIContent(bt_restartTex_over);
			else
				restartContent = new GUIContent(bt_restartTex);
			
			if (quitRect.Contains(mousePos))
				quitContent = new GUIContent(bt_quitTex_over);
			else
				quitContent = new GUIContent(bt_quitTex);
			
			if (GUI.Button(restartRect, restartContent, GUIStyle.none))
			{
				// Restart and quit unpause first so timeScale is back to 1 before loading.
				PauseGame(!paused);
				StartCoroutine(LoadLevel(Application.loadedLevelName));
			}
			
			if (GUI.Button(quitRect, quitContent, GUIStyle.none))
			{
				PauseGame(!paused);
				StartCoroutine(LoadLevel("LevelSelect"));
			}
			
			Rect unpauseRect = new Rect(Screen.width / 2f - 128f, Screen.height / 2f - 32f, 256f, 64f);
			GUIContent unpauseContent;
			
			if (unpauseRect.Contains(mousePos))
				unpauseContent = new GUIContent(bt_unpauseTex_over);
			else
				unpauseContent = new GUIContent(bt_unpauseTex);
			
			if (GUI.Button(unpauseRect, unpauseContent, GUIStyle.none))
			{
				PauseGame(!paused);
			}
		}
		
		// Second cursor texture shows while the click cooldown runs.
		Texture2D cursor = destroy_delay > 0 ? cursor_textures[1] : cursor_textures[0];
		GUI.DrawTexture(new Rect(Input.mousePosition.x, Screen.height - Input.mousePosition.y, 32f, 32f), cursor, ScaleMode.ScaleToFit, true);
	}
	
	/// <summary>
	/// Follows the highest idol (or block) by letting the mouse height steer the camera between the
	/// default height and four units below that target, capped at y 44, then eases toward it.
	/// </summary>
	protected void UpdateCameraPosition()
	{
		Transform highest = GetHighestIdolTransform();
		
		// No target: ease back to the default camera and snap the background to its default.
		if (highest == null)
		{
			_mainCam.transform.position = Vector3.Lerp(_mainCam.transform.position, _defaultCamPos, Time.deltaTime * 2f);
			_bgobj.transform.position = _defaultBgPos;
			return;
		}
		
		// Example: on a 1000-pixel screen the mouse height is clamped to 200..700.
		float lowLimit = Screen.height * 0.2f;
		float highLimit = Screen.height * 0.7f;
		
		float mouseY = Mathf.Max(lowLimit, Input.mousePosition.y);
		mouseY = Mathf.Min(highLimit, mouseY);
		
		float topY = Mathf.Min(44f, highest.position.y);
		
		// The result is floored at the default height, so the camera never sinks below it.
		float camY = CoreMath.TranslateScale(lowLimit, highLimit, mouseY, _defaultCamPos.y, topY - 4f);
		camY = Mathf.Max(_defaultCamPos.y, camY);
		
		Vector3 camPos = _mainCam.transform.position;
		camPos.y = camY;
		_mainCam.transform.position = Vector3.Lerp(_mainCam.transform.position, camPos, Time.deltaTime * 2f);
		
		// Background moves at two-thirds of the camera offset: camera at 15.5 is 6 above default,
		// giving background y 21.
		float bgY = _defaultBgPos.y + (_mainCam.transform.position.y - _defaultCamPos.y) / 1.5f;
		Vector3 bgPos = _bgobj.transform.position;
		bgPos.y = bgY;
		_bgobj.transform.position = bgPos;
	}
	
	/// <summary>
	/// Returns the transform with the greatest y among idols, and among surviving blocks too when
	/// calcCamHeightWithBlocks is set; destroyed blocks compare equal to null and are skipped.
	/// </summary>
	protected Transform GetHighestIdolTransform()
	{
		Transform highest = null;
		
		if (idols[0].transform == null && !calcCamHeightWithBlocks)
			return highest;
		
		for (int i = 0; i < idols.Length; i++)
		{
			if (highest == null)
				highest = idols[i].transform;
			else if (idols[i].transform.position.y > highest.position.y)
				highest = idols[i].transform;
		}
		
		if (calcCamHeightWithBlocks)
		{
			for (int i = 0; i < blocks.Length; i++)
			{
				if (blocks[i] == null)
					continue;
				
				if (blocks[i].transform == null)
					continue;
				
				if (blocks[i].transform.position.y > highest.position.y)
					highest = blocks[i].transform;
			}
		}
		
		return highest;
	}
	
	/// <summary>
	/// Receives an idol's collider child. The death animation plays once per idol; after a win
	/// nothing else happens, and loss statistics and sound run only on the first call.
	/// </summary>
	public void IdolTouchGround(GameObject idolcollider)
	{
		TotIdol idol = idolcollider.transform.parent.gameObject.GetComponent<TotIdol>();
		PackedSprite idolSprite = idolcollider.transform.parent.gameObject.GetComponent<PackedSprite>();
		
		if (!idol.dead)
		{
			idolSprite.PlayAnim(0);
			idol.dead = true;
		}
		
		if (gameWon)
			return;
		
		if (!gameOver)
		{
			if (level_type == TotemLevelType.MISSION)
			{
				SetupGameComponents.SetCurrentUserMissionPlayTimes(level_number - 1, SetupGameComponents.GetCurrentUserMissionPlayTimes(level_number - 1) + 1);
				SetupGameComponents.SetCurrentUserMissionTimesLost(level_number - 1, SetupGameComponents.GetCurrentUserMissionTimesLost(level_number - 1) + 1);
				SetupGameComponents.SetCurrentUserKeyInt("levels_mission_allplayed", SetupGameComponents.GetCurrentUserKeyInt("levels_mission_allplayed") + 1);
				SetupGameComponents.SetCurrentUserKeyInt("levels_mission_alllost", SetupGameComponents.GetCurrentUserKeyInt("levels_mission_alllost") + 1);
				
				if (SetupGameComponents.GetCurrentUserKeyInt("levels_mission_alllost") >= 100)
					AchievementsSingleton.DoAchievement(7);
			}
			
			gameOver_sprite.Hide(false);
			gameOver_sprite.PlayAnim(0);
			gsound_over.volume = sound_efx_volume;
			gsound_over.Play();
		}
		
		gameOver = true;
	}
	
	/// <summary>
	/// Unlike the click path, this decrement stops at zero.
	/// </summary>
	public void DestroyBlockTrigger(GameObject block)
	{
		Destroy(block);
		
		if (blocksLeft > 0)
			blocksLeft--;
	}
	
	/// <summary>
	/// Loads nextLevel asynchronously; used after a win.
	/// </summary>
	public IEnumerator LoadLevel()
	{
		AsyncOperation op = Application.LoadLevelAsync(nextLevel);
		yield return op;
	}
	
	/// <summary>
	/// Loads the named scene; used for restart, quit and game-over reload.
	/// </summary>
	public IEnumerator LoadLevel(string level)
	{
		AsyncOperation op = Application.LoadLevelAsync(level);
		yield return op;
	}
}

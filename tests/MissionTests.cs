/*
 * Plays missions through their loaded scenes: it clicks blocks, moves the idol, presses keys and
 * counts frames, then checks the HUD text, sprites, sounds and the per-profile counters kept by
 * SetupGameComponents. Helpers chain into each other: Win clears the two blocks of mission0 and
 * waits for the "won" sprite, and TouchGround puts the idol at the origin. The later tests rely on
 * the timings that the first test pins down.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Playing, winning and losing a mission, pause, music and achievements, and the
// progress that lands in the current profile.
public class MissionTests : GameTest
{
	/// <summary>
	/// The base constructor runs first, so Alice is added to the fresh PlayerPrefs file and becomes
	/// the current profile for every test.
	/// </summary>
	public MissionTests() { SetupGameComponents.AddPlayerProfile("Alice"); }

	static AudioSource Music { get { return GameObject.FindGameObjectWithTag("mainMusic").GetComponent<AudioSource>(); } }

	static void ClearBlocks()
	{
		ClickObject("destroy");
		// The explosive block ignores a click made right after the first block goes; fifteen
		// frames is past the thirteen that the first test shows are enough.
		Run(15);
		ClickObject("explosive");
	}

	static void Win()
	{
		ClearBlocks();
		// Waits for at most 600 frames for the "won" sprite to show.
		for (int i = 0; i < 600 && Find<PackedSprite>("won").hidden; i++) Run(1);
	}

	static void TouchGround()
	{
		GameObject.Find("idol").transform.position = new Vector3(0, 0, 0);
		Run(1);
	}

	[Fact]
	public void ClickedBlocksAreDestroyedWithTheirEffectAndCounted()
	{
		Load("mission0");
		Assert.Contains("text hud_level: 1", Screen);
		Assert.Contains("text hud_blocks: 2", Screen);
		ClickObject("destroy");
		Assert.Null(GameObject.Find("destroy"));
		Assert.True(Find<AudioSource>("snd_explode").isPlaying);
		Assert.True(Find<InflateSprite>("explosion_white").inflate);
		Assert.Contains("text hud_blocks: 1", Screen);
		ClickObject("explosive");
		// The first click on the explosive block leaves it in place; only a click thirteen frames
		// later destroys it.
		Assert.NotNull(GameObject.Find("explosive"));
		Run(13);
		Vector3 idol = GameObject.Find("idol").transform.position;
		ClickObject("explosive");
		Assert.Null(GameObject.Find("explosive"));
		Assert.True(Find<AudioSource>("snd_explode_red").isPlaying);
		Assert.Contains("text hud_blocks: 0", Screen);
		// The explosion must push the idol, giving it a speed above 1 and a new position.
		Assert.True(GameObject.Find("idol").rigidbody.velocity.magnitude > 1f);
		Assert.NotEqual(idol, GameObject.Find("idol").transform.position);
		Run(48);
		Assert.NotNull(GameObject.Find("explosion_red"));
		Run(2);
		Assert.Null(GameObject.Find("explosion_white"));
		Assert.Null(GameObject.Find("explosion_red"));

		Input.Move(512, 50);
		GameObject.Find("idol").transform.position = new Vector3(0, 30, 0);
		Run(100);
		// With the idol raised to y = 30, the camera must follow above y = 20 within 100 frames.
		Assert.True(Camera.mainCamera.transform.position.y > 20f);
	}

	[Fact]
	public void AWinIsRecordedAndLoadsTheNextLevel()
	{
		// With 199 wins already counted, this win must unlock achievement 6 but not achievement 0.
		SetupGameComponents.SetCurrentUserKeyInt("levels_mission_allwon", 199);
		Load("mission0");
		Win();
		Assert.False(Find<PackedSprite>("won").hidden);
		Assert.True(Find<AudioSource>("snd_won").isPlaying);
		Assert.Equal(1, SetupGameComponents.GetCurrentUserMissionPlayTimes(0));
		Assert.Equal(1, SetupGameComponents.GetCurrentUserMissionTimesWon(0));
		Assert.Equal(1, SetupGameComponents.GetCurrentUserKeyInt("levels_mission_beat_max"));
		Assert.True(SetupGameComponents.GetCurrentUserMissionRecord(0) < 10f);
		Assert.True(SetupGameComponents.GetCurrentUserAchievement(6));
		Assert.False(SetupGameComponents.GetCurrentUserAchievement(0));
		Assert.True(GameObject.Find("achievement_popup").active);
		Assert.True(Find<Animation>("achievements").IsPlaying("achievements_show"));
		Run(149);
		// The next level loads between 149 and 151 frames after the win.
		Assert.Equal("mission0", Application.loadedLevelName);
		Run(2);
		Assert.Equal("mission1", Application.loadedLevelName);
		Assert.True(GameObject.Find("achievement_popup").active);
		Run(160);
		// The achievement popup survives the level load and is gone 160 frames later.
		Assert.False(GameObject.Find("achievement_popup") != null);
	}

	[Fact]
	public void TouchingTheGroundLosesOnceAndReloads()
	{
		SetupGameComponents.SetCurrentUserKeyInt("levels_mission_alllost", 99);
		Load("mission4");
		TouchGround();
		PackedSprite idol = Find<PackedSprite>("idol");
		// The stub's PlayAnim(int) stores the index as a string, so "0" means animation 0 was
		// played.
		Assert.Equal("0", idol.anim);
		Assert.True(Find<TotIdol>("idol").dead);
		Assert.False(Find<PackedSprite>("gameover").hidden);
		Assert.True(Find<AudioSource>("snd_over").isPlaying);
		Assert.Equal(1, SetupGameComponents.GetCurrentUserMissionTimesLost(4));
		Assert.Equal(1, SetupGameComponents.GetCurrentUserMissionPlayTimes(4));
		Assert.True(SetupGameComponents.GetCurrentUserAchievement(7));
		GameObject.Find("idol").transform.position = new Vector3(0, 5, 0);
		Run(5);
		TouchGround();
		// The stub's PlayAnim resets frame to 0, so a frame above 3 after the second touch shows
		// the death animation was not started again, and the loss is not counted twice.
		Assert.True(idol.frame > 3);
		Assert.Equal(1, SetupGameComponents.GetCurrentUserMissionTimesLost(4));
		Run(95);
		Assert.Equal("mission4", Application.loadedLevelName);
		Assert.False(Find<TotIdol>("idol").dead);
	}

	[Fact]
	public void PauseStopsTheGameAndItsButtonsWork()
	{
		Load("mission0", 12);
		Input.Key("PauseKey");
		Run(2);
		Assert.Equal(0f, Time.timeScale);
		Assert.False(Music.isPlaying);
		Assert.NotNull(Camera.mainCamera.GetComponent<BlurEffect>());
		Assert.True(GameObject.Find("hud_paused").active);
		ClickObject("destroy");
		// While paused, clicking a block must not destroy it.
		Assert.NotNull(GameObject.Find("destroy"));
		Click("unpause_n");
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Music.isPlaying);
		Assert.Null(Camera.mainCamera.GetComponent<BlurEffect>());
		Assert.False(GameObject.Find("hud_paused") != null);
		Input.Key("PauseKey");
		Run(2);
		Input.Key("PauseKey");
		// A second press of the pause key resumes the game.
		Run(2);
		Assert.Equal(1f, Time.timeScale);
		ClickObject("destroy");
		Input.Key("PauseKey");
		Run(2);
		Click("restart_n");
		Assert.Equal(1f, Time.timeScale);
		// Restart reloads the level, so the block destroyed before pausing is back.
		Assert.NotNull(GameObject.Find("destroy"));
		Input.Key("PauseKey");
		Run(2);
		Click("quit_n");
		Assert.Equal("LevelSelect", Application.loadedLevelName);
	}

	[Fact]
	public void TheLevelsSongStartsOnceAtTheProfilesVolume()
	{
		// The music volume is read from the profile key player_<name>_sound_music.
		PlayerPrefs.SetFloat("player_Alice_sound_music", 0.5f);
		Load("mission0", 10);
		AudioSource music = Music;
		Assert.True(music.isPlaying);
		Assert.Equal("song0", music.clip.name);
		Assert.Equal(0.5f, music.volume);
		Load("mission9", 12);
		// mission9 keeps the same music object, and "0 -1" must be logged only once across both
		// loads.
		Assert.Same(music, Music);
		Assert.Single(log.ToString().Split('\n'), l => l == "0 -1");
		Load("mission11", 12);
		// mission11 changes the clip on the same AudioSource to song1.
		Assert.Equal("song1", music.clip.name);
		Load("LevelSelect");
		Assert.Null(GameObject.FindGameObjectWithTag("mainMusic"));
	}

	[Fact]
	public void AchievementsScreenShowsEachStateAndGoesBack()
	{
		SetupGameComponents.SetCurrentUserAchievement(3, true);
		Load("Achievements");
		PackedSprite[] sprites = Enumerable.Range(0, SetupGameComponents.ACHIEVEMENT_COUNT).Select(i => Find<PackedSprite>("achievement" + i)).ToArray();
		Assert.All(sprites, s => Assert.True(s.paused));
		// Every achievement sprite is paused; only the earned one, 3, rests on frame 1.
		Assert.Equal(new[] { "3" }, sprites.Where(s => s.frame == 1).Select(s => s.anim));
		Click("back");
		Run(3);
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void ProgressBelongsToTheCurrentProfileOnly()
	{
		// Adding Bob makes him current, so the progress below is Bob's until Alice is switched
		// back.
		SetupGameComponents.AddPlayerProfile("Bob");
		Load("mission0");
		Win();
		float first = SetupGameComponents.GetCurrentUserMissionRecord(0);
		Assert.True(first < 10f);
		SetupGameComponents.SetCurrentUserMissionRecord(0, 0.1f);
		Load("mission0");
		TouchGround();
		Assert.Equal(2, SetupGameComponents.GetCurrentUserMissionPlayTimes(0));
		Assert.Equal(1, SetupGameComponents.GetCurrentUserKeyInt("levels_mission_alllost"));
		Load("mission0");
		Win();
		// A win slower than the stored 0.1 leaves the record alone.
		Assert.Equal(0.1f, SetupGameComponents.GetCurrentUserMissionRecord(0));
		Assert.Equal(2, SetupGameComponents.GetCurrentUserKeyInt("levels_mission_allwon"));

		SetupGameComponents.SwitchProfile("Alice");
		Assert.Equal(0, SetupGameComponents.GetCurrentUserMissionPlayTimes(0));
		// A mission that was never played reads float.MaxValue as its record.
		Assert.Equal(float.MaxValue, SetupGameComponents.GetCurrentUserMissionRecord(0));
		// Profile 2 (Bob) becomes Carol and keeps his three plays.
		Assert.True(SetupGameComponents.EditPlayerProfile("Carol", 2));
		SetupGameComponents.SwitchProfile("Carol");
		Assert.Equal(3, SetupGameComponents.GetCurrentUserMissionPlayTimes(0));
		SetupGameComponents.DeletePlayerProfile();
		Assert.Equal("#Alice", PlayerPrefs.GetString("players"));
		Assert.Equal(0, SetupGameComponents.GetCurrentUserKeyInt("levels_mission_allwon"));
		// Deleting the current profile also removes its own keys and makes Alice current again.
		Assert.False(PlayerPrefs.HasKey("player_Carol_levels_mission_timesplayed"));
	}
}

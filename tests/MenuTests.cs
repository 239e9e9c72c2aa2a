/*
 * Drives the menu scenes as a player would, by clicking GUI controls by their text and sprite
 * buttons by their object name, then checks the loaded level, the controls on screen and the
 * profile keys in PlayerPrefs. Profiles live in the string "players" as names each preceded by
 * '#', and "currentPlayer" holds a 1-based position in that list.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The start, the profiles, the menus and level select.
public class MenuTests : GameTest
{
	[Fact]
	public void StartShowsRegistrationAndThePreloaderLoadsTheMenu()
	{
		// Main reads its commands from the console, so the input is queued before the call.
		Console.SetIn(new StringReader("screen\nquit\n"));
		Program.Main(new string[0]);
		Assert.Contains("window \"Game Registration\"", log.ToString());
		Load("mainIntro", 3);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Contains("%0", log.ToString());
	}

	[Fact]
	public void FirstProfileIsCheckedCreatedAndMadeCurrent()
	{
		Load("MainMenu");
		Assert.True(Shows("NEW PLAYER PROFILE") && Shows("Alias:"));
		// With no profile yet, the main menu shows the creation form instead of the Play button.
		Assert.Null(GameObject.Find("Play"));
		// A field is clicked by its current text, so each retry names what was typed before.
		Type("", "ab");
		Click("CREATE");
		Assert.True(Shows("Error: The player profile name must be at least 3 characters long."));
		Type("ab", "a%b");
		Click("CREATE");
		Assert.True(Shows("Error: The player profile name must be alphanumeric (Letters, numbers and spaces allowed)."));
		Type("a%b", "Alice");
		Click("CREATE");
		Assert.Equal("#Alice", PlayerPrefs.GetString("players"));
		Assert.Equal(1, PlayerPrefs.GetInt("currentPlayer"));
		Assert.NotNull(GameObject.Find("Play"));
		Assert.False(Shows("CREATE"));
	}

	static void OpenProfiles()
	{
		ClickObject("Options");
		Run(6);
		Click("PLAYER PROFILES");
		Run(10);
	}

	[Fact]
	public void ProfilesAreListedSwitchedAddedRenamedAndDeleted()
	{
		SetupGameComponents.AddPlayerProfile("Alice");
		Load("MainMenu");
		OpenProfiles();
		Assert.True(Shows("OPTIONS - PLAYER PROFILES") && Shows("Alice") && !Shows("DELETE"));
		Click("NEW PROFILE");
		Type("", "Alice");
		Click("CREATE");
		Assert.True(Shows("Error: There is another profile name with the same name."));
		Type("Alice", "Bob");
		Click("CREATE");
		Assert.Equal("#Alice#Bob", PlayerPrefs.GetString("players"));
		Assert.NotNull(GameObject.Find("Play"));

		OpenProfiles();
		// The current profile (Bob, just created) is listed as a label, while the others are
		// buttons that switch to them.
		Assert.Equal("button", GUI.controls.First(c => c.text == "Alice").kind);
		Assert.Equal("label", GUI.controls.First(c => c.text == "Bob").kind);
		Click("Alice");
		Assert.Equal(1, PlayerPrefs.GetInt("currentPlayer"));
		Click("EDIT");
		// EDIT renames the current profile; renaming Alice to Bob must fail as a duplicate, and
		// Carol keeps Alice's place in the list.
		Type("Alice", "Bob");
		Click("EDIT");
		Assert.True(Shows("Error: There is another profile name with the same name."));
		Type("Bob", "Carol");
		Click("EDIT");
		Assert.Equal("#Carol#Bob", PlayerPrefs.GetString("players"));

		OpenProfiles();
		Click("DELETE");
		Assert.True(Shows("Delete profile 'Carol' ?"));
		Click("CANCEL");
		// The first DELETE opens the confirmation and the second confirms it.
		Click("DELETE");
		Click("DELETE");
		Assert.Equal("#Bob", PlayerPrefs.GetString("players"));
		Assert.Equal(1, PlayerPrefs.GetInt("currentPlayer"));
		Assert.False(Shows("DELETE"));

		// The test expects a control with empty text to lead back to the options page.
		Click("");
		Assert.True(Shows("PLAYER PROFILES"));
		Click("back");
		Assert.NotNull(GameObject.Find("Play"));
		Assert.False(Shows("back"));
	}

	[Fact]
	public void SpriteButtonsPlayTheirStatesAndSendTheirAction()
	{
		SetupGameComponents.AddPlayerProfile("Alice");
		Load("MainMenu");
		PackedSprite play = Find<PackedSprite>("Play");
		Vector3 p = Camera.mainCamera.WorldToScreenPoint(play.transform.position);
		Input.Move(p.x, UnityEngine.Screen.height - p.y);
		Run(2);
		Assert.Equal("over", play.anim);
		Input.Move(900, 700);
		Run(3);
		Assert.Equal("out", play.anim);
		// The stub moves a playing animation on one frame per engine frame, so three frames of
		// "out" give a frame above 1.
		Assert.True(play.frame > 1);
		ClickObject("Play", 1);
		Assert.Equal("pressed", play.anim);
		Run(1);
		// The release plays a frame after the press, while the level stays MainMenu until six
		// frames later.
		Assert.Equal("released", play.anim);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Run(6);
		Assert.Equal("LevelSelect", Application.loadedLevelName);

		Load("MainMenu");
		CoreSPackedButton credits = Find<CoreSPackedButton>("Credits");
		// With no variable to send and ShowPreloader as its function, the Credits button must
		// remove the menu instead of loading its own target.
		credits.send_variable = ButtonOutputInfo.NONE;
		credits.function_to_exec = "ShowPreloader";
		ClickObject("Credits");
		Run(6);
		Assert.Null(GameObject.Find("Play"));

		Load("MainMenu");
		ClickObject("Quit");
		Run(6);
		Assert.True(Application.isQuitting);
	}

	[Fact]
	public void LevelSelectShowsProgressLocksAndOpensMissions()
	{
		SetupGameComponents.AddPlayerProfile("Alice");
		// With beat_max 2, Level 3 opens mission2, while Level 4 stays locked and the level does
		// not change.
		SetupGameComponents.SetCurrentUserKeyInt("levels_mission_beat_max", 2);
		SetupGameComponents.SetCurrentUserMissionPlayTimes(1, 4);
		SetupGameComponents.SetCurrentUserMissionRecord(1, 12.34f);
		Load("LevelSelect");
		Assert.Equal(Scenes.Missions, GUI.controls.Count(c => c.kind == "box" && c.text.StartsWith("Level ")));
		Assert.Equal(47, GUI.controls.Count(c => c.text == "levels/locked"));
		// The record 12.34 is shown with one decimal place.
		Assert.True(Shows("Best time: 12.3") && Shows("Play count: 4"));
		Click("Level 4");
		Run(2);
		Assert.Equal("LevelSelect", Application.loadedLevelName);
		Click("DLC Packs");
		Assert.Contains(GUI.controls, c => c.text.StartsWith("Downloadable Content"));
		Click("Main Levels");
		Click("Level 3");
		Run(2);
		Assert.Equal("mission2", Application.loadedLevelName);

		Load("LevelSelect");
		LevelSelectBackground background = Find<LevelSelectBackground>("background");
		Run(400);
		GameObject[] blocks = UnityEngine.Object.FindSceneObjectsOfType(typeof(GameObject)).Cast<GameObject>().Where(g => g.name == "bgblock").ToArray();
		Assert.NotEmpty(blocks);
		// After 400 frames, every falling background block must still be above y = -5.6.
		Assert.All(blocks, b => Assert.True(b.transform.position.y > -5.6f));
		background.maxBlocks = 1;
		// Lowering maxBlocks to 1 must trim the blocks to one within two frames.
		Run(2);
		Assert.Single(UnityEngine.Object.FindSceneObjectsOfType(typeof(GameObject)).Cast<GameObject>(), g => g.name == "bgblock");
		Click("back to Main Menu");
		Run(2);
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void PagesGoBackToTheMenuThroughThePreloader()
	{
		SetupGameComponents.AddPlayerProfile("Alice");
		Load("HowToPlay");
		Assert.Contains("text page: How to play", Screen);
		Click("back");
		Run(3);
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void CongratulationsStopsTheMusicShowsItsTextLateAndExits()
	{
		SetupGameComponents.AddPlayerProfile("Alice");
		// Twelve frames in a mission start the music object tagged mainMusic, so the
		// Congratulations scene has something to stop.
		Load("mission49", 12);
		Engine.LoadScene("Congratulations");
		Assert.NotNull(GameObject.FindGameObjectWithTag("mainMusic"));
		Run(2);
		Assert.Null(GameObject.FindGameObjectWithTag("mainMusic"));
		Assert.Null(GameObject.Find("message"));
		// The message object appears only after about 330 more frames.
		Run(330);
		Assert.NotNull(GameObject.Find("message"));
		Click("exit");
		Run(3);
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}
}

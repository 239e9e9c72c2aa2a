/*
 * Keeps player profiles and their statistics in PlayerPrefs through static methods. Adding,
 * editing, deleting and switching profiles maintain the profile list and the current index. Each
 * per-profile read or write goes through that index: when it does not point at a profile, reads
 * give 0, 0f or an empty string and writes do nothing. Per-mission counters and achievements are
 * stored as "#"-joined lists with one entry per mission or achievement, and each set reads the
 * whole list, changes one entry and writes it back.
 */
using UnityEngine;

// Player profiles and each profile's progress, kept in PlayerPrefs.
// "players" is "#" followed by the profile names joined by "#"; "currentPlayer" is the index of
// the current profile in that list; a profile's own keys are named after it.
public class SetupGameComponents {
	
	public const int MISSION_COUNT = 50;
	public const int ACHIEVEMENT_COUNT = 10;
	
	/// <summary>
	/// The order carries the types: entries 0-1 are floats, 2-5 ints, 6-9 per-mission lists and 10
	/// the achievement list; AddPlayerProfile and EditPlayerProfile index by these ranges.
	/// </summary>
	private static string[] userKeys = { "sound_music", "sound_efx", "levels_mission_beat_max", "levels_mission_allplayed",
		"levels_mission_allwon", "levels_mission_alllost", "levels_mission_timesplayed", "levels_mission_timeswon",
		"levels_mission_timeslost", "levels_mission_time_offlinebest", "game_achievements" };
	
	private static string[] Players() {
		// Because the stored list starts with "#", element 0 is always an empty entry and real
		// names start at 1: "#a#b" splits to {"", "a", "b"}, and an empty value gives {""}.
		return PlayerPrefs.GetString("players").Split("#"[0]);
	}
	
	private static string UserKey(string player, string key) {
		return "player_" + player + "_" + key;
	}
	
	private static string CurrentKey(string key) {
		string[] players = Players();
		int current = PlayerPrefs.GetInt("currentPlayer");
		// Index 0 is the empty leading entry, so only indexes from 1 to the last name count as a
		// profile.
		if(current < 1 || current >= players.Length) return null;
		return UserKey(players[current], key);
	}
	
	private static string Zeros(int count) {
		// count empty strings joined give count - 1 separators, each becomes "0#", and a final "0"
		// is added: 3 gives "##", then "0#0#0".
		return string.Join("#", new string[count]).Replace("#", "0#") + "0";
	}
	
	public static bool AddPlayerProfile(string name) {
		string[] players = Players();
		// The search starts at 1, so the empty leading entry never matches; a duplicate name is
		// refused before anything is written.
		if(System.Array.IndexOf(players, name, 1) >= 0) return false;
		
		PlayerPrefs.SetFloat(UserKey(name, "sound_music"), 0.1f);
		PlayerPrefs.SetFloat(UserKey(name, "sound_efx"), 0.1f);
		for(int i = 2; i < 6; i++) PlayerPrefs.SetInt(UserKey(name, userKeys[i]), 0);
		for(int i = 6; i < 10; i++) PlayerPrefs.SetString(UserKey(name, userKeys[i]), Zeros(MISSION_COUNT));
		PlayerPrefs.SetString(UserKey(name, "game_achievements"), Zeros(ACHIEVEMENT_COUNT));
		
		PlayerPrefs.SetString("players", PlayerPrefs.GetString("players") + "#" + name);
		// The new name goes at the end, so its index is the old length: with "#a" (length 2), b
		// becomes profile 2 and the current one.
		PlayerPrefs.SetInt("currentPlayer", players.Length);
		return true;
	}
	
	public static bool EditPlayerProfile(string name, int id) {
		string[] players = Players();
		int other = System.Array.IndexOf(players, name, 1);
		// Finding the name at id itself is allowed, so a profile can be saved again under its own
		// name.
		if(other >= 0 && other != id) return false;
		if(id < 1 || id >= players.Length) return false;
		
		for(int i = 0; i < userKeys.Length; i++) {
			string from = UserKey(players[id], userKeys[i]), to = UserKey(name, userKeys[i]);
			if(i < 2) PlayerPrefs.SetFloat(to, PlayerPrefs.GetFloat(from));
			else if(i < 6) PlayerPrefs.SetInt(to, PlayerPrefs.GetInt(from));
			else PlayerPrefs.SetString(to, PlayerPrefs.GetString(from));
			// The old key is deleted only when the name changed; otherwise it would remove the
			// value just written.
			if(from != to) PlayerPrefs.DeleteKey(from);
		}
		players[id] = name;
		// players[0] is still the empty entry, so the join keeps the leading "#".
		PlayerPrefs.SetString("players", string.Join("#", players));
		return true;
	}
	
	public static void DeletePlayerProfile() {
		string[] players = Players();
		int current = PlayerPrefs.GetInt("currentPlayer");
		if(current < 1 || current >= players.Length) return;
		
		foreach(string key in userKeys) PlayerPrefs.DeleteKey(UserKey(players[current], key));
		System.Collections.Generic.List<string> rest = new System.Collections.Generic.List<string>(players);
		rest.RemoveAt(current);
		PlayerPrefs.SetString("players", string.Join("#", rest.ToArray()));
		// After a delete, the first remaining profile becomes current, or none when the list holds
		// only its empty entry.
		PlayerPrefs.SetInt("currentPlayer", rest.Count > 1 ? 1 : 0);
	}
	
	public static void SwitchProfile(string name) {
		int index = System.Array.IndexOf(Players(), name, 1);
		// An unknown name gives -1 and leaves the current profile as it was.
		if(index > 0) PlayerPrefs.SetInt("currentPlayer", index);
	}
	
	public static int GetCurrentUserKeyInt(string key) {
		string k = CurrentKey(key);
		return k == null ? 0 : PlayerPrefs.GetInt(k);
	}
	
	public static float GetCurrentUserKeyFloat(string key) {
		string k = CurrentKey(key);
		return k == null ? 0f : PlayerPrefs.GetFloat(k);
	}
	
	public static string GetCurrentUserKeyString(string key) {
		string k = CurrentKey(key);
		return k == null ? string.Empty : PlayerPrefs.GetString(k);
	}
	
	public static void SetCurrentUserKeyInt(string key, int value) {
		string k = CurrentKey(key);
		if(k != null) PlayerPrefs.SetInt(k, value);
	}
	
	private static string GetListEntry(string key, int index) {
		// index counts from 0 within the stored list, so mission and achievement ids map straight
		// to entries.
		return GetCurrentUserKeyString(key).Split("#"[0])[index];
	}
	
	private static void SetListEntry(string key, int index, string value) {
		string k = CurrentKey(key);
		if(k == null) return;
		string[] list = PlayerPrefs.GetString(k).Split("#"[0]);
		list[index] = value;
		PlayerPrefs.SetString(k, string.Join("#", list));
	}
	
	public static int GetCurrentUserMissionPlayTimes(int index) {
		return System.Convert.ToInt32(GetListEntry("levels_mission_timesplayed", index));
	}
	
	public static void SetCurrentUserMissionPlayTimes(int index, int value) {
		SetListEntry("levels_mission_timesplayed", index, value.ToString());
	}
	
	public static int GetCurrentUserMissionTimesWon(int index) {
		return System.Convert.ToInt32(GetListEntry("levels_mission_timeswon", index));
	}
	
	public static void SetCurrentUserMissionTimesWon(int index, int value) {
		SetListEntry("levels_mission_timeswon", index, value.ToString());
	}
	
	public static int GetCurrentUserMissionTimesLost(int index) {
		return System.Convert.ToInt32(GetListEntry("levels_mission_timeslost", index));
	}
	
	public static void SetCurrentUserMissionTimesLost(int index, int value) {
		SetListEntry("levels_mission_timeslost", index, value.ToString());
	}
	
	// The best time; 0 stored means none yet, read as a time that any finish beats.
	public static float GetCurrentUserMissionRecord(int index) {
		float record = System.Convert.ToSingle(GetListEntry("levels_mission_time_offlinebest", index));
		return record > 0f ? record : float.MaxValue;
	}
	
	public static void SetCurrentUserMissionRecord(int index, float time) {
		SetListEntry("levels_mission_time_offlinebest", index, time.ToString());
	}
	
	public static bool GetCurrentUserAchievement(int id) {
		// Only an entry stored as "1" counts as achieved.
		return GetListEntry("game_achievements", id) == "1";
	}
	
	public static void SetCurrentUserAchievement(int id, bool achieved) {
		SetListEntry("game_achievements", id, achieved ? "1" : "0");
	}
}

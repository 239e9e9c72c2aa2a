/*
 * Player profile screen with four modes held in _mode. BROWSE lists stored profiles and offers
 * new, edit, delete and close. NEW and EDIT show an alias field that ProcessPlayer checks before
 * adding or renaming through SetupGameComponents, and DELETE asks for confirmation. Open sets the
 * mode and activates the menu. Each widget sits at the projected position of a scene Transform,
 * using the camera found in Start.
 */
using System;
using System.Text.RegularExpressions;

using UnityEngine;

[ExecuteInEditMode]
public class CreateUserMenu : MonoBehaviour
{
	public Transform lb_title;
	public Transform lb_namefield;
	public Transform lb_typeusername;
	public Transform lb_error;
	
	public Transform bt_yes;
	public Transform bt_no;
	public Transform bt_yes_middle;
	
	public Transform profilebox_title;
	public Transform profilebox_begin;
	public Transform profilebox_end;
	public Transform profilebox_new;
	public Transform profilebox_edit;
	public Transform profilebox_delete;
	public Transform bt_close;
	
	private Camera camera;
	public GUISkin skin;
	public MainMenuScript mainMenu;
	public OptionsMenuScript optionsMenu;
	
	protected bool cancelEnabled = false;
	/// <summary>
	/// Profile index given to Open and used as the target of an edit. NEW and DELETE pass -1.
	/// </summary>
	protected int _id = 0;
	
	protected CreateUserMode _mode = CreateUserMode.BROWSE;
	protected string _namefield_text = string.Empty;
	/// <summary>
	/// Holds the last rejected text. The error box shows only while the field still equals it, so
	/// any edit hides the message, and the differing start value keeps it hidden when the menu
	/// opens.
	/// </summary>
	protected string _lastnamefield_text = "%";
	protected string _error_text = "Error: The error specified is just a test, but beware (you never know).";
	
	private Vector2 profilebox_scrollpos = Vector2.zero;
	/// <summary>
	/// Index into profiles. Entry 0 of the split list is never shown, so listed profiles start at
	/// 1.
	/// </summary>
	private int selectedProfile = 1;
	private string[] profiles;
	/// <summary>
	/// Counts down OnGUI calls until profiles is read again. Starting at 0 makes the first BROWSE
	/// call read it.
	/// </summary>
	private int iprofiles = 0;
	
	public void Open(CreateUserMode mode, bool canCancel, int id) {
		_id = id;
		_mode = mode;
		cancelEnabled = canCancel;
		gameObject.SetActiveRecursively(true);
		
		if(_mode == CreateUserMode.BROWSE) {
			selectedProfile = PlayerPrefs.GetInt("currentPlayer");
		} else if(_mode == CreateUserMode.EDIT) {
			// EDIT reads profiles, which only a BROWSE pass fills. The field starts with the
			// selected name.
			_namefield_text = profiles[selectedProfile];
		} else if(_mode == CreateUserMode.NEW) {
			_namefield_text = string.Empty;
		}
	}
	
	// Use this for initialization
	void Start () {
		camera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnGUI() {
		GUI.skin = skin;
		
		if(_mode == CreateUserMode.NEW || _mode == CreateUserMode.EDIT) {
			Vector3 processTitlePos = camera.WorldToScreenPoint(lb_title.position);
			// Screen.height minus the projected y converts bottom-origin screen coordinates to
			// top-origin GUI coordinates. Subtracting half the size centres the rectangle.
			GUI.Label(new Rect(processTitlePos.x - 150, (Screen.height - processTitlePos.y)-15, 300, 30), 
				((_mode == CreateUserMode.NEW) ? "NEW PLAYER PROFILE" : "EDIT PLAYER PROFILE"));
				
			Vector3 postypeusername = camera.WorldToScreenPoint(lb_typeusername.position);
			GUI.Label(new Rect(postypeusername.x - 150, (Screen.height - postypeusername.y)-15, 300, 30), "Alias:");
			
			Vector3 posname = camera.WorldToScreenPoint(lb_namefield.position);
			_namefield_text = GUI.TextField(new Rect(posname.x - 150, (Screen.height - posname.y)-15, 300, 30), _namefield_text);
			// Caps the alias at 25 characters as it is typed.
			if(_namefield_text.Length > 25) _namefield_text = _namefield_text.Substring(0, 25);
			
			if(_lastnamefield_text == _namefield_text) {
				Vector3 poserror = camera.WorldToScreenPoint(lb_error.position);
				GUI.TextArea(new Rect(poserror.x - 150, (Screen.height - poserror.y)-22, 300, 44), _error_text, skin.customStyles[0]);
			}
			
			// Without cancel, a single centred confirm button is drawn instead of the confirm and
			// cancel pair.
			if(!cancelEnabled) {
				Vector3 poscr = camera.WorldToScreenPoint(bt_yes_middle.position);
				if(GUI.Button(new Rect(poscr.x - 80, (Screen.height - poscr.y)-15, 160, 30), 
					((_mode == CreateUserMode.NEW) ? "CREATE" : "EDIT"))) {
					ProcessPlayer();
				}
			} else {
				Vector3 poscr = camera.WorldToScreenPoint(bt_yes.position);
				if(GUI.Button(new Rect(poscr.x - 80, (Screen.height - poscr.y)-15, 160, 30), 
					((_mode == CreateUserMode.NEW) ? "CREATE" : "EDIT"))) {
					ProcessPlayer();
				}
				
				Vector3 poscn = camera.WorldToScreenPoint(bt_no.position);
				if(GUI.Button(new Rect(poscn.x - 80, (Screen.height - poscn.y)-15, 160, 30), "CANCEL")) {
					_mode = CreateUserMode.BROWSE;
				}
			}
		} else if(_mode == CreateUserMode.BROWSE) {
			iprofiles--;
			// OnGUI runs several times per frame, so the list is re-read every 10 calls rather
			// than on each one.
			if(iprofiles <= 0) {
				profiles = PlayerPrefs.GetString("players").Split("#"[0]);
				iprofiles = 10;
			}
			
			Vector3 processTitlePos = camera.WorldToScreenPoint(lb_title.position);
			GUI.Label(new Rect(processTitlePos.x - 150, (Screen.height - processTitlePos.y)-15, 300, 30), "OPTIONS - PLAYER PROFILES");
						
			Vector3 lbtitlepos = camera.WorldToScreenPoint(profilebox_title.position);
			GUI.Label(new Rect(lbtitlepos.x - 70, (Screen.height - lbtitlepos.y)-13, 140, 26), "Profiles:");
			
			Vector3 lbtbegin = camera.WorldToScreenPoint(profilebox_begin.position);
			Vector3 lbtend = camera.WorldToScreenPoint(profilebox_end.position);
			float w = (lbtend.x - lbtbegin.x);
			// Screen y grows upward, so begin's y minus end's y gives the box height.
			float h = (lbtbegin.y - lbtend.y);
			float wx = Mathf.Max(w-20, 170);
			// Content is at least 170 pixels wide and 90 high, which fits three 30-pixel rows at y
			// 0, 30 and 60.
			profilebox_scrollpos = GUI.BeginScrollView(new Rect(lbtbegin.x, Screen.height-lbtbegin.y, w, h), profilebox_scrollpos, new Rect(0, 0, wx, 90));
				for(int s = 1; s < profiles.Length; s++) {
					// The selected profile is drawn as a label in custom style 1, and the other
					// profiles as buttons.
					if(selectedProfile == s) {
						GUI.Label(new Rect(0, 30*(s-1), wx-20, 28), profiles[s], skin.customStyles[1]);
					} else {
						if(GUI.Button(new Rect(0, 30*(s-1), wx-20, 28), profiles[s])) {
							selectedProfile = s; 
							// Clicking a profile switches the active profile by name straight
							// away.
							SetupGameComponents.SwitchProfile(profiles[selectedProfile]);
						}
					}
				}
			GUI.EndScrollView();
			
			// Entry 0 is unlisted, so a Length of 4 means three profiles. NEW appears only while
			// fewer than three are listed.
			if(profiles.Length < 4) {
				Vector3 btposnew = camera.WorldToScreenPoint(profilebox_new.position);
				if(GUI.Button(new Rect(btposnew.x - 75, (Screen.height - btposnew.y)-15, 150, 30), "NEW PROFILE")) {
					Open(CreateUserMode.NEW, true, -1);
				}
			}
			
			// EDIT needs at least one listed profile.
			if(profiles.Length > 1) {
				Vector3 btposedit = camera.WorldToScreenPoint(profilebox_edit.position);
				if(GUI.Button(new Rect(btposedit.x - 75, (Screen.height - btposedit.y)-15, 150, 30), "EDIT")) {
					Open(CreateUserMode.EDIT, true, selectedProfile);
				}
			}
			
			// DELETE needs at least two listed profiles, so the last one can't be removed.
			if(profiles.Length > 2) {
				Vector3 btposdelete = camera.WorldToScreenPoint(profilebox_delete.position);
				if(GUI.Button(new Rect(btposdelete.x - 75, (Screen.height - btposdelete.y)-15, 150, 30), "DELETE")) {
					Open(CreateUserMode.DELETE, true, -1);
				}
			}
			
			Vector3 btposclose = camera.WorldToScreenPoint(bt_close.position);
			if(GUI.Button(new Rect(btposclose.x-12, (Screen.height - btposclose.y)-12, 24, 24), new GUIContent())) {
				optionsMenu.gameObject.SetActiveRecursively(true);
				gameObject.SetActiveRecursively(false);
			}
		} else if(_mode == CreateUserMode.DELETE) {
			Vector3 processTitlePos = camera.WorldToScreenPoint(lb_title.position);
			GUI.Label(new Rect(processTitlePos.x - 150, (Screen.height - processTitlePos.y)-15, 300, 30), "DELETE PLAYER PROFILE");
			
			Vector3 poserror = camera.WorldToScreenPoint(lb_error.position);
			// Names the selected entry in the confirmation text.
			string more = "Delete profile '"+profiles[selectedProfile]+"' ?";
			GUI.TextArea(new Rect(poserror.x - 150, (Screen.height - poserror.y)-22, 300, 44), more, skin.customStyles[0]);
			
			Vector3 poscr = camera.WorldToScreenPoint(bt_yes.position);
			if(GUI.Button(new Rect(poscr.x - 80, (Screen.height - poscr.y)-15, 160, 30), "DELETE")) {
				DeletePlayer();
			}
			
			Vector3 poscn = camera.WorldToScreenPoint(bt_no.position);
			if(GUI.Button(new Rect(poscn.x - 80, (Screen.height - poscn.y)-15, 160, 30), "CANCEL")) {
				_mode = CreateUserMode.BROWSE;
			}
		}
	}
	
	protected void ProcessPlayer() {
		// Spaces are trimmed before checking, so " ab " counts as 2 characters and fails.
		_namefield_text = _namefield_text.Trim();
		
		// Each rejection stores the text in _lastnamefield_text so that OnGUI shows _error_text.
		if(_namefield_text.Length < 3) {
			_lastnamefield_text = _namefield_text;
			_error_text = "Error: The player profile name must be at least 3 characters long.";
			return;
		}
				
		if(!IsAlphaNumeric(_namefield_text)) {
			_error_text = "Error: The player profile name must be alphanumeric (Letters, numbers and spaces allowed).";
			_lastnamefield_text = _namefield_text;
			return;
		}
		
		if(_mode == CreateUserMode.NEW) {
			// A false result is reported as a duplicate name. On success, the main menu buttons
			// come back and this menu hides.
			if(!SetupGameComponents.AddPlayerProfile(_namefield_text)) {
				_error_text = "Error: There is another profile name with the same name.";
				_lastnamefield_text = _namefield_text;
			} else {
				mainMenu.ShowButtons();
				gameObject.SetActiveRecursively(false);
			}
		} else if(_mode == CreateUserMode.EDIT) {
			if(!SetupGameComponents.EditPlayerProfile(_namefield_text, _id)) {
				_error_text = "Error: There is another profile name with the same name.";
				_lastnamefield_text = _namefield_text;
			} else {
				mainMenu.ShowButtons();
				gameObject.SetActiveRecursively(false);
			}
		}
	}
	
	protected void DeletePlayer() {
		// Called with no argument. The selection resets to 1, then Open in BROWSE replaces it with
		// the stored currentPlayer value.
		SetupGameComponents.DeletePlayerProfile();
		selectedProfile = 1;
		Open(CreateUserMode.BROWSE, true, -1);
	}
	
	public bool IsAlphaNumeric(string strToCheck) {
		// The pattern matches any character outside letters, digits, space and the listed
		// punctuation, and one such character rejects the name. For example, "Ann_2" passes and
		// "Ann#2" fails.
		Regex objAlphaNumericPattern = new Regex("[^a-zA-Z0-9 \\-_!\\*@\\[\\]?$\\.,;:\\(\\)\\<\\>]");
		return !objAlphaNumericPattern.IsMatch(strToCheck);
	}
}

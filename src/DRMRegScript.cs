/*
 * Runs the game registration screen: a window anchored at a world point collects an e-mail and a
 * serial, and Submit posts them to a server and waits for the reply in a coroutine. The error and
 * sentKey flags pick which of three views MainWindow draws, and the reply handler sets them. On
 * success the serial is stored and the preloader starts. isLoading then stops all GUI drawing.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
public class DRMRegScript : MonoBehaviour
{

	public Transform startPosition;
	public GUISkin skin;
	public TotemPreloader preloader;
	
	private Vector2 levels_scroll = Vector2.zero;
	private string e_mail = string.Empty;
	private string serial_key = string.Empty;
	private string error_message = string.Empty;
	private bool isLoading = false;
	private bool sentKey = false;
	private bool error = false;
	
	void Start ()
	{
		// The cursor is shown, and any music object kept from an earlier scene is stopped and
		// removed so it doesn't play over this screen.
		Screen.showCursor = true;
		
		GameObject m = GameObject.FindGameObjectWithTag("mainMusic");
		
		if(m!=null)
		m.GetComponent<GameMusicSingleton>().DestroyMe();
	}
	
	void Update () {
	}

	
	void OnGUI()
	{
		GUI.skin = skin;

		// Once the preloader has started, nothing is drawn, so no button can be clicked twice.
		if(isLoading) return;

		
		// GUI y runs downward, so screen y is flipped. The 400x300 window is centred on the point:
		// with a height of 600 and pos (500,300), the rect starts at (300,150).
		Vector3 pos = GameObject.FindGameObjectWithTag("MainCamera").camera.WorldToScreenPoint(startPosition.position);
		GUI.Window (7, new Rect (pos.x - 200, Screen.height - pos.y - 150, 400, 300), MainWindow, "Game Registration");
	}
	
	protected void SendPost(string key,string email)
	{
		string url = "http://drm.studio.example/unity/gateway.php";
		
		WWWForm form = new WWWForm();
		form.AddField( "action", "register");
		// The key and the game id go through CoreDRM.EncryptKeyPHP, and the e-mail is sent as
		// typed.
		form.AddField( "key", CoreDRM.EncryptKeyPHP(key));
		form.AddField( "email", email);
		form.AddField( "game", CoreDRM.EncryptKeyPHP("tdd"));
		
		WWW www = new WWW(url, form);
		// The request runs in a coroutine, so OnGUI keeps drawing the "Please wait..." view
		// meanwhile.
		StartCoroutine(WaitForRequest(www));
	}
	
	protected IEnumerator WaitForRequest(WWW www)
	{
		
		yield return www;
		
		
		// check for errors
		if (www.error == null)
		{
			Debug.Log("WWW Ok!: " + www.text);
			
			// The reply is split on "\n#\n". Part 0 is an encrypted status, part 1 an encrypted
			// serial, and part 2 a message shown on failure.
			string[] pong = www.text.Split(new string[] { "\n#\n" }, System.StringSplitOptions.None);
			
			string status = CoreDRM.DecryptKeyPHP(pong[0]);
			
			// Only these two decrypted status values count as success. Any other value shows the
			// server's own message.
			if(status!="09a9" && status!="09a8")
			{
				sentKey = false;
				error = true;
				Debug.Log("STATUS: "+status);
				error_message = pong[2];
			}
			else
			{
				string serial = CoreDRM.DecryptKeyPHP(pong[1]);
				
				// A decrypted serial shorter than 12 characters is treated as a failed fetch.
				if(serial.Length<12)
				{
					sentKey = false;
					error = true;
					error_message = "Error on fetching serial data. Please try again.";
				}
				else
				{
					CoreDRM.RegisterGame(serial);
					preloader.gameObject.SetActiveRecursively(true);
					// Setting isLoading hides the registration window while the preloader runs.
					isLoading = true;
					preloader.Load();
				}
			}
			
    	} 
		else {
        	Debug.Log("WWW Error: "+ www.error);
			sentKey = false;
			error = true;
			error_message = "Error on connecting to server. Please check if there is any firewall blocking the connection.";
    	}
		
	}
	
	protected void MainWindow(int windowID) {
		// The error view wins over sentKey. BACK clears only error, and sentKey is already false
		// here, so the form shows again.
		if(error)
		{
			GUI.Label(new Rect(20,50,360,95),error_message);
			
			if(GUI.Button(new Rect(201,245,179,35),"BACK"))
			{
				error = false;
			}
		}
		else if(sentKey)
		{
			GUI.Label(new Rect(20,50,360,95),"Please wait...");
		}
		else
		{
			GUI.Label(new Rect(20,50,360,95),"In order to continue, you need to provide a valid serial number and an e-mail. If for some reason you have issues regarding the registration, please contact sales@studio.example");
			
			GUI.Label(new Rect(20,155,89,26),"E-mail:");
			e_mail = GUI.TextField(new Rect(109,155,271,26),e_mail);
			
			GUI.Label(new Rect(20,185,89,26),"S.N.:");
			serial_key = GUI.TextField(new Rect(109,185,271,26),serial_key);
			
			// The serial is capped at 19 characters, which fits a dashed key such as
			// 0000-0000-0000-0000. After the dashes are removed on Submit, 16 characters remain.
			if(serial_key.Length>19)
				serial_key = serial_key.Substring(0,19);
			
			
			if(e_mail.Length>200)
				e_mail = e_mail.Substring(0,200);
			
			
			if(GUI.Button(new Rect(201,245,179,35),"SUBMIT"))
			{
				string actualKey = serial_key.Replace("-",string.Empty);
				SendPost(actualKey,e_mail);
				sentKey = true;
				
			}
			
		}
		
		// This button is drawn in every view, so the player can leave at any time.
		if(GUI.Button(new Rect(635, 8, 155, 20), "back to Main Menu")) {
			preloader.levelToLoad = "MainMenu";
			preloader.gameObject.SetActiveRecursively(true);
			preloader.Load();
			isLoading = true;
		}
	}
}

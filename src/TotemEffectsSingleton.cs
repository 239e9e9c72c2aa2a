/*
 * Keeps a single effects object alive across scene loads and captures a screen snapshot once.
 * OnRenderObject counts calls from -100 and, on the hundredth, calls GetSnapshot, which attaches
 * GetLevelSnapshot to the main camera and copies the screen into a Texture2D held in a static
 * field. OnGUI draws the assigned render texture over the top-left quarter of the screen.
 */
using UnityEngine;

public class TotemEffectsSingleton : MonoBehaviour {

	public float f0 = 1000f;
	
	public RenderTexture _renderTexture = null;
	private static Texture2D _renderedTexture = null;
	
    private static TotemEffectsSingleton _instance;
 
    /// <summary>
    /// An instance property over a static field, so every instance sees the same value.
    /// </summary>
    public TotemEffectsSingleton instance
	{
        get { return _instance; }
		set { _instance = value;}
    }
	
	public RenderTexture renderTexture
	{
		get { return _renderTexture; }
		set { _renderTexture = value; }
	}
 
    void Awake()
	{
        // A second copy destroys itself so only the first survives scene loads.
        if(instance != null && instance != this)
		{
            Destroy(gameObject);
            return;
        }
 
        instance = this;
		// Unparented because DontDestroyOnLoad applies to root objects.
		transform.parent = null;
		
		f0 = 5000f;
		if (_renderTexture != null) _renderTexture.hideFlags = HideFlags.HideAndDontSave;
		
        DontDestroyOnLoad(gameObject);
    }
	

	// Use this for initialization
	void Start ()
	{
	
	}
	
	/// <summary>
	/// Reaches 0 after 100 render calls, triggering one snapshot, then stops at 1.
	/// </summary>
	private int snapshotDelay = -100;
	
	private GetLevelSnapshot levelSnapshot;
	
	// OnRenderObject is called once per frame, while the frame is drawn
	void OnRenderObject ()
	{
		if (snapshotDelay < 1)
			snapshotDelay++;
		
		if (snapshotDelay == 0)
		{
			
			GetSnapshot();
		
		}
	}
	
	public void GetSnapshot()
	{
			 
			GameObject mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
			levelSnapshot = mainCamera.AddComponent<GetLevelSnapshot>();
			levelSnapshot.singleton = this;
		
		
		// ReadPixels copies from the currently active render target into the new texture.
		renderedTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false);
		renderedTexture.ReadPixels(new Rect(0,0,Screen.width, Screen.height), 0, 0);
renderedTexture.Apply();
		
		Debug.LogWarning(renderedTexture.GetPixel(100, 100));
		
	}
	
	/// <summary>
	/// Requires GetSnapshot to have run, since levelSnapshot is set there.
	/// </summary>
	public bool ReadyToExit()
	{
		return levelSnapshot.ready;
	}
   
	
	void OnGUI()
	{
		if (renderTexture != null)
			GUI.DrawTexture(new Rect(0, 0, Screen.width/2f, Screen.height/2f), renderTexture);
	}
	
	
	public Texture2D renderedTexture
	{
        get { return _renderedTexture; }
		set { _renderedTexture = value;}
	}
	
}

/*
 * Captures a frame from the attached camera into a shared effects object. Once singleton is set,
 * Update allocates a screen-sized texture. OnRenderImage then copies the next three frames into
 * renderTexture and reads them into renderedTexture. After that, frames pass through and ready is
 * true.
 */
using UnityEngine;

[RequireComponent (typeof(Camera))]
public class GetLevelSnapshot : MonoBehaviour {
	
	public TotemEffectsSingleton singleton;
	protected bool gotit = false;
	protected int gotitloop = 0;
	private bool started = false;
	
	public bool ready { get { return gotit; } }
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
		if(!started && singleton!=null) {
			singleton.renderedTexture = new Texture2D (Screen.width, Screen.height,TextureFormat.ARGB32,false);
			if(singleton.renderTexture != null) Debug.LogWarning(singleton.renderTexture.Create());
			
			started = true;
		}
	}
	
	void OnRenderImage(RenderTexture source, RenderTexture destination) {
		
		// Before setup or after capture, the frame passes through unchanged.
		if(gotit || !started) {
			Graphics.Blit(source,destination);
			return;	
		}
		
		Graphics.Blit(source, singleton.renderTexture);
		
		singleton.renderedTexture.ReadPixels(new Rect(0, 0, source.width, source.height), 0, 0);
		singleton.renderedTexture.Apply();
		
		Graphics.Blit (source, destination);
		
		gotitloop++;
		
		// The counter reaches 3 on the third capture, so that frame's pixels are the ones kept.
		if(gotitloop > 2) gotit = true;
	}
}

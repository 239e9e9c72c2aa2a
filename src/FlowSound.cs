/*
 * Flow target that plays its AudioSource at the set volume when Input is called; with playOnce,
 * only the first call plays. Outside debug mode it hides its first child on Start, so it needs
 * one.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class FlowSound : MonoBehaviour, IFlowComponent {

	public bool playOnce = true;
	public float volume = 1.0f;
	
	private bool played = false;

	private AudioSource audioSource;
	protected bool removed_nodebug = false;
	
	// Use this for initialization
	void Start () {
		audioSource = GetComponent<AudioSource>();
		audioSource.volume = volume;
		
		if(!EditorSettings.debugMode && removed_nodebug == false){
			transform.GetChild(0).gameObject.active = false;
			removed_nodebug = true;
		}
	}
	
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void Input ()
	{
		if(!played){
			audioSource.Play();	
		
			if(playOnce) played = true;
		}
	}
	public void Output () {}
}

/*
 * Flow node that starts counting down delaySeconds when its Input is called and calls Output once
 * the count runs out. completed then stays true, so later Input calls fire nothing. A child
 * TextMesh shows the delay.
 */
using UnityEngine;

public class FlowDelay : FlowComponent {
	public float delaySeconds = 1.0f;
	
	protected float time0;
	protected bool started = false;
	protected bool completed = false;
	
	private TextMesh textm;
	
	// Use this for initialization
	void Awake () {
		SetFlowComponents();
		textm = GetComponentInChildren<TextMesh>();
		// Rounds to one decimal for the label; 1.26 becomes 12.6, rounds to 13, and shows as 1.3.
		float seconds = Mathf.Round(delaySeconds * 10.0f) / 10.0f;
		textm.text = seconds.ToString();
		time0 = delaySeconds;
	}
	
	public override void Start () {
		if(!EditorSettings.debugMode && removed_nodebug == false){
			base.GetComponent<MeshRenderer>().enabled = false;
			// Needs at least one child; the first child (the label) is hidden outside debug mode.
			transform.GetChild(0).gameObject.active = false;
			removed_nodebug = true;
		}
		time0 = delaySeconds;
	}
	
	protected override void GizmoColor (){
		Gizmos.color = EditorSettings.col_delaycomponent;
	}
	
	// Update is called once per frame
	void Update () {
		if(started && !completed){
			// Output fires on the first frame that finds time0 at or below zero, so the real delay
			// can run up to one frame long.
			if(time0 > 0.0f){
				time0 -= Time.deltaTime;
				
			}else{
				
				Output();
				
				Debug.LogWarning("DELAY COMPONENT FINISHED!");
				completed = true;
			}
		}
	}
	
	public override void Input(){
		base.Input();
		
		Debug.LogWarning("DELAY COMPONENT ACTIVATED!");
		started = true;
	}
	
	
	public override void OnRenderObject(){
		if(EditorSettings.debugMode) DrawGz(ref EditorSettings.col_delaycomponent);
	}
}

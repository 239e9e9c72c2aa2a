/*
 * Flow node fired by physics. Enter, exit or stay events (chosen by triggerBehavior), and
 * character controller hits, call Output for objects that pass CheckTriggerObject. Accepted
 * objects are picked by their own mode: any object, a layer list, a tag list, or the explicit list
 * that SetInputGO gathers into inputGo at Awake. With runOnce set, runok lets only the first
 * accepted event through.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Collider))]
public class FlowTrigger : FlowComponent {

	public TriggerBehavior triggerBehavior;
	public ObjectType intypeSelector = ObjectType.NONE;
	public int in_lsize = 1;
	public string[] in_stringlist;
	public int[] in_intlist;
	public Object[] in_objlist;
	
	public bool runOnce = true;
	protected bool runok = false;
	
	public GameObject[] inputGo;
	
	// Use this for initialization
	void Awake () {
		SetFlowComponents();
		SetInputGO();
	}
	
	void Start () {
		
		
		// The collider is made a trigger so the trigger callbacks below receive events.
		collider.isTrigger = true;
		if(!EditorSettings.debugMode && removed_nodebug == false){
			base.GetComponent<MeshRenderer>().enabled = false;
			removed_nodebug = true;
		}
	}
	
	protected override void GizmoColor (){
		Gizmos.color = EditorSettings.col_triggercomponent;
	}
	
	protected virtual void OnTriggerEnter(Collider other){
		
		if((triggerBehavior == TriggerBehavior.ENTER) || (triggerBehavior == TriggerBehavior.ENTERLEAVE)){
			if(runOnce && runok) return;
			if(CheckTriggerObject(other.gameObject)){
				if(runOnce) runok = true;
				Output();
			}
		}
	}
	
	protected virtual void OnTriggerExit(Collider other){
		if((triggerBehavior == TriggerBehavior.LEAVE) || (triggerBehavior == TriggerBehavior.ENTERLEAVE)){
			if(runOnce && runok) return;
			if(CheckTriggerObject(other.gameObject)){
				if(runOnce) runok = true;
				Output();
			}
		}
	}
	
	protected virtual void OnTriggerStay(Collider other){
		if(triggerBehavior == TriggerBehavior.STAY){
			if(runOnce && runok) return;
			if(CheckTriggerObject(other.gameObject)){
				if(runOnce) runok = true;
				Output();
			}
		}
		
	}
	
	/// <summary>
	/// Ignores triggerBehavior: any accepted hit fires, still limited by runOnce.
	/// </summary>
	void OnControllerColliderHit(ControllerColliderHit hit) {
		if(runOnce && runok) return;
		if(CheckTriggerObject(hit.gameObject)){
			if(runOnce) runok = true;
			Output();
		}
	}
	
	
	public override void Output(){
		base.Output();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	protected bool CheckTriggerObject(GameObject other){
		
		if(intypeSelector == ObjectType.ALL)
			return true;
		
		if(intypeSelector == ObjectType.LAYER){
			// LAYER and TAG check every entry of in_intlist or in_stringlist; in_lsize is not
			// used.
			foreach(int lay in in_intlist){
				if(other.layer == lay){
					return true;
				}
			}
		}else if(intypeSelector == ObjectType.TAG){
			foreach(string tag in in_stringlist){
				if(other.tag == tag){
					return true;
				}
			}
		}else if(intypeSelector == ObjectType.LIST){
			foreach(GameObject go in inputGo){
				// LIST matches by equal world position rather than identity, so any object at
				// exactly a listed object's position also passes.
				if(other.transform.position == go.transform.position){
					return true;
				}
			}
		}else{
			// NONE accepts no object.
			return false;
		}
		
		return false;
	}
	
	public override void OnRenderObject(){
		if(EditorSettings.debugMode) DrawGz(ref EditorSettings.col_triggercomponent);
	}
	
	/// <summary>
	/// Only LIST mode builds inputGo: entries that are not GameObjects become null and are dropped,
	/// and other modes leave inputGo as it was.
	/// </summary>
	public void SetInputGO(){
		
		System.Collections.ArrayList tmp_go_al = new System.Collections.ArrayList();
		
		if(intypeSelector == ObjectType.LIST){
			
			if(in_objlist != null && in_objlist.Length > 0){
				GameObject[] objs = new GameObject[in_objlist.Length];
				
				int i = 0;
				
				foreach(Object obj in in_objlist){
					objs[i] = obj as GameObject;
					i++;
				}
				
				AddInputGameObjects(objs, tmp_go_al);
			}
			
			inputGo = tmp_go_al.ToArray(typeof(GameObject)) as GameObject[];
		}
		
		
	}
	
	protected void AddInputGameObjects(GameObject[] _gameObjects_, System.Collections.ArrayList _go_al_){
		
		if(_gameObjects_ == null) return;
		
		if(_gameObjects_.Length == 0){ return; }
		
		foreach(GameObject go in _gameObjects_){
			
			if(go == null){ continue; }
			
			_go_al_.Add(go);
		}
		
		
	}

}

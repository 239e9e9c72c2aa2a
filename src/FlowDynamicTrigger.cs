/*
 * Trigger that, instead of calling Input on flow components, sends a message named functionName to
 * every selected GameObject, whatever components it has, and passes along the object that fired
 * it. Awake collects those targets with the same selection modes as FlowComponent, plus the
 * accepted input objects. Each collider callback checks the other object, records it in lastInput
 * and calls Output. With runOnce, only the first accepted event gets through.
 */
using UnityEngine;
using System.Collections;

public class FlowDynamicTrigger : FlowTrigger {

	protected GameObject[] outputDynamic;
	protected GameObject lastInput;
	public string functionName = "CustomFunction";
	
	public override void Awake(){
		SetGameObjects();
		SetInputGO();
	}
	
	public override void Output () {
		
		if(outputDynamic != null){
			foreach(GameObject tmpObj in outputDynamic){
				// DontRequireReceiver lets targets without that method be passed over silently;
				// lastInput arrives as the method's one argument.
				tmpObj.SendMessage(functionName, lastInput, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	protected override void OnTriggerEnter(Collider other){
		
		if((triggerBehavior == TriggerBehavior.ENTER) || (triggerBehavior == TriggerBehavior.ENTERLEAVE)){
			if(runOnce && runok) return;
			if(CheckTriggerObject(other.gameObject)){
				if(runOnce) runok = true;
				// Set before Output so the message carries the object from this collision.
				lastInput = other.gameObject;
				Output();
			}
		}
	}
	
	protected override void OnTriggerExit(Collider other){
		if((triggerBehavior == TriggerBehavior.LEAVE) || (triggerBehavior == TriggerBehavior.ENTERLEAVE)){
			if(runOnce && runok) return;
			if(CheckTriggerObject(other.gameObject)){
				if(runOnce) runok = true;
				lastInput = other.gameObject;
				Output();
			}
		}
	}
	
	protected override void OnTriggerStay(Collider other){
		// STAY fires on every physics step the object stays inside, unless runOnce stops it after
		// the first.
		if(triggerBehavior == TriggerBehavior.STAY){
			if(runOnce && runok) return;
			if(CheckTriggerObject(other.gameObject)){
				if(runOnce) runok = true;
				lastInput = other.gameObject;
				Output();
			}
		}
	}
	
	/// <summary>
	/// Unlike AddFlowCs, adds every non-null GameObject whatever its components, and leaves
	/// _iflow_al_ untouched.
	/// </summary>
	protected virtual void AddDynGos(GameObject[] _gameObjects_, System.Collections.ArrayList _iflow_al_, System.Collections.ArrayList _go_al_){
		
		if(_gameObjects_ == null){
			Debug.LogWarning("objlist null");
			return;
		}
		
		if(_gameObjects_.Length == 0){ return; }
		
		foreach(GameObject go in _gameObjects_){
			
			if(go == null){ continue; }
			
			_go_al_.Add(go);
		}
		
		
	}
	
	/// <summary>
	/// Follows SetFlowComponents but fills only outputDynamic; NONE leaves it empty, and LIST mode
	/// reads objlist.Length, so objlist must be set.
	/// </summary>
	public virtual void SetGameObjects(){
		System.Collections.ArrayList tmp_iflow_al = new System.Collections.ArrayList();
		System.Collections.ArrayList tmp_go_al = new System.Collections.ArrayList();
		
		
		if(typeSelector == ObjectType.ALL){
			
			GameObject[] objs = FindSceneObjectsOfType(typeof(GameObject)) as GameObject[];
			
			AddDynGos(objs, tmp_iflow_al, tmp_go_al);
			
		}else if(typeSelector == ObjectType.LAYER){
			System.Collections.ArrayList layerObjs_al = new System.Collections.ArrayList();
			
			
			GameObject[] allObjs = FindSceneObjectsOfType(typeof(GameObject)) as GameObject[];
			
			foreach(GameObject go in allObjs){
				bool match = false;
				for(int x = 0; x < lsize; x++){
					if(go.layer == intlist[x]){
						match = true;
						break;
					}
				}
				if(match){
					layerObjs_al.Add(go);
				}
			}
						
			GameObject[] layerObjs = layerObjs_al.ToArray(typeof(GameObject)) as GameObject[];
			
			AddDynGos(layerObjs, tmp_iflow_al, tmp_go_al);
			
		}else if(typeSelector == ObjectType.TAG){
			
			for(int x = 0; x < lsize; x++){
				GameObject[] objs = GameObject.FindGameObjectsWithTag(stringlist[x]);
				
				if(objs.Length > 0){
					AddDynGos(objs, tmp_iflow_al, tmp_go_al);
				}
			}
			
			
			
			
		}else if(typeSelector == ObjectType.LIST){
			
			if(objlist.Length > 0){
				GameObject[] objs = new GameObject[objlist.Length];
				
				int i = 0;
				
				foreach(Object obj in objlist){
					objs[i] = obj as GameObject;
					i++;
				}
				
				AddDynGos(objs, tmp_iflow_al, tmp_go_al);
			}
		}
		
		
		outputDynamic = tmp_go_al.ToArray(typeof(GameObject)) as GameObject[];
	}

}

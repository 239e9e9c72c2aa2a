/*
 * Base node of a flow graph. At Awake it collects target objects from the scene by selection mode
 * (all, listed layers, listed tags, or an explicit list). Output then calls Input on every
 * IFlowComponent behaviour found. Outside debug mode the node hides its own mesh on Start; in
 * debug mode it draws lines to its targets with GL at render time and with Gizmos in the editor.
 * Subclasses change the colour and override Input or Output.
 */
using UnityEngine;
using System.Collections;
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class FlowComponent : MonoBehaviour, IFlowComponent {
	
	/// <summary>
	/// Both arrays are rebuilt together by SetFlowComponents, but a GameObject with two flow
	/// behaviours appears once in outputGo and twice in outputObjects, so their indices do not line
	/// up.
	/// </summary>
	public IFlowComponent[] outputObjects;
	public GameObject[] outputGo;
	public ObjectType typeSelector = ObjectType.NONE;
	/// <summary>
	/// The number of leading entries of intlist (LAYER) or stringlist (TAG) that are read; it must
	/// not exceed that array's length.
	/// </summary>
	public int lsize = 1;
	public string[] stringlist;
	public int[] intlist;
	public Object[] objlist;
	/// <summary>
	/// Static, so one line material is built on first use and shared by every flow node.
	/// </summary>
	protected static Material lineMaterial;
	protected bool removed_nodebug = false;
	// Use this for initialization


	public virtual void Awake () {
		SetFlowComponents();
	}
	
	public virtual void Start () {
		// Outside debug mode the node's marker mesh is hidden, so it shows only while debugging.
		if(!EditorSettings.debugMode && removed_nodebug == false){
			base.GetComponent<MeshRenderer>().enabled = false;
			removed_nodebug = true;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		
	}
	public virtual void OnRenderObject(){
		if(EditorSettings.debugMode) DrawGz(ref EditorSettings.col_flowcomponent);
	}
	
	/// <summary>
	/// In the editor, draws a line to each target; when outputGo is null and a mode is set, it
	/// collects the targets instead, so lines appear on a later call.
	/// </summary>
	protected void OnDrawGizmos(){
		if(outputGo != null){
			GizmoColor();
			foreach(GameObject go in outputGo){
				Gizmos.DrawLine(transform.position, go.transform.position);
			}
		}else if(typeSelector != ObjectType.NONE){
			SetFlowComponents();
			Debug.Log("FLOWCMP");
		}
	}
	protected virtual void GizmoColor (){
		Gizmos.color = EditorSettings.col_flowcomponent;
	}
	 /// <summary>
	 /// Draws one GL line from this node to each target in col; it is called from OnRenderObject,
	 /// so the lines show in the rendered view only in debug mode.
	 /// </summary>
	 public void DrawGz(ref Color col){
		if(outputGo != null){
			CreateLineMaterial();
			lineMaterial.SetPass (0);
			GL.Begin (GL.LINES);
			GL.Color(col);
			foreach(GameObject go in outputGo){
				GL.Vertex(transform.position);
				GL.Vertex(go.transform.position);
			}
			GL.End ();
		}
		
	}
	
	
	
	public virtual void Input () {}
	
	/// <summary>
	/// Activation passes on by calling Input on every collected target; an empty array forwards
	/// nothing.
	/// </summary>
	public virtual void Output() {
		if(outputObjects != null){
			foreach(IFlowComponent  tmpObj in outputObjects){
				tmpObj.Input();
			}
		}else{
			Debug.LogError("outputObjects is NULL");
			Debug.Log(outputGo.Length);
		}
	}
	
	/// <summary>
	/// Replaces both output arrays with what the current mode selects; NONE leaves both empty.
	/// </summary>
	public virtual void SetFlowComponents(){
		
		
		System.Collections.ArrayList tmp_iflow_al = new System.Collections.ArrayList();
		System.Collections.ArrayList tmp_go_al = new System.Collections.ArrayList();
		
		
		
		if(typeSelector == ObjectType.ALL){
			
			GameObject[] objs = FindSceneObjectsOfType(typeof(GameObject)) as GameObject[];
			
			AddFlowCs(objs, tmp_iflow_al, tmp_go_al);
			
			
		}else if(typeSelector == ObjectType.LAYER){
			System.Collections.ArrayList layerObjs_al = new System.Collections.ArrayList();
			
			
			GameObject[] allObjs = FindSceneObjectsOfType(typeof(GameObject)) as GameObject[];
			
			foreach(GameObject go in allObjs){
				bool match = false;
				// An object matches when its layer equals any of the first lsize entries of
				// intlist.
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
			
			AddFlowCs(layerObjs, tmp_iflow_al, tmp_go_al);
			
		}else if(typeSelector == ObjectType.TAG){
			
			for(int x = 0; x < lsize; x++){
				// Unity throws for a tag that is not defined, and a tag listed twice adds its
				// objects twice.
				GameObject[] objs = GameObject.FindGameObjectsWithTag(stringlist[x]);
				
				if(objs.Length > 0){
					AddFlowCs(objs, tmp_iflow_al, tmp_go_al);
				}
			}
			
			
			
			
		}else if(typeSelector == ObjectType.LIST){
			
			if(objlist.Length > 0){
				GameObject[] objs = new GameObject[objlist.Length];
				
				int i = 0;
				
				foreach(Object obj in objlist){
					// Entries that are not GameObjects, such as components or assets, become null
					// here and AddFlowCs skips them.
					objs[i] = obj as GameObject;
					i++;
				}
				
				AddFlowCs(objs, tmp_iflow_al, tmp_go_al);
			}
		}
		
		
		
		outputObjects = tmp_iflow_al.ToArray(typeof(IFlowComponent)) as IFlowComponent[];
		outputGo = tmp_go_al.ToArray(typeof(GameObject)) as GameObject[];
		
		
		
	}
	
	/// <summary>
	/// For each non-null object, adds every MonoBehaviour implementing IFlowComponent, and adds the
	/// object itself once if at least one was found.
	/// </summary>
	protected virtual void AddFlowCs(GameObject[] _gameObjects_, System.Collections.ArrayList _iflow_al_, System.Collections.ArrayList _go_al_){
		
		if(_gameObjects_ == null){
			Debug.LogWarning("objlist null");
			return;
		}
		
		if(_gameObjects_.Length == 0){ return; }
		
		foreach(GameObject go in _gameObjects_){
			
			if(go == null){ continue; }
			
			bool added = false;
			MonoBehaviour[] monobs = go.GetComponents<MonoBehaviour>();
		
			foreach(MonoBehaviour monob in monobs){
				if(monob is IFlowComponent){

					
					_iflow_al_.Add(monob);
					added = true;
							
				}
			}
			
			if(added)_go_al_.Add(go);
		}	
		
		
	}
	
	
	

	/// <summary>
	/// Builds the material once from inline shader source with alpha blending, no depth writes and
	/// no culling; HideAndDontSave keeps it out of the hierarchy and out of saved scenes.
	/// </summary>
	protected static void CreateLineMaterial () {
		if (!lineMaterial) {
			lineMaterial = new Material ("Shader \"Lines/Colored Blended\" {" +
				"SubShader { Pass {" +
				"     Blend SrcAlpha OneMinusSrcAlpha" +
				"     ZWrite Off Cull Off Fog { Mode Off }" +
				"     BindChannels {" +
				"      Bind \"vertex\", vertex Bind \"color\", color }" +
				"} } }");
			lineMaterial.hideFlags = HideFlags.HideAndDontSave;
			lineMaterial.shader.hideFlags = HideFlags.HideAndDontSave;
		}
	}

}

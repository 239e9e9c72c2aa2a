/*
 * A sprite button that sizes its trigger collider to its sprite and plays over, pressed, released
 * and out animations as its state changes. A caller drives the state methods, and lastAction stops
 * each animation restarting on repeated calls. ButtonAction sends function_to_exec to the targets,
 * with send_variable choosing which sender field, if any, goes with the message.
 */
using UnityEngine;

[RequireComponent (typeof (PackedSprite))]
[RequireComponent (typeof (BoxCollider))]
public class CoreSPackedButton : MonoBehaviour, ISpriteButton {

	public bool autoUpdateCollider = true;
	public string function_to_exec = "Play";
	public ButtonOutputInfo send_variable = ButtonOutputInfo.NONE;
	public GameObject[] targets;
	public string sender_string = "string";
	public bool sender_bool = true;
	public float sender_float = 0f;
	public int sender_int = 0;
	public GameObject sender_gameobject;

	protected PackedSprite packedSprite;
	protected BoxCollider boxCollider;
	protected Vector3 lastSpriteSize = new Vector3();
	protected BtAction lastAction = BtAction.NONE;
	
	void Awake () {
		packedSprite = gameObject.GetComponent<PackedSprite>();
		boxCollider = gameObject.GetComponent<BoxCollider>();
		boxCollider.isTrigger = true;
	}
		
	void FixedUpdate () {
		// The collider follows the sprite's width and height with a fixed depth of 0.1.
		// lastSpriteSize is refreshed even when autoUpdateCollider is off.
		lastSpriteSize.x = packedSprite.width;
		lastSpriteSize.y = packedSprite.height;
		lastSpriteSize.z = 0.1f;
		
		if(!autoUpdateCollider) return;
		// Writes only when the size has actually changed.
		if(boxCollider.size == lastSpriteSize) return;
		boxCollider.size = lastSpriteSize;
	}
	
	public void ButtonOut() {
		// Out is skipped before any other state has played, so an untouched button keeps its
		// starting look.
		if(lastAction == BtAction.NONE || lastAction == BtAction.OUT) return;
		packedSprite.PlayAnim("out");
    	lastAction = BtAction.OUT;
	}
	
    public void ButtonOver() {
		// Repeated calls in the same state are ignored, so a caller can invoke this every frame
		// without restarting the animation.
		if(lastAction == BtAction.OVER) return;
		packedSprite.PlayAnim("over");
    	lastAction = BtAction.OVER;
    }
    
    public void ButtonPressed() {
		if(lastAction == BtAction.PRESSED) return;
		packedSprite.PlayAnim("pressed");
    	lastAction = BtAction.PRESSED;
    }
    
    public void ButtonReleased() {
		if(lastAction == BtAction.RELEASED) return;
		packedSprite.PlayAnim("released");
    	lastAction = BtAction.RELEASED;
    }
    
    public void ButtonAction() {
    	Debug.Log("BTACTION!");
    	// An empty function name means nothing is sent.
    	if(function_to_exec == string.Empty) return;
    	for(int i = 0; i < targets.Length; i++) {
    		GameObject go = targets[i];
    		// Empty target slots are skipped.
    		if(go == null) continue;
    		if(this.send_variable == ButtonOutputInfo.NONE) {
    			// DontRequireReceiver lets targets that lack the method ignore the message.
    			go.SendMessage(function_to_exec, SendMessageOptions.DontRequireReceiver);
    		} else if(this.send_variable == ButtonOutputInfo.BOOL) {
    			go.SendMessage(function_to_exec, sender_bool, SendMessageOptions.DontRequireReceiver);
    		} else if(this.send_variable == ButtonOutputInfo.FLOAT) {
    			go.SendMessage(function_to_exec, sender_float, SendMessageOptions.DontRequireReceiver);
    		} else if(this.send_variable == ButtonOutputInfo.GAMEOBJECT) {
    			go.SendMessage(function_to_exec, sender_gameobject, SendMessageOptions.DontRequireReceiver);
    		} else if(this.send_variable == ButtonOutputInfo.INT) {
    			go.SendMessage(function_to_exec, sender_int, SendMessageOptions.DontRequireReceiver);
    		} else if(this.send_variable == ButtonOutputInfo.STRING) {
    			go.SendMessage(function_to_exec, sender_string, SendMessageOptions.DontRequireReceiver);
    		} else 	if(this.send_variable == ButtonOutputInfo.THIS_GAMEOBJ) {
    			go.SendMessage(function_to_exec, gameObject, SendMessageOptions.DontRequireReceiver);
    		}
    	}
    }
}

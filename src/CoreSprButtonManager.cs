/*
 * Drives CoreSPackedButton states from the mouse. While useMouse is on, each frame it casts a ray
 * from the main camera through the pointer, up to 100 units. The hit button gets pressed, released
 * or over, and every other listed button gets out. A release starts a coroutine that calls
 * ButtonAction after actionDelay seconds.
 */
using UnityEngine;
using System.Collections;

public class CoreSprButtonManager : MonoBehaviour {
	public bool useMouse = true;
	public GameObject[] buttons;
	public bool useInput = false;
	
	public int selected = -1;
	public float actionDelay = 0.1f; 
	
	/// <summary>
	/// Set in the frame a press lands on a button. The next frame over that button turns it into a
	/// release.
	/// </summary>
	protected bool lastMouseWasDown = false;
	/// <summary>
	/// Set by a press that lands on no button. While it is true, presses on buttons are not
	/// counted. It clears in the next frame that hits no button and has no new press.
	/// </summary>
	protected bool mouseWasAlreadyDown = false;
	
	
	void Start () { }

	void Update () {
		if(useMouse) UpdateMouse();
	}
	
	void UpdateMouse() {
		bool buttonhit = false;
		// Needs a main camera, and every entry in buttons must carry a CoreSPackedButton.
		Ray ray = Camera.mainCamera.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		if(Physics.Raycast(ray, out hit, 100f)) {
			for(int i = 0; i < buttons.Length; i++) {
				if(buttons[i] == hit.collider.gameObject) {
					buttonhit = true;
					CoreSPackedButton packedButton = buttons[i].GetComponent<CoreSPackedButton>();
				
					// GetMouseButtonDown is true only in the frame the press begins. So the
					// release branch runs in the next frame the pointer is still over the button.
					if( (Input.GetMouseButtonDown(0)) && (!mouseWasAlreadyDown)) {
						lastMouseWasDown = true;
						packedButton.ButtonPressed();
					} else if(lastMouseWasDown) {
						lastMouseWasDown = false;
						packedButton.ButtonReleased();
						StartCoroutine(DoButtonAction(packedButton));
					} else {
						Debug.Log("MOVER");
						packedButton.ButtonOver();
					}
				} else {
					CoreSPackedButton packedButton = buttons[i].GetComponent<CoreSPackedButton>();
					packedButton.ButtonOut();
				}
			}
		} else {
			for(int i = 0; i < buttons.Length; i++) {
				CoreSPackedButton packedButton = buttons[i].GetComponent<CoreSPackedButton>();
				packedButton.ButtonOut();
			}
		}
		
		
		if(!buttonhit) {
			if(Input.GetMouseButtonDown(0)) {
				lastMouseWasDown = false;
				mouseWasAlreadyDown = true;
			} else if(!Input.GetMouseButtonDown(0)) {
				lastMouseWasDown = false;
				mouseWasAlreadyDown = false;
			}
		}
	}
	
	protected IEnumerator DoButtonAction(CoreSPackedButton sender) {
		// The wait lets the release animation start before the action runs.
		yield return new WaitForSeconds(actionDelay);
		sender.ButtonAction();
	}
	
}

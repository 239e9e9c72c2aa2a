/*
 * Shared static settings: debugMode shows flow nodes, and the colours tint their link lines.
 */
using UnityEngine;

public class EditorSettings {

	public static bool debugMode = false;
	public static Color col_flowcomponent = new Color(1.0f, 0.49f, 0.0f, 0.9f);
	public static Color col_delaycomponent = Color.green;
	public static Color col_triggercomponent = Color.red;
	
	
}

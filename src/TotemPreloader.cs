/*
 * Loads levelToLoad asynchronously, on Start when loadRightAway is set or whenever Load is called,
 * logging progress every 0.05 seconds until the operation is done.
 */
using UnityEngine;
using System.Collections;

public class TotemPreloader : MonoBehaviour {
	
	public string levelToLoad = "mainIntro";
	public bool loadRightAway = true;
	
	// Use this for initialization
	void Start ()
	{
		if (loadRightAway)
		{
			Load();	
		}
	}
	
	public void Load()
	{
		StartCoroutine(LoadWithProgress(levelToLoad));
	}
	
	 protected IEnumerator LoadWithProgress(string level)
    {
        AsyncOperation ao = Application.LoadLevelAsync(level);

        while (!ao.isDone)
        {
            Debug.Log("%" + ao.progress);
			
            yield return new WaitForSeconds(0.05f);
        }
		yield return ao;
    }
}

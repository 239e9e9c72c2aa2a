using UnityEngine;

public class DRMTest : MonoBehaviour {

	// Use this for initialization
	void Start () {
		CoreDRM.Init();
		string test = CoreDRM.EncryptKeyPHP("0000-0000-0000-0000");
		Debug.Log("lawg: " + test);
		Debug.Log("lawg2: " + CoreDRM.DecryptKeyPHP(test));
	}
	
	// Update is called once per frame
	void Update () {
	}
}

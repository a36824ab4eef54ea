using UnityEngine;

public class FirstSceneLoader : MonoBehaviour {
	// Use this for initialization
	void Start () {
        Application.LoadLevel("StartupLoader");
	}

}

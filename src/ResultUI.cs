using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Component placeholder for the results prefab.
/// </summary>
public class ResultUI : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}

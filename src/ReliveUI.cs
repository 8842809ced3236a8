/*
 * ReliveView adds this component to the revive prefab and uses it as a handle to the prefab's
 * transform and Animation.
 */
using UnityEngine;
using UnityEngine.UI;


public class ReliveUI : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		
	}

	void OnClickAddOneLife()
	{
		
	}


	void OnClickAddTenLife()
	{
		
	}


	void OnClickRestart()
	{
		
	}
}

using UnityEngine;

/// <summary>
/// Empty behaviour: it adds nothing to a GameObject beyond its presence, so anything that looks it
/// up finds the component but no logic.
/// </summary>
public class ActionShareController : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}

/*
 * Holds up to eight hero transforms, filled in via the inspector.
 */
using UnityEngine;

public class HeroList : MonoBehaviour {

	public Transform[] Heroes = new Transform[8];
	

}

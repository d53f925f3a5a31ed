/*
 * Paladin character AI; adds empty Start and Update to CharacterAiBehaviour.
 */
using UnityEngine;
using LegendaryLibrary.Models.General;

public class PaladinAiBehaviour : CharacterAiBehaviour {
	void Start ()
	{
	
	}
	
	void Update () {
	
	}
}

/*
 * Wizard character AI; adds empty Start and Update to CharacterAiBehaviour.
 */
using UnityEngine;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.SkillData;


public class WizardAiBehaviour : CharacterAiBehaviour
{
	void Start()
	{
	}

	void Update()
	{
	}
}

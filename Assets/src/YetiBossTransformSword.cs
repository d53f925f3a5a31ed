/*
 * Moves the boss's sword bone into place and shows a Crack prefab at it, parented to the boss.
 * After one second SkillClear destroys the prefab.
 */
using System.Collections;
using UnityEngine;

public class YetiBossTransformSword : LegendarySkill
{
	private Transform _skill;

    private Transform _weapon;

	public override void SkillStart(CharacterBehaviour target)
	{
	    if (_skill != null)
	    {
            Destroy(_skill.gameObject);
	    }

        Log.Write(string.Format("YetiBossLineDamage.cs: SkillStart"));

        WillBeArrangeBoneTransform = true;
	    StartCoroutine(ArrangeBone("sword", Character.ThrowingBoneTransform, -250f, -115f));
        _weapon = Character.ThrowingBoneTransform;

        // Parented so the crack moves with the boss for its one-second life.
        _skill = ((GameObject)Instantiate(
              Resources.Load("Skills/Bosses/YetiBoss/Crack"), _weapon.position, Quaternion.identity)).transform;
        _skill.transform.parent = Character.CharacterTransform;

		StartCoroutine("SkillTick");
	}

    public override IEnumerator SkillTick()
    {
        Log.Write(string.Format("YetiBossLineDamage.cs: SkillTick"));

        // This fixed one-second wait is not divided by TimeDivisionCount.
        yield return new WaitForSeconds(1);

        SkillClear();
    }

    public override void SkillClear()
    {
        Log.Write(string.Format("YetiBossLineDamage.cs: SkillClear"));

        if (_skill != null)
        {
            Destroy(_skill.gameObject);
        }
    }
}

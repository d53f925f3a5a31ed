/*
 * Drives one skill-slot button: Awake reads the slot number from the object's name and finds its
 * Icon and CoolDown child sprites. StartCoolDown shows the cooldown sprite and runs the CoolDown
 * coroutine, which fills it from the LegendarySkill in SlotSkill until its RemainingCooldown
 * reaches zero; StopCoolDown and OnDisable stop it.
 */
using System.Collections;
using UnityEngine;

public class GameSkillSlot : MonoBehaviour
{
    public int Index;
    public int SkillId { get; set; }
    public UISprite IconSprite { get; set; }
    public UISprite CoolDownSprite { get; set; }
    public LegendarySkill SlotSkill { get; set; }

    public void Awake()
    {
        Debug.Log("GameSkillSlot.cs: Awake");
        // The name must have a second underscore-separated part that is an integer, e.g. "Slot_2"
        // gives 2; otherwise Parse or the index throws.
        Index = int.Parse(transform.name.Split('_')[1]);
        IconSprite = transform.FindChild("Icon").GetComponent<UISprite>();
        CoolDownSprite = transform.FindChild("CoolDown").GetComponent<UISprite>();
    }

    public void OnEnable()
    {
        Debug.Log("GameSkillSlot.cs: OnEnable");
        GetComponent<Collider>().enabled = false;
    }
    public void OnDisable()
    {
        Debug.Log("GameSkillSlot.cs: OnDisable");
        StopCoroutine("CoolDown");
    }

    public void Start()
    {
        Debug.Log("GameSkillSlot.cs: Start");
    }

    public void OnClick()
    {
        Debug.Log("GameSkillSlot.cs: OnClick");
    }

	/// <summary>
	/// Fill is remaining over total cooldown, e.g. 3 of 10 seconds gives 0.3; the check comes after
	/// the wait, so each pass redraws once before exiting.
	/// </summary>
	public IEnumerator CoolDown () {
        while (true)
        {
            CoolDownSprite.fillAmount = SlotSkill.RemainingCooldown / SlotSkill.SkillInfo.CooldownTime;
            yield return new WaitForFixedUpdate();
            if (SlotSkill.RemainingCooldown <= 0)
                yield break;
        }
	}

    public void StartCoolDown (LegendarySkill skillInfo)
    {
        Debug.Log("GameSkillSlot.cs: StartCooldown");
        if (!skillInfo.IsAvailable && skillInfo.RemainingCooldown > 0)
        {
            CoolDownSprite.gameObject.SetActive(true);
            // The coroutine reads SlotSkill rather than the argument, so SlotSkill must be
            // assigned first; starting it by name lets the StopCoroutine("CoolDown") calls stop
            // it.
            StartCoroutine("CoolDown");    
        }
    }

    public void StopCoolDown ()
    {
        StopCoroutine("CoolDown");
        CoolDownSprite.gameObject.SetActive(false);
    }
}

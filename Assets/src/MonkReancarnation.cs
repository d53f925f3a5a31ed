/*
 * Revives the character. SkillStart spawns the effect and deals with opponents already targeting
 * it. SkillTick then keeps the character untargetable and immune while the revive animation plays,
 * restores it with a fixed heal and puts it back on screen. If the character is the last one on
 * its side, opponents aiming at it are frozen in SkillStart and released in SkillClear. Otherwise
 * AI opponents are only sent to pick a new attack. Team membership decides which list counts as
 * opponents.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public class MonkReancarnation : LegendarySkill
{
    private Transform _skill;
    private int _clipIndex;

    public override void SkillStart(CharacterBehaviour target)
    {
        if (this._skill != null)
        {
            Destroy(this._skill.gameObject);
        }

        this.Character.SkillToBeUsed = 0;
        this.SkillLevel = this.Character.HeroInfos.SpentSkillPoints[this.SkillId];
        Log.Write("MonkReancarnation.cs: SkillStart");
        this._skill = ((GameObject)Instantiate(Resources.Load("Skills/Monk/Reancarnation"), this.transform.position, Quaternion.identity)).transform;

        // The side the character is on picks the opposing list; the else branch mirrors this one
        // with the teams swapped.
        if (LT.GameController.MyTeam.Contains(Character))
        {
            foreach (var enemy in LT.GameController.OtherTeam.Where(enemy => enemy.CurrentTarget == Character.CharacterTransform))
            {
                // Count <= 1 together with Contains means this character is the only one left on
                // its side.
                if (LT.GameController.MyTeam.Count <= 1 && LT.GameController.MyTeam.Contains(Character))
                {
                    // Only AI opponents lose their target and their target choice, but every
                    // matching opponent is stopped and set to Standing.
                    if (enemy.IsAI)
                    {
                        enemy.CurrentTargetBehaviour = null;
                        enemy.CurrentTarget = null;
                        enemy.CanChooseTarget = false;
                        enemy.SpineAnimation.state.SetAnimation(1, enemy.StandAnimation, false);
                    }
                    enemy.CanMove = false;
                    enemy.CurrentStatus = CharacterStatus.Standing;

                }
                else
                {
                    // While teammates are still alive, AI opponents choose a new attack instead of
                    // waiting.
                    if (enemy.IsAI)
                    {
                        enemy.AutomaticAttack();    
                    }
                }
            }
        }
        else
        {
            foreach (var ally in LT.GameController.MyTeam.Where(enemy => enemy.CurrentTarget == Character.CharacterTransform))
            {
                if (LT.GameController.OtherTeam.Count <= 1 && LT.GameController.OtherTeam.Contains(Character))
                {
                    if (ally.IsAI)
                    {
                        ally.CurrentTargetBehaviour = null;
                        ally.CurrentTarget = null;
                        ally.CanChooseTarget = false;
                        ally.SpineAnimation.state.SetAnimation(1, ally.StandAnimation, false);
                    }
                    ally.CanMove = false;
                    ally.CurrentStatus = CharacterStatus.Standing;

                }
                else
                {
                    if (ally.IsAI)
                    {
                        ally.AutomaticAttack();
                    }
                }
            }
        }

        this.Character.SpineAnimation.state.SetAnimation(1, "Reancarnation", false);
        // SkillTick runs up to its first yield immediately, so it reads the track-1 animation just
        // set here. It is started by reference, so it cannot be stopped by name.
        StartCoroutine(SkillTick());
    }

    public override IEnumerator SkillTick()
    {
        Log.Write("MonkEarthquake.cs: SkillTick");
        // The character stays immune and untargetable until the animation finishes; SkillClear
        // restores both.
        this.Character.IsTakeDamageActive = false;
        this.Character.IsTargetable = false;
        this.Character.CharacterTransform.gameObject.SetActive(true);
        // Waits exactly the length of the current track-1 animation.
        yield return new WaitForSeconds(this.Character.SpineAnimation.state.GetCurrent(1).animation.duration);
        this.Character.SpineAnimation.state.SetAnimation(1, "Stand", false);
        this.Character.SpineAnimation.skeleton.SetBonesToSetupPose();
        this.Character.ShowHealthBar();
        this.Character.IncreaseHealth(200, DamageTypes.Normal);

        // Reset slowmotion if someone used it before Reancarnation was over.
        this.Character.MovementSpeedBeforeSlowMotion = this.Character.HeroInfos.FinalCharacterStats.MovementSpeed;
        this.Character.Shadow.color = new Color(0, 0, 0, 0.6171875f);

        // Adds the character back to the on-screen list.
        LT.GameController.CharactersOnScreen.Add(this.Character);

        this.Character.CharacterTransform.GetComponent<Collider>().enabled = true;
        SkillClear();
    }

    public override void SkillClear()
    {
        Log.Write("MonkReancarnation.cs: SkillClear");
        this.Character.IsTakeDamageActive = true;
        this.Character.IsTargetable = true;

        if (LT.GameController.MyTeam.Contains(Character))
        {
            // Opponents are released only in Online or higher battle mode, and only while this
            // character is still the last one on its side.
            if (LT.GameController.MyTeam.Count <= 1 && LT.GameController.MyTeam.Contains(Character) && LT.Game.CurrentBattleMode >= BattleModes.Online)
            {
                foreach (var enemy in LT.GameController.OtherTeam)
                {
                    enemy.CanMove = true;
                    if (enemy.IsAI)
                    {
                        enemy.CanChooseTarget = true;
                        // AI opponents may target again and start attacking at once.
                        enemy.AutomaticAttack();
                    }
                }
            }
        }
        else
        {
            if (LT.GameController.OtherTeam.Count <= 1 && LT.GameController.OtherTeam.Contains(Character) && LT.Game.CurrentBattleMode >= BattleModes.Online)
            {
                foreach (var ally in LT.GameController.MyTeam)
                {
                    ally.CanMove = true;
                    if (ally.IsAI)
                    {
                        ally.CanChooseTarget = true;
                        ally.AutomaticAttack();
                    }
                }
            }
        }

        if (this._skill != null)
        {
            Destroy(this._skill.gameObject);
        }

        // Status ends as Standing instead of going through the post-skill status step.
        Character.CurrentStatus = CharacterStatus.Standing;
    }

    public override bool IsUsable()
    {
        Log.Write("MonkReancarnation.cs: IsUsable");

        // Usable only when the character has a target and is Attacking.
        return !(this.Character.CurrentTarget == null || this.Character.CurrentStatus != CharacterStatus.Attacking);
    }

    public override float CalculateEffect(int level)
    {
        Log.Write("GladiatorDefender.cs: CalculateEffect");
        float amount = this.Character.HeroInfos.FinalCharacterStats.HitPoints;
        // Level 1 gives 30%, level 2 gives 50% and any other level gives 70% of hit points. For
        // example, 1000 hit points at level 2 gives 500.
        switch (level)
        {
            case 1:
                amount *= 0.3f;
                break;
            case 2:
                amount *= 0.5f;
                break;
            default:
                amount *= 0.7f;
                break;
        }

        return amount;
    }
}

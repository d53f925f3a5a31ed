/*
 * Drives a character's health bar. Health jumps to the new ratio, and the damage bar drains down
 * to it in FixedUpdate. Update keeps the bar near the top border, and SetDepths orders its four
 * sprites.
 */
using UnityEngine;

/// <summary>
/// Represents class for health bar.
/// </summary>
public class HealthBarScript : MonoBehaviour
{
    public UIProgressBar Damage;

    public UIProgressBar Health;

    public HUDText HudText;

    private float _tempPos;
    private bool _isOut;
    private Transform _tempParent;
    private UISprite _redBar;
    private UISprite _greenBar;
    private UISprite _healthBar;
    private UISprite _shadowSprite;

    /// <summary>
    /// Child sprites are looked up only on the first enable. Each later enable just resets the bar
    /// and records the resting height.
    /// </summary>
    private void OnEnable()
    {
        if (_healthBar == null)
        {
            _healthBar = GetComponent<UISprite>();
            _redBar = transform.FindChild("DamageBarSprite").GetComponent<UISprite>();
            _greenBar = transform.FindChild("HealthBarSprite").GetComponent<UISprite>();
            _shadowSprite = transform.FindChild("ShadowSprite").GetComponent<UISprite>();
        }

        ResetHealthBar();
        _tempPos = this.transform.localPosition.y;
    }

    private void Update()
    {
        // Above border+0.53 the bar moves down; below border+0.5 and under its resting height it
        // moves up, each at 0.5 units per second. The band in between leaves it still, so it does
        // not jitter.
        if (transform.position.y > LegendaryTeam.Instance.GameController.TopBorderTransform.transform.position.y + 0.53f)
        {
            transform.Translate(0, -Time.deltaTime * 0.5f, 0);
        }
        else if (transform.localPosition.y < _tempPos)
        {
            if (transform.position.y < LegendaryTeam.Instance.GameController.TopBorderTransform.transform.position.y + 0.5f)
            {
                transform.Translate(0, Time.deltaTime * 0.5f, 0);
            }
        }
    }

    private void FixedUpdate()
    {
        if (Damage.value > Health.value)
        {
            // Drains 0.01 per physics step. A fall from 1 to 0.6 therefore trails for 40 steps.
            Damage.value -= 0.01f;
        }
    }

    /// <summary>
    /// Resets health bar.
    /// </summary>
    public void ResetHealthBar()
    {
        Health.value = 1;
        Damage.value = 1;
        Health.alpha = 1;
    }

    /// <summary>
    /// Increases health bar.
    /// </summary>
    /// <param name="character">Character to be healed.</param>
    /// <param name="appliedHealAmount">Heal amount applied.</param>
    /// <param name="originalHealAmount">Original heal amount - not limited with max health of target.</param>
    /// <param name="damageType">The type of the damage.</param>
    public void IncreaseHealth(CharacterBehaviour character, float appliedHealAmount, float originalHealAmount, DamageTypes damageType = DamageTypes.Normal)
    {
        HudText.ShowDamage(character, originalHealAmount, Color.green, HUDText.EntryTypes.Damage);
        Health.value = character.CurrentHealth / character.HeroInfos.FinalCharacterStats.HitPoints;
        // Healing sets both bars to the same value, so no trailing damage segment is shown.
        Damage.value = Health.value;

        if (LegendaryTeam.Instance.IsAvatarPanelOpened)
        {
            LegendaryTeam.Instance.GameController.GameAvatarPanelController.CurrentHealthInfoOfCharacters(character, Health.value);
        }
    }

    /// <summary>
    /// Decreases health bar.
    /// </summary>
    public void DecreaseHealth(CharacterBehaviour character, float decreaseValue, DamageTypes damageType = DamageTypes.Normal)
    {
        if (character.IsAI)
        {
            // The AI ratio uses base hit points times DifficultyConstant. For example, 300 health
            // with base 500 and constant 1.5 gives 300/750 = 0.4.
            Health.value = character.CurrentHealth / (character.Character.BaseCharacterStats.HitPoints * character.DifficultyConstant);
        }
        else
        {
            Health.value = character.CurrentHealth / character.HeroInfos.FinalCharacterStats.HitPoints;
            if (LegendaryTeam.Instance.IsAvatarPanelOpened)
            {
                LegendaryTeam.Instance.GameController.GameAvatarPanelController.CurrentHealthInfoOfCharacters(character, Health.value);
            }
        }

        // Normal damage shows the negated amount. Any other damage type shows the localized
        // critical text instead of a number.
        if (damageType == DamageTypes.Normal)
        {
            HudText.ShowDamage(character, (-1) * decreaseValue, Color.red, HUDText.EntryTypes.Damage);
        }
        else
        {
            HudText.ShowDamage(character, Loc.LegendaryTeam_Critical_, Color.red, HUDText.EntryTypes.Damage);
        }
    }

    /// <summary>
    /// Sets depths of health bar.
    /// </summary>
    public void SetDepths(int characterDepth)
    {
        // Each character depth step moves the bar's four sprites by 4, so every bar gets its own
        // block. Depth 4 uses 60 to 63, and depth 5 uses 64 to 67.
        int temp = (characterDepth - 4) * 4;

        _healthBar.depth = 60 + temp;
        _redBar.depth = 60 + temp + 1;
        _greenBar.depth = 60 + temp + 2;
        _shadowSprite.depth = 60 + temp + 3;
    }

    public float GetCharacterHealthRatio()
    {
        // Returns the ratio shown on the bar, not one recomputed from the character.
        return Health.value;
    }
}

/*
 * Draws the player's energy as a clipped UI panel and refreshes it every second. The panel's
 * starting clip width maps to full energy, and SetCurrentEnergy scales that width linearly. A
 * coroutine recalculates energy, redraws the bar and updates the label, and it runs only while the
 * object is enabled and user data exists.
 */
using UnityEngine;
using System.Collections;

public class EnergyBarScript : MonoBehaviour
{
    private const string TextOfFullEnergy = "{0}";
    private const string TextOfHalfEnergy = "{0} ({1})";

    public UIPanel EnergyBarPanel;
    private float _panelMaxScaleX;
    private float _panelInitialPositionX;//const
    private float _panelCurrentScaleX;

    private UILabel _currentEnergyLabel;

    public float MaxEnergy { get; set; }
    /// <summary>
    /// Fixed in InitializeEnergyBar from the initial MaxEnergy of 100. A later change to MaxEnergy
    /// only affects which label format is chosen.
    /// </summary>
    private float _stableBarProportion;//const
    private bool _isEnergyRoutineWorking;


    void Awake()
    {
        InitializeEnergyBar();
    }

    void OnEnable()
    {
        // Without user data the counter is not started here, and StartEnergyCount must be called
        // once data is available.
        if (LegendaryTeam.Instance.UserData != null)
            StartEnergyCount();
    }

    void OnDisable()
    {
        StopEnergyCount();
    }

    private void InitializeEnergyBar()
    {
        MaxEnergy = 100;
        _panelMaxScaleX = EnergyBarPanel.finalClipRegion.z;
        _panelInitialPositionX = EnergyBarPanel.finalClipRegion.x;
        _panelCurrentScaleX = _panelMaxScaleX;
        // Example: a clip width of 300 and MaxEnergy 100 give 3 per energy point.
        _stableBarProportion = _panelMaxScaleX / MaxEnergy;
        _currentEnergyLabel = transform.FindChild("CurrentEnergyLabel").GetComponent<UILabel>();
    }

    public void SetCurrentEnergy(int currentEnergy)
    {
        // With a proportion of 3, energy 40 gives a clip width of 120. The clip keeps its initial
        // x position and current height.
        _panelCurrentScaleX = _stableBarProportion * currentEnergy;
        EnergyBarPanel.baseClipRegion = new Vector4(_panelInitialPositionX, 0, _panelCurrentScaleX, EnergyBarPanel.baseClipRegion.w);
    }

    public void StartEnergyCount()
    {
        // The flag stops a second coroutine from starting when StartEnergyCount is called again
        // while one is already running.
        if (!_isEnergyRoutineWorking)
        {
            StartCoroutine("EnergyTimeCounter");
            _isEnergyRoutineWorking = true;
        }
    }

    public void StopEnergyCount()
    {
        StopCoroutine("EnergyTimeCounter");
        _isEnergyRoutineWorking = false;
    }

    public IEnumerator EnergyTimeCounter()
    {
        while (true)
        {
            LegendaryTeam.Instance.UserData.Energy = LegendaryTeamUtils.RecalculateEnergy();
            int currenEnergy = LegendaryTeam.Instance.UserData.Energy;
            SetCurrentEnergy(currenEnergy);
            // Below MaxEnergy the label shows energy plus the remaining-time string, for example
            // "40 (…)". At or above it, only the number is shown.
            _currentEnergyLabel.text = string.Format(currenEnergy < MaxEnergy ? TextOfHalfEnergy : TextOfFullEnergy, currenEnergy, LegendaryTeamUtils.GetRemainingTimeString());
            yield return new WaitForSeconds(1);
        }
    }
}

/*
 * Wraps an NGUI progress bar for an avatar: both setters write the value straight through, and
 * open and close toggle the GameObject.
 */
using UnityEngine;

public class Game_Avatar_HealthBar : MonoBehaviour
{
    #region Members and Variables
    public UIProgressBar Health;
    #endregion

    #region UI Methods
    public void SetHealthBarValue(float healthValue)
    {
        Health.value = healthValue;
    }

    public void HealthBarOpen()
    {
        gameObject.SetActive(true);
    }

    public void HealthBarClose()
    {
        gameObject.SetActive(false);
    }
    #endregion

    public void UpdateHealthValue(float healthValue)
    { 
        Health.value = healthValue;
    }
}

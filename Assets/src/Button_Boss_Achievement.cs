/*
 * Holds references to four caption labels and their matching value labels for a boss achievement
 * display, with no behaviour of its own.
 */
using UnityEngine;


public class Button_Boss_Achievement : MonoBehaviour
{
    #region Labels
    public UILabel ScoreTotalLabel;
    public UILabel CreaturesKilledLabel;
    public UILabel TotalStarsCollectedLabel;
    public UILabel YetUnnamedLabel;
    #endregion

    #region Values
    public UILabel ScoreTotalValueLabel;
    public UILabel CreaturesKilledValueLabel;
    public UILabel TotalStarsCollectedValueLabel;
    public UILabel YetUnnamedValueLabel;
    #endregion
}

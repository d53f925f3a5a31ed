/// <summary>
/// Which counting animation the currency panel plays after a currency changes.
/// </summary>
public enum CurrencyPanelAnimationTypes
{
    DecreaseGold,
    DecreaseCrystal,
    IncreaseGold,
    IncreaseCrystal,
    IncreaseEnergy,
    NoAnimation,
    IncreaseEnergyDecreaseCrystal,
    IncreaseBoth,
    DecreaseBoth,
    IncreaseGoldDecreaseCrystal,
    IncreaseCrystalDecreaseGold,
    GoldDecrease = DecreaseGold,
    CrystalDecrease = DecreaseCrystal
}

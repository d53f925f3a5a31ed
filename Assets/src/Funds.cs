/// <summary>
/// The kind of currency that was not enough, carried by GameMode.InsufficientFunds.
/// </summary>
public enum Funds
{
}

using System;


namespace LegendaryLibrary.Photon.Operations
{
    /// <summary>
    /// Keys that travel beside ParameterCode keys in the same payment answers and armor package
    /// requests, so they take bytes that ParameterCode leaves free.
    /// </summary>
    public enum VariableParameterCode : byte
    {
        TransactionId = 251,
        ArmorSetDataId = 252,
        ChampionId = 253
    }
}

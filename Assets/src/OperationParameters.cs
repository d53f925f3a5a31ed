using System.Collections.Generic;
using LegendaryLibrary.Photon.Operations;

/// <summary>
/// Parameters of an operation request, keyed by parameter code.
/// </summary>
public class OperationParameters : Dictionary<byte, object>
{
    public void Add(ParameterCode code, object value)
    {
        Add((byte)code, value);
    }
}

/*
 * Fields shared by both request kinds: operation code, request type and parameters, used when
 * resending.
 */
using LegendaryLibrary.Photon.Operations;
using System.Collections.Generic;

namespace Assets.Scripts.ConnectionHelper
{
    public class RequestHelper
    {
        public OperationCode OperationCode;
        public RequestTypes RequestType;
        public Dictionary<byte, object> RequestParameters;
    }
}

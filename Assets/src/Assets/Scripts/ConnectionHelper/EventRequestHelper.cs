/*
 * Event request tracked by event code, with a timeout and a flag that stops its timer.
 */
using LegendaryLibrary.Photon.Events;

namespace Assets.Scripts.ConnectionHelper
{
    public class EventRequestHelper : RequestHelper
    {
        public EventCode EventCode;
        public int TimeOutSecond;
        public EventOperationsAfterTimeOut EventOperationAfterTimeOut;
        public bool ResponseReceived;
    }
}

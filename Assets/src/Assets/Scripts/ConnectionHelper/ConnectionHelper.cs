/*
 * Tracks outgoing server operations and event requests so that a slow or lost connection can be
 * detected and recovered from. Callers register operations with AddOperationRequest and clear them
 * with RemoveOperationRequest. If a reply is slower than the limit, the UI is locked behind a
 * connection error screen and the master server is pinged. After a fast ping, or after a
 * reconnect, up to five critical pending operations are resent one at a time as Sync requests, and
 * each reply is fed back into the normal response path. Event requests get a timer coroutine that
 * either resends the operation or disconnects when no reply arrives. All state is static and set
 * up in Awake, so every static entry point needs an instance to have woken first.
 */
using Assets.Dranolio.PanLog;
using Assets.Scripts.GUI.Window;
using ExitGames.Client.Photon;
using LegendaryLibrary.Photon.Events;
using LegendaryLibrary.Photon.Operations;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.ConnectionHelper
{
    public class ConnectionHelper : MonoBehaviour
    {
        /// <summary>
        /// A tracked operation whose reply arrives more than this many seconds after its SentTime
        /// makes RemoveOperationRequest report a bad connection.
        /// </summary>
        private const float MaxDelaySeconds = 3f;
        /// <summary>
        /// A ping reply slower than this counts as a failed try. Starting from PingTryMaxCount,
        /// four slow replies in a row (4→3→2→1→0) end in a disconnect.
        /// </summary>
        private const float PingResponseMaxSeconds = 3f;
        private const int PingTryMaxCount = 4;
        /// <summary>
        /// Only the first five entries enumerated from _operationRequests are looked at when
        /// choosing requests to resend.
        /// </summary>
        private const int SendingRequestCount = 5;
        /// <summary>
        /// Upper bound for generated operation keys, so keys cycle through 1..32000.
        /// </summary>
        private const int MaxIntegerValue = 32000;

        private static readonly PanLog Log = new PanLog("CONNECTION HELPER", DebugLevels.Error);

        private LegendaryTeam _lt;
        /// <summary>
        /// Pending operations by key. The collections are static and shared by the static API, and
        /// Awake replaces them, which drops anything tracked before.
        /// </summary>
        private static Dictionary<int, OperationRequestHelper> _operationRequests;
        /// <summary>
        /// Working set drained by SendRequests during recovery. Each entry leaves it after its
        /// resend is answered, dropped or turned into a new request.
        /// </summary>
        private static HashSet<OperationRequestHelper> _criticalOperationRequests;
        private static List<EventRequestHelper> _eventRequests;
        private static ConnectionHelper _instance;
        private int _pingTryCurrentCount;
        private int _sentRequestCurrentCount;
        private static int _operationCounterKey;
        private VisibleResourceBars _oldResourcesBars;
        private OperationRequestHelper _currentOperationRequestHelper;
        private DateTime _lastPingSentAt;
        public static event Action BadConnectionOccured;
        public LegendaryTeam LT
        {
            get { return _lt ?? (_lt = LegendaryTeam.Instance); }
        }

        void Awake()
        {
            // The static methods reach instance state through _instance, so calling them before
            // this Awake runs fails.
            _instance = this;
            _operationRequests = new Dictionary<int, OperationRequestHelper>();
            _criticalOperationRequests = new HashSet<OperationRequestHelper>();
            _eventRequests = new List<EventRequestHelper>();
            PhotonGameClient.ConnectionEstablished += ConnectionHelper_ConnectionEstablished;
        }

        #region Operation
        public static void AddOperationRequest(int operationKey, OperationCode operationCode, Dictionary<byte, object> parameters, RequestTypes requestType)
        {
            // Weak requests are never tracked, so they can never trigger bad-connection handling.
            if (requestType == RequestTypes.Weak)
                return;
            // Re-adding a known key keeps the first parameters and only restarts its delay clock.
            if (!_operationRequests.ContainsKey(operationKey))
            {
                Log.Write("Connection Helper.cs > AddingOperationRequest > " + operationCode + " with Key > " + operationKey);
                _operationRequests.Add(operationKey, new OperationRequestHelper()
                {
                    OperationRequestKey = operationKey,
                    OperationCode = operationCode,
                    RequestParameters = parameters,
                    RequestType = requestType,
                    SentTime = LegendaryTeamUtils.LTDateTimeNow
                });
            }
            else
            {
                Log.Write("Connection Helper.cs > Already Added Changing Time > " + operationCode);
                _operationRequests[operationKey].SentTime = LegendaryTeamUtils.LTDateTimeNow;
            }
        }

        public static void RemoveOperationRequest(int operationKey)
        {
            // Unknown keys, including those of Weak requests, are ignored.
            if (!_operationRequests.ContainsKey(operationKey))
                return;
            OperationRequestHelper operationRequestHelper = _instance.FindAndReturnOperationRequest(operationKey);
            double delaySecond = LegendaryTeamUtils.LTDateTimeNow.Subtract(operationRequestHelper.SentTime).TotalSeconds;
            Log.Write("Connection Helper.cs > RemovingOperationRequest > " + operationRequestHelper.OperationCode + " After Time > " + delaySecond + " with Key > " + operationRequestHelper.OperationRequestKey);

            // Example: sent at 10.0s, removed at 13.5s gives a delay of 3.5 > 3, so BadConnection
            // runs before the entry is removed.
            if (delaySecond > MaxDelaySeconds && operationRequestHelper.RequestType != RequestTypes.Weak)
            {
                Log.Warning("Connection Helper.cs > Bad Connection with > " + delaySecond + " Op Code > " + operationRequestHelper.OperationCode);
                _instance.BadConnection();
            }
            _operationRequests.Remove(operationKey);
        }

        private OperationRequestHelper FindAndReturnOperationRequest(int operationKey)
        {
            return _operationRequests[operationKey];
        }

        public static int ReturnCurrentOperationRequestKey()
        {
            // When the counter has reached 32000 it resets to 0, and the pre-increment then
            // returns 1. Zero is therefore never handed out.
            if (_operationCounterKey >= MaxIntegerValue)
                _operationCounterKey = 0;
            return _operationCounterKey = _operationCounterKey + 1;
        }

        void BadConnection()
        {
            // The event fires at once, but the error flow waits until any open loading panel
            // finishes. Removing before adding keeps the handler subscribed only once if several
            // slow replies arrive during loading.
            if (BadConnectionOccured != null)
                BadConnectionOccured();
            if (LT.LoadingController.IsLoadingPanelOpened)
            {
                LT.LoadingController.LoadingCompleted -= ConnectionHelper_LoadingCompleted;
                LT.LoadingController.LoadingCompleted += ConnectionHelper_LoadingCompleted;
            }
            else
                ConnectionHelper_LoadingCompleted();
        }

        void ConnectionHelper_LoadingCompleted()
        {
            Log.Warning("Loading Completed");
            // Unsubscribes so that a later loading completion does not restart recovery.
            LT.LoadingController.LoadingCompleted -= ConnectionHelper_LoadingCompleted;
            // Work is deferred past the fixed update. The current resource bars are saved, input
            // is blocked, the error screen is shown and the ping try budget is reset before the
            // first ping.
            LT.DoAfterFixedUpdate(() =>
            {
                _oldResourcesBars = WindowController.Instance.CurrentVisibleResourceBars;
                DisableAllUIColliders();
                LT.LoadingController.ShowConnectionErrorScreen();
                _pingTryCurrentCount = PingTryMaxCount;
                StartPing();
            });

        }

        void StartPing()
        {
            Log.Warning("Pinging Started To Master Server");
            // Latency is measured locally from this timestamp rather than from the TimeSpan passed
            // with the reply.
            _lastPingSentAt = LegendaryTeamUtils.LTDateTimeNow;
            LT.Game.PingReceived -= ConnectionHelper_PingReceived;
            LT.Game.PingReceived += ConnectionHelper_PingReceived;
            // The ping goes out as Weak, so it is not added to the tracked operations.
            PhotonGameClient.Instance.SendOperationRequest(OperationCode.Ping, null, RequestTypes.Weak);
        }

        void ConnectionHelper_PingReceived(TimeSpan timeSpan)
        {
            DateTime now = LegendaryTeamUtils.LTDateTimeNow;
            TimeSpan nowAndLastPingSentAtDifference = now.Subtract(_lastPingSentAt);
            double delaySecond = nowAndLastPingSentAtDifference.TotalSeconds;
            Log.Warning("Pinging Finished To Master Server with time > " + delaySecond);
            LT.Game.PingReceived -= ConnectionHelper_PingReceived;
            // Only a slow reply uses up a try. A fast reply moves straight on to resending
            // critical requests.
            if (delaySecond > PingResponseMaxSeconds)
            {
                if ((_pingTryCurrentCount -= 1) > 0)
                    StartPing();
                else
                {
                    PhotonGameClient.Instance.Peer.Disconnect();
                    LT.PhotonMasterClientConnectionFailed();
                }
            }
            else
                ChooseAndSendCriticOperationRequests();
        }

        void ChooseAndSendCriticOperationRequests()
        {
            // The counter grows for every entry, not only for critical ones. For entries
            // A(non-critical), B(critical), C(critical), D(non-critical), E(critical),
            // F(critical), only B, C and E are picked, because F is the sixth.
            _sentRequestCurrentCount = 0;
            _criticalOperationRequests.Clear();
            foreach (OperationRequestHelper operationRequestHelper in _operationRequests.Values)
            {
                _sentRequestCurrentCount += 1;
                if (_sentRequestCurrentCount > SendingRequestCount || operationRequestHelper.RequestType != RequestTypes.Critical)
                    continue;
                _criticalOperationRequests.Add(operationRequestHelper);
            }
            SendRequests(_criticalOperationRequests);
        }

        private void SendRequests(HashSet<OperationRequestHelper> connectionRequests)
        {
            // An empty set ends recovery, whether nothing was picked or everything was handled.
            // The error screen is hidden and input is restored.
            if (connectionRequests.Count <= 0)
            {
                LT.LoadingController.HideConnectionErrorScreen();
                EnableAllUIColliders();
                return;
            }
            // Requests are resent one at a time. The response handler removes the current one and
            // calls back here, so the recursion drains the set.
            _currentOperationRequestHelper = connectionRequests.Last();
            // Without a stored OperationCode parameter there is no key to resend. That request is
            // dropped and the next one is tried.
            if (_currentOperationRequestHelper.RequestParameters == null || !_currentOperationRequestHelper.RequestParameters.ContainsKey((byte)ParameterCode.OperationCode))
            {
                Log.Error("Couldn't find Operation Code > " + _currentOperationRequestHelper.OperationCode);
                _criticalOperationRequests.Remove(_currentOperationRequestHelper);
                SendRequests(_criticalOperationRequests);
                return;
            }
            // Only the stored key is sent, not the full parameters. The cast needs that parameter
            // to be a boxed int.
            int operationRequestKey = (int)_currentOperationRequestHelper.RequestParameters[(byte)ParameterCode.OperationCode];
            Dictionary<byte, object> dictionary = new Dictionary<byte, object>() { { (byte)ParameterCode.OperationCode, operationRequestKey } };
            Log.Warning("Sending Operation Code > " + _currentOperationRequestHelper.OperationCode + " with Key > " + operationRequestKey);
            // Resubscribing after removing guarantees a single handler for each outstanding
            // resend.
            PhotonGameClient.OperationResponseReceived -= ConnectionHelper_OperationResponseReceived;
            PhotonGameClient.OperationResponseReceived += ConnectionHelper_OperationResponseReceived;
            PhotonGameClient.Instance.SendUnreachedOperationRequest(dictionary);
        }

        void ConnectionHelper_OperationResponseReceived(OperationCode operationCode, OperationResponse operationResponse, bool isSuccess)
        {
            // Replies other than Sync are ignored, and the handler stays subscribed until a Sync
            // reply arrives.
            if (operationCode != OperationCode.Sync)
                return;
            PhotonGameClient.OperationResponseReceived -= ConnectionHelper_OperationResponseReceived;
            Log.Error("ConnectionHelper_OperationResponseReceived with response > " + (ErrorCode)operationResponse.ReturnCode);
            _currentOperationRequestHelper.SentTime = LegendaryTeamUtils.LTDateTimeNow;
            if (isSuccess)
            {
                // A successful Sync carries the original operation's code and return code in its
                // parameters. Copying them onto the response lets OnOperationResponse dispatch it
                // as if the original had been answered.
                operationResponse.OperationCode = (byte)operationResponse.Parameters[(byte)ParameterCode.OperationCode];
                operationResponse.ReturnCode = (short)operationResponse.Parameters[(byte)ParameterCode.ReturnCode];
                PhotonGameClient.Instance.OnOperationResponse(operationResponse);
                _criticalOperationRequests.Remove(_currentOperationRequestHelper);
                SendRequests(_criticalOperationRequests);
            }
            else if (operationResponse.ReturnCode == (short)ErrorCode.DuplicateOperationRequest)
            {
                // On a duplicate error, the complete original operation is sent again as a normal
                // request, and recovery moves on to the next entry.
                PhotonGameClient.Instance.SendOperationRequest(_currentOperationRequestHelper.OperationCode, _currentOperationRequestHelper.RequestParameters, _currentOperationRequestHelper.RequestType);
                _criticalOperationRequests.Remove(_currentOperationRequestHelper);
                SendRequests(_criticalOperationRequests);
            }
            else
            {
                // Any other failure gives up on recovery and reports the master connection as
                // failed.
                PhotonGameClient.Instance.Peer.Disconnect();
                LT.PhotonMasterClientConnectionFailed();
            }
        }
        #endregion

        #region Event
        public static void AddEventRequest(EventCode eventCode, OperationCode operationCode, Dictionary<byte, object> parameters, RequestTypes requestType, int timeOutSecond, EventOperationsAfterTimeOut eventOperationAfterTimeOut)
        {
            // Only one entry exists per event code. A repeat call reuses the existing entry,
            // keeping its first parameters and timeout, but still starts another timer coroutine
            // for it.
            EventRequestHelper eventRequestHelper = _instance.FindAndReturnEventRequest(eventCode);
            if (eventRequestHelper == null)
            {
                Log.Write("Connection Helper.cs > AddingEventRequest > " + eventCode);
                eventRequestHelper = new EventRequestHelper
                {
                    EventCode = eventCode,
                    OperationCode = operationCode,
                    RequestParameters = parameters,
                    RequestType = requestType,
                    EventOperationAfterTimeOut = eventOperationAfterTimeOut,
                    TimeOutSecond = timeOutSecond,
                    ResponseReceived = false
                };
                _eventRequests.Add(eventRequestHelper);
            }
            // The coroutine is started by name, so a StopCoroutine using the same string name can
            // stop it.
            _instance.StartCoroutine("EventTimeCounter", eventRequestHelper);
        }

        public static void RemoveEventRequest(EventCode eventCode)
        {
            EventRequestHelper eventRequestHelper = _instance.FindAndReturnEventRequest(eventCode);
            if (eventRequestHelper == null)
                return;
            Log.Write("Connection Helper.cs > RemovingEventRequest > " + eventCode);
            // Setting the flag makes every timer coroutine holding this entry stop at its next
            // check, even though the entry is removed from the list.
            eventRequestHelper.ResponseReceived = true;
            _eventRequests.Remove(eventRequestHelper);
        }

        IEnumerator EventTimeCounter(EventRequestHelper req)
        {
            Log.Write("Connection Helper.cs > EventTimeCounter started > " + req.EventCode);
            // The wait is done in 2-second steps using integer division. For TimeOutSecond 7 this
            // gives 3 steps and 6 seconds, and any value below 2 gives no wait at all.
            for (int i = 0; i < req.TimeOutSecond / 2; i++)
            {
                if (req.ResponseReceived)
                    yield break;
                yield return new WaitForSeconds(2f); //intentionally left hardcoded
            }
            // A reply that arrives during the last wait still cancels the timeout action.
            if (req.ResponseReceived)
                yield break;
            switch (req.EventOperationAfterTimeOut)
            {
                case EventOperationsAfterTimeOut.SendAgain:
                    // The operation is resent once. The event entry stays in the list, and no new
                    // timer is started for it.
                    PhotonGameClient.Instance.SendOperationRequest(req.OperationCode, req.RequestParameters, req.RequestType);
                    break;
                case EventOperationsAfterTimeOut.DisconnectUser:
                    PhotonGameClient.Instance.Peer.Disconnect();
                    LT.PhotonMasterClientConnectionFailed();
                    break;
            }
        }

        /// <summary>
        /// Linear search that returns the first entry with the code, or null when there is none.
        /// </summary>
        private EventRequestHelper FindAndReturnEventRequest(EventCode eventCode)
        {
            EventRequestHelper eventRequestHelper = null;
            for (var i = 0; i < _eventRequests.Count; i++)
            {
                if (_eventRequests[i].EventCode != eventCode)
                    continue;
                eventRequestHelper = _eventRequests[i];
                break;
            }
            return eventRequestHelper;
        }

        #endregion

        void ConnectionHelper_ConnectionEstablished()
        {
            Log.Write("Connection Helper.cs > Connection Established with Photon Game Client");
            // Listening for failure replaces listening for establishment, and
            // ConnectionHelper_ConnectionFailed swaps them back. A reconnect then resends the
            // critical requests directly, without pinging first.
            PhotonGameClient.ConnectionEstablished -= ConnectionHelper_ConnectionEstablished;
            PhotonGameClient.ConnectionFailed += ConnectionHelper_ConnectionFailed;
            ChooseAndSendCriticOperationRequests();
        }

        void ConnectionHelper_ConnectionFailed()
        {
            Log.Write("Connection Helper.cs > Connection Failed with Photon Game Client");
            PhotonGameClient.ConnectionFailed -= ConnectionHelper_ConnectionFailed;
            // Drops the handlers of a recovery still in progress, so that no late ping or Sync
            // reply acts on a dead connection.
            LT.Game.PingReceived -= ConnectionHelper_PingReceived;
            PhotonGameClient.OperationResponseReceived -= ConnectionHelper_OperationResponseReceived;
            PhotonGameClient.ConnectionEstablished += ConnectionHelper_ConnectionEstablished;
            LT.LoadingController.HideConnectionErrorScreen();
            StopCoroutine("SendRequests");
            StopCoroutine("Ping");
        }

        public static void LogOut()
        {
            Log.Write("Connection Helper.cs > LogOut");
            // Only tracked operations are cleared. Event requests and their timers remain.
            _operationRequests.Clear();
        }

        void DisableAllUIColliders()
        {
            // The energy panel's add button is the only collider toggled during recovery.
            LT.CommonUIController.EnergyPanelController.AddButton.GetComponent<Collider>().enabled = false;
            
        }

        void EnableAllUIColliders()
        {
            LT.CommonUIController.EnergyPanelController.AddButton.GetComponent<Collider>().enabled = true;
        }
    }

    /// <summary>
    /// Treats two helpers as equal when their OperationRequestKey values match, and hashes on that
    /// key alone.
    /// </summary>
    class OperationRequestEqualityComparer : IEqualityComparer<OperationRequestHelper>
    {
        public bool Equals(
            OperationRequestHelper operationRequestHelper1,
            OperationRequestHelper operationRequestHelper2)
        {
            if (operationRequestHelper1.OperationRequestKey == operationRequestHelper2.OperationRequestKey)
                return true;
            return false;
        }

        public int GetHashCode(OperationRequestHelper operationRequestHelper)
        {
            return operationRequestHelper.OperationRequestKey.GetHashCode();
        }
    }
}

/*
 * Operation request identified by its key and timed from SentTime.
 */
using System;

namespace Assets.Scripts.ConnectionHelper
{
    public class OperationRequestHelper : RequestHelper
    {
        public int OperationRequestKey;
        public DateTime SentTime;
    }
}

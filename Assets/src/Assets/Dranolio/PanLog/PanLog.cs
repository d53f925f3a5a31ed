namespace Assets.Dranolio.PanLog
{
    /// <summary>
    /// A named logger that writes through the engine's Debug log, filtered by its level. The second
    /// argument of Write, Warning and Error names the method the message comes from.
    /// </summary>
    public class PanLog
    {
        /// <summary>
        /// Off turns every PanLog off; set by the client environment at start.
        /// </summary>
        public static bool IsDebugModeOn = true;

        private readonly string _name;
        private readonly DebugLevels _level;

        public PanLog(string name, DebugLevels level)
        {
            _name = name;
            _level = level;
        }

        public void Write(string message, string method = "")
        {
            if (IsDebugModeOn && (_level == DebugLevels.Log || _level == DebugLevels.Writes))
            {
                UnityEngine.Debug.Log(Format(message, method));
            }
        }

        /// <summary>
        /// Writes the message as an error, a warning or a plain line, by the level given.
        /// </summary>
        public void Write(string message, DebugLevels level)
        {
            if (level == DebugLevels.Error || level == DebugLevels.Errors)
            {
                Error(message);
            }
            else if (level == DebugLevels.Warnings)
            {
                Warning(message);
            }
            else if (level != DebugLevels.None)
            {
                Write(message);
            }
        }

        /// <summary>
        /// Diagnostics of outside libraries; written like Write.
        /// </summary>
        public void Debug(string message, string method = "")
        {
            Write(message, method);
        }

        /// <summary>
        /// Traces of the requests and responses; written like Write.
        /// </summary>
        public void Notice(string message, string method = "")
        {
            Write(message, method);
        }

        public void Warning(string message, string method = "")
        {
            if (IsDebugModeOn && (_level == DebugLevels.Log || _level == DebugLevels.Writes || _level == DebugLevels.Warnings))
            {
                UnityEngine.Debug.LogWarning(Format(message, method));
            }
        }

        public void Error(string message, string method = "")
        {
            if (IsDebugModeOn && _level != DebugLevels.None)
            {
                UnityEngine.Debug.LogError(Format(message, method));
            }
        }

        private string Format(string message, string method)
        {
            return string.IsNullOrEmpty(method) ? string.Format("[{0}] {1}", _name, message) : string.Format("[{0}.{1}] {2}", _name, method, message);
        }
    }
}

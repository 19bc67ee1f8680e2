using System;

namespace ObRun.ObMain
{
	/// <summary>
	/// This application exception is thrown when an assertion occurs during runtime
	/// </summary>
    public class ObRuntimeException : Exception
    {
        /// <summary>
        /// These public fields hide Exception's own members; the base Message holds the same
        /// text.
        /// </summary>
        public string Message;
        public string ReturnedStatus;
        public bool CallStatus;
        /// <summary>
        /// Message-only errors mark the call as failed with an empty status.
        /// </summary>
        public ObRuntimeException(string message) : base(message) {
            Message = message; ReturnedStatus = ""; CallStatus = false;
        }
        /// <summary>
        /// Supplying a returned status marks the call as having completed (CallStatus true).
        /// </summary>
        public ObRuntimeException(string message, string returnedStatus) : base(message) {
            Message = message; ReturnedStatus = returnedStatus; CallStatus = true;
        }
        public ObRuntimeException(string message, string returnedStatus, bool callStatus) : base(message) {
            Message = message; ReturnedStatus = returnedStatus; CallStatus = callStatus;
        }
    }
}

/*
 * Data-contract copy of an ObRuntimeException's message, returned status and call status, so those
 * three values can be serialized to a service client.
 */
using System.Runtime.Serialization;
using ObRun.ObMain;
using Plex.Common.Configuration;
using ObRun.ObComms;

namespace ObRun.ObServiceSupport
{
    [DataContract]
    public class PlexRuntimeException
    {
        [DataMember]
        public string Message;
        [DataMember]
        public string ReturnedStatus;
        [DataMember]
        public bool CallStatus;
        public PlexRuntimeException(string message, string returnedStatus, bool callStatus)
        {
            Message = message; 
            ReturnedStatus = returnedStatus; 
            CallStatus = callStatus;
        }
        public PlexRuntimeException(ObRuntimeException e)
        {
            // e.Message reads ObRuntimeException's own public field, which hides the base Message.
            Message = e.Message;
            ReturnedStatus = e.ReturnedStatus;
            CallStatus = e.CallStatus;
        }
    }
}

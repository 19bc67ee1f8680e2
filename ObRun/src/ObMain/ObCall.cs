using System;
using ObRun.ObComms;
using ObRun.ObUtils;
using ObRun.ObRTTypes;
using ObRun.ObMain;
using ObRun.ObEnvironment;

namespace ObRun.ObMain
{
    /// <summary>
    /// The interface ObCall is a class that provides the interface for function calls.
    /// </summary>
    public abstract class ObCall : ObRunnable
    {
        #region Constants
        /// <summary>
        /// Location system name that sends a call to the local C# implementation.
        /// </summary>
        public static readonly string ObCall_THIS = string.Intern("*THIS");
        public static readonly string ObCall_CSHARP = string.Intern("C#");
        public static readonly string ObCall_RPG = string.Intern("RPG");
        public static readonly string ObCall_JAVA = string.Intern("Java");
        public static readonly string ObCall_CSHARPTCPIP = string.Intern("CSHARPTCPIP");
        public static readonly string ObCall_JAVATCPIP = string.Intern("JAVATCPIP");
        public static readonly string ObCall_AS400TCPIP = string.Intern("AS400TCPIP");
        public static readonly string ObCall_DefaultCSharp = string.Intern("Default C#");
        public static readonly string ObCall_DefaultAS400 = string.Intern("Default RPG");
        public static readonly string ObCall_DefaultJava = string.Intern("Default Java");

        private const byte LocalCSharp = 0;
        private const byte RemoteCSharp = 1;
        private const byte RemoteAS400 = 2;
        private const byte RemoteJava = 3;
        private const byte RemoteWINNT = 4;
        #endregion

        protected string m_logicalLocation;
        protected string m_remoteMachine;
        protected ObFncParameter m_fncParam;
        protected string m_strFunction;
        protected string m_strType;

        /// <summary>
        /// The interface that ObPreRun will implement.
        /// </summary>
        /// <returns>boolean if true no error if false there was a error</returns>
        public abstract bool ObPreRun();

        /// <summary>
        /// The interface that ObRun will implement.
        /// </summary>
        public abstract void ObRun();

        /// <summary>
        /// The interface that ObPostRun will implement.
        /// </summary>
        public abstract void ObPostRun();

        private ObCallMgr m_callMgr = null;
        public ObApplication M_ObApp
        {
            get 
            {
                // Throws NullReferenceException if the call was built without a call manager.
                return m_callMgr.M_ObApp;
            }
        }

        public ObCallMgr M_ObCallMgr
        {
            get
            {
                return m_callMgr;
            }
        }


        /// <summary>
        /// ObCall constructor
        /// </summary>
        /// <param name="fncParam">parameter object which handles the function parameter input/output.</param>
        /// <param name="strFunction">function to be called</param>
        /// <param name="strType">call type for backward compatibility</param>
        /// <param name="location">resource name</param>
        /// <param name="remoteMachine">machine or cscs resource to make the call</param>
        /// <param name="callmgr">call manager object which handles all call related methods</param>
        public ObCall(ObFncParameter fncParam, string strFunction, string strType, string location,
            string remoteMachine, ObCallMgr callmgr)
        {
            m_callMgr = callmgr;
            m_logicalLocation = location;
            m_remoteMachine = remoteMachine;
            m_fncParam = fncParam;
            m_strFunction = strFunction;
            m_strType = strType;
        }

        /// <summary>
        /// ObCall object factory which determins which subclass of ObCall the method
        /// should return a C#(local or remote cscs) or RPG call.
        /// </summary>
        /// <param name="fncParam">paramter fncParam handles the parameter object communication in the call.</param>
        /// <param name="strFunction">the function to be called.</param>
        /// <param name="strType">the call type for backwards compatibility.</param>
        /// <param name="strLanguage">the language to call the function in.</param>
        /// <param name="strLocation">the machine or cscs resource to call the function.</param>
        /// <param name="callMgr">call manager object which handles all call related methods</param>
        /// <returns>ObCall object returns a C#(local or remote cscs) or RPG call object.</returns>
        internal static ObCall getCallType(ObFncParameter fncParam, string strFunction, string strType, string strLanguage,
            string strLocation, ObCallMgr callMgr)
        {
            string strLocal = null;
            if (strLocal == null || strLocal.Length == 0)
            {
                strLocal = strLocation;
            }
            if (strLocal == null || strLocal.Length == 0)
            {
                // Without a location, the default location is picked by a substring match on the
                // language, checked in the order RPG, Java, C#. A language that contains none of
                // them gives null.
                if (strLanguage.IndexOf(ObCall_RPG) != -1)				// language is RPG
                {
                    strLocal = ObCall_DefaultAS400;
                }
                else if (strLanguage.IndexOf(ObCall_JAVA) != -1)	// language is Java
                {
                    strLocal = ObCall_DefaultJava;
                }
                else if (strLanguage.IndexOf(ObCall_CSHARP) != -1)			// language is C# or C++
                {
                    strLocal = ObCall_DefaultCSharp;
                }
                else
                {
                    return null;
                }
            }

//			location string is a CALLNAME
            Plex.Common.Configuration.LocationSettings locationSettings = callMgr.M_ObApp.getLocationSettings(strLocal);

            // A system of "*THIS" always gives a local C# call, whatever the protocol.
            if (locationSettings.System.CompareTo(ObCall_THIS) == 0)
            {
                return new ObCallLocalCSharp(fncParam, strFunction, strType, string.Empty, string.Empty, callMgr);
            }
            else
            {
                switch (locationSettings.Protocol)
                {
                    case Plex.Common.Configuration.Protocol.CSHARPTCPIP:
                        return new ObCallRemoteCSharp(fncParam, strFunction, strType, strLocal,
                                locationSettings.System, callMgr);

                    case Plex.Common.Configuration.Protocol.AS400TCPIP:
                        return new ObCallRemoteAS400(fncParam, strFunction, strType, strLocal,
                            locationSettings.System, callMgr);

                    case Plex.Common.Configuration.Protocol.JAVATCPIP:
                        return new ObCallRemoteJava(fncParam, strFunction, strType, strLocal,
                            locationSettings.System, callMgr);
                }
            }
            // Protocols not handled above also fall back to a local C# call.
            return new ObCallLocalCSharp(fncParam, strFunction, strType, string.Empty, string.Empty, callMgr);
        }
    }

    /*************************************************************************
	 * ObCallRemoteJava
	 *************************************************************************/
    internal sealed class ObCallRemoteJava : ObCall
    {
        public ObCallRemoteJava(ObFncParameter fncParam, string strFunction, string strType, string location,
            string remoteMachine, ObCallMgr callmgr) : base(fncParam, strFunction, strType, location, remoteMachine, callmgr)
        {
        }

        #region Implementation of ObPreRun
        public override bool ObPreRun()
        {
            return true;
        }
        #endregion

        #region Implementation of ObRun
        public override void ObRun()
        {
            // Set the callstaus to true
            m_fncParam.CallStatus = true;
            ObConversationJava conversation;
            // Conversations are cached per logical location and shared between calls. The cast
            // assumes the cached entry for this location is a Java conversation.
            conversation = (ObConversationJava) M_ObCallMgr.getRemoteConversation(m_logicalLocation);

            if (conversation == null)
            {
                conversation = new ObConversationJava(m_logicalLocation, m_remoteMachine, M_ObApp);

                M_ObCallMgr.addRemoteConversation(m_logicalLocation, conversation);
            }

            try
            {
                if (conversation.allocate() == false)
                {
                    // A conversation that fails to allocate is dropped from the cache, so the next
                    // call builds a new one.
                    M_ObCallMgr.removeRemoteConversation(m_logicalLocation);
                    m_fncParam.CallStatus = false;
                    M_ObApp.logx(ObLog.ERROR, M_ObApp.getResourceString2("MSG_ConnectFailed"));
                    return;
                }
            }
            catch (Exception e)
            {
                // When allocate throws, the conversation is not removed from the cache.
                m_fncParam.CallStatus = false;
                M_ObApp.WriteStackTracex(e);
                return;
            }

            conversation.callFunction(m_strFunction, m_fncParam);
        }
        #endregion

        #region Implementation of ObPostRun
        public override void ObPostRun()
        {
        }
        #endregion
    }

    /*************************************************************************
	 * ObCallRemoteAS400
	 *************************************************************************/
    internal sealed class ObCallRemoteAS400 : ObCall
    {
        public ObCallRemoteAS400(ObFncParameter fncParam, string strFunction, string strType, string location,
            string remoteMachine, ObCallMgr callmgr) : base(fncParam, strFunction, strType, location, remoteMachine, callmgr)
        {
        }

        #region Implementation of ObPreRun
        public override bool ObPreRun()
        {
            return true;
        }
        #endregion

        #region Implementation of ObRun
        public override void ObRun()
        {
            // Set the callstaus to true
            m_fncParam.CallStatus = true;
            ObConversationAS400 conversation;

            // The cast assumes the cached entry for this location is an AS400 conversation.
            conversation = (ObConversationAS400)M_ObCallMgr.getRemoteConversation(m_logicalLocation);

            if (conversation == null)
            {
                conversation = new ObConversationAS400(m_logicalLocation, m_remoteMachine, M_ObApp);

                M_ObCallMgr.addRemoteConversation(m_logicalLocation, conversation);
            }

            try
            {
                if (conversation.allocate() == false)
                {
                    M_ObCallMgr.removeRemoteConversation(m_logicalLocation);
                    m_fncParam.CallStatus = false;
                    M_ObApp.logx(ObLog.ERROR, M_ObApp.getResourceString2("MSG_ConnectFailed"));
                    return;
                }
            }
            catch (Exception e)
            {
                // Unlike the Java call, a thrown exception also removes the conversation from the
                // cache.
                M_ObCallMgr.removeRemoteConversation(m_logicalLocation);
                m_fncParam.CallStatus = false;
                M_ObApp.WriteStackTracex(e);
                return;
            }

            int sepPos;
            // Only the part after the last dot is sent: "LIB.FUNC" becomes "FUNC". The field
            // itself is changed, so running again gives the same name.
            if ( (sepPos = m_strFunction.LastIndexOf('.'))>(-1) )
                m_strFunction = m_strFunction.Substring(sepPos+1);

            // A false result from the host call is reported only through CallStatus.
            if (conversation.callFunction(m_strFunction, m_strType, m_fncParam)==false)
            {
                m_fncParam.CallStatus = false;
            }
        }
        #endregion

        #region Implementation of ObPostRun
        public override void ObPostRun()
        {
        }
        #endregion
    }
}

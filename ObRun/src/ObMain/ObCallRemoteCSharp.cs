using System;
using ObRun.ObComms;
using ObRun.ObEnvironment;



namespace ObRun.ObMain
{
    /// <summary>
    /// Handles running remote C# code.
    /// </summary>
    sealed class ObCallRemoteCSharp : ObCall
    {
        /// <summary>
        /// Construct an object for calling a C# function remotely.
        /// </summary>
        /// <param name="fncParam">
        /// Is the data necessary for calling the function.
        /// </param>
        /// <param name="strFunction">
        /// Is the fully qualified class name where the function to call is located.
        /// </param>
        /// <param name="strType">
        /// Is the name of the type to call if the <paramref name="strFunction"/> is in a type category.
        /// </param>
        public ObCallRemoteCSharp(ObFncParameter fncParam, String strFunction, String strType, String location, String remoteMachine, ObCallMgr callmgr
        )
            : base(fncParam, strFunction, strType,location,remoteMachine,callmgr)
        { }
        /// <summary>
        /// perform anything needed before the call.
        /// </summary>
        public override Boolean ObPreRun()
        { return true; }
        /// <summary>
        /// Perform the function through the conversation with the remote location.
        /// </summary>
        public override void ObRun()
        {
            // CallStatus starts as true and is set to false only when no conversation can be
            // allocated.
            m_fncParam.CallStatus = true;
            // Conversations are cached per logical location and reused across calls. A new one is
            // created and registered only when none exists.
            ObConversationDotNet c = (ObConversationDotNet)M_ObCallMgr.getRemoteConversation(m_logicalLocation);
            if (c == null)
            {
                c = new ObConversationDotNet(m_logicalLocation, m_remoteMachine, M_ObApp);
                M_ObCallMgr.addRemoteConversation(m_logicalLocation, c);
            }
            try
            {
                if (!c.allocate())
                {
                    // A conversation that fails to allocate is removed from the cache, so the next
                    // call to this location creates a new one.
                    M_ObCallMgr.removeRemoteConversation(m_logicalLocation);
                    m_fncParam.CallStatus = false;
                    M_ObApp.logx(ObLog.WARNING, M_ObApp.getResourceString2("MSG_ConnectFailed"));
                    return;
                }
            }
            catch (Exception e) {
                m_fncParam.CallStatus = false;
                M_ObApp.WriteStackTracex(e);
                return;
            }
            // Errors during the call itself are not caught here. Whatever callFunction does to
            // CallStatus is what the caller sees.
            c.callFunction(m_strFunction, m_fncParam);
        }
        /// <summary>
        /// perform nothing here.
        /// </summary>
        public override void ObPostRun()
        {
        }
    }
}

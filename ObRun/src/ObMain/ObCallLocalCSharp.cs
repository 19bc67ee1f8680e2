using System ;
using ObRun.ObEnvironment ;

namespace ObRun.ObMain
{
    sealed class ObCallLocalCSharp : ObCall
    {
        private ObFunction m_caller;
        public ObFunction m_calledFunction;

        #region Constructors

        /// <summary>
        /// initializes an instance of ObCallLocalCSharp
        /// </summary>
        public ObCallLocalCSharp(ObFncParameter fncParam, string strFunction, string strType, string location, string remoteMachine, ObCallMgr callmgr)
            : base(fncParam, strFunction, strType, location, remoteMachine, callmgr)
        {
        }

        #endregion

        /// <summary>
        /// restore the passes-in parameter, find the procedure and a csharp class
        /// that implements the procedure.
        /// </summary>
        public override bool ObPreRun()
        {
            // if next line is changed, must change askParam() check
            m_caller = M_ObApp.CurrentFunction;

            m_fncParam.m_environment = M_ObApp.Environment2;
            m_calledFunction = M_ObCallMgr.getFunction(m_strFunction);

            if (m_calledFunction != null)
            {
                // A call manager is set only when the function has none; an existing one is left
                // in place.
                if (m_calledFunction.M_ObCallMgr == null)
                    m_calledFunction.setCallMgr(M_ObCallMgr);

                // CallStatus starts true; ObRun sets it to false if the called function throws.
                m_fncParam.CallStatus = true;
                m_calledFunction.FunctionParameters = m_fncParam;

                //Set App Current function for possible error handling.
                M_ObApp.CurrentFunction = m_calledFunction;

                return true;
            }

            if (m_fncParam != null)
                m_fncParam.CallStatus = false;

            // the procedure was not found
            M_ObApp.logx(ObLog.ERROR, M_ObApp.getResourceString2("MSG_CheckCP"), new object[] { m_strFunction });
            return false;
        }// ObPreRun(

        /// <summary>
        /// Execute the procedure.
        /// </summary>
        public override void ObRun()
        {
            try
            {
                m_calledFunction.ObRun();
            }
            catch (Exception exc)
            {
                if (m_fncParam != null)
                    m_fncParam.CallStatus = false;
                // Exceptions from the called function are not rethrown; failure shows only through
                // CallStatus and the stack-trace log.
                M_ObApp.WriteStackTracex(exc);
            }
        } // ObRun(

        /// <summary>
        /// Finish the clean up - restore previous runtime attributes.
        /// </summary>
        public override void ObPostRun()
        {
            // Restores the function that was current before ObPreRun switched to the called one.
            if (m_caller != null)
                M_ObApp.CurrentFunction = m_caller;

            // exit always runs, but references are cleared only when there was a caller to return
            // to.
            m_calledFunction.exit();

            if (m_caller != null)
                m_calledFunction.clearReferences();

        } // ObPostRun(

    }

}

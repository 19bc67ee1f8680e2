/*
 * Carries function calls and admin requests over a TCP socket stream to a remote .NET runtime. A
 * conversation is built either from the configured location settings on the client side or from an
 * ObAdminRequest; allocate then connects and exchanges an open request. callFunction,
 * getListenerStatus and ChangeListnerStatus each write a request and read the replies in a fixed
 * order, and deAllocate sends a close and drops the socket. Most exchanges replace CallInfo with
 * the reply, and a non-null m_rmtExcept on it is how the remote side reports failure. Transport
 * errors during these calls trigger deAllocate, so Allocated reads false afterwards.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Net.Sockets;
using System.Data;
using ObRun.ObMain;
using ObRun.ObUtils;
using ObRun.ObRTTypes;
using ObRun.ObEnvironment;

namespace ObRun.ObComms
{
    /// <summary>  Used for doing calls to other systems
    /// 
    /// </summary>
    public sealed class ObConversationDotNet : ObConversation
    {
        internal string m_environment;

        public string Environment
        {
            get { return this.m_environment; }
        }

        /// <summary>
        /// Set by the admin constructor; allocate then sends an admin open instead of a normal
        /// open.
        /// </summary>
        public bool M_IsAdmin = false;

        /// <summary>
        /// Supplies the request type for getListenerStatus and ChangeListnerStatus; only the admin
        /// constructor sets it.
        /// </summary>
        private ObAdminRequest M_ObAdminRequest = null;

        // Main implementation used on client side for new
        // open code. servername, port and appname.
        public ObConversationDotNet(System.String location, System.String remoteSystem, ObApplication app)
            : base(location, remoteSystem, app, (int)ObConvTypes.CS)
        {

            // new format
            Plex.Common.Configuration.LocationSettings settings = M_ObApp.getLocationSettings(location);

            // The environment, port and secure flag come from the location's settings; an empty
            // environment falls back to Default below.
            m_environment = settings.Environment;
            Port = settings.Port;
            SecureConnection = settings.SecureConnection;

            if (m_environment == null || m_environment.Length == 0)
                m_environment = "Default";

            // Prepared open request; allocate builds a new one anyway just before sending.
            CallInfo = ObCallInfo.createOpenRequest(m_environment);
        }

        // Used when we recognize it as an Admin call (HandleRequest)
        // The client will send us the request object
        public ObConversationDotNet(ObAdminRequest remoterequest, ObApplication app)
            : base(remoterequest.RemoteSystem, app)
        {
            Port = remoterequest.Port;
            // Admin conversations always connect without a secure connection and in the Default
            // environment.
            SecureConnection = false;
            M_IsAdmin = true;
            M_ObAdminRequest = remoterequest;
            m_environment = "Default";
            CallInfo = ObCallInfo.createOpenRequest(m_environment);
        }

        public override bool allocate()
        {
            // Repeated calls on an open conversation do nothing and report success.
            if (Allocated) return true;

            // The socket object is created once and kept, so an allocate after deAllocate
            // reconnects the same object.
            if (m_socket == null)
            {

                m_socket = new ObSocketStreamDotNet(SystemName, Port, M_ObApp);
            }

            Allocated = m_socket.connectTcpClient(SecureConnection, Location);

            if (!Allocated)
            {
                M_ObApp.logx(ObLog.ERROR, M_ObApp.getResourceString2("MSG_NotStartRemote"));
                return false;
            }

            CallInfo = ObCallInfo.createOpenRequest(m_environment);

            // In a server process the open request is stamped with the user ID of the client this
            // server is currently serving.
            if (M_ObApp is ObApplicationServer)
            {
                CallInfo.m_userId = ((ObApplicationServer)M_ObApp).M_ObClientConnect.getListenerClientStatus(
                    ObClientConnect.ListenerClientStatus.UserID);
            }

            if (M_IsAdmin)
                CallInfo.m_operation = ObCallInfo.OBCALL_ADMINOPEN;


            try
            {
                // Handshake: write the open request, then read the server's reply, which replaces
                // CallInfo and carries any remote exception.
                m_socket.write(CallInfo);
                CallInfo = (ObCallInfo)m_socket.read();
            }
            catch (Exception e)
            {
                M_ObApp.WriteStackTracex(e);
                Allocated = false;
                return false;
            }
            // On a remote exception Allocated goes false, but the socket is not disconnected here.
            if (CallInfo.m_rmtExcept != null)
            {
                M_ObApp.WriteStackTracex(CallInfo.m_rmtExcept);
                Allocated = false;
                return false;
            }

            return Allocated;
        }
        public override bool deAllocate()
        {
            // The close request is sent and its reply read to keep the stream in step; the reply
            // is not checked, errors are only logged, and the finally block always disconnects and
            // clears Allocated.
            CallInfo = ObCallInfo.createCloseRequest();
            try
            {
                m_socket.write(CallInfo);
                CallInfo = (ObCallInfo)m_socket.read();
            }
            catch (Exception e)
            {
                M_ObApp.WriteStackTracex(e);
            }
            finally
            {
                m_socket.Disconnect();
                Allocated = false;
            }
            return true;
        }
        /// <summary>
        /// Protocol order: send the call request and read its acknowledgement, send the parameter
        /// group, then read the reply call info and the result parameter group. Each failure path
        /// marks fncParam failed with an empty returning status and calls setReturnedStatus so the
        /// generated code sees the outcome.
        /// </summary>
        public void callFunction(System.String function, ObFncParameter fncParam)
        {
            // First send the server the call info the function we want to invoke
            try
            {
                CallInfo = ObCallInfo.createCallRequest(function);
                CallInfo.m_environment = m_environment;
                m_socket.write(CallInfo);
                CallInfo = (ObCallInfo)m_socket.read();
                if (CallInfo.m_rmtExcept != null)
                {
                    M_ObApp.WriteStackTracex(CallInfo.m_rmtExcept);

                    // to context
                    fncParam.ReturningStatus = new ObCharFld("");

                    // and back to the generated code
                    fncParam.setReturnedStatus();

                    fncParam.CallStatus = false;

                    return;
                }
                // Now send the serializable parameter group.
                ObFncParameter fncPR = new ObFncParameter();
                // Clones go into a fresh ObFncParameter, so the caller's own parameter object is
                // not what is written to the socket.
                fncPR.m_out = (ObVariableGroupX)fncParam.m_out.Clone();
                fncPR.m_in = (ObVariableGroupX)fncParam.m_in.Clone();
                m_socket.write(fncPR);
                fncPR = null;
            }
            catch (Exception e)
            {
                fncParam.ReturningStatus = new ObCharFld("");
                fncParam.setReturnedStatus();
                fncParam.CallStatus = false;

                // Transport errors end the session, unlike remote exceptions, which leave the
                // connection open.
                deAllocate();
                M_ObApp.WriteStackTracex(e);
                return;
            }
            try
            {
                CallInfo = (ObCallInfo)m_socket.read();
                if (CallInfo.m_rmtExcept != null)
                {
                    M_ObApp.WriteStackTracex(CallInfo.m_rmtExcept);

                    // to context
                    fncParam.ReturningStatus = new ObCharFld("");

                    // and back to the generated code
                    fncParam.setReturnedStatus();

                    fncParam.CallStatus = false;

                    return;
                }
                // get the params back from the server
                ObFncParameter fncResult = (ObFncParameter)m_socket.read();
                // Copy the new values back only.
                fncParam.m_out.copy(fncResult.m_out);
                fncParam.m_in.copy(fncResult.m_in);
                fncParam.ReturningStatus = fncResult.m_returning;
                fncParam.setReturnedStatus();
                fncParam.CallStatus = fncResult.m_functionCall;
            }
            catch (Exception e)
            {
                fncParam.ReturningStatus = new ObCharFld("");
                fncParam.setReturnedStatus();
                fncParam.CallStatus = false;

                deAllocate();
                M_ObApp.WriteStackTracex(e);
                return;
            }

            if (CallInfo.m_rmtExcept != null)
                M_ObApp.WriteStackTracex(CallInfo.m_rmtExcept);

            // Only calls that reach this point are counted; these values feed the status row built
            // by getConnectionStatus.
            m_callmade++;
            Lastcalledfunction = function;
        }

        public DataSet getListenerStatus()
        {
            DataSet ds;
            try
            {
                // Takes the request type from the admin request object; the reply is read as a
                // DataSet, or ds is null after a transport error.
                CallInfo = ObCallInfo.createAdminnRequest(M_ObAdminRequest.RequestType);
                m_socket.write(CallInfo);
                ds = (DataSet)m_socket.read();
            }
            catch (Exception e)
            {
                deAllocate();
                M_ObApp.WriteStackTracex(e);
                ds = null;
            }
            // CallInfo here is still the request just written, since the reply was read into ds.
            if (CallInfo.m_rmtExcept != null)
                M_ObApp.WriteStackTracex(CallInfo.m_rmtExcept);
            return ds;
        }
        public int ChangeListnerStatus()
        {
            int result;
            try
            {
                CallInfo = ObCallInfo.createAdminnRequest(M_ObAdminRequest.RequestType);
                m_socket.write(CallInfo);
                // The reply is unboxed as an int; -1 marks a transport failure.
                result = (int)m_socket.read();
            }
            catch (Exception e)
            {
                deAllocate();
                M_ObApp.WriteStackTracex(e);
                result = -1;
            }
            if (CallInfo.m_rmtExcept != null)
                M_ObApp.WriteStackTracex(CallInfo.m_rmtExcept);
            return result;
        }
    }// end ObConversation
}

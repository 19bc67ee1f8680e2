using System;
using System.Data;
using ObRun.ObComms;
using ObRun.ObUtils;
using ObRun.ObEnvironment;
namespace ObRun.ObMain
{
	
	/// <summary> Admin class containing methods used by various ObjectRun admin utilities.
	/// </summary>
	public sealed class ObApplicationAdmin:ObApplication
	{
		public ObApplicationAdmin()
        {
			init();
		}


        public void init() {
            // Registration, options and locale run in this order; resource strings used in logging
            // depend on the locale.
            addApp(this);
            loadOptions();
            setLocale();
        }


        public override void clearReferences()
        {
            base.clearReferences();
            // Unregisters the application after base cleanup.
            removeApp();
        }


		/// <summary>
		/// Admin utilities have no user interface, so exceptions are only printed to the console.
		/// </summary>
		public override void  handleExceptionx(System.Exception e)
		{
			WriteStackTracex(e);
		}
		
		/// <summary> Writes the exception message and stack trace to the console</summary>
		/// <param name="throwable">the exception</param>
        public override void WriteStackTracex(System.Exception throwable)
        {
			System.Console.Out.WriteLine(throwable.Message);
			System.Console.Out.WriteLine(throwable.StackTrace);
		}
		
		/// <summary> Write the error to the console.</summary>
		/// <param name="error">the error to be written</param>
		/// <param name="severity">the severity of the error</param>
        public override void logMessage(int severity, String error)
        {
            System.Console.Out.WriteLine(error);
        }

        /// <summary>Write the error to the console.</summary>
        /// <param name="error">the error to be written</param>
        /// <param name="severity">the severity of the error</param>
        public override void
                logMessage(int severity, String error, int messageType)
        {
            logMessage(severity, error);
        }

        public override void logMessage(int severity, String error, String client)
        {
            logMessage(severity, error);
        }

        /// <summary> Return the status of listeners connected to the host</summary>
        /// <param name="remoterequest">the admin request describing the host to connect to</param>
        public DataSet getListenerStatus(ObRun.ObUtils.ObAdminRequest remoterequest)
        {
            ObConversationDotNet rconv;
            rconv = new ObConversationDotNet(remoterequest, this);
            // The conversation is registered under the empty name, so a second admin call replaces
            // the first.
            M_ObCallMgr.addRemoteConversation("",
                rconv);
            try
            {
                if (!rconv.allocate())
                {
                    // On a failed allocation the registration is removed; on an exception it is
                    // left in place.
                    M_ObCallMgr.removeRemoteConversation("");
                    logx(ObLog.ERROR, getResourceString2("MSG_ConnectFailed"));
                    return null;
                }
            }
            catch (Exception e)
            {
                WriteStackTracex(e);
                return null;
            }

            return rconv.getListenerStatus();
        }

        /// <summary> Change the status of listeners connected to the host</summary>
        /// <param name="remoterequest">the admin request describing the host and the change</param>
        public int ChangeListnerStatus(ObRun.ObUtils.ObAdminRequest remoterequest)
        {
            ObConversationDotNet rconv;
            rconv = new ObConversationDotNet(remoterequest, this);
            M_ObCallMgr.addRemoteConversation("",
                rconv);
            try
            {
                if (!rconv.allocate())
                {
                    M_ObCallMgr.removeRemoteConversation("");
                    logx(ObLog.ERROR, getResourceString2("MSG_ConnectFailed"));
                    // -1 means the connection could not be made; other values come from the remote
                    // conversation.
                    return -1;
                }
            }
            catch (Exception e)
            {
                WriteStackTracex(e);
                return -1;
            }

            return rconv.ChangeListnerStatus();
        }
	}
	
}

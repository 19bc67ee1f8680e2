/*
 * Server-side application bound to one client connection. The constructor records the connection,
 * the client name and the environment, then registers the application and loads options and
 * locale. Log calls go to the connection's service log, and empty or null messages are gated by
 * the dispatcher's RuntimeExceptions setting. An exception is written as two log entries, message
 * then stack trace, and handling one calls terminate on the client connection.
 */
using System;
using System.Diagnostics;
using ObRun.ObComms;
using Plex.Common.Configuration;

namespace ObRun.ObMain
{
    public sealed class ObApplicationServer : ObApplication
    {
	    private ObClientConnect m_ObClientConnect;
	    private string m_clientName;

        internal ObRun.ObComms.ObClientConnect M_ObClientConnect
        {
            get { return m_ObClientConnect; }
        }

        public ObApplicationServer(ObClientConnect clientconnect, string client, string env)
        {
            // The fields are set before addApp, loadOptions and setLocale run, so the connection
            // and environment are already in place when those calls are made.
            m_clientName = client;
            m_ObClientConnect = clientconnect;
            Environment2 = env;
            addApp(this);
            loadOptions();
            setLocale();
        }
        /// <summary>
        /// Remove the application and clear its references
        /// </summary>
        public override void clearReferences()
        {
            ObApplication.removeApp();
            base.clearReferences();
        }

        /// <summary>
        /// log a message.
        /// </summary>
        /// <param name="severity"></param>
        /// <param name="error"></param>
        public override void logMessage(int severity, string error)
        {
                    // A non-empty message always goes to the service log; a null or empty one is
                    // logged only when RuntimeExceptions is Log, and is dropped for Throw or any
                    // other setting.
                    if (error == null || String.CompareOrdinal(error, "") == 0) {
                        RuntimeSettings rts = getDispatcherSettings();
                        if (rts.RuntimeExceptions == RuntimeException.Log)
                            m_ObClientConnect.M_ObService.log(severity, error);
                        else if (rts.RuntimeExceptions == RuntimeException.Throw) {
                            return;
                        }
                    }
                    else
                        m_ObClientConnect.M_ObService.log(severity, error);
        }

        /// <summary>
        /// log a message.
        /// </summary>
        /// <param name="severity"></param>
        /// <param name="error"></param>
        public override void logMessage(int severity, string error, string client)
        {
                    // This overload gates messages the same way as the two-argument one, except
                    // that the Throw setting writes a stack trace of a new, unthrown Exception,
                    // and that trace is logged through WriteStackTracex without the client name.
                    if (error == null || String.CompareOrdinal(error, "") == 0) {
                        RuntimeSettings rts = getDispatcherSettings();
                        if (rts.RuntimeExceptions == RuntimeException.Log)
                            m_ObClientConnect.M_ObService.log(severity, error, client);
                        else if (rts.RuntimeExceptions == RuntimeException.Throw) {
                            Exception e = new Exception();
                            WriteStackTracex(e);
                        }
                        else
                            return;
                    }
                    else
                        m_ObClientConnect.M_ObService.log(severity, error, client);
        }

        /// <summary>
        /// log a message.
        /// </summary>
        /// <param name="severity"></param>
        /// <param name="error"></param>
        public override void logMessage(int severity, string error, int messageType)
        {
                    // messageType is ignored; the message takes the two-argument path.
                    logMessage(severity, error);
            return;
        }

        /// <summary>
        /// Handle runtime exceptions
        /// </summary>
        /// <param name="e">The exception thrown</param>
        public override void handleExceptionx(Exception e)
        {
            // Logging comes first because it goes through the same connection that is terminated
            // next.
            WriteStackTracex(e);
            if (m_ObClientConnect != null)
                m_ObClientConnect.terminate();
        }
		 public string clientName() {
			    return m_clientName;
			   }

        /// <summary>
        /// override necessary to route exception stack traces to the client/listen log..
        /// </summary>
        /// <param name="throwable">Exception to print stack trace of</param>
        public override void WriteStackTracex(Exception throwable)
        {
            // Both entries use severity 0 and the two-argument logMessage, so a null StackTrace,
            // as on an exception that was never thrown, falls into the empty-message gating.
            logMessage(0, throwable.Message);
            logMessage(0, throwable.StackTrace);
        }

    }
}

using System ;
using System.Diagnostics;

namespace ObRun.ObEnvironment
{
	/// <summary>
	/// This class logs messages to the Windows event log, falling back
	/// to a log file when the event log cannot be written.
	/// </summary>
	public class ObLogToEventViewer : ObLog
	{
		private EventLog m_logFile;
        private string m_service_name;
        private string m_file_name;
        private ObLogToFile m_alterlog;

        ///<summary>
        ///cvonstructor to create an instance of ObLogToEventViewer
        ///<param name="level"> logging level (values range from 0 to monst verbose.)</param>
        ///</summary>
        public ObLogToEventViewer(int level)
            : base(level)
        {
        }

		public override void clearReferences()
		{
		}


		/// <summary>
		/// Registers the event source and opens the event log.
		/// </summary>
        public override  bool open(string fileName)
		{
            m_service_name = ObCommonValue.ObProductname;
            m_file_name = fileName;

            // The source name is the product name, a space, then the file name, so each log file
            // name gets its own event source.
            string source = m_service_name+' '+fileName;

            try
            {
                // A source under the bare product name is removed before the combined source is
                // checked; registering or deleting sources throws without sufficient rights, which
                // lands in the catch.
                if (EventLog.SourceExists(m_service_name))
                {
                    EventLog.DeleteEventSource(m_service_name);
                }


                if (!EventLog.SourceExists(source))
                    EventLog.CreateEventSource(source, null);

                m_logFile = new EventLog();
                m_logFile.Source = source;
            }
            catch (Exception exc)
            {
                // Any failure switches to a file log of the same name; open returns true whether
                // or not that fallback file could be created.
                openAlternate(fileName, exc);
			}
            return true;
		}

        private bool openAlternate(string fileName, Exception exc)
        {
            // The fallback file is created at most once; later failures reuse it.
            if (m_alterlog == null)
            {
                ObLogToFile alterlog = new ObLogToFile(LoggingLevel);
                if (alterlog.open(fileName))
                {
                    m_alterlog = alterlog;

                    // The executable's name is used only in the console hint below.
                    var filename = System.IO.Path.GetFileName(System.Reflection.Assembly.GetEntryAssembly().Location); // returns ?.exe
                    var logfullname = System.IO.Path.Combine(m_alterlog.LogFilePath, m_alterlog.LogFileName);

                    Console.WriteLine("Unable to write to the Application Event Log.");
                    Console.WriteLine("Please run "+ filename + " with Administrator privileges to write to the Event Log.");
                    Console.WriteLine("Writing runtime messages to '"+ logfullname +"'.");

                    // The original exception message becomes the first entry in the fallback file.
                    m_alterlog.log(ObLog.ERROR, exc.Message);
                    return true;
                }
            }
            else
            {
                return true;
            }

            return false;
        }

		/// <summary>
		/// Logs the message if the message type meets the logging policy.
		/// </summary>
		public override void log(int msgType, string message)
		{
            log(msgType, message, null);
		}

		/// <summary>
		/// Logs the message if the message type meets the logging policy.
		/// </summary>
        public override void log(int msgType, string message, string client)
		{
            if (msgType > LoggingLevel)
                return;
            
            if (client != null)
                message = message + ObLog.ObLog__Client_ + client;
            try
            {
                // When open fell back, m_logFile is still null, so this throws and the message
                // goes to the fallback file instead.
                m_logFile.WriteEntry(message, getEventLogEntryType(msgType));
            }
            catch (Exception exc)
            {
                // The message already carries the client suffix, so the two-argument overload is
                // enough.
                if (openAlternate(m_file_name, exc) )
                    m_alterlog.log(msgType, message);
            }
		}

        ///<summary>
        ///This method returns EventLogEntryType for specific log type
        ///<param name="msgType"> log message type.</param>
        ///<return> EventLogEntryType</return>
        ///</summary>
        public EventLogEntryType getEventLogEntryType(int msgType)
        {
            switch (msgType)
            {
                case ObLog.INFO:
                    return EventLogEntryType.Information;
                case ObLog.ERROR:
                    return EventLogEntryType.Error;
                case ObLog.WARNING:
                    return EventLogEntryType.Warning;
                case ObLog.TRACE:
                    return EventLogEntryType.Information;
            }
            // Any other message type, e.g. 3, is reported as a warning.
            return EventLogEntryType.Warning;
        }

        ///<summary>
        ///The event log cannot be read back as connection status, so nothing is added.
        ///</summary>
        internal override void getConnectionStatus(ref System.Data.DataSet ds)
        {
        }
	}
}

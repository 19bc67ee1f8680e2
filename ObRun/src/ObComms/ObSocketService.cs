/*
 * Runs an abstract TCP socket service on top of a listener base, tracking a run state of not
 * started, started, ended or suspended. startService sets up the service and then launches the
 * base listener's thread. Setup stamps the start time, builds the log file name, loads run
 * options, applies dispatcher settings and the locale, opens a file or event-viewer log, and sizes
 * the client list. Log output is skipped whenever logging is off or no log is open. Subclasses
 * supply client handling in createNewClient and may read extra settings in setServiceParms.
 */
using System;
using System.Net.Sockets;
using ObRun.ObEnvironment;
using Plex.Common.Configuration;
namespace ObRun.ObComms
{
	public abstract class ObSocketService : ObSocketListen
	{
		public const sbyte NOTSTARTED = 0;
		public const sbyte STARTED = 1;
		public const sbyte ENDED = 2;
		public const sbyte SUSPENDED = 3;
		private int m_loggingLevel = 1;
		private bool m_useLog = true;
		private string m_logType = "FlatText";
		protected internal ObLog m_logFile;
		protected internal string m_logFileName;
		protected internal DateTime m_startTime;
        protected internal ObRunOptions m_runOptions;
		protected internal string m_optionsFileName = null;
		private System.Globalization.CultureInfo m_locale = null;
		private sbyte m_status = NOTSTARTED;
		private int m_securityLevel = 1;
		private bool m_useSecurity = true;
		public bool m_threadSuspended = false;
        public static readonly string m_logPrefix = "ObCS";
		
		public ObSocketService(int port, string path, string file, bool secure) : base(port, secure)
		{
			m_optionsFileName = "";
		}
		
		public virtual bool Started
		{
			get
			{
				return m_status == STARTED;
			}
			
		}
		public virtual bool Ended
		{
			get
			{
				return m_status == ENDED;
			}
			
		}
		public virtual bool Suspended
		{
			get
			{
				return m_status == SUSPENDED;
			}
			
		}
		public virtual sbyte Status
		{
			get
			{
				return m_status;
			}
			
		}
		public virtual string LogFileName
		{
			get
			{
				return m_logFileName;
			}
			
		}
		public virtual int SecurityLevel
		{
			set
			{
				m_securityLevel = value;
			}
			
			get
			{
				return m_securityLevel;
			}
			
		}
		public virtual bool UseLog
		{
			get
			{
				return m_useLog;
			}
			
		}
		public virtual string LogType
		{
			set
			{
				m_logType = value;
			}
			
			get
			{
				return m_logType;
			}
			
		}
		/// <summary>
		/// Pushes the new level to an already open log, so the change takes effect without
		/// reopening it.
		/// </summary>
		public virtual int LoggingLevel
		{
			set
			{
				m_loggingLevel = value;
				if (m_logFile != null)
					m_logFile.LoggingLevel = value;
			}
			
			get
			{
				return m_loggingLevel;
			}
			
		}
		public virtual bool Security
		{
			set
			{
				m_useSecurity = value;
			}
			
		}
		public virtual ObRunOptions RunOption
		{
			get
			{
				return m_runOptions;
			}
		}
		public virtual DateTime StartTime
		{
			get
			{
				return m_startTime;
			}
		}
		
		public abstract override void  createNewClient(TcpClient client, bool toomanyClients, int maxClients, System.Net.IPEndPoint ipendpoint, bool secure);
		
		/// <summary>
		/// initService must finish before the thread starts, so that Port, the client list and the
		/// bind address are set before listening begins. As a background thread it does not keep
		/// the process alive.
		/// </summary>
		public virtual void  startService()
		{
			m_status = STARTED;
			initService(Port);
			logServiceStart();
			Instance.IsBackground = true;
			Instance.Start();
		}
		
		/// <summary>
		/// Stops the base listener first and only then marks the service ENDED.
		/// </summary>
		public virtual void  stopService()
		{
			base.stopListening();
			m_status = ENDED;
		}
		
		/// <summary>
		/// Only the status and the public m_threadSuspended flag change here; the listener thread
		/// itself is not touched.
		/// </summary>
		public virtual void  suspendService()
		{
			m_status = SUSPENDED;
			m_threadSuspended = true;
		}
		
		public virtual void  resumeService()
		{
			m_status = STARTED;
			m_threadSuspended = false;
		}
		
		public void  logServiceStart()
		{
			if (m_logFile != null)
				log(ObLog.WARNING, System.String.Format(getResourceString("MSG_StartPort"), new object[]{Port.ToString()}));
		}
		
		private void  initService(int port)
		{
			m_startTime = System.DateTime.Now;
			// Built from the current Port, before the port argument is applied below. For a
			// process "Svc" on port 5000 the name is "Svc.TCPIP.5000.<start time>.log".
			m_logFileName = System.Diagnostics.Process.GetCurrentProcess().ProcessName + ".TCPIP." + Port.ToString() + '.' + StartTime.ToString(ObLog.m_Dateformat_for_Name_of_logfile) + ".log";
			if (port > 0)
				Port = port;
	        m_runOptions = new ObRunOptions();
	        // While m_logFile is still null, as on a first start, this error message is dropped.
	        if (!m_runOptions.load(m_optionsFileName))
            log(ObLog.ERROR, System.String.Format(getResourceString("MSG_NoParmFile"), new object[] { m_optionsFileName }));    
			// Must run before the log is created, because it sets m_useLog, m_logType and
			// m_loggingLevel, which are read below.
			setParms();
			setLocale();
			if (m_useLog)
			{
                // Only the exact text "EventViewer" selects the event log; any other type gets a
                // file log.
                if (LogType.CompareTo("EventViewer") == 0)
                {
                    m_logFile = new ObLogToEventViewer(m_loggingLevel);
                }
                // The default logging type is File
                else
                {
                    m_logFile = new ObLogToFile(m_loggingLevel);
                }
				if (!m_logFile.open(m_logFileName))
				{
					// The error is logged while m_logFile is still set. Clearing it afterwards
					// makes every later log call a silent no-op.
					log(ObLog.ERROR, System.String.Format(getResourceString("MSG_NoOpenLog"), new object[]{m_logFileName}));
					m_logFile = null;
				}
			}
			// ClientLimit was set from the dispatcher settings in setParms.
			initClientList(ClientLimit);
			ClientsServiced = 0;
		}

        private void setParms()
        {
            // Copies dispatcher settings into this service and its listener base, then calls the
            // setServiceParms hook last so subclasses see these values.
            RuntimeSettings ds = m_runOptions.GetDispatcherSettings();

            ClientLimit = ds.MaximumClients;

            // Any unrecognised logging level falls back to INFO rather than OFF.
            switch (ds.LoggingLevel)
            {
                // None maps to ERROR just like Errors, so errors are still written when the level
                // is None; turning logging off is left to UseLogging.
                case Plex.Common.Configuration.LoggingLevel.None:
                    m_loggingLevel = ObLog.ERROR;
                    break;
                case Plex.Common.Configuration.LoggingLevel.Errors:
                    m_loggingLevel = ObLog.ERROR;
                    break;
                case Plex.Common.Configuration.LoggingLevel.ErrorsWarnings:
                    m_loggingLevel = ObLog.WARNING;
                    break;
                case Plex.Common.Configuration.LoggingLevel.ErrorsWarningsInfo:
                    m_loggingLevel = ObLog.INFO;
                    break;
                case Plex.Common.Configuration.LoggingLevel.Full:
                    m_loggingLevel = ObLog.TRACE;
                    break;
                default:
                    m_loggingLevel = ObLog.INFO;
                    break;
            }

            m_useLog = ds.UseLogging;
            m_logType = ds.LogType.ToString();

            // Only IPv6 binds to IPv6Any; every other value binds to the IPv4 any-address.
            switch (ds.IPVersion)
            {
                case IPVersion.IPv6:
                    IPaddressversion = System.Net.IPAddress.IPv6Any;
                    break;
                default:
                    IPaddressversion = System.Net.IPAddress.Any;
                    break;
            }

            // Reset on every start, which overrides any value set through SecurityLevel before
            // startService.
            m_securityLevel = 1;

            if (ds.SslCipherSuites != null)
            {
                // The array is sized from the token count before the tokens are read. When the
                // setting is null, the previous array is kept.
                ObRun.ObUtils.ObSupportClass.Tokenizer strTokens = new ObRun.ObUtils.ObSupportClass.Tokenizer(ds.SslCipherSuites);
                this.m_enabledSuites = new string[strTokens.Count];
                int s = 0;
                while (strTokens.HasMoreTokens())
                    this.m_enabledSuites[s++] = strTokens.NextToken();
            }

            if (ds.DynamicProviders != null)
            {
                ObRun.ObUtils.ObSupportClass.Tokenizer strTokens = 
                    new ObRun.ObUtils.ObSupportClass.Tokenizer(ds.DynamicProviders);
                this.m_dynamicProviders = new string[strTokens.Count];
                int s = 0;
                while (strTokens.HasMoreTokens())
                    this.m_dynamicProviders[s++] = strTokens.NextToken();
            }
            setServiceParms();
        }

        public virtual void setLocale()
        {
            RuntimeSettings ds = m_runOptions.GetDispatcherSettings();
            try
            {
                // A culture name that cannot be built falls back to the calling thread's current
                // culture. Both cultures of the thread that runs startService are then changed.
                m_locale = new System.Globalization.CultureInfo(ds.Culture);
            }
            catch
            {
                m_locale = System.Threading.Thread.CurrentThread.CurrentCulture;
            }
            System.Threading.Thread.CurrentThread.CurrentUICulture = m_locale;
            System.Threading.Thread.CurrentThread.CurrentCulture = m_locale;
        }

        protected internal virtual void setServiceParms()
        {
        }
		
		public override void  reportStatistics()
		{
			if (m_logFile != null)
			{
				// Writes straight to the log, which exists only when logging was enabled at start.
				m_logFile.log(ObLog.WARNING, System.String.Format(getResourceString("MSG_ServiceStart"), new object[]{m_startTime.ToString("G")}));
				m_logFile.log(ObLog.WARNING, System.String.Format(getResourceString("MSG_ClientsSvr"), new object[]{ClientsServiced}));
			}
		}
		
		/// <summary>
		/// On a failed lookup the error is logged and an empty string is returned. String.Format
		/// then produces an empty message instead of throwing.
		/// </summary>
		public virtual string getResourceString(string key)
		{
			try
			{
				return ObStringResource.GetString(key, m_locale);
			}
			catch (System.Exception pe)
			{
				log(ObLog.ERROR, pe.Message);
				return "";
			}
		}
		
		/// <summary>
		/// Both checks are needed: logging may be on while the log failed to open.
		/// </summary>
		public override void  log(int severity, string message)
		{
			if (!m_useLog)
				return ;
			
			if (m_logFile != null)
				m_logFile.log(severity, message);
		}
		
		public override void  log(int severity, string message, string client)
		{
			if (!m_useLog)
				return ;
			
			if (m_logFile != null)
				m_logFile.log(severity, message, client);
		}
		
		/// <summary>
		/// Message and stack trace are written as two separate ERROR entries.
		/// </summary>
		public override void  WriteStackTrace(System.Exception e)
		{
			if (!m_useLog)
				return ;
			
			if (m_logFile != null)
			{
				m_logFile.log(ObLog.ERROR, e.Message);
				m_logFile.log(ObLog.ERROR, e.StackTrace);
			}
		}
		
		public virtual bool useLog()
		{
			return m_useLog;
		}
		
		public virtual bool useSecurity()
		{
			return m_useSecurity;
		}
	}
}

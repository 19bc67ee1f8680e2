using System ;

namespace ObRun.ObEnvironment
{


	/// <summary>
	/// abstract class defining basic log features
	/// </summary>
	public abstract class ObLog
	{
		/// <summary>
		/// The message types and logging levels.
		/// </summary>
		public const int ERROR = 0;
		/// <summary>
		/// Levels compare numerically: a message is written only when its type is at most the
		/// logging level, so TRACE includes every type below it.
		/// </summary>
		public const int WARNING = 1;
		public const int INFO = 2;
        public const int TRACE = 4;

        public static readonly string ObLog_Type_ = string.Intern( " Type=");
        public static readonly string ObLog__Client_ = string.Intern( " Client=");


        public static readonly string m_Dateformat_for_Name_of_logfile = "yyyyMMdd_hhmmss";

		/// <summary>
		/// This specified the logging level of an instance of ObLog. Only messages
		/// with a type lower than or equal to this level are logged.
		/// </summary>
		private int m_loggingLevel;

		public int LoggingLevel 
		{
            get { return m_loggingLevel; }
            // Out-of-range values fall back to ERROR rather than being clamped to the nearest
            // bound; e.g. 7 or -1 gives 0, which logs errors only.
            set { if (value > ObLog.TRACE || value < ObLog.ERROR) m_loggingLevel = ObLog.ERROR; else m_loggingLevel = value; }
		}

		///<summary>
		///cvonstructor to create an instance of ObLog
		///<param name="level"> logging level (values range from 0 to monst verbose.)</param>
		///</summary>
		public ObLog(int level)
		{
            // Same range rule as the LoggingLevel setter.
            if (level > ObLog.TRACE || level < ObLog.ERROR) m_loggingLevel = ObLog.ERROR; else m_loggingLevel = level;
		}

		/// <summary>
		/// abstract method to release the logger's resources
		/// </summary>
		public abstract void clearReferences();

        /// <summary>
        /// abstract method to open the logger
        /// </summary>
        public abstract bool open(string fileName);

		/// <summary>
		/// abstract method to log the message if the mesKgeType meets the
		/// logging policy
		/// </summary>
        public abstract void log(int msgType, string message);

		/// <summary>
		/// abstract method to log the message if the mesKgeType meets the
		/// logging policy
		/// </summary>
        public abstract void log(int msgType, string message, string client);

        /// <summary>
        /// abstract method to check the connection status
        /// </summary>
        internal abstract void getConnectionStatus(ref System.Data.DataSet ds);
	}

}

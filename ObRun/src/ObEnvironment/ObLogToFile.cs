using System ;

namespace ObRun.ObEnvironment
{
	/// <summary>
	/// This class creates a file that logs messages in the specified file
	/// name.
	/// </summary>
	public class ObLogToFile : ObLog
	{
        public static readonly string STR_Logs = "Logs";
        public static readonly string STR_Log = "Log";

        private System.IO.FileStream m_fileOutput;
        private System.IO.StreamWriter m_logFile;
        private string m_output_dir;
        private string m_log_file_name;
        static System.Data.DataTable m_ListenerStatusDataTable;

        public static System.Data.DataTable ListenerStatusDataTable
        {
            get
            {
                if (m_ListenerStatusDataTable == null)
                {
                    m_ListenerStatusDataTable = new System.Data.DataTable(STR_Logs);

                    System.Data.DataColumn pColumn = new System.Data.DataColumn();

                    // add Logs item
                    pColumn.DataType = System.Type.GetType("System.String");
                    pColumn.ColumnName = STR_Log;
                    pColumn.Caption = "Log";
                    pColumn.ReadOnly = true;
                    m_ListenerStatusDataTable.Columns.Add(pColumn);
                }
                // Callers get an empty copy of the schema; the shared static table is built once
                // and never receives rows.
                return m_ListenerStatusDataTable.Clone();
            }
        }

        /// <summary>
        /// Gets the log file name for output
        /// </summary>
        public string LogFileName
        {
            get { return m_log_file_name; }
        }

        /// <summary>
        /// Gets the log file path for output
        /// </summary>
        public string LogFilePath
        {
            get { return m_output_dir; }
        }

		///<summary>
		///constructor to create an instance of ObLogToFile
		///<param name="level"> logging level (values range from 0 to monst verbose.)</param>
		///</summary>
		public ObLogToFile(int level):base(level)
		{
		}

		/// <summary>
		/// This method closes the log file - shoud be cleared at end
		/// </summary>
		public override void clearReferences()
		{
			m_logFile.Close();
		}

        /// <summary>
        /// Creates the log file, falling back to the assembly's folder.
        /// </summary>
        public override bool open(string fileName)
        {
            m_log_file_name = fileName;
            // The directory is not created here, so a missing folder makes the FileStream throw
            // and sends the open into the fallback.
            m_output_dir = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "/ExampleVendor/Valralio/6.1/Ob.NET/log/";

            try
            {
                // FileMode.Create truncates an existing file of the same name; ReadWrite sharing
                // lets getConnectionStatus read the file while this stream is open.
                m_fileOutput = new System.IO.FileStream(m_output_dir + m_log_file_name,
                    System.IO.FileMode.Create,
                    System.IO.FileAccess.ReadWrite,
                    System.IO.FileShare.ReadWrite);
            }
            catch (Exception e)
            {
                try
                {
                    //Writeble output dir
                    m_output_dir = this.GetType().Assembly.Location;
                    // Keeps the assembly's directory with its trailing separator, because the file
                    // name is appended by plain concatenation.
                    m_output_dir = m_output_dir.Substring(0, m_output_dir.LastIndexOf(System.IO.Path.DirectorySeparatorChar) + 1);
                    // With only FileMode.Create, the stream is opened read/write and shares
                    // reading only, which still lets getConnectionStatus open it for reading.
                    m_fileOutput = new System.IO.FileStream(m_output_dir + m_log_file_name,
                        System.IO.FileMode.Create);
                }
                catch (Exception e2)
                {
                    // On false, m_logFile stays null and log writes to the console instead.
                    return false;
                }
            }
            m_logFile = new System.IO.StreamWriter(m_fileOutput);
            return true;
        }

		/// <summary>
		/// This method logs the error message with the associated message format
		/// if the message type meets the logging policy
		/// </summary>
		public override void log(int msgType, string message)
        {
            log(msgType, message, null);
		}

		/// <summary>
		/// This method logs the error message with the associated message format
		/// if the message type meets the logging policy
		/// </summary>
		public override void log(int msgType, string message, string client)
		{
            if (msgType > LoggingLevel)
                return;

            DateTime time = DateTime.Now;
            // Lines go to standard output when open failed or was never called.
            if (m_logFile == null || m_logFile.BaseStream == null)
            {
                // Line format: local time in general format, " Type=", the numeric type, a space,
                // the message, plus " Client=" and the client when one is given.
                Console.Out.WriteLine(time.ToString("G") + ObLog.ObLog_Type_ + msgType + ' ' + message);
            }
            else
            {
                if (client != null)
                    m_logFile.WriteLine(time.ToString("G") + ObLog.ObLog_Type_ + msgType + ' ' + message + ObLog.ObLog__Client_ + client);
                else
                    m_logFile.WriteLine(time.ToString("G") + ObLog.ObLog_Type_ + msgType + ' ' + message);

                // Flushing after every line keeps the file current for getConnectionStatus, which
                // reads it through a separate stream.
                m_logFile.Flush();
            }
		}

        /// <summary>
        /// Adds each non-empty line of the log file to the data set.
        /// </summary>
        internal override void getConnectionStatus(ref System.Data.DataSet ds)
        {
            System.IO.StreamReader streamReader;
            string textLine;
            System.Data.DataRow dr;

            try
            {
                streamReader = new System.IO.StreamReader(
                    new System.IO.FileStream(m_output_dir + m_log_file_name,
                    System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite)
                    );
                textLine = "";

                while (!streamReader.EndOfStream)
                {
                    textLine = streamReader.ReadLine();
                    // Blank or whitespace-only lines are skipped.
                    if (textLine != null && textLine.Trim().Length > 0)
                    {
                        // ds must already hold a table named "Logs" with a "Log" column, such as a
                        // copy from ListenerStatusDataTable.
                        dr = ds.Tables[ObLogToFile.STR_Logs].NewRow();
                        dr[ObLogToFile.STR_Log] = textLine;
                        ds.Tables[ObLogToFile.STR_Logs].Rows.Add(dr);
                    }

                }
            }
            catch (Exception e)
            {
                // Any read error becomes a single row holding the exception message.
                dr = ds.Tables[ObLogToFile.STR_Logs].NewRow();
                dr[ObLogToFile.STR_Log] = e.Message;
                ds.Tables[ObLogToFile.STR_Logs].Rows.Add(dr);
            }
        }
	}
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Globalization;
using ObRun.ObComms;
using Plex.Common.Configuration;
using ObRun.ObEnvironment;
using ObRun.ObDatabase;
using ObRun.ObUtils;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.Resources;
using System.Threading;
using ObRun.ObRTTypes;
namespace ObRun.ObMain {
    /// <summary>
    /// The base definition for a runtime.  Defines the psuedo template for
    /// an entry point for a runtime session.  Includes functions for resource management
    /// (database, process control, comm),
    /// </summary>
    public abstract class ObApplication
    {
        /// <summary>
        /// Dialog type of severity. this indicates that the text will be showm in a dialog.
        /// </summary>
        public const int DIALOG = 1000;
        /// <summary>
        ///  Enquiry type of severity, This indicates that any exception
        ///  has to be propogated to the front for failure.
        /// </summary>
        public const int ENQUIRY = 1010;
        /// <summary>
        /// Log type of severity, this indicates that the message
        /// is only for logging and need not be shown in dialog
        /// </summary>
        public const int LOG = 1020;

        /// <summary>
        /// Status indicates that messages should be shown in the status bar
        /// </summary>
        public const int STATUS = 1030;
        /// <summary>
        /// Default type.  This is set to 1020, LOG
        /// </summary>
        public const int DEFAULT = 1020;

        #region Class Variables

        /// <summary>
        /// The call Mangager object
        /// </summary>
        private ObCallMgr m_callMgr = null;
        /// <summary>
        /// The Database Manager object
        /// </summary>
        private ObDatabaseMgr m_dbMgr = null;
        /// <summary>
        /// The locale for the application
        /// </summary>
        private CultureInfo m_locale = null;
        /// <summary>
        /// The Environment for the application
        /// </summary>
        private string m_environment = null;
        private ObRunOptions m_runOptions;
        private ObFunction m_currentFunction = null;
        /// <summary>
        /// Assemblies containing runtime functionality
        /// </summary>
        private static Hashtable m_AssemblyLists = Hashtable.Synchronized(new Hashtable());
        /// <summary>
        /// The application object
        /// </summary>
        private static ObApplication m_app = null;
        /// <summary>
        /// Collections of Runtime Applications
        /// </summary>
        private static IDictionary m_apps = Hashtable.Synchronized(new Hashtable(new Hashtable(300)));
        private Hashtable m_UserStorage;
        private ObVersionInfo m_obversioninfo;
        #endregion Class Variables



        /// <summary>
        /// Constructor
        /// </summary>
        public ObApplication()
        {
            // The call manager is created before the options are loaded, and the database manager
            // is only created on first access through M_ObDatabaseMgr.
            m_callMgr = new ObCallMgr(this);
            loadOptions();
            m_obversioninfo = new ObVersionInfo(this);
        }

        /// <summary>
        /// clearReferences - resets object variables
        /// </summary>
        public virtual void clearReferences()
        {
            if (m_dbMgr != null)
                m_dbMgr.clearReferences();
            if (m_callMgr != null)
            {
                // The call manager is cleaned up before its references are cleared, then dropped.
                // After this, M_ObCallMgr returns null.
                m_callMgr.cleanUp();
                m_callMgr.clearReferences();
                m_callMgr = null;
            }

            if (m_runOptions != null)
            {
                m_runOptions.clearReferences();
                m_runOptions = null;
            }
            if (m_UserStorage != null)
            {
                m_UserStorage.Clear();
                m_UserStorage = null;
            }
        }

        public ObDatabaseMgr M_ObDatabaseMgr
        {
            get
            {
                if (m_dbMgr == null)
                    m_dbMgr = new ObDatabaseMgr(this);
                return m_dbMgr;
            }

        }
        public ObCallMgr M_ObCallMgr
        {
            get { return m_callMgr; }
        }
        /// <summary>
        /// Get the assemblies that we want to use from the configuration file
        /// </summary>
        /// <returns></returns>
        public static ArrayList getObAssemblyList(ObApplication obapp)
        {
            if (obapp == null)
                obapp = findApp();
            string environment = obapp.Environment2;
            // Lists are cached per environment for the life of the process. A change to the
            // configured AssemblyList is not reread once an environment has a cached entry.
            if (m_AssemblyLists[environment] == null)
            {
                EnvironmentSettings es = obapp.getEnvironmentSettings(environment);
                string assemblyList = es.AssemblyList;
                ArrayList list2 = new ArrayList();
                // A missing or empty list returns an empty list without caching it, so the
                // settings are read again on every call.
                if (assemblyList==null || assemblyList.Length == 0)
                {
                    return list2;
                }
                //Try to load if there is only one entry
                if (!assemblyList.Contains(";"))
                {

                    try
                    {
                        // Assembly.LoadFrom throws ArgumentException for an empty path. That case
                        // is dropped without logging, while any other load failure is logged.
                        list2.Add(Assembly.LoadFrom(assemblyList.Trim()));
                    }
                    catch (System.ArgumentException e)
                    {
                        //can be safely ignored
                    }
                    catch
                    {
                        obapp.logx(ObLog.ERROR, obapp.getResourceString2("MSG_AttemptingAssemblyLoadFailed"), new object[] { assemblyList.Trim() });
                    }
                }
                else
                //More than one entry
                {
                    ObSupportClass.Tokenizer assemblyNames = new ObSupportClass.Tokenizer(assemblyList, ";");
                    string s = string.Empty;

                    while (assemblyNames.HasMoreTokens())
                    {
                        try
                        {
                            s = assemblyNames.NextToken().Trim();
                            // Any entry whose path contains this name is skipped, so the runtime's
                            // own assembly is never searched for classes.
                            if (s.Contains("Plex.ObRun.dll"))
                                continue; //We don't want that assembly


                            list2.Add(Assembly.LoadFrom(s));

                        }
                        catch (System.ArgumentException e)
                        {
                            //can be safely ignored
                            continue;
                        }
                        catch
                        {
                            // A failed entry is logged and skipped, and the remaining entries
                            // still load.
                            obapp.logx(ObLog.ERROR, obapp.getResourceString2("MSG_AttemptingAssemblyLoadFailed"), new object[] { s });

                        }
                    }
                }
                // Two threads can build the same list at once. The second Add throws on the
                // duplicate key and is ignored, so the first list stored wins and both callers
                // read it back.
                try
                {
                    m_AssemblyLists.Add(environment, list2);
                }
                catch (System.ArgumentException aex)
                {
                    // can safely be ignored for duplicate keys
                }
            }

            return ((ArrayList)m_AssemblyLists[environment]);
        }


        /// <summary>
        /// Retrieve class associated with a name
        /// </summary>
        /// <param name="className">The name of the class to look for</param>
        /// <param name="log">set to true if it should be logged</param>
        /// <returns>The class found or null if none found</returns>
        public static Type getClassForName(string className, bool log, ObApplication obapp)
        {
            Type clazz = null;
            // Assemblies are searched in configured order, and the first one that defines the name
            // wins. With duplicate names, an earlier entry hides a later one.
            ArrayList assemblyList = getObAssemblyList(obapp);

            foreach (Assembly a in assemblyList)
            {
                try
                {
                    // GetType with throwOnError false returns null for an unknown name. The catch
                    // swallows other failures so the search moves on to the next assembly.
                    clazz = a.GetType(className, false);
                    if (clazz != null)
                        return clazz;
                }
                // can be safelyignored
                catch { }
            }
            //if we are here, means the class is not found

            if (log && clazz == null)
                obapp.logx(ObLog.ERROR, obapp.getResourceString2("MSG_CheckCP"), new object[] { className });

            return clazz;
        }


        /// <summary>
        /// Gets the application which is running for this thread
        /// </summary>
        /// <returns>The application</returns>
        public static ObApplication findApp()
        {
            // A non-null static m_app takes priority over the per-thread table for every thread.
            // Nothing shown sets it, so lookup normally goes through m_apps keyed by the current
            // thread.
            if (m_app != null)
                return m_app;
            else
                return (ObApplication)m_apps[Thread.CurrentThread];
        }

        /// <summary>
        /// Adds a runtime application to the list of applications being tracked
        /// </summary>
        /// <param name="app">The application to add</param>
        public static void addApp(ObApplication app)
        {
            try
            {
                // The table is already synchronized. The explicit lock keeps updates ordered
                // against the bulk init and clean loops, which hold the same SyncRoot.
                lock (m_apps.SyncRoot)
                {
                    m_apps[Thread.CurrentThread] = app;

                }
            }
            catch (System.Exception e)
            {
                WriteStackTrace(e);
            }
        }

        /// <summary>
        /// Removes an application from the list of applications being tracked, 
        /// this will generally happen as a result of the application ending
        /// </summary>
        public static void removeApp()
        {
            try
            {
                lock (m_apps.SyncRoot)
                {
                    // The entry is set to null, not removed, so the thread key stays in the table
                    // and findApp returns null for it.
                    m_apps[Thread.CurrentThread] = null;

                }
            }
            catch (System.Exception e)
            {
                WriteStackTrace(e);
            }
        }

        /// <summary>
        /// Initialize the table with the threads involved
        /// </summary>
        /// <param name="threads"></param>
        public static void initAppTablewithThreads(IList threads)
        {
            int iSize = threads.Count;
            lock (m_apps.SyncRoot)
            {
                for (int i = 0; i < iSize; i++)
                {
                    // Pre-creates null slots keyed by each client's thread. Every element must be
                    // an ObClientConnect, otherwise the cast throws partway through the loop.
                    m_apps[((ObClientConnect)threads[i]).Instance] = null;
                }
            }
        }

        /// <summary>
        /// Clean the table of stale threads
        /// </summary>
        /// <param name="clients"></param>
        public static void cleanAppTableForThreads(Hashtable clients)
        {
            // iSize is not used; the loop walks clients.Values directly.
            int iSize = clients.Count;
            lock (m_apps.SyncRoot)
            {
                foreach (ObClientConnect oc in clients.Values)
                {
                    // The terminate flag is set before the interrupt so that a thread woken by
                    // Interrupt sees it.
                    oc.M_TerminateRequested = true;
                    oc.Instance.Interrupt();
                    // The entry is removed rather than nulled, so the thread key does not stay in
                    // the table.
                    m_apps.Remove(oc.Instance);
                    if (oc.m_obsocketstream != null)
                        oc.m_obsocketstream.Disconnect();
                }
            }
        }

        /// <summary>
        /// Load options from the command line.  The options will be used to start the runtime.
        /// </summary>
        public void loadOptions()
        {
            // Get our configuration information
            if (m_runOptions == null)
                m_runOptions = new ObRunOptions();

        }

        /// <summary>
        /// Gets the dispatcher settings
        /// </summary>
        /// <returns></returns>
        public RuntimeSettings getDispatcherSettings()
        {
            return m_runOptions.GetDispatcherSettings();
        }

        public static RuntimeSettings getDispatcherSettings2()
        {
            // The static variant returns null when no application is registered for the current
            // thread, instead of throwing.
            ObApplication app = findApp();
            if (app == null)
                return null;
            return app.m_runOptions.GetDispatcherSettings();
        }


        /// <summary>
        /// Gets the Environment Settings for a key
        /// </summary>
        /// <param name="key">The key to get the settings for</param>
        /// <returns>The configuration settings</returns>
        public EnvironmentSettings getEnvironmentSettings(string key)
        {
            return m_runOptions.GetEnvironmentSettings(key);
        }


        public static EnvironmentSettings getEnvironmentSettings2(string key)
        {
            ObApplication app = findApp();
            if (app == null)
                return null;
            return app.m_runOptions.GetEnvironmentSettings(key);
        }

        /// <summary>
        /// Gets the Database Settings for a key
        /// </summary>
        /// <param name="databaseKey">The key to get the settings for</param>
        /// <returns>The configuration settings</returns>
        public DatabaseSettings getDatabaseSettings(string databaseKey)
        {
            return m_runOptions.GetDatabaseSettings(Environment2, databaseKey);
        }

        /// <summary>
        /// Gets the Location Settings for a key
        /// </summary>
        /// <param name="key">The key to get the settings for</param>
        /// <returns></returns>
        public LocationSettings getLocationSettings(string key)
        {
            return m_runOptions.GetLocationSettings(key);
        }




        /// <summary>
        /// </summary> Save login info to a location
        /// <param name="location">The location to save it to</param>
        /// <param name="system">System info</param>
        /// <param name="user">User Info</param>
        /// <param name="password">Password info</param>
        public void saveLoginInfo(string location, Boolean system, Boolean user, Boolean password)
        {
            m_runOptions.saveLoginInfo(location, system, user, password);
        }

        /// <summary>
        /// Gets a resource string associated with a key
        /// </summary>
        /// <param name="key">The key to get the value for</param>
        /// <returns>The resource String</returns>
        public string getResourceString2(string key)
        {
            return ObStringResource.GetString(key, m_locale);
        }


        public static string getResourceString(string key)
        {
            ObApplication app = findApp();
            // With no application for this thread, the string falls back to the thread's current
            // culture instead of the application locale.
            if (app == null)
                return ObStringResource.GetString(key, Thread.CurrentThread.CurrentCulture);
            else
                return app.getResourceString2(key);
        }

        /// <summary>
        /// Gets the locale for this application
        /// </summary>
        public virtual void setLocale()
        {
            EnvironmentSettings es = m_runOptions.GetEnvironmentSettings(Environment2);
            try
            {
                // An invalid or null culture name from the settings falls back to the thread's
                // existing culture rather than failing startup.
                m_locale = new CultureInfo(es.Culture);
            }
            catch
            {
                m_locale = Thread.CurrentThread.CurrentCulture;
            }

            // Both UI culture and formatting culture are replaced on the calling thread only;
            // other threads keep their own.
            System.Threading.Thread.CurrentThread.CurrentUICulture = m_locale;
            System.Threading.Thread.CurrentThread.CurrentCulture = m_locale;
        }

        /// <summary>
        /// Gets the Environment for this application
        /// </summary>
        public static string getEnvironment()
        {
            ObApplication app = null;

            if ((app = findApp()) == null)
                return null;
            // Unlike Environment2, this assigns "Default" directly on the found instance. Both
            // leave a null environment as "Default" afterwards.
            if (app.m_environment == null)
                app.m_environment = "Default";
            return app.m_environment;
        }

        #region Logging methods.

        #region log methods

        /// <summary>
        /// Logs a message
        /// </summary>
        /// <param name="severity">The level</param>
        /// <param name="error">Message to be logged</param>
        public static void log(int severity, String error)
        {
            // A null message is silently dropped. Non-null messages go to the console when no
            // application is registered.
            if (error == null)
                return;

            // Find application
            ObApplication anApp = findApp();
            if (anApp != null)
                anApp.logMessage(severity, error);
            else
                Console.Out.WriteLine(error);
        }
        public static void log(int severity, String error, object[] msgArgs)
        {
            log(severity, String.Format(error, msgArgs));
        }

        public void logx(int severity, String error, int messageType)
        {
            logMessage(severity, error, messageType);
        }

        public void logx(string error, int messageType)
        {

            // The overloads without a severity log at severity 1.
            logx(ObLog.WARNING, error, messageType);
        }

        public void logx(string error, object[] msgArgs, int messageType)
        {
            // String.Format throws FormatException if the placeholders do not match msgArgs.
            logx(ObLog.WARNING, String.Format(error, msgArgs), messageType);
        }

        public void logx(int severity, String error)
        {
            logMessage(severity, error);
        }

        public void logx(int severity, string error, object[] msgArgs)
        {
            logx(severity, string.Format(error, msgArgs));
        }

        public void logx(int severity, String error, string client)
        {
            logMessage(severity, error, client);
        }

        public void logx(int severity, string error, object[] msgArgs, string client)
        {
            logx(severity, string.Format(error, msgArgs), client);
        }

        #endregion log methods


        #endregion Logging methods.

        #region ExceptionHandling methods.

        #region handleException methods

        /// <summary>
        /// General purpose exception handler.  This method chooses an instance of
        /// a runtime application and calls its handleExceptionx
        /// for logging or exception handling.
        /// <param name="e">The exception to be handled.</param>
        /// </summary>
        public static void handleException(Exception e)
        {
            ObApplication anApp = findApp();
            if (anApp != null)
                anApp.handleExceptionx(e);
            else
                WriteStackTrace(e);
        }



        /// <summary>
        /// General purpose exception handler.  This method chooses an instance of
        /// a runtime application and calls it for logging or exception handling.
        /// </summary>
        /// <param name="throwable">The exception to be handled.</param>
        public static void WriteStackTrace(Exception throwable)
        {
            ObApplication anApp = findApp();
            if (anApp != null)
            {
                // Logs at severity 0. The message and the stack trace are written as two separate
                // entries.
                anApp.logx(ObLog.ERROR, throwable.Message);
                anApp.logx(ObLog.ERROR, throwable.StackTrace);
            }
            else {
                Console.Out.WriteLine(throwable.Message);
                Console.Out.WriteLine(throwable.StackTrace);
            }


        }

        #endregion handleException methods

        #endregion ExceptionHandling methods.

        /// <summary>
        /// populate datatable with status information of the connection object
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="ds"></param>
        public void getConnectionStatus(DataRow dr, ref DataSet ds)
        {
            // The database manager is created on demand here if it does not exist yet, but
            // M_ObCallMgr is read as is and is null after clearReferences.
            M_ObDatabaseMgr.getConnectionStatus(dr, ref ds);
            M_ObCallMgr.getConnectionStatus(dr, ref ds);
        }


        #region General Setters and Getters
        /// <summary>
        /// get the value of key from the env section
        /// </summary>
        /// <param name="env"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public string getEnvironmentSettingsValue(string env, string key)
        {
            // env must not be null. Blank or whitespace falls back to the application's
            // environment.
            env = env.Trim();
            if (env.Length == 0)
                env = Environment2;
            return m_runOptions.getConfigurationSectionValue(m_runOptions.GetEnvironmentSettings(env), key);
        }


        /// <summary>
        /// sets the value of key to val in the env section, 
        /// returns the value of old key val, empty string otherwise
        /// </summary>
        /// <param name="env"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public string setEnvironmentSettingsValue(string env, string key, string val)
        {
            env = env.Trim();
            if (env.Length == 0)
                env = Environment2;
            return m_runOptions.setConfigurationSectionValue(m_runOptions.GetEnvironmentSettings(env), key, val);
        }

        /// <summary>
        /// get the value of key from the database section
        /// </summary>
        /// <param name="env"></param>
        /// <param name="dbname"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public string getDatabaseSettingsValue(ObFunction fnc, string env, string dbname, string key)
        {
            env = env.Trim();
            if (env.Length == 0)
                env = Environment2;
            // A blank dbname falls back to the function's connection name, so fnc must be non-null
            // whenever dbname is blank.
            dbname = dbname.Trim();
            if (dbname.Length == 0)
                dbname = fnc.getDBConnectionName();
            return m_runOptions.getConfigurationSectionValue(m_runOptions.GetDatabaseSettings(env, dbname), key);
        }

        /// <summary>
        /// sets the value of key to val in the database section, 
        /// returns the value of old key val , empty string otherwise
        /// </summary>
        /// <param name="env"></param>
        /// <param name="dbname"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public string setDatabaseSettingsValue(ObFunction fnc, string env, string dbname, string key, string val)
        {
            env = env.Trim();
            if (env.Length == 0)
                env = Environment2;
            dbname = dbname.Trim();
            if (dbname.Length == 0)
                dbname = fnc.getDBConnectionName();
            return m_runOptions.setConfigurationSectionValue(m_runOptions.GetDatabaseSettings(env, dbname), key, val);
        }
        /// <summary>
        /// get the value of key from the location section
        /// </summary>
        /// <param name="locname"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public string getLocationSettingsValue(string locname, string key)
        {
            return m_runOptions.getConfigurationSectionValue(m_runOptions.GetLocationSettings(locname), key);
        }

        /// <summary>
        /// sets the value of key to val in the location section, 
        /// returns the value of old key val, empty string otherwise
        /// </summary>
        /// <param name="locname"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public string setLocationSettingsValue(string locname, string key, string val)
        {
            return m_runOptions.setConfigurationSectionValue(m_runOptions.GetLocationSettings(locname), key, val);
        }

        /// <summary>
        /// gets the operating system userid 
        /// </summary>
        /// <returns>userid string</returns>
        public string getUserID()
        {
            return System.Environment.UserName;
        }

        /// <summary>
        /// gets the userid which is used during the login to this application  
        /// </summary>
        /// <returns>userid string</returns>
        public string getConnectingUserID()
        {

            // On a server the login user of the client connection is returned; otherwise the
            // operating system user running the process.
            if (this is ObApplicationServer)
                return ((ObApplicationServer)this).M_ObClientConnect.UserId;
            else
                return getUserID();
        }
        #endregion


        public object getFromUserStorage(string key)
        {
            // Storage is created lazily on the first set, so a read before any set returns null
            // and allocates nothing.
            if (m_UserStorage == null)
            {
                return null;
            }
            return m_UserStorage[key];
        }

        public void setToUserStorage(string key, object obj)
        {
            if (m_UserStorage == null)
            {
                // The initial capacity is small; the table grows as keys are added.
                m_UserStorage = Hashtable.Synchronized(new Hashtable(3));
            }
            m_UserStorage[key] = obj;
        }

        public void removeFromUserStorage(string key)
        {
            if (m_UserStorage != null)
            {
                m_UserStorage.Remove(key);

            }
        }

        public abstract void handleExceptionx(System.Exception e);
        public abstract void WriteStackTracex(System.Exception throwable);
        public abstract void logMessage(int severity, String error);
        public abstract void logMessage(int severity, String error, int messageType);
        public abstract void logMessage(int severity, String error, String client);

        public virtual string Environment2
        {
            // A null environment reads as "Default" and is stored, so later reads are stable. The
            // setter accepts null, which then reads as "Default" again.
            get { if (m_environment == null)
                    m_environment = "Default";
                return m_environment; }
            set { m_environment = value; }
        }

        public virtual ObFunction CurrentFunction
        {
            get { return m_currentFunction; }
            set { m_currentFunction = value; }
        }

        public ObVersionInfo M_ObVersionInfo
        {
            get { return m_obversioninfo; }
        }

    }
    
    public sealed class ObApplicationService : ObApplication
    {


        public ObApplicationService()
        {
            init();
        }


        public ObApplicationService(string environment)
        {
            // The environment is set before init, because setLocale and the logger settings read
            // it.
            this.Environment2 = environment;
            init();
        }

        #region Runtime methods


        /// <summary>
        /// Initialize the application, including adding it to the application list, creating
        /// the file logger, etc.
        /// </summary>
        public void init()
        {


            // Add this instance to the application list
            addApp(this);

            // Get our configuration information
            loadOptions();

            // Set up the locale
            setLocale();

            // Set up the File Logger
            if (m_oblog == null)
            {
                RuntimeSettings runtimeoptions = getDispatcherSettings();
                if (runtimeoptions.UseLogging)
                {
                    if (runtimeoptions.LogType.ToString().CompareTo("EventViewer") == 0)
                    {
                        m_oblog = new ObLogToEventViewer((int)runtimeoptions.LoggingLevel);

                    }
                    else
                    {
                        m_oblog = new ObLogToFile((int)runtimeoptions.LoggingLevel);

                    }

                    // The logger is static and is set up only once per process, by the first
                    // service instance to initialise. Later instances share it, and a failed open
                    // leaves it null so the next instance tries again.
                    if (!m_oblog.open(Process.GetCurrentProcess().ProcessName + ".WCF." + DateTime.Now.ToString(ObLog.m_Dateformat_for_Name_of_logfile) + ".log"))
                    {
                        // This log call routes through findApp back to this instance, whose logger
                        // is not usable yet, so the message is written only if another logger
                        // exists.
                        log(ObLog.WARNING, string.Format(ObApplication.getResourceString("MSG_NoOpenLog"), this.GetType().Name));
                        m_oblog = null;
                    }
                }
            }
        }

        #endregion Runtime methods


        public override void clearReferences()
        {

            base.clearReferences();
            // Deregistration happens after base cleanup. The entry is nulled for the current
            // thread only, so this must run on the thread that created the instance.
            removeApp();
        }

        #region class constants

        /// <summary>
        /// The logger for this application
        /// </summary>
        private static ObLog m_oblog = null;

        #endregion class constants







        #region ExceptionHandling methods.

        #region handleException methods



        /// <summary>
        /// This method logs the exception.  The caller controls the circumstances under which this
        /// method is called - and hence when the exceptions are logged.
        /// </summary>
        /// <param name="e">The exception to log.</param>
        public override void handleExceptionx(Exception e)
        {
            WriteStackTracex(e);

        }

        /// <summary>
        /// This method writes the stack trace of the exception to the log file.
        /// </summary>
        /// <param name="e">The exception.</param>
        public override void WriteStackTracex(System.Exception e)
        {
            // With logging off, or a log that failed to open, exceptions are discarded without
            // output.
            if (m_oblog != null)
            {
                m_oblog.log(ObLog.ERROR, e.Message);
                m_oblog.log(ObLog.ERROR, e.StackTrace);
            }
        }





        #endregion handleException methods

        #endregion ExceptionHandling methods.



        #region Logging methods.

        #region log methods

        /// <summary>
        /// </summary> Log a message to the log file.
        /// <param name="severity">the severity for whether it should be displayed on the server as well</param>
        /// <param name="error">the message</param>
        public override void logMessage(int severity, String error)
        {
            if (m_oblog != null)
                m_oblog.log(severity, error);


        }

        /// <summary>
        /// </summary> Log message method
        /// <param name="error">The message to log</param>
        /// <param name="messageType">What type of message is it</param>
        public override void logMessage(int severity, string error, int messageType)
        {
            logMessage(severity, error);
        }

        /// <summary>
        /// </summary> Log a message along with the client it is coming from
        /// <param name="error">The message to be logged</param>
        /// <param name="client">The client that sent the logging</param>
        public override void logMessage(int severity, String error, String client)
        {
            logMessage(severity, error);
        }

        #endregion log methods


        #endregion Logging methods.

        #region Service methods.

        /// =========
        /// <summary>
        /// get the input parameter data structure
        /// </summary> 
        /// <param name="name"></param>
        /// <returns></returns>
        private DataSet getInputParmDataSet(string name)
        {
            string inputParmFunctionName, functionName;
            // Accepts either the function name or the input-parameter class name. For example,
            // with "Calc" the class "Calc"+STR_ObIn is loaded, and with "Calc"+STR_ObIn,
            // functionName becomes "Calc".
            if (!name.EndsWith(ObUserApi.STR_ObIn))
            {
                inputParmFunctionName = name + ObUserApi.STR_ObIn;
                functionName = name;
            }
            else
            {
                inputParmFunctionName = name;
                functionName = name.Remove(name.LastIndexOf(ObUserApi.STR_ObIn));
            }
            Type inputParmClass = ObApplication.getClassForName(inputParmFunctionName, true, this);
            if (inputParmClass != null)
            {
                // The class found must derive from ObVariableGroupX and have a public
                // parameterless constructor, otherwise this throws.
                ObVariableGroupX obvg = (ObVariableGroupX)Activator.CreateInstance(inputParmClass);
                return obvg.ToDataSetForFunctionCall(inputParmFunctionName);
            }
            else
            {
                string error = string.Format("The input parameter class for function \"{0}\" could not be found in the AssemblyList", functionName);
                logMessage(0, error);
                // The message is logged before throwing, so the failure is recorded even if the
                // caller swallows the exception.
                throw new ObRuntimeException(error);
            }
        }

        /// <summary>
        /// get the input parameter data structure
        /// </summary> 
        /// <param name="name"></param>
        /// <returns></returns>
        public DataSet getInputParmDataSet(string name, string environment, string language, string location)
        {
            DataSet ds = getInputParmDataSet(name);
            // The dataset must have at least one table with one row holding these columns,
            // otherwise indexing throws.
            ds.Tables[0].Rows[0][ObVariableGroupX.STR_Environment] = environment;
            ds.Tables[0].Rows[0][ObVariableGroupX.STR_Language] = language;
            ds.Tables[0].Rows[0][ObVariableGroupX.STR_Location] = location;
            return ds;
        }
        #endregion Service methods.


    }

}

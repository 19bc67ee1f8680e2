/*
 * Works out the runtime version from dispatcher settings and compares it with a client's. A
 * version string is the Version setting, or PlexVersion when that is blank, wrapped as v2 +
 * version + 000; one string is cached per instance and one per process for the listener.
 * initVersion parses the numeric version and service-pack level lazily for Pre550SP1 and isPre610,
 * falling back to the PlexVersion constants when a setting is blank or not an integer.
 */
using System;


namespace ObRun.ObMain
{
    /// <summary>
    /// Holds the runtime version information exchanged between client and dispatcher
    /// </summary>
    [Serializable()]
    sealed public class ObVersionInfo {
        internal static readonly string Version = "Version";
        internal static readonly string SPVersion = "SPVersion";
        internal static readonly string v2 = "v2";
        internal static readonly string _000 = "000";

        internal static readonly string m_default_version_info = v2 + ObEnvironment.ObCommonValue.PlexVersion + _000;
        /// <summary>
        /// Because this field is static, the first service to ask fixes the listener string for the
        /// whole process.
        /// </summary>
        internal static string m_listener_version_info = null;
        internal string m_version_info = null;
        internal string m_version = null;
        internal int m_version_int = -1;
        internal int m_SPversion = -1;

        /// <summary>
        /// This field is set only by the ObApplication constructor; getVersionString() and
        /// initVersion read settings through it, so they need that constructor.
        /// </summary>
        private ObApplication m_obapp;


        public bool Pre550SP1
        {
            get
            {
                if (m_version == null) initVersion();
                // For example, version 550 with SP 0 gives true, 550 with SP 1 gives false, and
                // 549 gives true whatever the SP.
                if (m_version_int < 550 || (m_version_int == 550 && m_SPversion < 1))
                    return true;
                else
                    return false;
            }
        }

        public ObVersionInfo() : base() { }
        public ObVersionInfo(ObApplication obapp) : base()
        { 
            m_obapp = obapp; 
        }

        public bool isPre610()
        {
            if (m_version == null) initVersion();
            if (m_version_int < 610)
                return true;
            else
                return false;
        }
        public string getVersionString() {
            if (m_version_info == null) {
                Plex.Common.Configuration.RuntimeSettings rts = m_obapp.getDispatcherSettings();
                string versionStr = rts.Version;
                // For example, a Version setting of "610" yields "v2610000". The result is kept in
                // m_version_info, so this instance does not see later changes to the setting.
                if (versionStr == null || versionStr.Trim().Length == 0)
                    m_version_info = m_default_version_info;
                else
                    m_version_info = v2 + versionStr + _000;
            }
            return m_version_info;
        }

        public static string getVersionString(ObRun.ObComms.ObService srv)
        {
            if (m_listener_version_info == null)
            {
                Plex.Common.Configuration.RuntimeSettings c = srv.RunOption.GetDispatcherSettings();
                string versionStr = c.Version;
                if (versionStr == null || versionStr.Trim().Length == 0)
                    m_listener_version_info = m_default_version_info;
                else
                    m_listener_version_info = v2 + versionStr + _000;
            }
            return m_listener_version_info;
        }
        public static bool confirmVersion(string clientVer, ObRun.ObComms.ObService srv)
        {
            // The comparison is ordinal and exact, and a null client string never equals the
            // computed string.
            if (String.CompareOrdinal(clientVer, getVersionString(srv)) == 0)
                return true;
            else
                return false;
        }
        public void initVersion() {
            Plex.Common.Configuration.RuntimeSettings rts = m_obapp.getDispatcherSettings();
            string versionStr = rts.Version;
            if (versionStr == null || versionStr.Trim().Length == 0) {
                m_version = ObRun.ObEnvironment.ObCommonValue.PlexVersion;
                m_version_int = ObRun.ObEnvironment.ObCommonValue.PlexVersion_int;
            }
            else {
                try {
                    // int.Parse throws before m_version is assigned, so on a non-numeric value
                    // such as "6.1" both fields take the PlexVersion fallback together.
                    m_version_int = int.Parse(versionStr);
                    m_version = versionStr;
                }
                catch {
                        m_version_int = ObRun.ObEnvironment.ObCommonValue.PlexVersion_int;
                        m_version = ObRun.ObEnvironment.ObCommonValue.PlexVersion;
                }
            }
            string spvsStr = rts.SPVersion;
            if (spvsStr == null || spvsStr.Trim().Length == 0)
                m_SPversion = ObRun.ObEnvironment.ObCommonValue.PlexSPVersion;
            else
                try {
                    m_SPversion = int.Parse(spvsStr);
                }
                catch {
                    m_SPversion = ObRun.ObEnvironment.ObCommonValue.PlexSPVersion;
                }
        }
    }
}

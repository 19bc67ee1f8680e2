using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Reflection;

namespace Plex.Common.Configuration {
    using Configuration = System.Configuration.Configuration;

    /// <summary>
    /// Works out candidate configuration file paths and opens the first one that loads.
    /// </summary>
    public class ConfigurationHelper {
        //
        // Added to use indirectly from the web project
        // 
        private static Assembly _callingAssembly = null;

        /// <summary>
        /// returns a list of configuration file paths in the order they should be testing
        /// </summary>
        public static string[] ListConfigurationFilePaths() {
            List<string> ConfigurationFilePaths = new List<string>();

            // GetEntryAssembly returns null when no managed executable started the process, for
            // example under a web host, so this block is then skipped.
            Assembly assembly = Assembly.GetEntryAssembly();
            if (assembly != null) {
                //
                // If this is a local exe configuration we must always use a local configuration file
                // 
                string CurrentDomain = AppDomain.CurrentDomain.FriendlyName;
                string ApplicationName = Path.GetFileName(assembly.CodeBase);
                // When the domain name matches the executable file name, the path is built from
                // the executable location rather than taken from the AppDomain setup.
                if (CurrentDomain.ToLower().CompareTo(ApplicationName.ToLower()) == 0) {
                    ConfigurationFilePaths.AddRange(AddConfigFilePaths(GetCodeBasePath(assembly) + ".config"));
                }
                else {
                    ConfigurationFilePaths.AddRange(AddConfigFilePaths(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile));
                }
            }

            ConfigurationFilePaths.AddRange(AddConfigFilePaths("web.config"));
            //
            // Added to use indirectly from the web project
            // 
            Assembly callingAssembly = _callingAssembly;
            if (callingAssembly == null) {
                callingAssembly = Assembly.GetCallingAssembly();
            }
            // The check is a substring test on lower-cased paths, so an assembly already covered
            // by an earlier path is not added twice.
            if (callingAssembly != null && ConfigurationFileNotAdded(ConfigurationFilePaths, GetCodeBasePath(callingAssembly))) {
                ConfigurationFilePaths.AddRange(AddConfigFilePaths(GetCodeBasePath(callingAssembly) + ".config"));
                // Cleared so the recorded caller applies to one listing only.
                _callingAssembly = null;    // Ensure only first time enrolled
            }

            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            if (executingAssembly != null && ConfigurationFileNotAdded(ConfigurationFilePaths, GetCodeBasePath(executingAssembly))) {
                ConfigurationFilePaths.AddRange(AddConfigFilePaths(GetCodeBasePath(executingAssembly) + ".config"));
            }

            // Always offered last as a fallback file name, resolved in the local, relative and
            // common folders.
            if (ConfigurationFileNotAdded(ConfigurationFilePaths, "Plex.ObRun.dll.config")) {
                ConfigurationFilePaths.AddRange(AddConfigFilePaths("Plex.ObRun.dll.config"));
            }

            return ConfigurationFilePaths.ToArray();
        }

        /// <summary>
        /// Returns false if any listed path contains fileName, ignoring case; this is a substring
        /// match, not an equality test.
        /// </summary>
        private static bool ConfigurationFileNotAdded(List<string> ConfigurationFilePaths, string fileName) {
            foreach (string ConfigurationFilePath in ConfigurationFilePaths) {
                string Lower = ConfigurationFilePath.ToLower();
                if (Lower.Contains(fileName.ToLower())) {
                    return false;
                }
            }

            return true;
        }

        private static string GetCodeBasePath(Assembly assembly) {
            // CodeBase is a file URI; LocalPath turns it into an ordinary file system path.
            Uri uri = new Uri(assembly.CodeBase);
            return uri.LocalPath;
        }

        //
        // Added to use indirectly from the web project
        // 
        public static Configuration LoadPlexConfigurationFile() {
            // Records the external caller here, because once inside the helper GetCallingAssembly
            // would return this library.
            _callingAssembly = Assembly.GetCallingAssembly();
            return LoadConfigurationFile(false);
        }

        public static Configuration LoadPlexRuntimeConfigurationFile() {
            _callingAssembly = Assembly.GetCallingAssembly();
            return LoadConfigurationFile(true);
        }

        /// <summary>
        /// Maps the specialFolder to the Plex Sub folder of that folder.
        /// The existance of the sub-folders is not checked, and the directories are never created.
        /// </summary>
        public static string GetPlexSubdirectory(Environment.SpecialFolder specialFolder) {
            // Returns {special folder}\ExampleVendor\Plex\6.1\ob.Net\Debug, for example under the
            // local application data folder.
            string folderPath = Environment.GetFolderPath(specialFolder);
            string plexSubdir = Path.Combine(folderPath, "ExampleVendor", "Plex", "6.1", "ob.Net");
            return Path.Combine(plexSubdir, "Debug");
        }

        /// <summary>
        /// Oportunistically load the configuration file.
        /// This function will list all the possible configuration file and attempt
        /// to load them until a successful configuration is loaded.
        /// </summary>
        private static Configuration LoadConfigurationFile(bool CheckForPlexRuntime) {
            Configuration configuration = null;

            // Paths are tried in listing order, so earlier entries override later ones; the first
            // valid file wins.
            string[] ConfigurationFilePaths = ConfigurationHelper.ListConfigurationFilePaths();
            foreach (string ConfigurationFilePath in ConfigurationFilePaths) {
                configuration = OpenConfigurationFile(ConfigurationFilePath);
                if (ValidConfigurationFile(configuration, CheckForPlexRuntime)) {
                    return configuration;
                }
            }

            // Null means no candidate opened or, for runtime loads, none held a PlexRuntime
            // section group.
            return null;
        }

        private static bool ValidConfigurationFile(Configuration configuration, bool CheckForPlexRuntime) {
            // Does the configuration file exist?
            if (configuration == null || !File.Exists(configuration.FilePath)) {
                return false;
            }

            // Is the PlexRuntime section present?
            ConfigurationSectionGroup plexRuntimeSectionGroup = configuration.SectionGroups[String.Intern("PlexRuntime")];
            if (CheckForPlexRuntime && plexRuntimeSectionGroup == null) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Each file name is expanded into three candidates in this priority order: the per-user
        /// folder, the given path, then the machine-wide folder.
        /// </summary>
        private static List<string> AddConfigFilePaths(string configFilePath) {
            List<string> configFilePaths = new List<string>();

            string configFileName = Path.GetFileName(configFilePath);

            // Startup directory configuration file
            configFilePaths.Add(Path.Combine(GetPlexSubdirectory(Environment.SpecialFolder.LocalApplicationData), configFileName));

            // AppDomain configuration file
            configFilePaths.Add(configFilePath);

            // Common configuration file
            configFilePaths.Add(Path.Combine(GetPlexSubdirectory(Environment.SpecialFolder.CommonApplicationData), configFileName));

            return configFilePaths;
        }

        private static Configuration OpenConfigurationFile(string configFilePath) {
            Configuration configuration = null;

            try {
                // Paths not ending in config are treated as executables, whose .config file is
                // opened; anything else is opened directly as a configuration file.
                if (configFilePath.EndsWith("config") == false) {
                    configuration = ConfigurationManager.OpenExeConfiguration(configFilePath);
                }
                else {
                    ExeConfigurationFileMap configFileMap = new ExeConfigurationFileMap();
                    configFileMap.ExeConfigFilename = configFilePath;
                    configuration = ConfigurationManager.OpenMappedExeConfiguration(configFileMap, ConfigurationUserLevel.None);
                }
            }
            catch (ConfigurationErrorsException configurationException) {
                // Eat exceptions. Should never really occur.
                Console.WriteLine("ConfigurationErrorsException [" + configurationException.Message + "]");
            }
            catch (ArgumentException argumentException) {
                // Eat exceptions. Can occur for files that are not valid configuration files.
                Console.WriteLine("ArgumentException [" + argumentException.ParamName + "]");
            }

            // Null when the file could not be opened; caught errors are only written to the
            // console.
            return configuration;
        }
    }
}

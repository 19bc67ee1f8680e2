using System;
using System.Configuration;
using System.Data;
using System.Xml;
using System.Reflection;

using Plex.Common.Configuration;
namespace ObRun.ObEnvironment 
{
	/// <summary> 
	/// Title       : ObRunOptions
	/// Description : 
	/// Created     : Nov 7, 2008
	///
	/// Maintenance here run time options are loaded and managed. 
	/// </summary>
	[Serializable]
	public sealed class ObRunOptions
	{		

		#region Properties and Constants
		// each section name as interned strings (known values; internal use, not public facing) 
		private static readonly string ObRunOptions_ValralioRuntime = 
			string.Intern("PlexRuntime");

		/// <summary>
		/// Section group names are looked up under the runtime group, in the nesting dispatcher,
		/// Environments, then Databases or Locations.
		/// </summary>
		private static readonly string ObRunOptions_Environments =
			string.Intern("Environments");

		private static readonly string ObRunOptions_Databases =
			string.Intern("Databases");

		private static readonly string ObRunOptions_Locations =
			string.Intern("Locations");

		//accesible statics (these indicate more public facing values e.g. uses exposed fields names)
		public static readonly string EXECUTED = string.Empty;
		/// <summary>
		/// Set calls return this marker on failure, while success returns the empty EXECUTED value.
		/// </summary>
		public static readonly string FAILED = "*Not Found"; 

		#endregion

		#region Fields
		private Configuration _configuration;
		private ConfigurationSectionGroup _csgDispatchers;
		private string _dispatcherName; //set when loading

		private bool _loaded;
		#endregion 

		#region Constructor & Destructor 
		public ObRunOptions()
		{
			_configuration = Plex.Common.Configuration.ConfigurationHelper.LoadPlexRuntimeConfigurationFile();
			if (_configuration != null)
			{
				_csgDispatchers = _configuration.SectionGroups[ObRunOptions_ValralioRuntime];
				if (_csgDispatchers != null)
				{
					// The first child group is taken as the dispatcher, so its order in the file
					// decides which one is used.
					_dispatcherName = _csgDispatchers.SectionGroups.Keys[0];
					_loaded = true;
				}
				else
				{
					_loaded = false;
				}
			}
			else
			{
				_loaded = false;
			}
 
		}
		#endregion

		#region Load
		private bool loadConfigurationFile(string fileName)
		{
			bool isSuccessful = true; 

			try
			{
				//without name look to default .exe.Config
				if (fileName == null) 
				{					
					// A null name opens the executable's default configuration.
					_configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None); 
				}
				else //use name that was passed in
				{
					ExeConfigurationFileMap configFile = new ExeConfigurationFileMap(); 
					configFile.ExeConfigFilename = fileName; 

					try
					{
						// The catch here covers only a file that opens badly; read errors go to
						// the outer handlers.
						_configuration = ConfigurationManager.OpenMappedExeConfiguration(configFile, ConfigurationUserLevel.None);
					} 
					catch (InvalidOperationException) //some reason the file can not be opened 
					{
						isSuccessful = false;
					}
				}

			}
			catch (ConfigurationErrorsException) //Thrown when a configuration file can not be read or a requested
			{
				isSuccessful = false;
			}
			catch (ArgumentException) //configFile property of the file can not be referenced. 
			{
				isSuccessful = false;
			}

			//if we have configuration, set section 
			if (isSuccessful)
			{
				// Loading succeeds only when the runtime section group is present.
				_csgDispatchers = _configuration.SectionGroups[ObRunOptions_ValralioRuntime];

				if (_csgDispatchers == null)
				{
					isSuccessful = false;
				}
			}

			return isSuccessful;
		}
		#endregion 

		public void clearReferences()
		{
		}	
		
		public bool load(string fileName)
		{
			return true;
		}

		#region Methods
		public string Get(string key)
		{
			// The key is XML-encoded so names with spaces or symbols match their encoded setting
			// names.
			return ConfigurationSettings.AppSettings[XmlConvert.EncodeName(key)]; 
		}

		public RuntimeSettings GetDispatcherSettings() 
		{
			RuntimeSettings runtimeSettings = null;
			// A missing dispatcher group throws NullReferenceException here instead of falling
			// back to the default.
			if (_loaded) 
				runtimeSettings = (RuntimeSettings)_csgDispatchers.SectionGroups[_dispatcherName].Sections[_dispatcherName];
			
			// A missing or unloaded section falls back to default settings, so callers never get
			// null.
			if (!_loaded || runtimeSettings == null)
			{
				//return default; 
				runtimeSettings = new RuntimeSettings(); 
			}

			return runtimeSettings; 
		}//end of get dispatcher 

		public EnvironmentSettings GetEnvironmentSettings(string key) 
		{
			EnvironmentSettings environmentSettings = null; 
			if (_loaded)
			{
				ConfigurationSectionGroup csgDispatcher = _csgDispatchers.SectionGroups[_dispatcherName];
				ConfigurationSectionGroup csgEnvironments = csgDispatcher.SectionGroups[ObRunOptions_Environments];
				// A missing dispatcher or Environments group throws; a missing environment group
				// falls back to the default.
				ConfigurationSectionGroup csgEnvironment = csgEnvironments.SectionGroups[XmlConvert.EncodeName(key)];

				if (csgEnvironment != null)
					environmentSettings = (EnvironmentSettings)csgEnvironment.Sections[XmlConvert.EncodeName(key)]; 
			}
			
			if (!_loaded || environmentSettings == null)
			{
				//return default; 
				environmentSettings = new EnvironmentSettings(); 
			}

			return environmentSettings; 
		}//end of get environment

		public DatabaseSettings GetDatabaseSettings(string environmentKey, string databaseKey) 
		{
			DatabaseSettings databaseSettings = null;
            if (_loaded)
            {
                // Both keys are XML-encoded, matching how the environment and database names are
                // stored.
                ConfigurationSectionGroup csgEnvironment = _csgDispatchers.SectionGroups[_dispatcherName].SectionGroups[ObRunOptions_Environments].SectionGroups[XmlConvert.EncodeName(environmentKey)];
                ConfigurationSectionGroup csgDatabases = csgEnvironment == null ? null : csgEnvironment.SectionGroups[ObRunOptions_Databases];
                if (csgDatabases != null)
                    databaseSettings = (DatabaseSettings)csgDatabases.Sections[XmlConvert.EncodeName(databaseKey)];
            }
			
			if (!_loaded || databaseSettings == null)
			{
				//return default; 
				databaseSettings = new DatabaseSettings(); 
			}

			return databaseSettings; 
		}//end of get database by environment and database 

		public LocationSettings GetLocationSettings(string key) 
		{
			LocationSettings locationSettings = null;
			if (_loaded)
			{
                locationSettings = (LocationSettings)_csgDispatchers.SectionGroups[_dispatcherName].SectionGroups[ObRunOptions_Locations].Sections[XmlConvert.EncodeName(key)];
            }
			
			if (!_loaded || locationSettings == null)
			{
				//return default; 
				locationSettings = new LocationSettings(); 
			}

			return locationSettings;
		}

		#endregion 

		#region Update
		public bool saveLoginInfo(string location, bool system, bool user, bool password)
		{
			// This throws when no configuration was loaded, and the arguments are not read.
			_configuration.Save(ConfigurationSaveMode.Modified);
			return true; 
		}
		#endregion 
		#region  Helper Methods
			internal string getConfigurationSectionValue(ConfigurationSection cs, string key)
			{
				if (cs != null)
				{
					//search
					PropertyInfo info = cs.GetType().GetProperty(key);
					if (info != null)
					{
						// This throws if the property value is null. A missing section or property
						// returns an empty string.
						return info.GetValue(cs, null).ToString();
					}
				}
				//else not valid
				return "";
			}
			
			/// <summary>Generic method to set a property of a configuration section by name</summary>
			/// <param name="cs">The configuration section to query (Usually passed in from extended classes which handle
			/// a particular section or from code which reads/writes custom sections</param>
			/// <param name="key">The string key of the property to set</param>
			/// <param name="val">The string value of the property to set as the value of</param>
			/// <returns>Returns EXECUTED if successful or if no section is given, FAILED if the key is not found
			/// or the value can not be converted</returns>
			internal string setConfigurationSectionValue(ConfigurationSection cs, string key, string val)
			{
				if (cs != null)
				{
					//search
					PropertyInfo info = cs.GetType().GetProperty(key);
					if (info != null)
					{
						object conv_val = null;
						// Enums are handled apart, because ChangeType cannot build an enum from a
						// string.
						if (info.PropertyType.BaseType != typeof(Enum))
						{
							try
							{
							conv_val = Convert.ChangeType(val, info.PropertyType);
							info.SetValue(cs, conv_val, null);
							}
							catch
							{
								//if conversion fails
								return FAILED; 
							}
						}
						else
						{
							// IsDefined is case-sensitive, so a value in the wrong case returns
							// FAILED.
							if (Enum.IsDefined(info.PropertyType, val))
							{
								conv_val = Enum.Parse(info.PropertyType, val);
								info.SetValue(cs, conv_val, null);
							}
							else
							{
								return FAILED;
							}
						}
					}
					//property not found 
					else return FAILED; 
				}
				//else not valid
				return EXECUTED;
			}

		#endregion 
	}//end of runtime operations


}//end of namespace

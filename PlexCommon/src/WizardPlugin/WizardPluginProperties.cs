/*
 * Holds the settings a wizard plugin shows in a property grid: the Plex directory, the runtime
 * configuration file, the source and build directories, and a debug flag. The attributes give each
 * property its category, description, visibility and file-picking editor. Both constructors assign
 * the plain settings and then look up the Plex runtime configuration file. The configuration path
 * is filled from that file when it loads and stays null otherwise.
 */
using System.ComponentModel;

namespace Plex.Common.WizardPlugin
{
	public class WizardPluginProperties:  Plex.Common.Globalization.GlobalizedObject
	{
		#region Properties and Fields

		#region PlexDirectory

		private string _PlexDirectory;
		/// <summary>
		/// ReadOnly here only stops editing in the property grid; code can still assign the value
		/// through the public setter.
		/// </summary>
		[Category("General")]
		[ReadOnly(true)]
		[Editor(typeof(Plex.Controls.FileUITypeEditor),typeof(System.Drawing.Design.UITypeEditor))]
		[Description("Specifies the path to the main Plex install on the target machine.")]
		[System.ComponentModel.Browsable(true)]
		public string PlexDirectory
		{
			get {return _PlexDirectory;}
			set {_PlexDirectory = value;}
		}
	
		#endregion

		#region PlexConfigurationFile

		private string _PlexConfigurationFile;
		[Browsable(true)]
		[Category("General")]
		[Editor(typeof(Plex.Controls.ConfigurationFileUITypeEditor),typeof(System.Drawing.Design.UITypeEditor))]
		[Description("The path and name of the Plex runtime configuration file you wish to use when your service calls into the Plex runtime.")]
		public string PlexConfigurationFile
		{
			get {return _PlexConfigurationFile;}
			set {_PlexConfigurationFile = value;}
		}
	
		#endregion

		#region SourceDirectory

		private string _SourceDirectory;
		[System.ComponentModel.Browsable(true)]
		[Editor(typeof(Plex.Controls.FileUITypeEditor),typeof(System.Drawing.Design.UITypeEditor))]
		[Description("The directory where you would like any files to be generated into.")]
		[Category("General")]
		public string SourceDirectory
		{
			get {return _SourceDirectory;}
			set {_SourceDirectory = value;}
		}
	
		#endregion

		#region BuildDirectory

		private string _BuildDirectory;
		[Editor(typeof(Plex.Controls.FileUITypeEditor),typeof(System.Drawing.Design.UITypeEditor))]
		[Category("General")]
		[System.ComponentModel.Description("The directory into which you would like the build output.")]
		[System.ComponentModel.Browsable(true)]
		public string BuildDirectory
		{
			get {return _BuildDirectory;}
			set {_BuildDirectory = value;}
		}
	
		#endregion

		#region Debug

		private bool _Debug;
		/// <summary>
		/// DefaultValue lets the grid show false as the unchanged value and reset the flag to it;
		/// it does not set the field, which the constructors do.
		/// </summary>
		[DefaultValue(false)]
		[Category("General")]
		[Description("Specifies whether you want to build for debug or not.")]
		[System.ComponentModel.Browsable(true)]

		public bool Debug
		{
			get {return _Debug;}
			set {_Debug = value;}
		}
	
		#endregion

		#endregion

		#region Construction

		public WizardPluginProperties()
		{
			this.PlexDirectory = null;
			this.SourceDirectory = null;
			this.BuildDirectory = null;
			this.Debug = false;
			this.SetDefaultConfigurationPath();
		}

		/// <summary>
		/// No argument is checked here, so any of the directories may be null.
		/// </summary>
		public WizardPluginProperties(string PlexDirectory,
			string SourceDirectory, string BuildDirectory, bool Debug)
		{
			this.PlexDirectory  = PlexDirectory;
			this.SourceDirectory  = SourceDirectory;
			this.BuildDirectory  = BuildDirectory;
			this.Debug = Debug;
			this.SetDefaultConfigurationPath();
		}

		#endregion

		#region Utilities

		/// <summary>
		/// When no runtime configuration loads, the field keeps its default of null, since neither
		/// constructor assigns it.
		/// </summary>
		private void SetDefaultConfigurationPath()
		{
			System.Configuration.Configuration runtimeConfig = 
				Plex.Common.Configuration.ConfigurationHelper.LoadPlexRuntimeConfigurationFile();

			// No point in continuing if there is no runtime
			// configuration file
			if (runtimeConfig != null)
			{
				this._PlexConfigurationFile = runtimeConfig.FilePath;
			}
		}

		#endregion
	}
}

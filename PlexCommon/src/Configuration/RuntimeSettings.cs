using System;
using System.Configuration;
using System.ComponentModel;
using Plex.Common.Globalization;

namespace Plex.Common.Configuration
{
	#region Runtime Settings

	/// <summary>
	/// Summary description for RuntimeSettings.
	/// </summary>
	public sealed class RuntimeSettings : PlexSettings
	{
		static readonly string[] RuntimeToRemove = 
			new string[] {"DynamicProviders", "SecureConnection", "SslCipherSuites"};

		#region Public Constructors
		public RuntimeSettings()
        {
            NodeType = NodeType.Runtime;
		}

		public RuntimeSettings(RuntimeSettings from) : base(from)
		{
			if (from == null)
				throw new ArgumentNullException("from");

			this.NodeType = from.NodeType;
			this.Port = from.Port;
			this.Version = from.Version;
			this.SPVersion = from.SPVersion;
			this.IPVersion = from.IPVersion;
			this.MaximumClients = from.MaximumClients;
			this.Culture = from.Culture;
			this.UseLogging = from.UseLogging;
			this.LoggingLevel = from.LoggingLevel;
			this.LogType = from.LogType;
			this.RuntimeExceptions = from.RuntimeExceptions;
			this.SecureConnection = from.SecureConnection;
			this.SslCipherSuites = from.SslCipherSuites;
			this.DynamicProviders = from.DynamicProviders;
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// Supports the component services framework
		/// </summary>
		/// <param name="attributes"></param>
		/// <returns></returns>
		public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			return FilterProperties(base.GetProperties(attributes), RuntimeToRemove);
		}

		/// <summary>
		/// Supports the component services framework
		/// </summary>
		/// <returns></returns>
		public override PropertyDescriptorCollection GetProperties()
		{
			return FilterProperties(base.GetProperties(), RuntimeToRemove);
		}
		#endregion

		#region Public Properties

		#region Port Property
		/// <summary>
		/// Gets or sets the listener port used by the runtime instance.
		/// </summary>
		/// <value>The port.</value>
		[Browsable(true),
		Category("General"),
		Description("Sets the listener port used by the .NET Runtime instance."),
		IntegerValidator(MinValue = 0, MaxValue = 99999, ExcludeRange = false),
		ConfigurationProperty("port", DefaultValue = 1998),
		DefaultValue(true)]
		public int Port
		{
			// Get the current value of the Port property.
			get { return (int)this["port"]; }
			set { this["port"] = value; }
		}
		#endregion

		#region Version Property
		/// <summary>
		/// Gets or sets the version of the CA Plex .NET Runtime to use.
		/// </summary>
		/// <value>The version.</value>
		[Browsable(true),
		Category("General"),
		Description("The version of the CA Plex .NET Runtime to use."),
		ConfigurationProperty("version", DefaultValue = "610"),
		DefaultValue(false)]
		public string Version
		{
			// Get the current value of the Version property.
			get { return (string)this["version"]; }
			set { this["version"] = value; }
		}
		#endregion

		#region SPVersion Property
		/// <summary>
		/// Gets or sets the service pack version of the CA Plex .NET Runtime to use.
		/// </summary>
		/// <value>The version.</value>
		[Browsable(false),
		Category("General"),
		Description("The service pack version of the CA Plex .NET Runtime to use."),
		ConfigurationProperty("spVersion", DefaultValue = "0"),
		DefaultValue(false)]
		public string SPVersion
		{
			// Get the current value of the SPVersion property.
			get { return (string)this["spVersion"]; }
			set { this["spVersion"] = value; }
		}
		#endregion

		#region MaximumClients Property
		/// <summary>
		/// Gets or sets the maximum number of client connections that the .NET Runtime
		/// instance allows.
		/// </summary>
		/// <value>The maximum clients.</value>
		[Browsable(true),
		Category("General"),
		Description("Sets the maximum number of client connections that the .NET Runtime " +
		"instance allows."),
		IntegerValidator(MinValue = 0, MaxValue = 10000, ExcludeRange = false),
		ConfigurationProperty("maximumClients", DefaultValue = 100),
		DefaultValue(true)]
		public int MaximumClients
		{
			// Get the current value of the maximumClients property.
			get { return (int)this["maximumClients"]; }
			set { this["maximumClients"] = value; }
		}
		#endregion

		#region Culture Property
		/// <summary>
		/// Gets or sets the default culture to be used by this .NET Runtime instance.
		/// </summary>
		/// <value>The default culture.</value>
		[Browsable(true),
		Category("General"),
		Description("The default culture used by this .NET Runtime instance."),
		ConfigurationProperty("culture", DefaultValue = "en-US"),
		DefaultValue(false)]
		public string Culture
		{
			// Get the current value of the Culture property.
			get { return (string)this["culture"]; }
			set { this["culture"] = value; }
		}
		#endregion

		#region UseLogging Property
		/// <summary>
		/// Gets or sets a value indicating whether the .NET Runtime instance writes
		/// log messages during execution.
		/// </summary>
		/// <value><c>true</c> if cp-drt should use logging; otherwise, <c>false</c>.</value>
		[Browsable(true),
		Category("Logging"),
		Description("Determines whether the .NET Runtime instance writes " +
		"log messages during execution."),
		ConfigurationProperty("useLogging", DefaultValue = true),
		DefaultValue(true)]
		public bool UseLogging
		{
			get { return (bool)this["useLogging"]; }
			set { this["useLogging"] = value; }
		}
		#endregion

		#region LoggingLevel Property
		/// <summary>
		/// Gets or sets the minimum level of message to be logged.
		/// </summary>
		/// <value>The logging level.</value>
		[Browsable(true),
		Category("Logging"),
		Description("Specify level of runtime messages that the .NET Runtime instance should report."),
		ConfigurationProperty("loggingLevel", DefaultValue = LoggingLevel.Full),
		DefaultValue(false)]
		public LoggingLevel LoggingLevel
		{
			get { return (LoggingLevel)this["loggingLevel"]; }
			set { this["loggingLevel"] = value; }
		}
		#endregion

		#region LogType Property
		/// <summary>
		/// Gets or sets the type of the log.
		/// </summary>
		/// <value>The type of the log.</value>
		[Browsable(true),
		Category("Logging"),
		Description("Specify where runtime messages will be reported."),
		ConfigurationProperty("logType", DefaultValue = LogType.FlatText),
		DefaultValue(false)]
		public LogType LogType
		{
			get { return (LogType)this["logType"]; }
			set { this["logType"] = value; }
		}
		#endregion

		#region RuntimeExceptions Property
		/// <summary>
		/// Gets or sets a value indicating how runtime errors are handled.
		/// Throw raises the error to the client application; Log (the default)
		/// uses the standard error handling mechanism.
		/// </summary>
		/// <value>
		/// The runtime error handling behaviour.
		/// </value>
		[Browsable(true),
		Category("Logging"),
		Description("The default behaviour when a runtime error occurs. Valid values are 'Throw' and 'Log'."),
		ConfigurationProperty("runtimeExceptions", DefaultValue = RuntimeException.Log),
		DefaultValue(false)]
		public RuntimeException RuntimeExceptions
		{
			get { return (RuntimeException)this["runtimeExceptions"]; }
			set { this["runtimeExceptions"] = (RuntimeException)value; }
		}
		#endregion

		#region SecureConnection Property
		/// <summary>
		/// Gets or sets a value indicating whether clients use secure connections when
		/// connecting to the .NET Runtime instance.
		/// </summary>
		/// <value><c>true</c> if cp-dr should use a secure connection;
		/// otherwise, <c>false</c>.</value>
		[Browsable(true),
		Category("Security"),
		Description("Determines whether clients use secure connections when connecting " +
			"to the .NET Runtime instance."),
		ConfigurationProperty("secureConnection", DefaultValue = false),
		DefaultValue(true)]
		public bool SecureConnection
		{
			get { return (bool)this["secureConnection"]; }
			set { this["secureConnection"] = value; }
		}
		#endregion
	
		#region SslCipherSuites Property
		/// <summary>
		/// Gets or sets a value describing the SSL cipher suite to be used
		/// with this secure connection.
		/// </summary>
		/// <value>The SSL cipher suites.</value>
		[Browsable(true),
		Category("Security"),
		Description("The SSL cipher suite used with this secure connection."),
		ConfigurationProperty("sslCipherSuites", DefaultValue = ""),
		DefaultValue(false)]
		public string SslCipherSuites
		{
			get { return (string)this["sslCipherSuites"]; }
			set { this["sslCipherSuites"] = value; }
		}
		#endregion

		#region DynamicProviders Property
		/// <summary>
		/// Gets or sets the dynamic providers used with this secure connection.
		/// </summary>
		/// <value>The dynamic providers.</value>
		[Browsable(true),
		Category("Security"),
		Description("The dynamic providers used with this secure connection."),
		ConfigurationProperty("dynamicProviders", DefaultValue = ""),
		DefaultValue(false)]
		public string DynamicProviders
		{
			get { return (string)this["dynamicProviders"]; }
			set { this["dynamicProviders"] = value; }
		}
		#endregion

		#region IPVersion Property
		/// <summary>
		/// Gets or sets the IP version.
		/// </summary>
		/// <value>The IP version.</value>
		[Browsable(true),
		Category("General"),
		Description("Specify IP(Internet protocol) version CA Plex .NET Listener listen."),
		ConfigurationProperty("iPVersion", DefaultValue = IPVersion.IPv4),
		DefaultValue(false)]
		public IPVersion IPVersion
		{
			get { return (IPVersion)this["iPVersion"]; }
			set { this["iPVersion"] = value; }
		}
		#endregion

		#endregion

	}
	#endregion
}

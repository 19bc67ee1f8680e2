using System;
using System.Configuration;
using System.ComponentModel;
using System.Drawing.Design;

using Plex.Controls;

namespace Plex.Common.Configuration
{
	/// <summary>
	/// Summary description for EnvironmentSettings.
	/// </summary>
	
	#region Environment Settings

	public sealed class EnvironmentSettings : PlexSettings
	{
		/// <summary>
		/// Names of the three mask properties that GetProperties hides from the property browser.
		/// They keep their ConfigurationProperty attributes, so they are still read from and
		/// written to the configuration file, and the copy constructor still copies them. The names
		/// must match descriptor names exactly, because the match is case-sensitive.
		/// </summary>
		static readonly string[] EnvironmentToRemove = 
			new string[] {"DateMask", "TimeMask", "DateTimeMask"};

		#region Public Constructors
		/// <summary>
		/// NodeType feeds the key and IV derivation used by Encrypt and Decrypt. An environment
		/// section therefore derives its key from NodeType.Environment, and changing this value
		/// stops earlier encrypted settings from decrypting.
		/// </summary>
		public EnvironmentSettings()
        {
            NodeType = NodeType.Environment;
		}

		/// <summary>
		/// The base constructor runs first and already throws ArgumentNullException for a null
		/// argument, so this body only sees a non-null source. NodeID is not among the copied
		/// values. The copy derives its key from its own NodeID, which is generated on first read
		/// if none is stored.
		/// </summary>
		public EnvironmentSettings(EnvironmentSettings from) : base(from)
		{
			if (from == null)
				throw new ArgumentNullException("from");

			this.NodeType = from.NodeType;
			this.Culture = from.Culture;
			this.AssemblyList = from.AssemblyList;
			// The masks are copied even though GetProperties hides them, so a clone keeps the
			// masks loaded from configuration.
			this.DateMask = from.DateMask;
			this.TimeMask = from.TimeMask;
			this.DateTimeMask = from.DateTimeMask;
			this.CharacterTrimSpaces = from.CharacterTrimSpaces;
			this.CharacterEmptyValue = from.CharacterEmptyValue;
			this.CharacterLowValue = from.CharacterLowValue;
			this.CharacterHighValue = from.CharacterHighValue;
			this.DateEmptyValue = from.DateEmptyValue;
			this.DateLowValue = from.DateLowValue;
			this.DateHighValue = from.DateHighValue;
			this.TimeEmptyValue = from.TimeEmptyValue;
			this.TimeLowValue = from.TimeLowValue;
			this.TimeHighValue = from.TimeHighValue;
			this.TimestampEmptyValue = from.TimestampEmptyValue;
			this.TimestampLowValue = from.TimestampLowValue;
			this.TimestampHighValue = from.TimestampHighValue;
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
			// This filters the base collection, which is cached and already globalized.
			// FilterProperties builds a new collection on every call, so the cached set keeps all
			// its entries. For example, if the base yields Culture, DateMask and TimeMask, this
			// returns only Culture.
			return FilterProperties(base.GetProperties(attributes), EnvironmentToRemove);
		}

		/// <summary>
		/// Supports the component services framework
		/// </summary>
		/// <returns></returns>
		public override PropertyDescriptorCollection GetProperties()
		{
			// Same filtering as the attribute overload. Both overloads share the base cache, so
			// whichever runs first decides the attribute filter behind the cached set.
			return FilterProperties(base.GetProperties(), EnvironmentToRemove);
		}
		#endregion
   
		#region Public Properties
		#region Culture Property
		/// <summary>
		/// The culture used by this environment
		/// </summary>
		[Browsable(true),
		Category("General"),
		Description("The culture used by this environment."),
		ConfigurationProperty("culture", DefaultValue = "en-US"),
		DefaultValue(false)]
		public string Culture
		{
			// Get the current value of the Culture property.
			get { return (string)this["culture"]; } 
			// On a section loaded read-only through ConfigurationManager, this setter throws
			// ConfigurationErrorsException. The same holds for every setter in this class.
			set { this["culture"] = value; } 
		} 
		#endregion

		#region AssemblyList Property
		/// <summary>
		/// A list of assembly names to be searched when loading Plex .NET function classes.
		/// Separate multiple entries with semicolons.
		/// </summary>
		[Browsable(true),
		Category("General"),
		Description("A list of assembly names to be searched when loading Plex .NET function " +
			"classes. Separate multiple entries with semicolons."),
		ConfigurationProperty("assemblyList", DefaultValue = "", IsRequired = false),
		DefaultValue(true),
		Editor(typeof(AssemblyUITypeEditor), typeof(UITypeEditor))]
		public string AssemblyList
		{
			// Get the current value of the AssemblyList property.
			get { return (string)this["assemblyList"]; } 
			set { this["assemblyList"] = value; } 
		} 
		#endregion

		#region DateMask Property
		/// <summary>
		/// Gets or sets the default date mask.
		/// </summary>
		/// <value>The date mask.</value>
		[Browsable(true),
		DefaultValue(true),
		ConfigurationProperty("dateMask", DefaultValue = "MM/dd/yyyy"),
		StringValidator(InvalidCharacters = "", MinLength = 0, MaxLength = 32),
		Category("Preferences"),
		Description("Sets the default display format for date fields.")]
		public string DateMask 
		{
			// The indexer key must equal the ConfigurationProperty name exactly, including case.
			get { return (string)this["dateMask"]; } 
			// Values longer than 32 characters fail the StringValidator when assigned.
			set { this["dateMask"] = value; } 
		} 
		#endregion

		#region TimeMask Property
		/// <summary>
		/// Gets or sets the default time mask.
		/// </summary>
		/// <value>The time mask.</value>
		[Browsable(true),
		DefaultValue(true),
		ConfigurationProperty("timeMask", DefaultValue = "HH:mm:ss a"),
		StringValidator(InvalidCharacters = "", MinLength = 0, MaxLength = 32),
		Category("Preferences"),
		Description("Sets the default display format for time fields.")]
		public string TimeMask 
		{
			get { return (string)this["timeMask"]; } 
			set { this["timeMask"] = value; } 
		} 
		#endregion

		#region DateTimeMask Property
		/// <summary>
		/// Gets or sets the default datetime mask.
		/// </summary>
		/// <value>The datetime mask.</value>
		[Browsable(true),
		DefaultValue(true),
		ConfigurationProperty("datetimeMask", DefaultValue = "MM/dd/yyyy HH:mm:ss a"),
		StringValidator(InvalidCharacters = "", MinLength = 0, MaxLength = 32),
		Category("Preferences"),
		Description("Sets the default display format for datetime fields.")]
		public string DateTimeMask 
		{
			// The key is spelled "datetimeMask", with a lower-case t, unlike the property name.
			// The default is the date and time mask defaults joined by a space: "MM/dd/yyyy" + " "
			// + "HH:mm:ss a".
			get { return (string)this["datetimeMask"]; } 
			set { this["datetimeMask"] = value; } 
		} 
		#endregion

		#region CharacterTrimSpaces Property
		/// <summary>
		/// Gets or sets a value indicating whether trailing spaces are trimmed from
		/// character fields at runtime.
		/// </summary>
		/// <value>
		/// <c>true</c> if trailing spaces are trimmed from
		/// character fields at runtime; otherwise, <c>false</c>.
		/// </value>
		[Browsable(true),
		Category("Preferences"),
		Description("Determines whether trailing spaces are trimmed from character fields " +
			"at runtime."),
		ConfigurationProperty("characterTrimSpaces", DefaultValue = true),
		DefaultValue(false)]
		public bool CharacterTrimSpaces
		{
			// The cast unboxes the stored value. The attribute default of true means a bool is
			// present even when the file omits the attribute.
			get { return (bool)this["characterTrimSpaces"]; }
			set { this["characterTrimSpaces"] = value; }
		}
		#endregion

		#region CharacterEmptyValue Property
		/// <summary>
		/// Gets or sets the default empty value for character fields.
		/// </summary>
		/// <value>The default empty value for character fields.</value>
		[Browsable(true),
		Category("Special Field Values"),
		Description("Sets the default empty value for character fields."),
		ConfigurationProperty("characterEmptyValue", DefaultValue = ""),
		DefaultValue(true)]
		public string CharacterEmptyValue
		{
			// Get the current value of the property.
			get { return (string)this["characterEmptyValue"]; }
			set { this["characterEmptyValue"] = value; }
		}
		#endregion

		#region CharacterLowValue Property
		/// <summary>
		/// Gets or sets the default low value for character fields.
		/// </summary>
		/// <value>The default low value for character fields.</value>
		[Browsable(true),
		Category("Special Field Values"),
		Description("Sets the default low value for character fields."),
		ConfigurationProperty("characterLowValue", DefaultValue = ""),
		DefaultValue(true)]
		public string CharacterLowValue
		{
			// Get the current value of the property.
			get { return (string)this["characterLowValue"]; }
			set { this["characterLowValue"] = value; }
		}
		#endregion

		#region CharacterHighValue Property
		/// <summary>
		/// Gets or sets the default high value for character fields.
		/// </summary>
		/// <value>The default high value for character fields.</value>
		[Browsable(true),
		Category("Special Field Values"),
		Description("Sets the default high value for character fields. This value will " +
			"be padded to the length of the character field."),
		ConfigurationProperty("characterHighValue", DefaultValue = "z"),
		DefaultValue(true)]
		public string CharacterHighValue
		{
			// Get the current value of the property.
			get { return (string)this["characterHighValue"]; }
			// This class only holds the string; it does no padding itself.
			set { this["characterHighValue"] = value; }
		}
		#endregion

		#region DateEmptyValue Property
		/// <summary>
		/// Gets or sets the default empty value for date fields.
		/// </summary>
		/// <value>The default empty value for date fields.</value>
		[Browsable(true),
		Category("Special Field Values"),
		Description("Sets the default empty value for date fields."),
		ConfigurationProperty("dateEmptyValue", DefaultValue = "0001-01-01"),
		DefaultValue(true)]
		public string DateEmptyValue
		{
			// Get the current value of the property.
			get { return (string)this["dateEmptyValue"]; }
			// The empty and low date defaults are the same value, 0001-01-01, the date of
			// DateTime.MinValue. By default the two cannot be told apart by value, and the same
			// holds for time and timestamp.
			set { this["dateEmptyValue"] = value; }
		}
		#endregion

		#region DateLowValue Property
		/// <summary>
		/// Gets or sets the default low value for date fields.
		/// </summary>
		/// <value>The default low value for date fields.</value>
		[Browsable(true),
		Category("Special Field Values"),
		Description("Sets the default low value for date fields."),
		ConfigurationProperty("dateLowValue", DefaultValue = "0001-01-01"),
		DefaultValue(true)]
		public string DateLowValue
		{
			// Get the current value of the property.
			get { return (string)this["dateLowValue"]; }
			set { this["dateLowValue"] = value; }
		}
		#endregion

		#region DateHighValue Property
		/// <summary>
		/// Gets or sets the default high value for date fields.
		/// </summary>
		/// <value>The default high value for date fields.</value>
		[Browsable(true),
		Category("Special Field Values"),
		Description("Sets the default high value for date fields."),
		ConfigurationProperty("dateHighValue", DefaultValue = "9999-12-31"),
		DefaultValue(true)]
		public string DateHighValue
		{
			// Get the current value of the property.
			get { return (string)this["dateHighValue"]; }
			// 9999-12-31 is the date of DateTime.MaxValue.
			set { this["dateHighValue"] = value; }
		}
		#endregion

		#region TimeEmptyValue Property
		/// <summary>
		/// Gets or sets the default empty value for time fields.
		/// </summary>
		/// <value>The default empty value for time fields.</value>
		[Browsable(true),
		Category("Special Field Values"),
		Description("Sets the default empty value for time fields."),
		ConfigurationProperty("timeEmptyValue", DefaultValue = "00:00:00"),
		DefaultValue(true)]
		public string TimeEmptyValue
		{
			// Get the current value of the property.
			get { return (string)this["timeEmptyValue"]; }
			set { this["timeEmptyValue"] = value; }
		}
		#endregion

		#region TimeLowValue Property
		/// <summary>
		/// Gets or sets the default low value for time fields.
		/// </summary>
		/// <value>The default low value for time fields.</value>
		[Browsable(true),
		Category("Special Field Values"),
		Description("Sets the default low value for time fields."),
		ConfigurationProperty("timeLowValue", DefaultValue = "00:00:00"),
		DefaultValue(true)]
		public string TimeLowValue
		{
			// Get the current value of the property.
			get { return (string)this["timeLowValue"]; }
			set { this["timeLowValue"] = value; }
		}
		#endregion

		#region TimeHighValue Property
		/// <summary>
		/// Gets or sets the default high value for time fields.
		/// </summary>
		/// <value>The default high value for time fields.</value>
		[Browsable(true),
		Category("Special Field Values"),
		Description("Sets the default high value for time fields."),
		ConfigurationProperty("timeHighValue", DefaultValue = "23:59:59"),
		DefaultValue(true)]
		public string TimeHighValue
		{
			// Get the current value of the property.
			get { return (string)this["timeHighValue"]; }
			set { this["timeHighValue"] = value; }
		}
		#endregion

		#region TimestampEmptyValue Property
		/// <summary>
		/// Gets or sets the default empty value for timestamp fields.
		/// </summary>
		/// <value>The default empty value for timestamp fields.</value>
		[Browsable(true),
		Category("Special Field Values"),
		Description("Sets the default empty value for timestamp fields."),
		ConfigurationProperty("timestampEmptyValue", DefaultValue = "0001-01-01 00:00:00"),
		DefaultValue(true)]
		public string TimestampEmptyValue
		{
			// Get the current value of the property.
			get { return (string)this["timestampEmptyValue"]; }
			set { this["timestampEmptyValue"] = value; }
		}
		#endregion

		#region TimestampLowValue Property
		/// <summary>
		/// Gets or sets the default low value for timestamp fields.
		/// </summary>
		/// <value>The default low value for timestamp fields.</value>
		[Browsable(true),
		Category("Special Field Values"),
		Description("Sets the default low value for timestamp fields."),
		ConfigurationProperty("timestampLowValue", DefaultValue = "0001-01-01 00:00:00"),
		DefaultValue(true)]
		public string TimestampLowValue
		{
			// Get the current value of the property.
			get { return (string)this["timestampLowValue"]; }
			set { this["timestampLowValue"] = value; }
		}
		#endregion

		#region TimestampHighValue Property
		/// <summary>
		/// Gets or sets the default high value for timestamp fields.
		/// </summary>
		/// <value>The default high value for timestamp fields.</value>
		[Browsable(true),
		Category("Special Field Values"),
		Description("Sets the default high value for timestamp fields."),
		ConfigurationProperty("timestampHighValue", DefaultValue = "9999-12-31 23:59:59"),
		DefaultValue(true)]
		public string TimestampHighValue
		{
			// Get the current value of the property.
			get { return (string)this["timestampHighValue"]; }
			// The default is the date and time high defaults joined by a space: "9999-12-31" + " "
			// + "23:59:59". The low and empty timestamps are built the same way from 0001-01-01
			// and 00:00:00. These are fixed in attributes, so changing a date or time default does
			// not update the matching timestamp default.
			set { this["timestampHighValue"] = value; }
		}
		#endregion
		#endregion

	}
	#endregion

}

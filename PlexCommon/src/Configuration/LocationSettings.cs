/*
 * Holds the settings for one remote server location and chooses which of them the property grid
 * shows. Each property reads and writes the base indexer under the key named in its
 * ConfigurationProperty attribute. The getters cast the stored object back to the property's type.
 * Both GetProperties overloads pick a removal list from the current Protocol and pass the base
 * collection through FilterProperties, so changing Protocol changes the fields the next call
 * returns. The password is stored encrypted and decrypted each time it is read.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Net.Sockets;

namespace Plex.Common.Configuration
{
	/// <summary>
	/// Backed by a byte, so IPv4 is 0 and IPv6 is 1, following declaration order.
	/// </summary>
	public enum IPVersion : byte
	{
		IPv4,
		IPv6
	}

	public class LocationSettings : PlexSettings
	{
        /// <summary>
        /// Property names hidden from the property grid for each protocol, matched by GetProperties
        /// against the protocol of this instance.
        /// </summary>
        private static readonly string[] JavaToRemove = {
            "AdditionalEncryption",
            "DynamicProviders",
            "Encoding",
            "JobDescription",
            "Password",
            "SecureConnection",
            "SslCipherSuites",
            "User",
        };

        /// <summary>
        /// Same as the Java list except that SecureConnection stays visible, so among these three
        /// lists only the C# protocol shows it.
        /// </summary>
        private static readonly string[] CSHARPToRemove = {
            "AdditionalEncryption",
            "DynamicProviders",
            "Encoding",
            "JobDescription",
            "Password",
            "SslCipherSuites",
            "User",
        };

        /// <summary>
        /// System i keeps User, Password, Encoding, JobDescription and AdditionalEncryption but
        /// hides Environment.
        /// </summary>
        private static readonly string[] SystemiToRemove = {
            "DynamicProviders",
            "Environment",
            "SecureConnection",
            "SslCipherSuites"
        };
		
		/// <summary>
		/// Sets nothing itself, so Protocol, System and every other setting keep whatever the base
		/// class starts them at.
		/// </summary>
		public LocationSettings()
		{
		}
	
		/// <summary>
		/// Sets a starting System value suited to the chosen protocol; other protocols keep the
		/// configured default.
		/// </summary>
		public LocationSettings(Protocol protocol)
		{
            // Protocol is assigned first and is what GetProperties later reads to decide which
            // fields to hide.
            Protocol = protocol;

            switch (protocol) 
            {
               case Protocol.CSHARPTCPIP:
                  // The same string as the System attribute default, so for C# the starting value
                  // matches that default.
                  System = "*THIS";
                  break;
               case Protocol.JAVATCPIP:
                  System = "localhost";
                  break;
               case Protocol.AS400TCPIP:
                  // This text is stored as the System value itself until a real name is assigned.
                  System = "<enter System i name>";
                  break;
            }
		}

		/// <summary>
		/// Copies every setting one by one; Password goes through the decrypting getter and
		/// encrypting setter.
		/// </summary>
		public LocationSettings(LocationSettings from) : base(from)
		{
            // Every value goes through its public setter, so it lands under the same indexer key
            // as a normal assignment.
            AdditionalEncryption = from.AdditionalEncryption;
            DynamicProviders = from.DynamicProviders;
            Encoding = from.Encoding;
            Environment = from.Environment;
            JobDescription = from.JobDescription;
            NodeType = from.NodeType;
            // If the source password cannot be decrypted, its getter returns an empty string, so
            // the copy stores the encryption of an empty string rather than the source's stored
            // text.
            Password = from.Password;
            Port = from.Port;
            Protocol = from.Protocol;
            SecureConnection = from.SecureConnection;
            SslCipherSuites = from.SslCipherSuites;
            System = from.System;
            User = from.User;
		}

        /// <summary>
        /// For example, JAVATCPIP hides User and Password, while AS400TCPIP keeps them and hides
        /// Environment instead. A protocol outside the three cases uses NONEToRemove.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // Both overloads must filter the same way, or the property grid shows different fields
            // depending on which one it calls.
            switch (this.Protocol)
            {
                case Protocol.CSHARPTCPIP:
                    return FilterProperties(base.GetProperties(attributes), CSHARPToRemove);
                case Protocol.JAVATCPIP:
                    return FilterProperties(base.GetProperties(attributes), JavaToRemove);
                case Protocol.AS400TCPIP:
                    return FilterProperties(base.GetProperties(attributes), SystemiToRemove);
                default:
                    return FilterProperties(base.GetProperties(attributes), NONEToRemove);
            }
        }

        /// <summary>
        /// A new protocol needs a case both here and in the overload above, or it falls through to
        /// the default list in that overload.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties()
        {
            switch (this.Protocol)
            {
                case Protocol.CSHARPTCPIP:
                    return FilterProperties(base.GetProperties(), CSHARPToRemove);
                case Protocol.JAVATCPIP:
                    return FilterProperties(base.GetProperties(), JavaToRemove);
                case Protocol.AS400TCPIP:
                    return FilterProperties(base.GetProperties(), SystemiToRemove);
                default:
                    return FilterProperties(base.GetProperties(), NONEToRemove);
            }
        }


        /// <summary>
        /// Only SystemiToRemove lists this, so the C# and Java protocols show it and System i does
        /// not.
        /// </summary>
        [Category("General")]
		[Description("The environment settings to use on the remote server.")]
		[Browsable(true)]
        [DefaultValue(false)]
        [ConfigurationProperty("environment", DefaultValue="Default")]
        public string Environment
        {
            get
            {
                return (string) this["environment"];
            }
            set
            {
                this["environment"] = value;
            }
        }

        /// <summary>
        /// The validator rejects spaces and each listed punctuation character and allows at most
        /// 255 characters. An empty name passes because MinLength is 0.
        /// </summary>
        [Category("General")]
        [Description("User name used to connect to the server.")]
		[Browsable(true)]
        [DefaultValue(true)]
        [ConfigurationProperty("user", DefaultValue="")]
        [StringValidator(InvalidCharacters=" ~!@#$%^&*()[]{}/;'\"|\\", MinLength = 0, MaxLength = 255)]
        public string User
        {
            get
            {
                return (string) this["user"];
            }
            set
            {
                this["user"] = value;
            }
        }

        /// <summary>
        /// PasswordPropertyText masks the value in the property grid. The grid reads and writes
        /// plain text through this property while the stored form stays encrypted.
        /// </summary>
        [Category("General")]
        [Description("Password used to connect to the server.")]
		[Browsable(true)]
        [DefaultValue(false)]
        [ConfigurationProperty("password", DefaultValue = "")]
		[PasswordPropertyText(true)]
        public string Password
        {
            get
            {
				// A stored value that fails to decrypt reads as an empty string rather than
				// throwing.
				try {
					// Even the empty default goes through Decrypt, and if that throws, the catch
					// below also yields an empty string.
					return Decrypt(this, (string) this["password"]);
				} catch {
					return String.Empty;
				}
            }
            set
            {
                // Only the encrypted form is stored under "password".
                this ["password"] = Encrypt(this, value);
            }
        }

        /// <summary>
        /// Only the C# protocol leaves this visible; the Java and System i lists both remove it.
        /// </summary>
        [Category("Security")]
        [Description("Determines whether clients use secure connections when connecting to the .NET Runtime instance.")]
		[Browsable(true)]
        [DefaultValue(true)]
        [ConfigurationProperty("secureConnection", DefaultValue=false)]
        public bool SecureConnection
        {
            get
            {
                return (bool) this["secureConnection"];
            }
            set
            {
                this ["secureConnection"] = value;
            }
        }

        /// <summary>
        /// All three protocol lists above remove this, so none of those protocols shows it in the
        /// grid.
        /// </summary>
        [Category("Security")]
        [Description("The SSL cipher suite used with this secure connection.")]
		[Browsable(true)]
        [DefaultValue(false)]
        [ConfigurationProperty("sslCipherSuites", DefaultValue = "")]
        public string SslCipherSuites
        {
            get
            {
                return (string) this["sslCipherSuites"];
            }
            set
            {
                this ["sslCipherSuites"] = value;
            }
        }

        /// <summary>
        /// Like SslCipherSuites, this is removed by all three protocol lists above.
        /// </summary>
        [Category("Security")]
        [Description("The dynamic providers used with this secure connection.")]
		[Browsable(true)]
        [DefaultValue(false)]
        [ConfigurationProperty("dynamicProviders", DefaultValue="")]
        public string DynamicProviders
        {
            get
            {
                return (string)this["dynamicProviders"];
            }
            set
            {
                this ["dynamicProviders"] = value;
            }
        }

        /// <summary>
        /// The protocol constructor replaces this with "*THIS" for C#, "localhost" for Java, or a
        /// prompt text for System i. Other protocols keep the default.
        /// </summary>
        [Category("General")]
		[Description("The logical name of the .NET server.")]
		[Browsable(true)]
        [DefaultValue(false)]
        [ConfigurationProperty("system", DefaultValue="*THIS")]
        public string System
        {
            get
            {
                return (string)this["system"];
            }
            set
            {
                this ["system"] = value;
            }
        }

        /// <summary>
        /// ExcludeRange=false means a value must fall inside 0 to 99999 inclusive, not outside it.
        /// </summary>
        [Category("General")]
		[Description("Sets the listener port used by the server dispatch process.")]
		[Browsable(true)]
        [DefaultValue(true)]
        [IntegerValidator(MinValue=0, MaxValue=99999, ExcludeRange=false)]
        [ConfigurationProperty("port", DefaultValue=1998)]
        public int Port
        {
            get
            {
                return (int) this["port"];
            }
            set
            {
                this ["port"] = value;
            }
        }

        /// <summary>
        /// Only the System i list keeps this; the C# and Java lists both remove it.
        /// </summary>
        [Category("General")]
		[Description("Encoding used to communicate with the server."), Browsable(true)]
        [DefaultValue(false)]
        [ConfigurationProperty("encoding", DefaultValue = "")]
        public string Encoding
        {
            get
            {
                return (string) this["encoding"];
            }
            set
            {
                this ["encoding"] = value;
            }
        }

        /// <summary>
        /// Changing this after construction changes which properties the next GetProperties call
        /// hides. System stays as it was, because only the protocol constructor sets System by
        /// protocol.
        /// </summary>
        [Category("General")]
		[Description("Plex protocol used to communicate with the server.")]
		[Browsable(true)]
        [DefaultValue(false)]
        [ConfigurationProperty("protocol", DefaultValue=Protocol.CSHARPTCPIP)]
        public Protocol Protocol
        {
            get
            {
                return (Protocol) this["protocol"];
            }
            set
            {
                this["protocol"] = value;
            }
        }

        /// <summary>
        /// Only System i shows this, since its list is the only one of the three that does not
        /// remove it.
        /// </summary>
        [Category("General")]
		[Description("Job description used by the System i application.")]
		[Browsable(true)]
        [DefaultValue(false)]
        [ConfigurationProperty("jobDescription", DefaultValue="Plex610/Plex")]
        public string JobDescription
        {
            get
            {
                return (string) this["jobDescription"];
            }
            set
            {
                this ["jobDescription"] = value;
            }
        }

        /// <summary>
        /// Only the System i list keeps this visible. The getter's cast expects the stored value to
        /// be a SystemiEncryptionLevel, which the setter ensures when it is used.
        /// </summary>
        [Category("General")]
		[Description("Specify the additional level of security to use for connection to this System i server.")]
		[Browsable(true)]
        [DefaultValue(false)]
        [ConfigurationProperty("additionalEncryption", DefaultValue=SystemiEncryptionLevel.None)]
        public SystemiEncryptionLevel AdditionalEncryption
        {
            get
            {
                return (SystemiEncryptionLevel) this["additionalEncryption"];
            }
            set
            {
                this ["additionalEncryption"] = value;
            }
        }
	}
}

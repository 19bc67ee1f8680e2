/*
 * Database connection settings stored as named configuration values through the base indexer, with
 * each property reading and writing one key such as "user" or "sqlQueryTimeout". The parameterless
 * constructor marks the node as a database node, and the copy constructor copies each database
 * value from another instance. Both GetProperties overloads pass the base descriptor list,
 * together with DatabaseToRemove, to PlexSettings.FilterProperties. The password is stored only in
 * the form returned by PlexSettings.Encrypt.
 */
using System;
using System.Data;
using System.ComponentModel;
using System.Configuration;

namespace Plex.Common.Configuration {
    public sealed class DatabaseSettings : PlexSettings {
        /// <summary>
        /// Property names passed to FilterProperties by both GetProperties overloads;
        /// ConnectionString is the only entry.
        /// </summary>
        private static readonly string[] DatabaseToRemove = new string[] { "ConnectionString" };

        public DatabaseSettings()
            : base() {
            NodeType = NodeType.Database;
        }

        /// <summary>
        /// base(from) runs before the null check below, so a null argument reaches the base
        /// constructor before ArgumentNullException can be thrown here.
        /// </summary>
        public DatabaseSettings(DatabaseSettings from)
            : base(from) {

            if (from == null) {
                throw new ArgumentNullException("from");
            }

            ConnectionString = from.ConnectionString;
            UDLFileName = from.UDLFileName;
            NodeType = from.NodeType;
            User = from.User;
            // Goes through both Password accessors: the getter decrypts the source's stored value
            // and the setter encrypts it again, so if decryption fails the copy receives the
            // encryption of String.Empty.
            Password = from.Password;
            AutoCommit = from.AutoCommit;
            ReadOnlyAccess = from.ReadOnlyAccess;
            TransactionIsolation = from.TransactionIsolation;
            SqlQueryTimeout = from.SqlQueryTimeout;
        }

        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes) {
            return PlexSettings.FilterProperties(base.GetProperties(attributes), DatabaseToRemove);
        }

        public override PropertyDescriptorCollection GetProperties() {
            return PlexSettings.FilterProperties(base.GetProperties(), DatabaseToRemove);
        }

        [ConfigurationProperty("connectionString", DefaultValue = "")]
        [DefaultValue(false)]
        [Category("Database")]
        [Description("The default connection string used to connect to the database. The default example shows a file based UDL connection string called local.udl.")]
        [Browsable(true)]
        public string ConnectionString {
            get { return (string)base["connectionString"]; }
            set { base["connectionString"] = value; }
        }

        [Category("Database")]
        [Description("Full path name to the UDL file.")]
        [Browsable(true)]
        [DefaultValue(false)]
        [Editor(typeof(Plex.Controls.FileUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [ConfigurationProperty("udlFileName", DefaultValue = @"C:/local.udl")]
        public string UDLFileName {
            get { return (string)base["udlFileName"]; }
            set { base["udlFileName"] = value; }

        }

        /// <summary>
        /// The StringValidator rejects a user name that contains a space or any of the listed
        /// characters, or is longer than 255 characters; an empty name is allowed because MinLength
        /// is 0.
        /// </summary>
        [DefaultValue(true)]
        [StringValidator(InvalidCharacters = " ~!@#$%^&*()[]{}/;'\"|", MinLength = 0, MaxLength = 255)]
        [Category("Database")]
        [ConfigurationProperty("user", DefaultValue = "")]
        [Description("User name used to connect to the database.")]
        [Browsable(true)]
        public string User {
            get { return (string)base["user"]; }
            set { base["user"] = value; }
        }

        [ConfigurationProperty("password", DefaultValue = "")]
        [Description("Password used to connect to the database.")]
        [Browsable(true)]
        [PasswordPropertyText(true)]
        [Category("Database")]
        [DefaultValue(false)]
        public string Password {
            // Any exception from Decrypt is swallowed and yields String.Empty, so callers cannot
            // tell a failed decryption from an empty password.
            get {
                try {
                    return PlexSettings.Decrypt(this, (string)base["password"]);
                }
                catch {
                    return String.Empty;
                }
            }
            // Stores the value as returned by PlexSettings.Encrypt, so reading it back depends on
            // Decrypt accepting that form.
            set { base["password"] = PlexSettings.Encrypt(this, value); }
        }

        [Description("Automatically commit transactions to the database.")]
        [Browsable(true)]
        [DefaultValue(false)]
        [ConfigurationProperty("autoCommit", DefaultValue = true)]
        [Category("Database")]
        public bool AutoCommit {
            get { return (bool)base["autoCommit"]; }
            set { base["autoCommit"] = value; }
        }

        [Category("Database")]
        [Browsable(true)]
        [DefaultValue(false)]
        [Description("Do not allow the modification of data from this database connection.")]
        [ConfigurationProperty("readOnlyAccess", DefaultValue = false)]
        public bool ReadOnlyAccess {
            get { return (bool)base["readOnlyAccess"]; }
            set { base["readOnlyAccess"] = value; }
        }

        [Browsable(true)]
        [DefaultValue(false)]
        [Description("Specify the visibility of transactions via this database connection.")]
        [ConfigurationProperty("transactionIsolation", DefaultValue = IsolationLevel.Unspecified)]
        [Category("Database")]
        public IsolationLevel TransactionIsolation {
            // The stored value is unboxed directly; when the file sets no value, the configuration
            // default IsolationLevel.Unspecified is returned.
            get { return (IsolationLevel)base["transactionIsolation"]; }
            set { base["transactionIsolation"] = value; }
        }

        [DefaultValue(false)]
        [ConfigurationProperty("sqlQueryTimeout", DefaultValue = 60)]
        [Category("Database")]
        [Description("Limits the number of seconds the driver will wait for a statement to execute.")]
        [Browsable(true)]
        public int SqlQueryTimeout {
            // Seconds, per the description; defaults to 60 when the file sets no value.
            get { return (int)base["sqlQueryTimeout"]; }
            set { base["sqlQueryTimeout"] = value; }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Configuration;
using System.ComponentModel;
using System.Security.Cryptography;
using System.IO;
using System.Text;
using System.Xml;

using Plex.Common.Globalization;

namespace Plex.Common.Configuration
{
	/// <summary>
	/// Summary description for PlexSettings.
	/// </summary>
	public class PlexSettings : ConfigurationSection, ICustomTypeDescriptor
	{
		#region Property definitions for use with Globalized collections
		#region PropertiesToRemove Property
		/// <summary>
		/// Gets the collection of properties to be ignored by Plexs globalization implementation
		/// </summary>
		private static readonly string[] NamesToRemove =
			new string[] {"ElementInformation",
							 "LockAllAttributesExcept",
							 "LockAllElementsExcept",
							 "LockAttributes",
							 "LockElements",
							 "LockItem",
							 "SectionInformation"
						 };

		/// <summary>
		/// Defines a collection of properties that should not be removed from any type descriptions
		/// </summary>
		protected static readonly string[] NONEToRemove = new string[] {""};
		#endregion
		#endregion

		#region Protected Static Methods
		#region FilterProperties
		/// <summary>
		/// Filters the supplied property collection, removing the required properties
		/// </summary>
		/// <param name="pdc"></param>
		/// <param name="namestoremove"></param>
		/// <returns></returns>
		protected static PropertyDescriptorCollection FilterProperties(PropertyDescriptorCollection pdc,
			string[] namestoremove)
		{
			// Names are copied into a list whose Contains uses string equality, which is ordinal
			// and case-sensitive. A null name array throws when enumerated, an empty one returns
			// every descriptor, and duplicate names have no extra effect.
			System.Collections.ArrayList props = new System.Collections.ArrayList();
			foreach(string name in namestoremove)
			{
				props.Add(name);
			}
	
			// A fresh collection is built, so the input is never modified, even when it is the
			// cached globalized set.
			PropertyDescriptorCollection pdcnew =
				new PropertyDescriptorCollection(new PropertyDescriptor[0]);
			foreach(PropertyDescriptor pd in pdc)
			{
				if (!props.Contains(pd.Name))
					pdcnew.Add(pd);
			}
			return pdcnew;
		}
		#endregion
		#endregion

		#region ICustomTypeDescriptor Implementation
		#region GetClassName Method
		/// <summary>
		/// ICustomTypeDescriptor implementation method
		/// </summary>
		/// <returns></returns>
		public String GetClassName()
		{
			// Passing true stops TypeDescriptor from calling back into this ICustomTypeDescriptor,
			// which would otherwise recurse without end. The same applies to each method below.
			return TypeDescriptor.GetClassName(this, true);
		}
		#endregion

		#region GetAttributes Method
		/// <summary>
		/// ICustomTypeDescriptor implementation method
		/// </summary>
		/// <returns></returns>
		public AttributeCollection GetAttributes()
		{
			return TypeDescriptor.GetAttributes(this, true);
		}
		#endregion

		#region GetComponentName Method
		/// <summary>
		/// ICustomTypeDescriptor implementation method
		/// </summary>
		/// <returns></returns>
		public String GetComponentName()
		{
			return TypeDescriptor.GetComponentName(this, true);
		}
		#endregion

		#region GetConverter Method
		/// <summary>
		/// ICustomTypeDescriptor implementation method
		/// </summary>
		/// <returns></returns>
		public TypeConverter GetConverter()
		{
			return TypeDescriptor.GetConverter(this, true);
		}
		#endregion

		#region GetDefaultEvent Method
		/// <summary>
		/// ICustomTypeDescriptor implementation method
		/// </summary>
		/// <returns></returns>
		public EventDescriptor GetDefaultEvent()
		{
			return TypeDescriptor.GetDefaultEvent(this, true);
		}
		#endregion

		#region GetDefaultProperty Method
		/// <summary>
		/// ICustomTypeDescriptor implementation method
		/// </summary>
		/// <returns></returns>
		public PropertyDescriptor GetDefaultProperty()
		{
			return TypeDescriptor.GetDefaultProperty(this, true);
		}
		#endregion

		#region GetEditor Method
		/// <summary>
		/// ICustomTypeDescriptor implementation method
		/// </summary>
		/// <param name="editorBaseType"></param>
		/// <returns></returns>
		public object GetEditor(Type editorBaseType)
		{
			return TypeDescriptor.GetEditor(this, editorBaseType, true);
		}
		#endregion

		#region GetEvents Overload
		/// <summary>
		/// ICustomTypeDescriptor implementation method
		/// </summary>
		/// <param name="attributes"></param>
		/// <returns></returns>
		public EventDescriptorCollection GetEvents(Attribute[] attributes)
		{
			return TypeDescriptor.GetEvents(this, attributes, true);
		}
		#endregion

		#region GetEvents Overload
		/// <summary>
		/// ICustomTypeDescriptor implementation method
		/// </summary>
		/// <returns></returns>
		public EventDescriptorCollection GetEvents()
		{
			return TypeDescriptor.GetEvents(this, true);
		}
		#endregion

		#region GetProperties Overload
		/// <summary>
		/// ICustomTypeDescriptor implementation method
		/// </summary>
		/// <param name="attributes"></param>
		/// <returns></returns>
		public virtual PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			// The wrapped collection is built once per instance and shared by both overloads. The
			// attributes passed on the first call decide the cached set, and later calls return it
			// whatever attributes they pass.
			if (globalizedProps == null)
			{
				PropertyDescriptorCollection pdc =
					FilterProperties(TypeDescriptor.GetProperties(this, attributes, true),
					NamesToRemove);

				globalizedProps = new PropertyDescriptorCollection(null);
				// Each surviving descriptor is wrapped in a GlobalizedPropertyDescriptor, and
				// derived classes filter this wrapped set further.
				foreach(PropertyDescriptor old in pdc)
					globalizedProps.Add(new GlobalizedPropertyDescriptor(old));
			}
			return globalizedProps;
		}
		#endregion

		#region GetProperties Overload
		/// <summary>
		/// ICustomTypeDescriptor implementation method
		/// </summary>
		/// <returns></returns>
		public virtual PropertyDescriptorCollection GetProperties()
		{
			if (globalizedProps == null)
			{
				PropertyDescriptorCollection pdc =
					FilterProperties(TypeDescriptor.GetProperties(this, true), NamesToRemove);

				globalizedProps = new PropertyDescriptorCollection(null);
				foreach(PropertyDescriptor old in pdc)
					globalizedProps.Add(new GlobalizedPropertyDescriptor(old));
			}
			return globalizedProps;
		}
		#endregion

		#region GetPropertyOwner Method
		/// <summary>
		/// ICustomTypeDescriptor implementation method
		/// </summary>
		/// <param name="pd"></param>
		/// <returns></returns>
		public object GetPropertyOwner(PropertyDescriptor pd)
		{
			// Descriptors act on this section itself, so the property browser reads and writes
			// through its indexer-backed properties.
			return this;
		}
		#endregion
		#endregion

		#region Private Members
		private PropertyDescriptorCollection globalizedProps = null;

		/// <summary>
		/// Attributes the section does not define are collected here, keyed by attribute name.
		/// </summary>
		public Dictionary<string, string> invalidElements = 
			new Dictionary<string, string>();
		#endregion

		#region Public Constructors
		public PlexSettings()
        {
        }

		/// <summary>
		/// Required method for supporting clone. Should be overriden by derived classes!
		/// </summary>
		/// <param name="from"></param>
		public PlexSettings(PlexSettings from)
		{
			// This copies nothing itself; each derived class copies its own values after this
			// check.
			if (from == null)
				throw new ArgumentNullException("from");
		}
		#endregion

		#region Common Section Properties
		/// <summary>
		/// Gets or sets the type of the current node.
		/// </summary>
		/// <value>The type of the node.</value>
		[Browsable(false)]
		[ConfigurationProperty("nodeType")]
		[Category("General")]
		public NodeType NodeType 
		{ 
			get { return (NodeType)this["nodeType"]; } 
			set { this["nodeType"] = value; } 
		} 

		/// <summary>
		/// Gets or sets the NodeID used by the settings encryption algorithm.
		/// </summary>
		/// <value>The node ID.</value>
		[Browsable(true)]
		[DefaultValue(true)]
		[Category("General")]
		[ConfigurationProperty("nodeID", DefaultValue = "")]
		[System.ComponentModel.Description("")]
		protected string NodeID
		{
			get 
			{
				// When no nodeID is stored, the first read generates a random key and stores its
				// Base64 text, so reading this property modifies the section. The default 256-bit
				// key is 32 bytes, which gives 44 Base64 characters. The value must be saved with
				// the configuration; otherwise the next load generates a different one and earlier
				// encrypted values cannot be decrypted.
				if ((string)this["nodeID"] == string.Empty)
				{
					RijndaelManaged key = new RijndaelManaged();
					key.GenerateKey();
					this["nodeID"] = Convert.ToBase64String(key.Key);
				}
				return (string)this["nodeID"]; 
			}
		}
		#endregion

		#region Security

		private static RijndaelManaged getRijndael(PlexSettings ds) 
		{
			RijndaelManaged r = new RijndaelManaged();
			// Reading r.Key.Length and r.IV.Length before assignment takes the default sizes, 32
			// and 16 bytes. Key and IV depend only on NodeID and NodeType, so decryption needs the
			// same pair.
			r.Key = GenerateKey(ds, r.Key.Length);
			r.IV = GenerateKey(ds, r.IV.Length);

			return r;
		}

		private static byte[] GenerateKey(PlexSettings ds, int len) 
		{
			// The NodeType name is inserted at the position given by its numeric value, then again
			// at position len. String.Insert throws ArgumentOutOfRangeException if a position
			// exceeds the current length. For example, a 44-character NodeID with "Environment"
			// (11 characters) inserted twice gives 66 characters.
			string nodeId = ds.NodeID.Insert((int)ds.NodeType, ds.NodeType.ToString());
			nodeId = nodeId.Insert(len, ds.NodeType.ToString());

			byte[] bKey = new byte[len];
			// Each byte is a character code plus its index, truncated to 8 bits. With len at most
			// 32 and a 66-character string, the index never wraps.
			for (int i = 0; i < len; i ++)
				bKey[i] = (byte)(nodeId[i % nodeId.Length] + i);

			nodeId = null;

			return bKey;
		}

		/// <summary>
		/// Encrypts a string.
		/// </summary>
		/// <param name="ds"></param>
		/// <param name="val"></param>
		/// <returns></returns>
		protected internal static string Encrypt(PlexSettings ds, string val) 
		{
			// A null value throws here, and an empty one returns empty without encrypting.
			if (val.Length > 0) 
			{
				byte[] bIn = UTF8Encoding.UTF8.GetBytes(val);

				using (RijndaelManaged r = getRijndael(ds)) 
				{
					using(MemoryStream ms = new MemoryStream()) 
					{
						using(CryptoStream s1 = new CryptoStream(ms, new ToBase64Transform(), CryptoStreamMode.Write)) 
						{
							// Data flows from plaintext through the encryptor, then Base64, then
							// into memory. Closing s2 flushes the final padded block through both
							// streams and must happen before ms.ToArray, which still works on a
							// closed MemoryStream. For example, "hello" is 5 UTF-8 bytes, padded
							// to one 16-byte block, which gives 24 Base64 characters.
							using(CryptoStream s2 = new CryptoStream(s1, r.CreateEncryptor(), CryptoStreamMode.Write)) 
							{
								s2.Write(bIn, 0, bIn.Length);
								s2.Close();
								return UTF8Encoding.UTF8.GetString(ms.ToArray());
							}
						}
					}
				}
			}

			return string.Empty;
		}

		/// <summary>
		/// Decrypts a string.
		/// </summary>
		/// <param name="ds"></param>
		/// <param name="val"></param>
		/// <returns></returns>
		protected internal static string Decrypt(PlexSettings ds, string val) 
		{
			if (val.Length > 0) 
			{
				using (RijndaelManaged r = getRijndael(ds)) 
				{
					using(MemoryStream ms = new MemoryStream()) 
					{
						using(CryptoStream s1 = new CryptoStream(ms, r.CreateDecryptor(), CryptoStreamMode.Write)) 
						{
							// The reverse chain runs Base64 text to bytes, then through the
							// decryptor into memory. The input must come from Encrypt with the
							// same NodeID and NodeType. Otherwise Close typically throws a
							// CryptographicException while checking the padding.
							using(CryptoStream s2 = new CryptoStream(s1, new FromBase64Transform(), CryptoStreamMode.Write)) 
							{
								byte[] bIn = UTF8Encoding.UTF8.GetBytes(val);
								try 
								{
									s2.Write(bIn, 0, bIn.Length);
									s2.Close();
								} 
								catch(Exception) 
								{
									throw;
								}

								return UTF8Encoding.UTF8.GetString(ms.ToArray());
							}
						}
					}
				}
			}
			return string.Empty;
		}
		#endregion

		protected override bool 
			OnDeserializeUnrecognizedAttribute(string name, string value)
		{
			// Returning true marks the attribute as handled, so loading continues instead of
			// failing. Add throws ArgumentException if the name is already recorded.
			this.invalidElements.Add(name, value);

			return true;
		}

        /// <summary>
        /// Called when [deserialize unrecognized element].
        /// </summary>
        /// <remarks>This override is used to handle unrecognised attributes or child elements within a CA Plex
        /// definition section</remarks>
        /// <param name="elementName">Name of the element.</param>
        /// <param name="reader">The reader.</param>
        /// <returns>True if attribute recognised or no action taken, otherwise false.</returns>
        protected override bool OnDeserializeUnrecognizedElement(
			string elementName, XmlReader reader)
        {
			// A modal message box appears for each unrecognised element and blocks loading until
			// dismissed. Returning true lets loading continue.
			System.Windows.Forms.MessageBox.Show(
				"The element '" + elementName
				+ "' was not recognised by this runtime and will be ignored.");
			
			return true;
        }
	}
}

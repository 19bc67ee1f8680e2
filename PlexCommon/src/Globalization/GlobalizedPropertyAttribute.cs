using System;

namespace Plex.Common.Globalization
{
	#region GlobalizedPropertyAttribute Class
	/// <summary>
	/// Provides ability to specify localized property names and descriptions for a type.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple=false, Inherited=true)]
	public class GlobalizedPropertyAttribute : Attribute
	{
		/// <summary>
		/// Fields start empty rather than null, so a missing description or table reads as an empty
		/// string.
		/// </summary>
		private string resourceName="";
		private string resourceDescription="";
		private string resourceTable="";

		/// <summary>
		/// Creates and initializes a new GlobalizedProperty attribute.
		/// </summary>
		public GlobalizedPropertyAttribute(string name)
		{
			// Only the name key is required; Description and Table are set through named
			// arguments.
			resourceName=name;
		}

		/// <summary>
		/// Gets or sets the resource key for the property name.
		/// </summary>
		public string Name
		{
			get { return resourceName; }
			set { resourceName=value; }
		}

		/// <summary>
		/// Gets or sets the resource key for the description.
		/// </summary>
		public string Description
		{
			get { return resourceDescription; }
			set { resourceDescription=value; }
		}

		/// <summary>
		/// Gets or sets the resource table.
		/// </summary>
		public string Table
		{
			get { return resourceTable; }
			set { resourceTable=value; }
		}
	}
	#endregion
}

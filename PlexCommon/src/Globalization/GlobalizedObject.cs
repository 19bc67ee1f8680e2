/*
 * Implements ICustomTypeDescriptor by passing almost every query to TypeDescriptor for this
 * object. Property lists are the exception: each property descriptor is wrapped in a
 * GlobalizedPropertyDescriptor. The wrapped list is built on the first property request and
 * cached, and both GetProperties overloads share that cache.
 */
using System;
using System.ComponentModel;


namespace Plex.Common.Globalization
{
    public class GlobalizedObject : ICustomTypeDescriptor
    {
	
		#region ICustomTypeDescriptor Members

		public string GetClassName()
		{
			// Passing true makes TypeDescriptor ignore this object's own ICustomTypeDescriptor,
			// which would otherwise call back into these methods without end.
			return TypeDescriptor.GetClassName(this, true);
		}

		public AttributeCollection GetAttributes()
		{
			return TypeDescriptor.GetAttributes(this, true);
		}

		public string GetComponentName()
		{
			return TypeDescriptor.GetComponentName(this, true);
		}

		public TypeConverter GetConverter()
		{
			return TypeDescriptor.GetConverter(this, true);
		}

		public EventDescriptor GetDefaultEvent()
		{
			return TypeDescriptor.GetDefaultEvent(this, true);
		}

		public PropertyDescriptor GetDefaultProperty()
		{
			return TypeDescriptor.GetDefaultProperty(this, true);
		}

		public object GetEditor(Type editorBaseType)
		{
			return TypeDescriptor.GetEditor(this, editorBaseType, true);
		}

		/// <summary>
		/// Filled once, by whichever GetProperties overload runs first, and never reset.
		/// </summary>
		private PropertyDescriptorCollection globalizedProps;

		public EventDescriptorCollection GetEvents(Attribute[] attributes)
		{
			return TypeDescriptor.GetEvents(this, attributes, true);
		}

		public EventDescriptorCollection GetEvents()
		{
			return TypeDescriptor.GetEvents(this, true);
		}

		public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			// Once the cache is filled, later calls get the first call's result and their
			// attributes filter is not applied.
			if (globalizedProps == null) 
			{
				PropertyDescriptorCollection props = TypeDescriptor.GetProperties(this, attributes, true);

				globalizedProps = new PropertyDescriptorCollection(null);

				foreach(PropertyDescriptor pd in props)
				{
					globalizedProps.Add(new GlobalizedPropertyDescriptor(pd));
				}
			}
			return globalizedProps;
		}

		public PropertyDescriptorCollection GetProperties()
		{
			if (globalizedProps == null) 
			{
				PropertyDescriptorCollection props = TypeDescriptor.GetProperties(this, true);

				globalizedProps = new PropertyDescriptorCollection(null);

				foreach(PropertyDescriptor pd in props)
				{
					globalizedProps.Add(new GlobalizedPropertyDescriptor(pd));
				}
			}
			return globalizedProps;
		}

		public object GetPropertyOwner(PropertyDescriptor pd)
		{
			// Every descriptor gets this object as the owner whose property values are read.
			return this;
		}

		#endregion
	}
}

/*
 * Models an interface whose methods and endpoint binding names are loaded once in the constructor.
 * Each list is read from PlexAPI target names until a null name ends it.
 */
using System.ComponentModel;
using System.Collections.Generic;

namespace Plex.Common.Meta
{
	public class Interface : CalroRia
	{
		/** @prefix IntMethodFnc */
		private List<Method> _scopedMethods = new List<Method>();

		/** @prefix IntEndpointBindingNme */
		private List<Name> _endpointBindingNames = new List<Name>();

		public Interface(string name, CalroRia parentObject) : base(name, ObjectType.Interface, parentObject)
		{
			string targetName = null;

			for (targetName = PlexAPI.getNextTargetName(this, "IntMethodFnc");
				targetName != null;
				targetName = PlexAPI.getNextTargetName(this, "IntMethodFnc"))
			{
				_scopedMethods.Add(new Method(targetName, this));
			}

			for (targetName = PlexAPI.getNextTargetName(this, "IntEndpointBindingNme");
				targetName != null;
				targetName = PlexAPI.getNextTargetName(this, "IntEndpointBindingNme"))
			{
				_endpointBindingNames.Add(new Name(targetName, this));
			}
			
		}

		public Component ScopingComponent
		{
			get
			{
				// Null when there is no parent or the parent is not a Component, so callers must
				// check before use.
				if (ParentObject != null && ParentObject.ObjectType == ObjectType.Component)
					return (Component) ParentObject;
				else
					return null;
			}
		}

		public List<Method> ScopedMethods
		{
			get
			{
				// Both lists are returned live, so changes made by callers alter this interface.
				return _scopedMethods;
			}
		}

		public List<Name> EndpointBindingNames
		{
			get
			{
				return _endpointBindingNames;
			}
		}
	}
}

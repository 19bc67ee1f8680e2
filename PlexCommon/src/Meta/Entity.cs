/*
 * Models an entity with the functions and views scoped to it. Both lists are loaded once in the
 * constructor by pulling target names from PlexAPI until it returns null. GetFunctionsByLanguage
 * filters them, reaching one level into each view's functions.
 */
using System.Collections.Generic;

namespace Plex.Common.Meta
{
	public class Entity : CalroRia
	{
		/** @prefix EntFunctionFnc */
		private List<Function> _scopedFunctions = new List<Function>();

		/** @prefix EntViewVw */
		private List<View> _scopedViews = new List<View>();

		public Entity(string name, CalroRia parentObject) : base(name, ObjectType.Entity, parentObject)
		{
			string targetName = null;

			// Each call yields the next name for the prefix; null ends the loop, so an entity with
			// none gets an empty list.
			for (targetName = PlexAPI.getNextTargetName(this, "EntFunctionFnc");
				targetName != null;
				targetName = PlexAPI.getNextTargetName(this, "EntFunctionFnc"))
			{
				_scopedFunctions.Add(new Function(targetName, this));
			}

			for (targetName = PlexAPI.getNextTargetName(this, "EntViewVw");
				targetName != null;
				targetName = PlexAPI.getNextTargetName(this, "EntViewVw"))
			{
				_scopedViews.Add(new View(targetName, this));
			}
		}

		public List<Function> ScopedFunctions
		{
			get
			{
				return _scopedFunctions;
			}
		}

		public List<View> ScopedViews
		{
			get
			{
				return _scopedViews;
			}
		}

		public List<Function> GetFunctionsByLanguage(LanguageSys restrictLanguage)
		{
			List<Function> all;

			all = new List<Function>();

			// The entity's own matches come first, then each view's in view order; duplicates are
			// kept, and no match returns an empty new list.
			foreach (Function f in _scopedFunctions)
			{
				if (f.Language == restrictLanguage)
				{
					all.Add(f);
				}
			}

			foreach (View v in _scopedViews)
			{
				foreach (Function f2 in v.ScopedFunctions)
				{
					if (f2.Language == restrictLanguage)
					{
						all.Add(f2);
					}
				}
			}
			return all;
		}
	}
}

/*
 * Builds a subject area from the model by loading its entities, then its functions, then its
 * views. Each kind comes from repeated PlexAPI lookups under its own link name, and each name is
 * wrapped in an object parented to this area. GetFunctionsByLanguage then collects matching
 * functions from the area itself and from those contained entities and views.
 */
using System.Collections.Generic;

namespace Plex.Common.Meta
{
    public class SubjectArea :
        CalroRia
    {
        private List<Entity> _containedEntities = new List<Entity>();
        private List<Function> _containedFunctions = new List<Function>();
        private List<View> _containedViews = new List<View>();

        public SubjectArea(string name, CalroRia parentObject)
            : base(name, ObjectType.SubjectArea, parentObject)
        {
            //Load Contained Entities
            string Entity = PlexAPI.getNextTargetName(this, "SbjEntityEnt");
            // Each loop repeats the same lookup and stops at the first null, so the lookup must
            // return a different name on each call or the loop never ends.
            while (Entity != null)
            {
                this._containedEntities.Add(new Entity(Entity, this));
                Entity = PlexAPI.getNextTargetName(this, "SbjEntityEnt");
            }

            //Load Contained Functions
            string Function = PlexAPI.getNextTargetName(this, "SbjFunctionFnc");
            while (Function != null)
            {
                this._containedFunctions.Add(new Function(Function, this));
                Function = PlexAPI.getNextTargetName(this, "SbjFunctionFnc");
            }

            //Load Contained Views
            string View = PlexAPI.getNextTargetName(this, "SbjViewVw");   
            while (View != null)
            {
                this._containedViews.Add(new View(View, this));
                View = PlexAPI.getNextTargetName(this, "SbjViewVw"); 
            }
        }

        public List<Entity> ContainedEntities
        {
            get { return this._containedEntities; }
        }

        public List<Function> ContainedFunctions
        {
            get { return this._containedFunctions; }
        }

        public List<View> ContainedViews
        {
            get { return this._containedViews; }
        }

        /// <summary>
        /// Results keep a fixed order: the area's own matches first, then each entity's matches,
        /// then each view's, all in load order; when nothing matches, an empty list is returned.
        /// </summary>
        public List<Function> GetFunctionsByLanguage(LanguageSys restrictLanguage)
        {
            List<Function> result = new List<Function>();
            foreach (Function function in this.ContainedFunctions)
            {
                if (function.Language == restrictLanguage)
                {
                    result.Add(function);
                }
            }

            foreach (Entity entity in this.ContainedEntities)
            {
                result.AddRange(entity.GetFunctionsByLanguage(restrictLanguage));
            }

            foreach (View view in this.ContainedViews)
            {
                result.AddRange(view.GetFunctionsByLanguage(restrictLanguage));
            }
            return result;
        }


    }
}

/*
 * Represents a view in the model, loading the functions scoped to it when constructed and
 * filtering them by language on request.
 */
using System.Collections.Generic;

namespace Plex.Common.Meta
{
    public class View :
        CalroRia
    {
        private List<Function> _scopedFunctions = new List<Function>();

        public View(string name, CalroRia parentObject)
            : base(name, ObjectType.View, parentObject)
        {
            //Load Scoped Functions
            string functionName = PlexAPI.getNextTargetName(this, "VwFunctionFnc");
            while (functionName != null)
            {
                this._scopedFunctions.Add(new Function(functionName, this));

                functionName = PlexAPI.getNextTargetName(this, "VwFunctionFnc");
            }
        }

        public List<Function> ScopedFunctions
        {
            get { return this._scopedFunctions; }
        }

        /// <summary>
        /// Unlike the subject area version, this checks only the view's own scoped functions and
        /// keeps their load order; a new list is built on each call, so callers may change it
        /// freely.
        /// </summary>
        public List<Function> GetFunctionsByLanguage(LanguageSys restrictLanguage)
        {
            List<Function> result = new List<Function>();
            foreach (Function scopedFunction in this.ScopedFunctions)
            {
                if (scopedFunction.Language == restrictLanguage)
                {
                    result.Add(scopedFunction);
                }
            }
            return result;
        }
    }
}

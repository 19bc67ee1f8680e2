/*
 * A method scoped to a parent and typed ObjectType.Function, like Function itself. At construction
 * it asks PlexAPI for the function that implements it and, when one is named, builds that Function
 * scoped to this method.
 */
namespace Plex.Common.Meta
{
    public class Method : CalroRia
    {
        #region Private Member Variables

        private Plex.Common.Meta.Function _implementedFunction = null;

        #endregion

        #region Constructors and Destructors

        public Method(string name, CalroRia parentObject) : base(name, ObjectType.Function, parentObject)
        {
            string implementedByName = PlexAPI.getTargetName(this, "FncImplementedByFnc");
            if (implementedByName != null)
            {
                this._implementedFunction = new Function(implementedByName, this);
            }
        }

        #endregion

        #region Public Member Functions and Properties

        public Interface ScopingInterface
        {
            get 
            {
                // Returns null unless the parent exists and is typed Interface, so the cast only
                // runs on Interface-typed parents.
                if ((ParentObject == null) || (ParentObject.ObjectType != Plex.Common.Meta.ObjectType.Interface))
                    return null;
                return (Interface)ParentObject;
            }
        }

        public Plex.Common.Meta.Function ImplementedFunction
        {
            get { return _implementedFunction; }
        }

        #endregion
    }
}

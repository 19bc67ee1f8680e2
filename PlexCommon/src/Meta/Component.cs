/*
 * Models a component read from the Plex model. The constructor wraps each implemented interface
 * name from PlexAPI as an Interface parented to this component. InterfaceList joins their friendly
 * names for display, and ScopingPackage exposes the parent only when it is a package.
 */
using System.Collections.Generic;
using System.Text;

namespace Plex.Common.Meta
{
    public class Component :
        CalroRia
    {
        private List<Interface> _implementedInterfaces = new List<Interface>();

        public Component(string name, CalroRia parentObject)
            : base(name, ObjectType.Component, parentObject)
        {
            //Load Interfaces
            string interfaceName = PlexAPI.getNextTargetName(this, "ComImplementsInt");
            while (interfaceName != null)
            {
                _implementedInterfaces.Add(new Interface(interfaceName, this));

                interfaceName = PlexAPI.getNextTargetName(this, "ComImplementsInt");
            }
        }

        public string InterfaceList()
        {
            StringBuilder result = new StringBuilder();
            foreach (Interface serviceInterface in this._implementedInterfaces)
            {
                // A separator goes in only before the second and later names, so interfaces A and
                // B give "A, B" and no interfaces give an empty string.
                if (result.Length != 0)
                {
                    result.Append(", ");
                }
                result.Append(serviceInterface.FriendlyName);
            }
            return result.ToString();
        }

        public List<Interface> ImplementedInterfaces
        {
            get { return this._implementedInterfaces; }
        }

        public Package ScopingPackage
        {
            get
            {
                // Any other parent type, or no parent at all, yields null rather than a failed
                // cast.
                if (this.ParentObject != null &&
                    this.ParentObject.ObjectType == ObjectType.Package)
                {
                    return (Package)this.ParentObject;
                }
                return null;
            }
        }
    }
}

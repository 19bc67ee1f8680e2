/*
 * Two CalroRia subclasses typed ObjectType.Name that add nothing beyond the base constructor;
 * Triple is internal.
 */
namespace Plex.Common.Meta
{
    internal class Triple : CalroRia
    {
        public Triple(string name, CalroRia scopingObject) : base(name, ObjectType.Name, scopingObject)
        {
        }
    }

    public class Name : CalroRia
    {
        public Name(string name, CalroRia scopingObject) : base(name, ObjectType.Name, scopingObject)
        {
        }
    }
}

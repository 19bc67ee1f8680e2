/*
 * Abstract base for metadata objects that carry an object type, a dot-scoped name, an optional
 * parent and an integer reference. The friendly name is worked out from the last segment of the
 * name on first use and then kept. Equality uses only the integer reference.
 */
using System;
using System.Xml.Serialization; 


namespace Plex.Common.Meta
{
    /// <summary>
    /// Base class for Plex Objects
    /// </summary>
    public abstract class CalroRia
    {
        #region Private Member Variables

        private ObjectType _objectType;
        private string _name;
		/// <summary>
		/// Filled lazily by FriendlyName; setting Name afterwards does not refresh it.
		/// </summary>
		private string _friendlyName;
        private CalroRia _parentObject;
        private int _calroRiaRef;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Defaults are type Any, an empty name, no parent and reference 0.
        /// </summary>
        public CalroRia()
        {
            this.ObjectType = ObjectType.Any;
            this.Name = "";
            ParentObject = null;
            CalroRiaRef = 0;
        }
       
        public CalroRia(string name, ObjectType type)
        {
            this.Name = name;
            this.ObjectType = type;
            ParentObject = null;
            CalroRiaRef = 0;
        }

        public CalroRia(string name, ObjectType type, CalroRia parentObject)
        {
            this.Name = name;
            this.ObjectType = type;
            ParentObject = parentObject;
            CalroRiaRef = 0;
        }

        #endregion

        #region Public Properties

        public ObjectType ObjectType
        {
            set { _objectType = value; }
            get { return _objectType; }
        }

        public string Name
        {
            set { _name = value; }
            get { return _name; }
        }

        public string UnscopedName
        {
            // Keeps the text after the last dot: for "A.B.Cust" LastIndexOf gives 3, so the first
            // 4 characters are removed and "Cust" remains. With no dot the index is -1 and nothing
            // is removed. A null name throws.
            get { return _name.Remove(0, _name.LastIndexOf('.') + 1); }
        }

        public string FriendlyName
        {
            get 
            {
                if (_friendlyName == null)
                {
                    _friendlyName = formatFriendlyName(this.UnscopedName);
                }
                return _friendlyName;
            }
        }

        public CalroRia ParentObject
        {
            set { _parentObject= value; }
            get { return _parentObject; }
        }

        public int CalroRiaRef
        {
            set { _calroRiaRef = value; }
            get { return _calroRiaRef; }
        }

        #endregion

        #region Public Member Functions

        public string formatFriendlyName(string name)
        {
            return Plex.Common.Support.Utility.formatFriendlyName(name);
        }

        /// <summary>
        /// Equality rests only on CalroRiaRef. Every constructor sets it to 0, so objects that
        /// were never given a ref all compare equal.
        /// </summary>
        public bool IsEqual(CalroRia that)
        {
            // A null argument throws here, because its field is read without a check.
            if (this._calroRiaRef == that._calroRiaRef)
                return true;
            return false;
        }
        #endregion
    }
}

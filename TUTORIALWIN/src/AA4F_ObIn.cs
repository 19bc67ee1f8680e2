namespace TUTORIALWIN
{
    using System;
    using ObRun;
    using ObRun.ObMain;
    using ObRun.ObRTTypes;
    using Plex;

    /// <summary>
    /// Class AA4F_ObIn.
    /// </summary>
    [Serializable]
    public sealed class AA4F_ObIn : ObVariableGroupX
    {
        /// <summary>
        /// non-Blob constructor for deserialization.
        /// </summary>
        /// <param name="info">the SerializationInfo</param>
        /// <param name="context">the StreamingContext</param>
        protected AA4F_ObIn(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Constructor for non-Blobs.
        /// </summary>
        /// <param name="fnc">the function in which this object is created</param>
        public AA4F_ObIn(ObFunction fnc) : base(VT_INPUT, fnc)
        {
            // Input carries one variable, the record key. It is added the same way in every
            // constructor except the deserialization one, which relies on the base class to
            // restore its contents.
            addVariable("AA4F_CheckKey", initvarAA4F_AA4F_CheckKey());
        }

        /// <summary>
        /// Constructor for Blobs.
        /// </summary>
        /// <param name="obapp">the object application</param>
        public AA4F_ObIn(ObApplication obapp) : base(obapp, VT_INPUT)
        {
            addVariable("AA4F_CheckKey", initvarAA4F_AA4F_CheckKey());
        }
        
        /// <summary>
        /// Constructor.
        /// </summary>
        public AA4F_ObIn() : base(VT_INPUT, null)
        {
            addVariable("AA4F_CheckKey", initvarAA4F_AA4F_CheckKey());
        }
        
        /// <summary>
        /// Variable initializer
        /// </summary>
        public ObVariableX initvarAA4F_AA4F_CheckKey()
        {
            ObVariableX  varLo = new ObVariableX(this, "varAA4F_AA4F_CheckKey");

            // The key is a 10-character field, matching the width of AAgA in the view the query
            // compares it to.
            varLo.addField("AAgA", new ObCharFld((sbyte)1, 10, 'c', "AAgA", false, false, false, "", M_ObApp));
            
            return varLo;
        }
    }
}

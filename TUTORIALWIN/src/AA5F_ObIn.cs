namespace TUTORIALWIN
{
    using System;
    using ObRun;
    using ObRun.ObMain;
    using ObRun.ObRTTypes;
    using Plex;

    /// <summary>
    /// Class AA5F_ObIn.
    /// </summary>
    [Serializable]
    public sealed class AA5F_ObIn : ObVariableGroupX
    {
        /// <summary>
        /// non-Blob constructor for deserialization.
        /// </summary>
        /// <param name="info">the SerializationInfo</param>
        /// <param name="context">the StreamingContext</param>
        protected AA5F_ObIn(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Constructor for non-Blobs.
        /// </summary>
        /// <param name="fnc">the function in which this object is created</param>
        public AA5F_ObIn(ObFunction fnc) : base(VT_INPUT, fnc)
        {
            // Input carries only the fetch key. Every constructor except the deserialization one
            // adds it, and that one leaves restoring to the base class.
            addVariable("AA5F_FetchKey", initvarAA5F_AA5F_FetchKey());
        }

        /// <summary>
        /// Constructor for Blobs.
        /// </summary>
        /// <param name="obapp">the object application</param>
        public AA5F_ObIn(ObApplication obapp) : base(obapp, VT_INPUT)
        {
            addVariable("AA5F_FetchKey", initvarAA5F_AA5F_FetchKey());
        }
        
        /// <summary>
        /// Constructor.
        /// </summary>
        public AA5F_ObIn() : base(VT_INPUT, null)
        {
            addVariable("AA5F_FetchKey", initvarAA5F_AA5F_FetchKey());
        }
        
        /// <summary>
        /// Variable initializer
        /// </summary>
        public ObVariableX initvarAA5F_AA5F_FetchKey()
        {
            ObVariableX  varLo = new ObVariableX(this, "varAA5F_AA5F_FetchKey");

            // The key is a 10-character field, the same width as AAgA in the view it is compared
            // against.
            varLo.addField("AAgA", new ObCharFld((sbyte)2, 10, 'c', "AAgA", false, false, false, "", M_ObApp));
            
            return varLo;
        }
    }
}

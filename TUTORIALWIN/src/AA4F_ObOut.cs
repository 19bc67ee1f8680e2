namespace TUTORIALWIN
{
    using System;
    using ObRun;
    using ObRun.ObMain;
    using ObRun.ObRTTypes;
    using Plex;

    /// <summary>
    /// Class AA4F_ObOut.
    /// </summary>
    [Serializable]
    public sealed class AA4F_ObOut : ObVariableGroupX
    {
        /// <summary>
        /// non-Blob constructor for deserialization.
        /// </summary>
        /// <param name="info">the SerializationInfo</param>
        /// <param name="context">the StreamingContext</param>
        protected AA4F_ObOut(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Constructor for non-Blobs.
        /// </summary>
        /// <param name="fnc">the function in which this object is created</param>
        public AA4F_ObOut(ObFunction fnc) : base(VT_OUTPUT, fnc)
        {
        }

        /// <summary>
        /// Constructor for Blobs.
        /// </summary>
        /// <param name="obapp">the object application</param>
        public AA4F_ObOut(ObApplication obapp) : base(obapp, VT_OUTPUT)
        {
        }
        
        /// <summary>
        /// Constructor.
        /// </summary>
        public AA4F_ObOut() : base(VT_OUTPUT, null)
        {
        }
    }
}

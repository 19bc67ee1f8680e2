using ObRun.ObEnvironment;
using ObRun.ObUtils;
using System;
using System.Runtime.Serialization;

namespace ObRun.ObComms
{
    /// <summary>
    /// Exception raised by a remote call.
    /// </summary>
    [Serializable()]
    public sealed class ObRemoteException : ObException, ISerializable
    {
        /// <summary>
        /// Represents the call/remote/system name.
        /// </summary>
        internal String m_systemName;

        /// <summary>
        /// Initializes a new instance of the <see cref="ObRemoteException"/> class.
        /// </summary>
        public ObRemoteException()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ObRemoteException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public ObRemoteException(string message)
            : base(message)
        {
            // Only this constructor sets the system name; the parameterless one leaves it null.
            m_systemName = "";
        }
        #region ISerializable Members

        /// <summary>
        /// Gets the object data.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // This is not an override of the base GetObjectData; serializing the base Exception
            // state is left to ObSupportClass.
            ObSupportClass.DefaultWriteObject(info, context, this);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ObRemoteException"/> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        private ObRemoteException(SerializationInfo info, StreamingContext context)
            : base()
        {
            // The base constructor runs with the default message, and the stored data is then read
            // back into this instance.
            ObSupportClass.DefaultReadObject(info, context, this);
        }

        #endregion
    }
}

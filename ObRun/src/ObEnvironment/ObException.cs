using System;

namespace ObRun.ObEnvironment
{
	/// <summary>
	/// Exception thrown by the presentation, runtime, functions etc.
	/// </summary>
	[Serializable()]
	public class ObException : System.Exception
	{
		/// <summary>
		/// Default message.
		/// </summary>
		private const string m_defaultMessage = "An error has occurred in the Valralio runtime system";
		/// <summary>
		/// Message property.
		/// </summary>
		protected internal string m_message;

		/// <summary>
		/// Initializes a new instance of the <see cref="ObException"/> class.
		/// </summary>
		/// <param name="message">The message.</param>
		public ObException(string message): base(message)
		{
			// The text is kept in its own field because ToString returns it alone, with no type
			// name or stack trace.
			m_message = message;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ObException"/> class.
		/// </summary>
		public ObException() : base(m_defaultMessage)
		{
			// The default message is used for both the base message and ToString.
			m_message = m_defaultMessage;
		}
        /// <summary>
		/// Returns a <see cref="System.String"/> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents this instance.
		/// </returns>
		public override String ToString()
		{
			// Returns only the message, so the stack trace and inner details are left out of logs
			// that use ToString.
			return m_message;
		}
	}
}

using ObRun.ObRTTypes;
namespace ObRun.ObMain
{
    /// <summary>
    /// This class is used as a cover for an ObFunction object.  If a client has a reference to one
    /// of these and makes modifications to the object while it is running, the changes will be visible
    /// to the function.  This allows the dispatcher to hand an ObFunction off to a client, and maintain
    /// a reference to it to check status information.
    /// </summary>
	public sealed class ObFunctionHandler
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="function">The ObFunction object that will be accessible through this object.</param>
		public ObFunctionHandler(ObFunction function)
		{
			// A null argument leaves m_function null, so clearReferences then only resets the
			// field.
			if (function != null)
				this.m_function = function;
		}
		public void clearReferences()
		{
			ObCharFld returningStatus = null;
			if (m_function != null)
				returningStatus = m_function.ReturningStatus;
			// The status is copied to the parameter before the reference is dropped, so it can
			// still be read after the function is released.
			if (returningStatus != null && m_function != null && m_function.m_parameter != null)
			{
				m_function.m_parameter.ReturningStatus = returningStatus;
				m_function.m_parameter.setReturnedStatus();
			}
			// After this the handler no longer reaches the function; status can then only be read
			// from the parameter.
			m_function = null;
		}
		/// <summary>
		/// The function associated with this object.
		/// </summary>
		internal ObFunction m_function;
	}
}

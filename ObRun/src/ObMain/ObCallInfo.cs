/*
 * Serializable request header naming the operation, user, environment and function for a call to
 * the server. Factory methods build one per request kind, each starting from the defaults set by
 * init: operation Open and the current OS user name. Operation codes are interned strings padded
 * to a fixed width.
 */
using System;
using System.Runtime.Serialization;

namespace ObRun.ObMain
{
	/// <summary>
	/// Call information passed with a request: the operation, the user,
	/// the environment and the function to call.
	/// </summary>
    [Serializable()]
    sealed public class ObCallInfo : ISerializable
    {
        public string m_location;
        public string m_operation;
        public string m_userId;
        public string m_envDesc;
        public string m_envLib;
        public string m_environment;
		public string m_functionName = "";
		
        public ObRun.ObComms.ObRemoteException m_rmtExcept;

        /// <summary>
        /// Each code is exactly nine characters, with shorter words padded by trailing spaces; for
        /// example, Open is followed by five spaces.
        /// </summary>
        public static readonly string OBCALL_OPEN       = string.Intern("Open     ");
        public static readonly string OBCALL_FUNCTION   = string.Intern("Call     ");
        public static readonly string OBCALL_CLOSE      = string.Intern("Close    ");
        /* Administrative calls to Open Business Server for Status/Pause/Resume/etc. */
        public static readonly string OBCALL_STATUS     = string.Intern("Status   ");
        public static readonly string OBCALL_PAUSE      = string.Intern("Pause    ");
        public static readonly string OBCALL_RESUME     = string.Intern("Resume   ");
        /* Administration Open */
        public static readonly string OBCALL_ADMINOPEN  = string.Intern("AdminOpen");

        /// <summary>
        /// This constructor chains to the parameterless one, so init runs before the function name
        /// is set.
        /// </summary>
        public ObCallInfo(string functionName)
            : this()
        {
            m_functionName = functionName;
        }
        public ObCallInfo()
        {
            init();
        }
        /// <summary>
        /// m_environment and m_functionName are not touched here; they keep null and the
        /// initializer's empty string until a factory or caller sets them.
        /// </summary>
        private void init()
        {
            m_location = null;
            m_operation = OBCALL_OPEN;
            m_userId = Environment.UserName;
            m_envDesc = "";
            m_envLib = "";
            m_rmtExcept = null;
        }

        /// <summary>
        /// Serialization is delegated to ObSupportClass in both directions; the deserializing
        /// constructor does not call init.
        /// </summary>
        public void GetObjectData(SerializationInfo out_, StreamingContext context)
        {
            ObRun.ObUtils.ObSupportClass.DefaultWriteObject(out_, context, this);
        }
        private ObCallInfo(SerializationInfo in_, StreamingContext context)
        {
            ObRun.ObUtils.ObSupportClass.DefaultReadObject(in_, context, this);
        }

		/// <summary>
		/// Create a new call information block for the open request
		/// </summary>
		/// <param name="env"></param>
        public static ObCallInfo createOpenRequest( string env)
        {
            ObCallInfo ci = new ObCallInfo();
            ci.m_operation = OBCALL_OPEN;
            ci.m_environment = env;
            return ci;
        }

        public static ObCallInfo createCloseRequest()
        {
            ObCallInfo ci = new ObCallInfo();
            ci.m_operation = OBCALL_CLOSE;
            return ci;
        }

        public static ObCallInfo createCallRequest(string function)
        {
            ObCallInfo ci = new ObCallInfo(function);
            ci.m_operation = OBCALL_FUNCTION;
            return ci;
        }

        /// <summary>
        /// 0 maps to Status, 1 to Pause and 2 to Resume; any other value leaves init's Open
        /// operation. No factory here yields AdminOpen.
        /// </summary>
        public static ObCallInfo createAdminnRequest(int request)
        {
            ObCallInfo ci = new ObCallInfo();
            switch (request)
            {
                case 0: ci.m_operation = OBCALL_STATUS; break;
                case 1: ci.m_operation = OBCALL_PAUSE; break;
                case 2: ci.m_operation = OBCALL_RESUME; break;
            }
            return ci;
        }
    }

}

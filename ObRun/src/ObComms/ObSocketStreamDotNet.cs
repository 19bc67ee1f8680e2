/*
 * Reads and writes call objects over a socket stream with a BinaryFormatter whose binder limits
 * which types may be deserialized. read keeps the function name from the last ObCallInfo it
 * received and uses it to rebuild the in and out variable groups of the next ObFncParameter, so a
 * call's ObCallInfo must arrive before its parameters. Failures are logged, not thrown: read
 * returns null and write simply returns.
 */
using System;
using System.IO;
using ObRun.ObMain;
using ObRun.ObEnvironment;

namespace ObRun.ObComms
{
	/// <summary> Implements a stream that utilizes serialized objects for indirect calls.
	/// </summary>

	public sealed class ObSocketStreamDotNet : ObSocketStreamBuffered
	{
		/// <summary>
		/// One formatter serves both directions, and its binder checks every type that Deserialize
		/// meets.
		/// </summary>
		private System.Runtime.Serialization.Formatters.Binary.BinaryFormatter m_formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter() { Binder = new ObCallBinder() };
		private String m_strFunction;

		public ObSocketStreamDotNet(String address, int port, ObRun.ObMain.ObApplication obapp)
			: base(address, port, obapp)
		{
		}

		public ObSocketStreamDotNet()
		{
		}

		/// <summary> Binds only the types that calls, their replies and the admin status carry: the
		/// runtime's own, values and their arrays, and the collections and DataSet that hold them.
		/// Any other type read from the stream is refused with a SerializationException.
		/// </summary>
		private sealed class ObCallBinder : System.Runtime.Serialization.SerializationBinder
		{
			private static readonly String[] m_systemTypes = {"System.String", "System.Decimal", "System.DateTime",
				"System.TimeSpan", "System.DBNull", "System.Version", "System.Collections.ArrayList",
				"System.Collections.Hashtable", "System.UnitySerializationHolder",
				"System.Runtime.Serialization.SafeSerializationManager", "System.Data.DataSet"};

			public override Type BindToType(String assemblyName, String typeName)
			{
				// Type.GetType returns null for a name it cannot resolve, and the null check below
				// turns that into a SerializationException.
				Type type = Type.GetType(typeName + ", " + assemblyName);
				Type element = type;
				// Arrays are checked by their innermost element type, so "System.Int32[][]"
				// unwraps twice to Int32 and passes as a primitive.
				while (element != null && element.IsArray)
					element = element.GetElementType();
				// A type is accepted if it comes from this assembly, is primitive, or has its full
				// name in m_systemTypes.
				if (element == null || !(element.Assembly == typeof(ObCallBinder).Assembly || element.IsPrimitive
					|| Array.IndexOf(m_systemTypes, element.FullName) >= 0))
					throw new System.Runtime.Serialization.SerializationException(typeName);
				return type;
			}
		}

		// Overrides base class function
		// Reads objects off the stream using the Stream protocol
		public override System.Object read()
		{
			try
			{
				Object obj = m_formatter.Deserialize(InputStream);
				if (obj is ObFncParameter)
				{
					// m_strFunction comes from an earlier ObCallInfo. If either group cannot be
					// found, null is returned just as it is on a read failure.
					ObVariableGroupX ovg_in = ObFncParameter.getGroup(m_strFunction, true, M_ObApp);
					if (ovg_in == null)
						return null;
					ObVariableGroupX ovg_out = ObFncParameter.getGroup(m_strFunction, false, M_ObApp);
					if (ovg_out == null)
						return null;
					// The received data is copied into the fresh groups from getGroup, which then
					// replace the deserialized ones before setDefaultSP is applied.
					ovg_in.CloneData(((ObFncParameter) obj).m_in);
					((ObFncParameter) obj).m_in = ovg_in;
					((ObFncParameter) obj).m_in.setDefaultSP(M_ObApp);
					ovg_out.CloneData(((ObFncParameter) obj).m_out);
					((ObFncParameter) obj).m_out = ovg_out;
					((ObFncParameter) obj).m_out.setDefaultSP(M_ObApp);
				}
				else
				{
					if (obj is ObCallInfo)
					{
						m_strFunction = ((ObCallInfo) obj).m_functionName;
						if (m_strFunction != null && m_strFunction.Length != 0)
						{
							// An unknown function is not thrown here. An ObRemoteException is
							// attached to the ObCallInfo and returned so the caller can report it.
							if (ObFncParameter.getGroup(m_strFunction, true, M_ObApp) == null)
							{
								String t_errormessage = M_ObApp.getResourceString2("MSG_CheckCP");
								Object[] t_stringparams = {m_strFunction};
								ObRemoteException e = new ObRemoteException(String.Format(t_errormessage, t_stringparams));
								((ObCallInfo) obj).m_rmtExcept = e;
								return obj;
							}
							if (ObFncParameter.getGroup(m_strFunction, false, M_ObApp) == null)
							{
								String t_errormessage = M_ObApp.getResourceString2("MSG_CheckCP");
								Object[] t_stringparams = {m_strFunction};
								ObRemoteException e = new ObRemoteException(String.Format(t_errormessage, t_stringparams));
								((ObCallInfo) obj).m_rmtExcept = e;
								return obj;
							}
						}
					}
				}
				return obj;
			}
			catch (IOException f)
			{
				// Each failure path logs and returns null, so callers must treat null as a failed
				// read.
				M_ObApp.logx(ObLog.ERROR, M_ObApp.getResourceString2("MSG_StreamCorruption"));
				M_ObApp.WriteStackTracex(f);
				return null;
			}
			catch (System.Runtime.Serialization.SerializationException g)
			{
				M_ObApp.logx(ObLog.ERROR, M_ObApp.getResourceString2("MSG_InvalidClass"));
				M_ObApp.WriteStackTracex(g);
				return null;
			}
			catch (Exception e)
			{
				M_ObApp.WriteStackTracex(e);
				return null;
			}
		}

		// Overrides base class function
		// writes objects to stream using the Stream protocol
		public override void  write(System.Object obj)
		{
			try
			{
				if (obj is ObFncParameter)
				{
					// The parameters are copied into a new ObFncParameter and their groups cloned,
					// so the caller's object itself is never serialized.
					ObFncParameter Newobj = new ObFncParameter();
					Newobj.copyData((ObFncParameter) obj);
					Newobj.m_out.CloneData(((ObFncParameter) obj).m_out);
					Newobj.m_in.CloneData(((ObFncParameter) obj).m_in);
					m_formatter.Serialize(OutputStream, Newobj);
				}
				else
				{
					m_formatter.Serialize(OutputStream, obj);
				}
				// Flushing after every object sends it at once rather than leaving it in the
				// buffered stream.
				OutputStream.Flush();
			}
			catch (Exception e)
			{
				M_ObApp.WriteStackTracex(e);
			}
		}
		protected override void sendCSClientInfo()
		{
			try
			{
				// A single 'D' byte is written and flushed; any failure is only logged.
				OutputStream.WriteByte((byte) 'D');
				OutputStream.Flush();
			}
			catch (Exception e)
			{
				M_ObApp.WriteStackTracex(e);
			}
		}
	}
}

/*
 * Converts between the runtime's call objects and a wire format in which every string is an int
 * byte count followed by that many UTF-8 bytes. read takes a command string first, then reads the
 * strings or variable groups that belong to that command and returns an ObCallInfo, an
 * ObFncParameter or null. write sends the same framing for ObCallInfo, ObFncParameter and
 * ObVariableGroupX objects. The function header command stores the environment and function name
 * in instance fields. Later IN_PARM and OUT_PARM messages on the same instance look up their
 * variable groups by that stored name, so the header has to arrive first. I/O failures are logged
 * through M_ObApp rather than thrown.
 */
using System;
using ObRun.ObMain;
using ObRun.ObRTTypes;
using ObRun.ObEnvironment;
namespace ObRun.ObComms
{
	/// <summary>Socket stream that exchanges length-prefixed UTF-8 messages
	/// with Java clients.
	/// </summary>
	public sealed class ObSocketStreamJava:ObSocketStreamBinary
	{
		public static readonly System.String _ObFnc = (System.String) "_ObFnc";
		/// <summary>
		/// Command strings that start parameter messages; read and write both match them with
		/// ordinal string equality, so the text must be identical on both ends.
		/// </summary>
		public static readonly System.String OUT_PARM = (System.String) "OUT_PARM";
		public static readonly System.String IN_PARM = (System.String) "IN_PARM";
		/// <summary>
		/// Set only when a function header is read. IN_PARM and OUT_PARM use it to find the input
		/// and output variable groups, so it carries state from one read call to the next.
		/// </summary>
		private System.String m_strFunction;
		
		/// <summary>
		/// Environment from the last function header, passed into each ObFncParameter built from a
		/// later parameter message.
		/// </summary>
		private System.String m_strEnv;
		
		public ObSocketStreamJava(System.String address, int port, ObApplication obapp):base(address, port, obapp)
		{
		}
		
		public ObSocketStreamJava()
		{
		}
		
		/// <summary> Reads a length followed by that many UTF-8 bytes. The bytes are
		/// read in chunks so that memory grows only with the data actually received.
		/// </summary>
		private System.String readUtf8String()
		{
			// The byte count comes first; a negative count is rejected with InvalidDataException.
			// read catches that in its general handler and returns null.
			int remaining = this.InputStream.ReadInt32();
			if (remaining < 0)
				throw new System.IO.InvalidDataException("Negative string length.");
			using (System.IO.MemoryStream buffer = new System.IO.MemoryStream())
			{
				// Reads at most 8192 bytes at a time, so a count of 20000 takes reads of 8192,
				// 8192 and 3616. An empty chunk means no more data, and the loop stops early with
				// whatever bytes were received.
				while (remaining > 0)
				{
					byte[] chunk = this.InputStream.ReadBytes(System.Math.Min(remaining, 8192));
					if (chunk.Length == 0)
						break;
					buffer.Write(chunk, 0, chunk.Length);
					remaining -= chunk.Length;
				}
				// GetBuffer can return an array longer than the data written, so decoding is
				// limited to buffer.Length bytes.
				return System.Text.Encoding.UTF8.GetString(buffer.GetBuffer(), 0, (int) buffer.Length);
			}
		}
		
		/// <summary> Reads one request from the stream. Every string is read as
		/// a length followed by that many UTF-8 bytes.
		/// </summary>
		public override System.Object read()
		{
			try
			{
				System.String command = readUtf8String();
				
				// Open request: the environment and the user id follow as two more strings. Both
				// are trimmed.
				if (command.Equals(ObCallInfo.OBCALL_OPEN))
				{
					// Read Environment
					System.String strEnvironment = readUtf8String();
					strEnvironment = strEnvironment.Trim();
					ObCallInfo returnValue = ObCallInfo.createOpenRequest(strEnvironment);
					returnValue.m_userId = readUtf8String().Trim();
					
					return returnValue;
				}
				if (command.Equals(ObCallInfo.OBCALL_CLOSE))
				{
					return ObCallInfo.createCloseRequest();
				}
				if (command.Equals("RMTEXCEPT"))
				{
					// A remote server's error: its message is the next string.
					ObCallInfo returnValue = new ObCallInfo("");
					returnValue.m_rmtExcept = new ObRemoteException(readUtf8String());
					return returnValue;
				}
				// Function header: environment, then function name, both trimmed and kept in the
				// fields for later parameter messages.
				if (command.Equals(ObCallInfo.OBCALL_FUNCTION))
				{
					// Environment
					m_strEnv = readUtf8String();
					m_strEnv = m_strEnv.Trim();
					
					// function
					m_strFunction = readUtf8String();
					m_strFunction = m_strFunction.Trim();
					
					ObCallInfo returnValue = new ObCallInfo("");
					returnValue.m_operation = ObCallInfo.OBCALL_FUNCTION;
					returnValue.m_functionName = m_strFunction;
					returnValue.m_environment = m_strEnv;
					// Both the input (true) and output (false) group types must resolve. If either
					// is missing, the call info is still returned, carrying a remote exception
					// whose message is MSG_CheckCP formatted with the function name.
					if ((System.Object) ObFncParameter.getGroupClassAsType(m_strFunction, true, M_ObApp) == null)
					{
						ObRemoteException e1 = new ObRemoteException(System.String.Format(M_ObApp.getResourceString2("MSG_CheckCP"), new System.Object[]{m_strFunction}));
						returnValue.m_rmtExcept = e1;
						return returnValue;
					}
					if ((System.Object) ObFncParameter.getGroupClassAsType(m_strFunction, false, M_ObApp) == null)
					{
						ObRemoteException e2 = new ObRemoteException(System.String.Format(M_ObApp.getResourceString2("MSG_CheckCP"), new System.Object[]{m_strFunction}));
						returnValue.m_rmtExcept = e2;
						return returnValue;
					}
					// if all client names have been resolved OK, return callInfo instance
					return returnValue;
				}
				// Input parameters: if either group cannot be found, null is returned before any
				// variables are read. Only the input group is filled from the stream; the output
				// group is passed along as looked up.
				if (command.Equals(IN_PARM))
				{
					ObRun.ObMain.ObVariableGroupX input = ObFncParameter.getGroup(m_strFunction, true, M_ObApp);
					if (input == null)
						return null;
					ObRun.ObMain.ObVariableGroupX output = ObFncParameter.getGroup(m_strFunction, false, M_ObApp);
					if (output == null)
						return null;
					
					input.readVariablesFromJava(this.InputStream);
					return new ObFncParameter(null, input, output, m_strEnv);
				}
				
				// Output parameters: one more string comes first and becomes ReturningStatus. The
				// groups are still looked up by the stored function name, and the input variables
				// are read before the output variables.
				if (command.Equals(OUT_PARM))
				{
					// Function  name
					System.String strFunctionName = readUtf8String();
					ObRun.ObMain.ObVariableGroupX input = ObFncParameter.getGroup(m_strFunction, true, M_ObApp);
					if (input == null)
						return null;
					ObRun.ObMain.ObVariableGroupX output = ObFncParameter.getGroup(m_strFunction, false, M_ObApp);
					if (output == null)
						return null;
					
					input.readVariablesFromJava(this.InputStream);
					output.readVariablesFromJava(this.InputStream);
					ObFncParameter returnValue = new ObFncParameter(null, input, output, m_strEnv);
					returnValue.ReturningStatus = new ObCharFld(strFunctionName);
					returnValue.m_functionCall = true;
					return returnValue;
				}
				// An unrecognised command yields null, as does every caught exception below.
				return null;
			}
			catch (System.ObjectDisposedException ode)
			{
				// A disposed stream and an IOException each log their own resource message before
				// the trace is written. Any other exception only writes the trace.
				M_ObApp.logx(ObLog.ERROR, M_ObApp.getResourceString2("MSG_StreamCorruption"));
				M_ObApp.WriteStackTracex(ode);
				return null;
			}
			catch (System.IO.IOException e1)
			{
				M_ObApp.logx(ObLog.ERROR, M_ObApp.getResourceString2("MSG_IOExceptionRead"));
				M_ObApp.WriteStackTracex(e1);
				return null;
			}
			catch (System.Exception e3)
			{
				M_ObApp.WriteStackTracex(e3);
				return null;
			}
		}
		
		/// <summary> Writes one message to the stream. Every string is written as
		/// a length followed by its UTF-8 bytes.
		/// </summary>
		public override void  write(System.Object obj)
		{
			try
			{
				// An open call info with no remote exception writes three strings: OPEN,
				// environment and user id. This test stands on its own and is not part of the
				// if/else chain that follows.
				if (obj is ObCallInfo)
				{
					if (((ObCallInfo) obj).m_operation.Equals(ObCallInfo.OBCALL_OPEN) && ((ObCallInfo) obj).m_rmtExcept == null)
					{
						// Each string is written as its UTF-8 byte count, not its character count,
						// so a one-character "é" is sent as count 2 followed by two bytes.
						this.OutputStream.Write(System.Text.Encoding.UTF8.GetByteCount(ObCallInfo.OBCALL_OPEN));
						this.OutputStream.Write(System.Text.Encoding.UTF8.GetBytes(ObCallInfo.OBCALL_OPEN));
						this.OutputStream.Write(System.Text.Encoding.UTF8.GetByteCount(((ObCallInfo) obj).m_environment));
						this.OutputStream.Write(System.Text.Encoding.UTF8.GetBytes(((ObCallInfo) obj).m_environment));
						this.OutputStream.Write(System.Text.Encoding.UTF8.GetByteCount(((ObCallInfo) obj).m_userId));
						this.OutputStream.Write(System.Text.Encoding.UTF8.GetBytes(((ObCallInfo) obj).m_userId));
						this.OutputStream.Flush();
					}
					
					// Function header with no remote exception: command, environment, function
					// name. This mirrors the order in which read takes them.
					if (((ObCallInfo) obj).m_operation.Equals(ObCallInfo.OBCALL_FUNCTION) && ((ObCallInfo) obj).m_rmtExcept == null)
					{
						this.OutputStream.Write(System.Text.Encoding.UTF8.GetByteCount(ObCallInfo.OBCALL_FUNCTION));
						this.OutputStream.Write(System.Text.Encoding.UTF8.GetBytes(ObCallInfo.OBCALL_FUNCTION));
						this.OutputStream.Write(System.Text.Encoding.UTF8.GetByteCount(((ObCallInfo) obj).m_environment));
						this.OutputStream.Write(System.Text.Encoding.UTF8.GetBytes(((ObCallInfo) obj).m_environment));
						this.OutputStream.Write(System.Text.Encoding.UTF8.GetByteCount(((ObCallInfo) obj).m_functionName));
						this.OutputStream.Write(System.Text.Encoding.UTF8.GetBytes(((ObCallInfo) obj).m_functionName));
						this.OutputStream.Flush();
					}
					else if (((ObCallInfo) obj).m_operation.Equals(ObCallInfo.OBCALL_CLOSE) && ((ObCallInfo) obj).m_rmtExcept == null)
					{
						this.OutputStream.Write(System.Text.Encoding.UTF8.GetByteCount(ObCallInfo.OBCALL_CLOSE));
						this.OutputStream.Write(System.Text.Encoding.UTF8.GetBytes(ObCallInfo.OBCALL_CLOSE));
						
						this.OutputStream.Flush();
					}
					else if (((ObCallInfo) obj).m_rmtExcept != null)
					{
						// Any call info that carries a remote exception is sent as RMTEXCEPT
						// followed by the exception's message. read turns this back into a call
						// info holding an ObRemoteException.
						this.OutputStream.Write(System.Text.Encoding.UTF8.GetByteCount("RMTEXCEPT"));
						this.OutputStream.Write(System.Text.Encoding.UTF8.GetBytes("RMTEXCEPT"));
						System.String toWrite = ((ObCallInfo) obj).m_rmtExcept.Message;
						this.OutputStream.Write(System.Text.Encoding.UTF8.GetByteCount(toWrite));
						this.OutputStream.Write(System.Text.Encoding.UTF8.GetBytes(toWrite));
						this.OutputStream.Flush();
					}
				}
				if (obj is ObFncParameter)
				{
					// The OUT_PARM command is written here. The rest of the message comes from
					// writeToJavaStream, and no Flush is called in this branch.
					this.OutputStream.Write(System.Text.Encoding.UTF8.GetByteCount(OUT_PARM));
					this.OutputStream.Write(System.Text.Encoding.UTF8.GetBytes(OUT_PARM));
					
					((ObFncParameter) obj).writeToJavaStream(this.OutputStream, M_ObApp);
				}
				if (obj is ObRun.ObMain.ObVariableGroupX)
				{
					this.OutputStream.Write(System.Text.Encoding.UTF8.GetByteCount(IN_PARM));
					this.OutputStream.Write(System.Text.Encoding.UTF8.GetBytes(IN_PARM));
					
					((ObRun.ObMain.ObVariableGroupX) obj).writeVariablesToJava(this.OutputStream);
					this.OutputStream.Flush();
				}
			}
			catch (System.Exception e)
			{
				// Every write failure is logged and swallowed, so the caller gets no signal that
				// the message was not sent.
				M_ObApp.logx(ObLog.ERROR, M_ObApp.getResourceString2("MSG_IOExceptionWrite"));
				M_ObApp.WriteStackTracex(e);
			}
		}
		
		/// <summary>
		/// Writes a single marker byte and flushes it; a failure is only written to the trace.
		/// </summary>
		protected override void  sendCSClientInfo()
		{
			try
			{
				((ObSocketStreamBuffered) this).OutputStream.WriteByte(68); // the character 'D' for java cs.
				((ObSocketStreamBuffered) this).OutputStream.Flush();
			}
			catch (System.Exception e)
			{
				M_ObApp.WriteStackTracex(e);
			}
		}
	}
}

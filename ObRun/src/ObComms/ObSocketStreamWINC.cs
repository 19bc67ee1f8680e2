using System;
using System.IO;
using System.Net.Sockets;
using ObRun.ObUtils;
using ObRun.ObMain;
using ObRun.ObEnvironment;
namespace ObRun.ObComms
{
	/// <summary>
	/// Stream for the WINC protocol. Requests arrive as fixed-width, space-padded text fields, each
	/// followed by one separator byte. The function named by a call request is kept so that later
	/// call-data frames can be decoded.
	/// </summary>
	public sealed class ObSocketStreamWINC : ObSocketStreamBuffered
	{
		public static readonly System.String _ObFnc = "_ObFnc";
		private string m_strFunction;
		private string m_strEnv;
		public ObSocketStreamWINC(System.String address, int port, ObApplication obapp):base(address,port, obapp)
		{
		}

		/// <summary> 
		/// create stream without a socket - used for queue handling
		/// </summary>
		public ObSocketStreamWINC():base()
		{
		}

		/// <summary>
		/// Receive an object over WINC. This could be a call object(fcn) or a CallInfo
		/// object used for maintenance calls.
		/// </summary>
		/// <returns>ObFncParameter or ObCallInfo object</returns>
		public override System.Object read()
		{
			try
			{
				// The first 9 bytes hold either an operation keyword or, for call data, the
				// decimal length of the data block that follows.
				sbyte[] operation = readBlock(InputStream, 9);
				if (operation == null)
					return null;
				// Skips the separator byte after the field. Every fixed field below is read the
				// same way, so the reads must stay in this order.
				InputStream.ReadByte();
				string strOperation = ObSupportClass.ToString(operation).ToString();
				if (strOperation.Equals(ObCallInfo.OBCALL_OPEN))
				{
					sbyte[] functionName = readBlock(InputStream, 32); // WINC pads names with spaces to 32.
					if (functionName == null)
						return null;
					InputStream.ReadByte();
					string function = ObSupportClass.ToString(functionName).ToString();
					function = function.Trim();
					ObCallInfo connection = ObCallInfo.createOpenRequest(function);
					// The user id field is 255 bytes plus a separator and is trimmed like the name
					// fields.
					sbyte[] user = readBlock(InputStream, 255);
					if (user == null)
						return null;
					InputStream.ReadByte();
					connection.m_userId = ObSupportClass.ToString(user).ToString().Trim();
					return connection;
				}
				else if (strOperation.Equals(ObCallInfo.OBCALL_CLOSE))
				{
					return ObCallInfo.createCloseRequest();
				}
				else if (strOperation.Equals(ObCallInfo.OBCALL_FUNCTION))
				{
					sbyte[] envrname = readBlock(InputStream, 32); // WINC pads names with spaces to 32.
					if (envrname == null)
						return null;
					InputStream.ReadByte();
					m_strEnv = ObSupportClass.ToString(envrname).ToString();
					m_strEnv = m_strEnv.Trim();

					sbyte[] functionName = readBlock(InputStream, 9); // WINC pads with spaces to 9.
					if (functionName == null)
						return null;
					InputStream.ReadByte();
					// A non-numeric length throws FormatException, which the general handler below
					// turns into a null return.
					int fnclen = System.Int32.Parse(ObSupportClass.ToString(functionName));
					if (fnclen < 0)
						return null;
					sbyte[] fnc = readBlock(InputStream, fnclen);
					if (fnc == null)
						return null;
					m_strFunction = ObSupportClass.ToString(fnc).ToString();
					m_strFunction = m_strFunction.Trim();
					ObCallInfo retObj = new ObCallInfo("");
					retObj.m_operation = ObCallInfo.OBCALL_FUNCTION;
					// The suffix has to match the one added when the function is loaded for a
					// call-data frame. Otherwise the lookup in the call manager would miss.
					retObj.m_functionName = m_strFunction + _ObFnc;//We need to load the _ObFnc to there is no
							//name conflict with the ObRun interface when debugging.
					retObj.m_environment = m_strEnv;
					return retObj;
				}
				else // call data
				{
					try
					{
						// Whatever is not a known keyword is taken as a data length. m_dataLength
						// is also reused by write to size the reply.
						m_dataLength = System.Int32.Parse(strOperation);
					}
					catch (System.FormatException e)
					{
						M_ObApp.WriteStackTracex(e);
						return null;
					}
					if (m_dataLength < 0)
						return null;
					// A short read or closed stream makes readBlock return null, so the frame is
					// dropped rather than half-decoded.
					sbyte[] callbuf = readBlock(InputStream, m_dataLength);
					if (callbuf == null)
						return null;
					// Since the Open was successful the function will already be loaded
					// in the call manager and the returning status already found.
					ObFunction _ObFnc = null;
                    
                    // This relies on m_strFunction from an earlier call request on this stream.
                    // Without one, the lookup is done with only the suffix.
                    _ObFnc = ObFunction.loadFunction(m_strFunction + ObSocketStreamWINC._ObFnc, true, false, M_ObApp.M_ObCallMgr);
					if (_ObFnc == null)
						return null;
					int offset = 0; //The length of one WINC status field(2).
					if ((_ObFnc != null) && (_ObFnc.ReturningStatus != null))
					{
						// The input data starts after a 2-byte status prefix plus the returning
						// status field. For example, a status field with a C length of 4 gives an
						// offset of 6.
						offset = 2 + _ObFnc.ReturningStatus.CLength;
						_ObFnc = null;
					}
					ObVariableGroupX input = ObFncParameter.getGroup(m_strFunction, true, M_ObApp);
					if (input == null)
						return null;
					ObVariableGroupX outPut = ObFncParameter.getGroup(m_strFunction, false, M_ObApp);
					if (outPut == null)
						return null;
					input.readVariablesFromWINC(callbuf, offset, M_ClientEncoding);
					return new ObFncParameter((ObFunction)null, input, outPut, m_strEnv);
				}
			}
			catch (System.ObjectDisposedException e)
			{
				// An ObjectDisposedException means the stream was closed under the reader, so it
				// is logged as corruption. All failures return null.
				M_ObApp.logx(ObLog.ERROR, M_ObApp.getResourceString2("MSG_StreamCorruption"));
				M_ObApp.handleExceptionx(e);
				return null;
			}
			catch (System.IO.IOException e)
			{
				M_ObApp.logx(ObLog.ERROR, M_ObApp.getResourceString2("MSG_IOExceptionRead"));
				M_ObApp.handleExceptionx(e);
				return null;
			}
			catch (System.Exception e)
			{
				M_ObApp.handleExceptionx(e);
				return null;
			}
		}

		// Reads length bytes off a socket in pieces, so memory grows only with the data received.
		private sbyte[] readBlock(BufferedStream stream, int length)
		{
			MemoryStream received = new MemoryStream();
			// The chunk is at most 8192 bytes. A length of 0 gives an empty chunk, skips the loop
			// and returns an empty array.
			byte[] chunk = new byte[Math.Min(length, 8192)];
			while (received.Length < length)
			{
				// Each read asks only for what is still missing, so bytes of the next frame are
				// never consumed.
				int bytesread = stream.Read(chunk, 0, (int)Math.Min(chunk.Length, length - received.Length));
				if (bytesread <= 0)
					return null;
				received.Write(chunk, 0, bytesread);
			}
			sbyte[] target = new sbyte[length];
			Buffer.BlockCopy(received.ToArray(), 0, target, 0, length);
			return target;
		}

		// Reads off a socket and moves the bytes to a sbyte array.
		public void readStream(BufferedStream stream, int start, int length, sbyte[] source)
		{
			try
			{
				byte[] target = new byte[length];
				int bytesread = stream.Read(target, 0, length);
				// Bytes are copied into source starting at start. The method recurses until length
				// bytes arrive or a read returns 0, and at 0 it stops silently with source partly
				// filled.
				for (int i = start; i < bytesread + start; i++)
					source[i] = (sbyte)target[i - start];
				if (bytesread > 0 && bytesread < length)
					readStream(stream, (bytesread + start), (length - bytesread), source);
			}
			catch (System.Exception e)
			{
				M_ObApp.handleExceptionx(e);
			}
		}
		/// <summary>
		/// Send an object over <socket> by writing directly to the stream.
		/// This could either be a ObCallInfo or a ObFncParameter.
		/// </summary>
		/// <param name="object">ObCallInfo or ObFncParameter object</param>
        override public void write(System.Object obj)
		{
			try
			{
				// Everything is sent as a String in WINC- converted at the far end.
				if (obj is ObCallInfo)
				{
					// A successful open is answered with a single zero byte.
					if (((ObCallInfo)obj).m_operation.Equals(ObCallInfo.OBCALL_OPEN) && ((ObCallInfo)obj).m_rmtExcept == null)
					{
						OutputStream.WriteByte(0); //Send response to possible Janus 'Check DLCO'.
						OutputStream.Flush();
					}
					// A successful close sends nothing back.
					if (((ObCallInfo)obj).m_operation.Equals(ObCallInfo.OBCALL_CLOSE) && ((ObCallInfo)obj).m_rmtExcept == null)
					{
						return; //No reply to DLCO.
					}
					// An error on any ObCallInfo is sent as its text in the client encoding, ended
					// by a zero byte.
					if (((ObCallInfo)obj).m_rmtExcept != null)
					{
						string msgStr = ((ObCallInfo)obj).m_rmtExcept.ToString();
						byte[] msgBuf = M_ClientEncoding.GetBytes(msgStr);
						OutputStream.Write(msgBuf, 0, msgBuf.Length);
						OutputStream.WriteByte(0);
						OutputStream.Flush();
						return;
					}
				}
				else if (obj is ObFncParameter)
				{
					((ObFncParameter)obj).writeToWINCStream(OutputStream, m_dataLength, M_ClientEncoding, M_ObApp);
				}
			}
			catch (System.Exception e)
			{
				M_ObApp.logx(ObLog.ERROR, M_ObApp.getResourceString2("MSG_IOExceptionWrite"));
				M_ObApp.handleExceptionx(e);
			}
		}
	}
}

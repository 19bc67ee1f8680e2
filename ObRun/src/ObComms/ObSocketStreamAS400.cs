/*
 * Runs a request/response exchange with an AS400 host over TCP. It signs on with EBCDIC text,
 * sends 76-byte call headers and raw parameter bytes, and reads the replies back. The first byte
 * the host sends during open picks the mode. In single-port mode every reply on the one connection
 * starts with a status byte. In two-port mode the host connects back to two local listeners: one
 * carries data and one carries error text, and each is read by its own background thread. Those
 * threads share m_byteArray and m_errString with read. Calls must come in this order: write an
 * open call, then a function call, then raw bytes, then read.
 */
using System;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.IO;
using ObRun.ObMain;
using ObRun.ObUtils;
using ObRun.ObEnvironment;

namespace ObRun.ObComms
{
	public sealed class ObSocketStreamAS400:ObSocketStreamBuffered
	{
		
		
		/// <summary>
		/// Used only for the sign-on record; call headers and the local address go through
		/// m_encoding.
		/// </summary>
		public static readonly System.Text.Encoding Cp037 = System.Text.Encoding.GetEncoding("IBM037");
		/// <summary>
		/// Marker where write cuts the function name to get the program name: for example
		/// "Abc_ObFnc" gives "ABC".
		/// </summary>
		public static readonly System.String _ObFnc = "_ObFnc";
		public static readonly System.String ObAS400SocketStream_SUPPORTED = "SUPPORTED";
		public static readonly char ObAS400SocketStream_Space = ' ';
		public static readonly System.String TenBlanks = "          ";
		
		/// <summary>
		/// Consumes one reply from InputStream, so it must be read exactly where the host sends a
		/// status. A zero first byte means success. Any other first byte starts error text that
		/// runs up to a zero byte or end of stream. Only the first 1024 bytes of that text are
		/// kept, but all of it is consumed so the stream stays aligned. On an exception it returns
		/// false without setting m_errString.
		/// </summary>
		internal bool StatusOK
		{
			get
			{
				
				byte[] statusAS400ByteArray = new byte[1024];
				bool isResultOK;
				
				try
				{
					
					statusAS400ByteArray[0] = (byte)(InputStream.ReadByte());
					
					if (statusAS400ByteArray[0] == 0)
					{
						return true;
					}
					
					int arrayIndex = 1;
					int iByte;
					while ((iByte = InputStream.ReadByte()) > 0)
					{
						
						if (arrayIndex < statusAS400ByteArray.Length)
						{
							statusAS400ByteArray[arrayIndex] = (byte) iByte;
							arrayIndex++;
						}
					}
					
					// Decodes the whole 1024-byte buffer, including the unfilled zero tail, before
					// trimming.
					m_errString = m_encoding.GetString(statusAS400ByteArray).Trim();
					
					isResultOK = false;
				}
				catch (System.Exception err)
				{
					
					M_ObApp.WriteStackTracex(err);
					isResultOK = false;
				}
				
				return isResultOK;
			}
			
		}
		/// <summary>
		/// When set before open, the sign-on record carries this value where the two NUL characters
		/// would otherwise go.
		/// </summary>
		public System.String NewPassword
		{
			set
			{
				m_newPassword = value;
			}
			
		}
		private System.String m_newPassword = null;
		/// <summary>
		/// Listener for the error connection the host opens back in two-port mode; port 0 lets the
		/// OS pick the port.
		/// </summary>
		internal System.Net.Sockets.TcpListener m_errorSocket = null;
		internal System.Net.Sockets.TcpListener m_dataSocket = null;
		private ObAS400CallInfo m_as400Call = null;
		/// <summary>
		/// Connection accepted from m_errorSocket; m_errorStream and the error thread read from it.
		/// </summary>
		internal System.Net.Sockets.TcpClient m_errSocket = null;
		internal AS400DataReading m_dataReadThread = null;
		internal AS400ErrorHandling m_errorThread = null;
		/// <summary>
		/// Target buffer for the current read. In two-port mode the data thread fills it in place,
		/// so read must create it before starting that thread.
		/// </summary>
		internal byte[] m_byteArray = null;
		internal ObEBCDICEncoding m_encoding = null;
		internal System.IO.BufferedStream m_errorStream = null;
		/// <summary>
		/// Decided by the first byte received during open: zero selects single-port mode.
		/// </summary>
		internal bool m_singlePort = false;
		private System.String m_strFunction;
		private System.String m_location;
		private System.String m_user;
		private System.String m_password;
		private System.String m_jobDescription;
		private System.String m_jobDescriptionLibrary;
		private System.String m_errorPort;
		private System.String m_dataPort;
		
		
		/// <summary>
		/// Prepares fixed-width sign-on fields: the user is uppercased and padded to 10, and the
		/// password is padded to 128. The location's job description is split at '/' into library
		/// and name, each padded to 10 and uppercased. For example "LIB/JOBD" gives library "LIB"
		/// and name "JOBD", both padded with blanks. Without a slash the library is left blank.
		/// </summary>
		public ObSocketStreamAS400(System.String address, int port, ObEBCDICEncoding encoding, System.String user, System.String password, System.String location, ObApplication obapp):base(address, port, obapp)
		{
			
			m_encoding = encoding;
			m_user = ObSupportClass.createFixLengthString(user.ToUpper(), 10);
			m_password = ObSupportClass.createFixLengthString(password, 128);
			m_location = location;
			M_ObApp = obapp;

			Plex.Common.Configuration.LocationSettings ls = M_ObApp.getLocationSettings(m_location);
			System.String jobDescription = ls.JobDescription;
			if (jobDescription.IndexOf('/') < 0)
			{
				m_jobDescription = ObSupportClass.createFixLengthString(jobDescription, 10).ToUpper();
				m_jobDescriptionLibrary = "         ";
			}
			else
			{
				m_jobDescriptionLibrary = ObSupportClass.createFixLengthString(jobDescription.Substring(0, jobDescription.IndexOf('/')), 10).ToUpper();
				m_jobDescription = ObSupportClass.createFixLengthString(jobDescription.Substring(jobDescription.IndexOf('/') + 1), 10).ToUpper();
			}
		}
		/// <summary>
		/// Leaves every field null, so open cannot sign on through an instance built this way.
		/// </summary>
		public ObSocketStreamAS400()
		{
		}
		
		/// <summary>
		/// Returns a byte[] of length 1, not a single byte.
		/// </summary>
		public  override System.Object read()
		{
			return read(1);
		}
		
		/// <summary>
		/// Locks the instance for the whole read. In single-port mode a zero status byte is
		/// followed by data, read until length bytes arrive or the stream ends. A short read leaves
		/// trailing zeros in the buffer. A non-zero status means error text follows, which is
		/// logged, and an empty array is returned. In two-port mode a data thread fills m_byteArray
		/// while this method polls until the thread ends. If the error thread set m_errString
		/// meanwhile, the text is logged and an empty array is returned.
		/// </summary>
		public  byte[] read(int length)
		{
			lock(this)
			{
				m_byteArray = new byte[length];
				
				try
				{
					
					if (m_singlePort)
					{
						byte check = (byte) (InputStream.ReadByte());
						if (check == 0)
						{
							int l = 0;
							int lastread = 0;
							while (l < length)
							{
								byte[] bytes = new byte[length - l];
								lastread = InputStream.Read(bytes, 0, bytes.Length);
								if (lastread <= 0)
									break;
								Array.Copy(bytes, 0, m_byteArray, l, lastread);
								l += lastread;
							}
						}
						else
						{
							
							byte[] errAS400ByteArray = new byte[1024];
							int arrayIndex = 0;
							int iByte;
							while ((iByte = InputStream.ReadByte()) > 0)
							{
								if (arrayIndex < errAS400ByteArray.Length)
								{
									errAS400ByteArray[arrayIndex] = (byte) iByte;
									arrayIndex++;
								}
							}
							m_errString = m_encoding.GetString(errAS400ByteArray).Trim();
							M_ObApp.logx(ObLog.ERROR, m_errString);
							m_errString = null;
							m_byteArray = new byte[0];
							return m_byteArray;
						}
					}
					else
					{
						m_dataReadThread = new AS400DataReading(this);
						m_dataReadThread.Instance.Start();
						while (m_dataReadThread != null && m_dataReadThread.Instance.IsAlive)
						{
							// 1,000,000 ticks is 100 milliseconds between checks on the data
							// thread.
							System.Threading.Thread.Sleep(new TimeSpan(1000000L));
						}
						if (m_errString != null || m_dataReadThread == null)
						{
							M_ObApp.logx(ObLog.ERROR, m_errString);
							m_errString = null;
							m_byteArray = new byte[0];
							return m_byteArray;
						}
					}
					return m_byteArray;
				}
				catch (System.Exception err)
				{
					
					M_ObApp.handleExceptionx(err);
					
				}
				
				return m_byteArray;
			}
		}
		/// <summary>
		/// Both lengths are zero, so a raw byte array writes nothing and a function call sends zero
		/// lengths in its header.
		/// </summary>
		public override void  write(System.Object obj)
		{
			
			write(obj, 0L, 0L);
		}
		
		/// <summary>
		/// Chooses the action from the ObCallInfo operation; any other object is treated as raw
		/// bytes. m_errString is cleared first so a later read only sees errors from this exchange.
		/// </summary>
		public void write(System.Object obj, long inputLength, long ioLength)
		{
			lock(this)
			{
				m_errString = null;
				System.String operation = "";
				if (obj is ObCallInfo)
					operation = ((ObCallInfo) obj).m_operation;
				try
				{
					
					if (operation.Equals(ObCallInfo.OBCALL_OPEN))
					{
						
						byte supported = (byte) (InputStream.ReadByte());
						
						if (supported == 0)
							m_singlePort = true;
						else
							m_singlePort = false;
						
						// With no library this yields "/" plus the padded name, because the
						// library is trimmed to empty.
						System.String jobDesc = m_jobDescriptionLibrary.Trim() + '/' + m_jobDescription;
						
						if (m_newPassword == null)
						{
							// The count passed is fixed at 700 bytes.
							OutputStream.Write(Cp037.GetBytes(TenBlanks + ObCommonValue.PlexVersion4digit + "40000" + m_user + m_password + "\0\0" + ObSupportClass.createFixLengthString(jobDesc, 29)), 0, 700);
						}
						else
						{
							byte[] newPasswordArray = null;
							newPasswordArray = Cp037.GetBytes(m_newPassword);
							// The new password replaces the two NUL characters, so the count is
							// 700 minus 2 plus the new password's length.
							OutputStream.Write(Cp037.GetBytes(TenBlanks + ObCommonValue.PlexVersion4digit + "40000" + m_user + m_password + m_newPassword + ObSupportClass.createFixLengthString(jobDesc, 29)), 0, (669 + newPasswordArray.Length + 29));
						}
						
						OutputStream.Flush();
						// On failure m_errString holds the host's text and the open ends here.
						if (!StatusOK)
							return ;
						
						if (!m_singlePort)
						{
							
							// Two-port mode: sends the local address as a 50-character field, then
							// each listener's port as a 10-character field, then waits for a
							// status.
							System.Net.IPAddress host = Dns.Resolve(Dns.GetHostName()).AddressList[0];
							System.String hostAddress = host.ToString();
							OutputStream.Write(m_encoding.GetBytes(ObSupportClass.createFixLengthString(hostAddress, 50)), 0, 50);
							
							System.Net.Sockets.TcpListener errorServerSocket = new System.Net.Sockets.TcpListener(0);
							errorServerSocket.Start();
							m_errorSocket = errorServerSocket;
							
							System.Net.Sockets.TcpListener dataServerSocket = new System.Net.Sockets.TcpListener(0);
							dataServerSocket.Start();
							m_dataSocket = dataServerSocket;
							
							m_errorPort = System.Convert.ToString(((System.Net.IPEndPoint) m_errorSocket.LocalEndpoint).Port);
							m_dataPort = System.Convert.ToString(((System.Net.IPEndPoint) m_dataSocket.LocalEndpoint).Port);
							OutputStream.Write(m_encoding.GetBytes(ObSupportClass.createFixLengthString(m_errorPort, 10)), 0, 10);
							OutputStream.Flush();
							OutputStream.Write(m_encoding.GetBytes(ObSupportClass.createFixLengthString(m_dataPort, 10)), 0, 10);
							OutputStream.Flush();
							
							if (!StatusOK)
								return ;
							
							// The original connection is dropped. Both streams are rebuilt from
							// the data connection the host opens back.
							M_TcpClient.Close();
							M_TcpClient = null;
							OutputStream = null;

							// Accepts the error connection first and the data connection second;
							// each call blocks until the host connects.
							m_errSocket = m_errorSocket.AcceptTcpClient();
							M_TcpClient = m_dataSocket.AcceptTcpClient();
							
							OutputStream = new BufferedStream(M_TcpClient.GetStream());
							InputStream = new BufferedStream(M_TcpClient.GetStream());
							m_errorStream = new BufferedStream(m_errSocket.GetStream());
							
							// Started only after m_errorStream exists, since its loop reads that
							// stream straight away.
							m_errorThread = new AS400ErrorHandling(this);
							m_errorThread.Instance.Start();
						}
						else
						{
							
							// Single-port mode still expects a second status after the sign-on
							// status.
							if (!StatusOK)
								return ;
						}
					}
					else
					{
						
						if (operation.Equals(ObCallInfo.OBCALL_CLOSE))
						{
							return ;
						}
						else if (operation.Equals(ObCallInfo.OBCALL_FUNCTION))
						{
							
							// Streams are recreated from M_TcpClient if null. The program name
							// replaces the default from the constructor, ioLength becomes the
							// parameter length, and inputLength becomes the input length.
							m_as400Call = new ObAS400CallInfo(this);							
							if (OutputStream == null)
							{
								OutputStream = new BufferedStream(M_TcpClient.GetStream());
							}

							if (InputStream == null)
								InputStream = new BufferedStream(M_TcpClient.GetStream());
							
							m_as400Call.m_program = ((ObCallInfo) obj).m_functionName.Substring(0, ((ObCallInfo) obj).m_functionName.IndexOf(_ObFnc)).ToUpper();
							m_as400Call.m_paramLen = (int) ioLength;
							m_as400Call.m_inputLen = (int) inputLength;
							if (OutputStream != null)
							{
								byte[] b = m_as400Call.ConverttoEBCDICBytesArray();
								OutputStream.Write(b, 0, b.Length);
								OutputStream.Flush();
							}
						}
						else
						{
							
							// Here obj is cast to byte[], and only its first inputLength bytes are
							// sent.
							if (OutputStream != null)
							{
								OutputStream.Write((byte[]) obj, 0, (int) inputLength);
								OutputStream.Flush();
							}
						}
					}
				}
				catch (System.ObjectDisposedException err)
				{
					M_ObApp.logx(ObLog.ERROR, M_ObApp.getResourceString2("MSG_StreamCorruption"));
					M_ObApp.handleExceptionx(err);
				}
				catch (System.IO.IOException err)
				{
					
					M_ObApp.logx(ObLog.ERROR, M_ObApp.getResourceString2("MSG_IOExceptionRead"));
					M_ObApp.handleExceptionx(err);
				}
				catch (System.Exception err)
				{
					
					M_ObApp.handleExceptionx(err);
				}
			}
		}
		/// <summary>
		/// Interrupts the error thread, closes its stream, then closes the accepted error socket.
		/// Every exception is swallowed, including one raised when the socket was never opened in
		/// single-port mode.
		/// </summary>
		public void  closeErrorSocket()
		{
			lock (this)
			{
				try
				{
					if (m_errorThread != null)
					{
						m_errorThread.Instance.Interrupt();
						m_errorStream.Close();
					}
					m_errSocket.Close();
					m_errSocket = null;
				}
				catch (System.Exception)
				{
					// ignore as we are closing this stream 
				}
			}
		}
		
		private class ObAS400CallInfo
		{
			private ObSocketStreamAS400 m_obas400socketsteram;
			internal System.String m_program;
			internal System.String m_programLib;
			internal int m_operation;
			internal int m_paramLen;
			internal System.String m_userId;
			internal System.String m_jobd;
			internal System.String m_jobdLib;
			internal short m_versionInfo;
			internal short m_version;
			internal short m_release;
			internal short m_level;
			internal short m_fixLevel;
			internal short m_debugBuild;
			internal System.String m_padding;
			internal int m_inputLen;
			
			
			public ObSocketStreamAS400 M_ObAS400SocketStream
			{
				get
				{
					return m_obas400socketsteram;
				}
				
			}
			/// <summary>
			/// Reads version digits by position from the application's version string. For
			/// "X1234567", versionInfo is 1, version 2, release 3, level 4 and fixLevel 567.
			/// </summary>
			public ObAS400CallInfo(ObSocketStreamAS400 obas400socketsteram)
			{
				
				m_obas400socketsteram = obas400socketsteram;
				m_program = ObSupportClass.createFixLengthString(M_ObAS400SocketStream.m_strFunction, 10).ToUpper();
				m_programLib = ObSupportClass.createFixLengthString("", 10).ToUpper();
				m_operation = 0x00000001;
				m_paramLen = 0;
				m_userId = M_ObAS400SocketStream.m_user;
				m_jobd = M_ObAS400SocketStream.m_jobDescription;
				m_jobdLib = M_ObAS400SocketStream.m_jobDescriptionLibrary;
				System.String versionS = obas400socketsteram.M_ObApp.M_ObVersionInfo.getVersionString();
				m_versionInfo = System.Int16.Parse(versionS.Substring(1, 1));
				m_version = System.Int16.Parse(versionS.Substring(2, 1));
				m_release = System.Int16.Parse(versionS.Substring(3, 1));
				m_level = System.Int16.Parse(versionS.Substring(4, 1));
				m_fixLevel = System.Int16.Parse(versionS.Substring(5, 3));
				m_debugBuild = 0;
				m_padding = ObSocketStreamAS400.ObAS400SocketStream_Space + "" + ObSocketStreamAS400.ObAS400SocketStream_Space;
				m_inputLen = 0;
			}
			/// <summary>
			/// Builds the fixed 76-byte header from these fields. Bytes 0–9 hold the program and
			/// 10–19 its library. Bytes 20–23 hold the operation and 24–27 the parameter length.
			/// Bytes 28–37 hold the user, 38–47 the job description and 48–57 its library. Bytes
			/// 58–69 hold six 16-bit version fields, 70–71 two spaces, and 72–75 the input length.
			/// The text fields depend on each padded value encoding to exactly its width in bytes.
			/// </summary>
			public byte[] ConverttoEBCDICBytesArray()
			{
				byte[] tempByteArray = new byte[76];
				byte[] b = M_ObAS400SocketStream.m_encoding.GetBytes(m_program);
				int i = 0;
				for (; i < b.Length; i++)
					tempByteArray[i] = b[i];
				b = M_ObAS400SocketStream.m_encoding.GetBytes(m_programLib);
				i = 0;
				int j = 10;
				for (; i < b.Length; i++, j++)
					tempByteArray[j] = b[i];
				// Integers are written most significant byte first; a parameter length of 300
				// (0x12C) becomes 00 00 01 2C.
				tempByteArray[20] = (byte) ((ObSupportClass.URShift(m_operation, 24)) & 0xFF);
				tempByteArray[21] = (byte) ((ObSupportClass.URShift(m_operation, 16)) & 0xFF);
				tempByteArray[22] = (byte) ((ObSupportClass.URShift(m_operation, 8)) & 0xFF);
				tempByteArray[23] = (byte) ((ObSupportClass.URShift(m_operation, 0)) & 0xFF);
				tempByteArray[24] = (byte) ((ObSupportClass.URShift(m_paramLen, 24)) & 0xFF);
				tempByteArray[25] = (byte) ((ObSupportClass.URShift(m_paramLen, 16)) & 0xFF);
				tempByteArray[26] = (byte) ((ObSupportClass.URShift(m_paramLen, 8)) & 0xFF);
				tempByteArray[27] = (byte) ((ObSupportClass.URShift(m_paramLen, 0)) & 0xFF);
				b = M_ObAS400SocketStream.m_encoding.GetBytes(m_userId);
				i = 0;
				j = 28;
				for (; i < b.Length; i++, j++)
					tempByteArray[j] = b[i];
				b = M_ObAS400SocketStream.m_encoding.GetBytes(m_jobd);
				i = 0;
				j = 38;
				for (; i < b.Length; i++, j++)
					tempByteArray[j] = b[i];
				b = M_ObAS400SocketStream.m_encoding.GetBytes(m_jobdLib);
				i = 0;
				j = 48;
				for (; i < b.Length; i++, j++)
					tempByteArray[j] = b[i];
				tempByteArray[58] = (byte) ((ObSupportClass.URShift(m_versionInfo, 8)) & 0xFF);
				tempByteArray[59] = (byte) ((ObSupportClass.URShift(m_versionInfo, 0)) & 0xFF);
				tempByteArray[60] = (byte) ((ObSupportClass.URShift(m_version, 8)) & 0xFF);
				tempByteArray[61] = (byte) ((ObSupportClass.URShift(m_version, 0)) & 0xFF);
				tempByteArray[62] = (byte) ((ObSupportClass.URShift(m_release, 8)) & 0xFF);
				tempByteArray[63] = (byte) ((ObSupportClass.URShift(m_release, 0)) & 0xFF);
				tempByteArray[64] = (byte) ((ObSupportClass.URShift(m_level, 8)) & 0xFF);
				tempByteArray[65] = (byte) ((ObSupportClass.URShift(m_level, 0)) & 0xFF);
				tempByteArray[66] = (byte) ((ObSupportClass.URShift(m_fixLevel, 8)) & 0xFF);
				tempByteArray[67] = (byte) ((ObSupportClass.URShift(m_fixLevel, 0)) & 0xFF);
				tempByteArray[68] = (byte) ((ObSupportClass.URShift(m_debugBuild, 8)) & 0xFF);
				tempByteArray[69] = (byte) ((ObSupportClass.URShift(m_debugBuild, 0)) & 0xFF);
				b = M_ObAS400SocketStream.m_encoding.GetBytes(m_padding);
				i = 0;
				j = 70;
				for (; i < b.Length; i++, j++)
					tempByteArray[j] = b[i];
				
				tempByteArray[72] = (byte) ((ObSupportClass.URShift(m_inputLen, 24)) & 0xFF);
				tempByteArray[73] = (byte) ((ObSupportClass.URShift(m_inputLen, 16)) & 0xFF);
				tempByteArray[74] = (byte) ((ObSupportClass.URShift(m_inputLen, 8)) & 0xFF);
				tempByteArray[75] = (byte) ((ObSupportClass.URShift(m_inputLen, 0)) & 0xFF);
				
				return tempByteArray;
			}
		}

		#region ObSocketStreamAS400_AS400ErrorHandling

		/// <summary>
		/// Background reader for the error connection in two-port mode. Its thread is created in
		/// the constructor and started by write during open.
		/// </summary>
		internal class AS400ErrorHandling
		{
			public System.Threading.Thread Instance
			{
				get
				{
					return m_ThreadField;
				}
				set
				{
					m_ThreadField = value;
				}
			}
			public ObSocketStreamAS400 M_ObAS400SocketStream
			{
				get
				{
					return m_ObAS400SocketStream;
				}
				
			}
			private System.Threading.Thread m_ThreadField;
			private ObSocketStreamAS400 m_ObAS400SocketStream;

			public AS400ErrorHandling(ObSocketStreamAS400 obas400socketsteram)
            {

                m_ThreadField = new System.Threading.Thread(new System.Threading.ThreadStart(Run));
				m_ObAS400SocketStream = obas400socketsteram;
			}

			/// <summary>
			/// Reads zero-terminated messages, keeping at most 1024 bytes of each, until the stream
			/// ends or an exception occurs. For each message it stores the text in m_errString and
			/// interrupts the data thread. It then closes the main streams, so a blocked data read
			/// fails and read sees the error. After closing those streams the next pass usually
			/// throws and ends the thread.
			/// </summary>
			public void  Run()
			{
				byte[] errAS400ByteArray = new byte[1024];//buffer size
				
				while (true)
				{
					
					try
					{
						int arrayIndex = 0;
						int iByte;
						while ((iByte = M_ObAS400SocketStream.m_errorStream.ReadByte()) > 0)
						{
							
							if (arrayIndex < errAS400ByteArray.Length)
							{
								errAS400ByteArray[arrayIndex] = (byte) iByte;
								arrayIndex++;
							}
						}
						// A negative value means the error connection reached end of stream, so
						// the thread exits quietly.
						if (iByte < 0)
							return ;
						
						M_ObAS400SocketStream.m_errString = M_ObAS400SocketStream.m_encoding.GetString(errAS400ByteArray).Trim();
						
						M_ObAS400SocketStream.m_dataReadThread.Instance.Interrupt();
						
						M_ObAS400SocketStream.OutputStream.Close();
						M_ObAS400SocketStream.InputStream.Close();
					}
					catch (System.Exception)
					{
						return ;
					}
				}
			}
		}
		
		#endregion
		
		#region ObSocketStreamAS400_AS400DataReading
		
		/// <summary>
		/// One-shot reader that fills m_byteArray from InputStream in two-port mode; read creates a
		/// new instance for each call.
		/// </summary>
		internal class AS400DataReading
		{
			public System.Threading.Thread Instance
			{
				get
				{
					return m_ThreadField;
				}
				set
				{
					m_ThreadField = value;
				}
			}
			public ObSocketStreamAS400 M_ObAS400SocketStream
			{
				get
				{
					return m_ObAS400SocketStream;
				}
				
			}
			private System.Threading.Thread m_ThreadField;
			private ObSocketStreamAS400 m_ObAS400SocketStream;

			public AS400DataReading(ObSocketStreamAS400 m_obas400socketstream)
            {

                m_ThreadField = new System.Threading.Thread(new System.Threading.ThreadStart(Run));
				m_ObAS400SocketStream = m_obas400socketstream;
			}
			/// <summary>
			/// Reads until the buffer is full or the stream ends. Exceptions are swallowed, since
			/// read only waits for the thread to end and then checks m_errString.
			/// </summary>
			public void  Run()
			{
				try
				{
					byte[] data = M_ObAS400SocketStream.m_byteArray;
					int total = 0;
					int lastread;
					while (total < data.Length && (lastread = M_ObAS400SocketStream.InputStream.Read(data, total, data.Length - total)) > 0)
						total += lastread;
				}
				catch (System.Exception)
				{
				}
			}
		}
		#endregion
	}
}

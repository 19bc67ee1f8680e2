namespace ObRun.ObComms
{
	using System;
	using System.Net;
	using ObRun.ObMain;
	using ObRun.ObEnvironment;
	using ObRun.ObRTTypes;
	using ObRun.ObUtils;
	using Plex.Common.Configuration;
	
	/// <summary>  The AS400 connection is a long lived connection until the PLX is stopped, therefore when a call is made, the connection
	/// already established from the previous allocate() call, is immediately used. Since the AS400 simulation is rather new in relation
	/// to the JAVA server simulation, some decisions had to be made to be able to test the PLX with an AS400.
	/// 
	/// <p>
	/// The first decision was to replace the LONG data type with a long array, as the PLX has been expecting a LONG object wheareas the AS400
	/// simulation has no such data type and is expecting a long array object instead.
	/// 
	/// </p>
	/// </summary>
	/// <seealso cref="ObRun.ObComms.ObConversation">
	/// </seealso>
	public sealed class ObConversationAS400:ObConversation
	{
		public bool LoginInformation
		{
			get
			{
				// for the time being forget about deffered logins as we need the password immediately.
				return true;
			}
			
		}
		
		public int ChangePasswordInformation
		{
			get
			{
				return 1;
			}
			
		}
		public static int m_encryptBufferSize = 320;
		public static int m_encryptedAS400Size = 160;

		public static readonly char USER = 'U';
		public static readonly char COMPUTER = 'C';
		public static readonly char USER_AND_COMPUTER = 'B';
		public static readonly char NONE = 'N';
		
		private string m_userId;
		private string m_password;
		private string m_strencoding;
		private ObEBCDICEncoding m_encoding;
		private System.String m_tempPassword;
		private bool m_forceLoginDialog = false;
		
		
		private byte[] m_offsets = null;
		private sbyte[] m_encryptText = null;
		private int m_offsetPosition = 0;
		
		private char m_extraEncryption = NONE;


		private bool m_restepassword = false;
		
		public static readonly System.String ObAS400SocketStream_YES = "YES";
		public static readonly System.String ObAS400SocketStream_API = "API";
		
		public static readonly System.String CPF22E2 = "CPF22E2";
		public static readonly System.String CPF22E4 = "CPF22E4";
		public static readonly System.String CPF2204 = "CPF2204";
		public static readonly System.String CPD2356 = "CPD2356";
		
		public ObConversationAS400(System.String location, System.String remoteSystem, ObApplication obapp):base(location, remoteSystem, obapp, 2)
		{
			// Apart from for allocate(), almost everything is done here so when a call is made
			// minimal amount of information is needed at that point.
			LocationSettings locsettings = M_ObApp.getLocationSettings(location);
			m_userId = locsettings.User;
			m_password = locsettings.Password;
			m_strencoding = locsettings.Encoding;
			Port = locsettings.Port;
			SecureConnection = locsettings.SecureConnection;
			
			setEBCDICencoding();
			
			switch (locsettings.AdditionalEncryption)
			{
				case Plex.Common.Configuration.SystemiEncryptionLevel.Computer: m_extraEncryption = COMPUTER; break;
				
				case Plex.Common.Configuration.SystemiEncryptionLevel.User: m_extraEncryption = USER; break;
				
				case Plex.Common.Configuration.SystemiEncryptionLevel.UserAndComputer: m_extraEncryption = USER_AND_COMPUTER; break;
				
				default: m_extraEncryption = NONE; break ;
				
			}
			
			// Setup the call information building block (with no call information so we only need
			// to add whether it is a close connection or call request.
			CallInfo = ObCallInfo.createOpenRequest("");
		}
		
		/// <summary>  <p>
		/// The allocate() method sends an open request to the simulated AS400 server and receives a true or false value
		/// which determines the outcome of the action. This method is a little more complex than the JAVA version, in that
		/// the first thing to check is whether the connection has been created or not. If it has, then it doesn't bother
		/// to create a new one. Loginformation and encryption of the password is also required to create this connection.
		/// </p>
		/// </summary>
		/// <returns> 		     true if the connection opened correctly and false if not.
		/// 		
		/// </returns>
		public override bool allocate()
		{
			lock (this)
			{
				if (Allocated == true)
					return true;
				
				// Normally, the socket connection on the AS400 is long lived, so there is no new/deallocate()
				// necessary - unless the connection dies without OBR noticing it. Therefore we need to do this
				// extra check
				if (m_socket != null)
					Allocated = m_socket.connectTcpClient(SecureConnection, Location);
				else
				{
					if (SystemName == null || SystemName.Length < 1 || m_userId == null || m_userId.Length < 1 || m_password == null || m_password.Length < 1 || m_forceLoginDialog == true)
					{
						bool btmp = LoginInformation;
						if (btmp == false || m_password == null)
							return false;
					}
					
					if (m_password.Length < 129)
					{
						// A plain password is packed into a much longer string of hex encoded bytes and offsets.
						// Only passwords shorter than 129 characters are treated as plain passwords.
						encryptPassword(m_password);
						
						// Adding addition security information to make it even harder to decrypt this password
						encryptWithExtra();

						m_password = createLongString(m_encryptBufferSize);
						LocationSettings locsettings = M_ObApp.getLocationSettings(Location);
						locsettings.Password = m_password;

						int len = m_password.Length;
					}


					if (m_offsets == null || m_encryptText == null)
					{
						splitLongString();
					}
					
					// If the extra encryption is validateded then make the socket connection on the AS400.
					// Otherwise, force a connection not allowed message.
					if (validateExtraEncryption() == false)
					{
						M_ObApp.logx(ObLog.ERROR, M_ObApp.getResourceString2("MSG_SavedPasswordNotForYou")); //NOT LOCALIZABLE
						m_forceLoginDialog = true;
						m_password = ""; // the password isn't (technically) correct anymore so we blow it away
						return false;
					}					  
					else
					{
						m_socket = new ObSocketStreamAS400(SystemName, Port, m_encoding, m_userId, createLongString(m_encryptedAS400Size), Location, M_ObApp);
						Allocated = m_socket.connectTcpClient(SecureConnection, Location);
					}
				}
				
				if (!Allocated)
				{
					M_ObApp.logx(ObLog.ERROR, M_ObApp.getResourceString2("MSG_NotStartRemote")); //NOT LOCALIZABLE
					return false;
				}


				if (openRequest() == false)
					return false;

				if (CallInfo.m_rmtExcept != null )
				{
					M_ObApp.WriteStackTracex(CallInfo.m_rmtExcept);
					return false;
				}

				return Allocated;
			}
			
		}
		
		
		/// <summary>  <p>
		/// The openRequest() method sends an open request over the socket connection and handles the errors reported by
		/// the AS400, such as an expired password or an unknown user.
		/// </p>
		/// </summary>
		/// <returns> 		     true if the open request was accepted and false if not.
		/// 		
		/// </returns>
		public bool openRequest()
		{
			lock (this)
			{
				CallInfo = ObCallInfo.createOpenRequest("");
				try
				{
					m_socket.write(CallInfo);
					// No reason to read using ObCallInfo 

					if (m_socket.m_errString != null)
					{
						// Something happened here (presumably exception), write it to the logfile
						M_ObApp.logx(ObLog.ERROR, m_socket.m_errString);
						if (m_socket.m_errString.Length > 7 && (System.String.CompareOrdinal(m_socket.m_errString.Substring(0, 7), CPF22E4) == 0 || System.String.CompareOrdinal(m_socket.m_errString.Substring(0, 7), CPD2356) == 0))
						{
							// CPF22E4 password has expired   CPD2356 password is changing
							int btmp = 2;
							while (btmp == 2)
							{
								btmp = ChangePasswordInformation;
								Allocated = false;
								if (btmp == 1)
									return false;
								
								
								allocate(); // recursive !?!
							}
						}
						else if (m_socket.m_errString.Length > 7 && (System.String.CompareOrdinal(m_socket.m_errString.Substring(0, 7), CPF22E2) == 0 || System.String.CompareOrdinal(m_socket.m_errString.Substring(0, 7), CPF2204) == 0))
						{
							// Userid not found, CPF2204 Requested resource not allocated or requester not authorized to allocate the resource
							Allocated = false;
							m_socket = null;
							return false;
						}
						else
						{
							if (m_restepassword)
							{
								// the password has been forced to reset; try to change it.
								int btmp = 2;
								while (btmp == 2)
								{
									btmp = ChangePasswordInformation;
									Allocated = false;
									if (btmp == 1)
										return false;
									
									
									allocate(); // recursive !?!
								}
							}
							else
							{
								Allocated = false;
								return false;
							}
						}
					}
				}
				catch (System.Exception e)
				{
					M_ObApp.WriteStackTracex(e);
					Allocated = false;
					return false;
				}
				return true;
			}
			
		}
		
		/// <summary>  <p>
		/// The deAllocate() method sends a close request to the AS400 simulation and doesn't care whether the server accepted the request
		/// or not, because it will close the connection at the AS400 locally.
		/// </p>
		/// 
		/// </summary>
		/// <returns> 		     true is always returned, no odd exceptions are thrown.
		/// 
		/// </returns>
		public override bool deAllocate()
		{
			CallInfo = ObCallInfo.createCloseRequest();
			try
			{
				if (Allocated)
					m_socket.write(CallInfo);
				((ObSocketStreamAS400) m_socket).closeErrorSocket();
				m_socket.Disconnect();
				m_socket = null;
				Allocated = false;
			}
			catch (System.Exception e)
			{
				Allocated = false;
				m_socket = null;
				M_ObApp.WriteStackTracex(e);
			}
			
			return true;
		}
		
		
		/// <summary>  <p>
		/// The callFunction method sends a function request to the AS400 simulation by bundling the call information,
		/// the in-parameters and the out-parameters into arrays. Header information is attached to the array so the AS400
		/// simulation knows the structure - note: variables without a valid header from the server do not appear in the reply!!
		/// This dynamic creation of the header information enables the OBR to be extended to more languages without having to
		/// rewrite the communication protocol - you now just need to redefine the communication protocol for your language using
		/// the header object. Also, because of the distributed nature of OObjects across OBRs,
		/// extensibility to other OBRs is a case of defining the protocol for speaking to the C++ part of that OBR.  
		/// </p>
		/// <p>
		/// This method catches the exceptions from the socket class and returns the false status.
		/// </p>
		/// </summary>
		/// <param name="function">		             The name of the function to call.
		/// </param>
		/// <param name="type">		             The type of function to call; either API or YES
		/// </param>
		/// <param name="fncParam">		             The in and out parameters of the call; they receive the returned values
		/// and the returning status.
		/// </param>
		/// <returns> 		     
		/// 	     true if the communication was processed, false if not - note that this tells you that the OBR was able to successfully
		/// 	     process the request, not that the I/O engine ran (returningstatus will tell you if that worked or not)
		/// </returns>
		public bool callFunction(System.String function, System.String type, ObFncParameter fncParam)
		{
			if (!Allocated)
				allocate();
			
			bool useAPI = false;
			
			if (type.Equals(ObAS400SocketStream_API))
				useAPI = true;
			
			int call_headersize = 0;
			int call_packetsize = 0;
			// Setting up the arrays that contain the information
			ObFncParameter call_functionparams = new ObFncParameter();
			
			int call_commandsize = 0;
			int call_inVarCount = 0;
			int call_outVarCount = 0;
			int i;
			int[] call_headerparameter;
			
			// Preparing the data bits to send
			try
			{
				CallInfo = ObCallInfo.createCallRequest(function);

				call_functionparams.m_out = (ObVariableGroupX) fncParam.m_out.Clone();
				call_functionparams.m_in = (ObVariableGroupX) fncParam.m_in.Clone();
				
				call_packetsize = call_functionparams.m_in.getLength(useAPI) + 7; // each server packet has overhead of 7 = in-pck (4) + command (1) + out-pck (2)
				call_inVarCount = call_functionparams.m_in.countVariables(useAPI);
				call_outVarCount = call_functionparams.m_out.countVariables(useAPI);
				call_commandsize = call_inVarCount + call_outVarCount + 1;
				if (useAPI == true)
				{
					call_packetsize = call_packetsize - 7;
					call_commandsize = call_commandsize - 1;
				}
				
				call_headerparameter = new int[2 + (call_commandsize * 2)];
				call_headersize = (4 * call_commandsize * 2) + 8;
				int headercount = (call_headersize) - 0;
				
				call_headerparameter[0 + 0] = (1);
				call_headerparameter[0 + 1] = (call_commandsize);
				
				// Ok header setup almost completed
				int templongarraysize = 2;
				
				if (useAPI == false)
				{
					call_headerparameter[0 + 2] = (7);
					call_headerparameter[0 + 3] = (headercount);
					headercount = headercount + 7;
					templongarraysize = 4;
				}
				
				headercount = call_functionparams.m_in.addToHeader(call_headerparameter, templongarraysize, headercount, useAPI);
				
				headercount = call_functionparams.m_out.addToHeader(call_headerparameter, templongarraysize + (call_functionparams.m_in.countVariables(useAPI) * 2), headercount, useAPI);
				
				// now we need to send ObCallInfo, the length of the packet and the length of the expected reply.
				((ObSocketStreamAS400) m_socket).write(CallInfo, call_headersize + call_packetsize, call_headersize + call_packetsize + call_functionparams.m_out.getLength(useAPI));

				// Send the header information containing the number of arguments and the number of the length of 
				// arguments and the correct offsets.
				sbyte[] call_headerbytes = new sbyte[call_headersize + call_packetsize];
				int ptrPos = 0;
				for (i = 0; i < call_headerparameter.Length; i++)
				{
					call_headerbytes[ptrPos++] = (sbyte) (((int) ((uint) call_headerparameter[i] >> 24)) & 0xff);
					call_headerbytes[ptrPos++] = (sbyte) (((int) ((uint) call_headerparameter[i] >> 16)) & 0xff);
					call_headerbytes[ptrPos++] = (sbyte) (((int) ((uint) call_headerparameter[i] >> 8)) & 0xff);
					call_headerbytes[ptrPos++] = (sbyte) (((int) ((uint) call_headerparameter[i] >> 0)) & 0xff);
				} // end for
				
				call_functionparams.writeToAS400Stream(call_headerbytes, call_headersize, m_encoding, useAPI, M_ObApp);
				((ObSocketStreamAS400) m_socket).write((System.Object) call_headerbytes, call_headersize + call_packetsize, call_headersize + call_packetsize + call_functionparams.m_out.getLength(useAPI));
			}
			catch (System.Exception e)
			{
				M_ObApp.WriteStackTracex(e);
				return false;
			}
			
			try
			{
				// get the response to the call.
				int call_returnedpacketsize;
				call_returnedpacketsize = call_functionparams.m_in.getLength(useAPI) + call_functionparams.m_out.getLength(useAPI) + 7;
				if (useAPI == true)
					call_returnedpacketsize = call_returnedpacketsize - 7;
				byte[] call_returnedbuffer = ((ObSocketStreamAS400) m_socket).read(call_headersize + call_returnedpacketsize);
				
				// AS400 kill v1.1 process code
				if (call_returnedbuffer.Length == 0)
				{
					deAllocate();
					return false;
				}
				
				call_functionparams.readAS400Bytes(ObRun.ObUtils.ObSupportClass.ToSByteArray(call_returnedbuffer), call_headersize, m_encoding, useAPI, M_ObApp);
				fncParam.m_out.copy(call_functionparams.m_out);
				fncParam.m_in.copy(call_functionparams.m_in);
				fncParam.ReturningStatus = call_functionparams.m_returning;
				fncParam.setReturnedStatus();
			}
			catch (System.Exception e)
			{
				M_ObApp.WriteStackTracex(e);
				return false;
			}
			
			if (CallInfo.m_rmtExcept != null)
				M_ObApp.WriteStackTracex(CallInfo.m_rmtExcept);
				
			m_callmade++;
			Lastcalledfunction = function;
			
			return true;
		}
		
		
		/// <summary>  <p>
		/// This is a wrapper method to add severalencryption strings in one go, encrypt an information and an encrytion 
		/// keywords.
		/// </p>
		/// </summary>
		public void  encryptWithExtra()
		{
			char[] temp = new char[1];
			temp[0] = m_extraEncryption;
			encryptExtraInfo(new System.String(temp));
			
			// If we have determined to use it then encrypt it.
			if (m_extraEncryption != NONE)
			{
				if (m_extraEncryption == USER || m_extraEncryption == USER_AND_COMPUTER)
				{
					encryptExtraInfo(System.Environment.UserName);
				}
				
				if (m_extraEncryption == COMPUTER || m_extraEncryption == USER_AND_COMPUTER)
				{
					try
					{
						System.String ip = System.Net.Dns.GetHostByName(System.Net.Dns.GetHostName()).AddressList[0].ToString();
						int slashPos = ip.IndexOf('/');
						if (slashPos >= 0)
							ip = ip.Substring(0, slashPos);
						encryptExtraInfo(ip);
					}
					catch (System.Exception e)
					{
						M_ObApp.WriteStackTracex(e);
					}
				}
			}
		}
		
		/// <summary>  <p>
		/// This method takes a password, converts it into a bytes, and encrypts it through a reasonably simple protocol.
		/// This is the equivalent of the the C++ function -> Password::encryptPassword (m_password)
		/// </p>
		/// 
		/// </summary>
		/// <param name="password">		The password to be changed			
		/// 
		/// </param>
		private void  encryptPassword(System.String password)
		{
			sbyte[] bytePassword = ObRun.ObUtils.ObSupportClass.ToSByteArray(m_encoding.GetBytes(password));
			
			try
			{
				password = System.Text.Encoding.GetEncoding(1252).GetString(ObRun.ObUtils.ObSupportClass.ToByteArray(bytePassword));
			}
			catch (System.Exception e)
			{
				M_ObApp.WriteStackTracex(e);
			}
			
			this.m_encryptText = new sbyte[m_encryptBufferSize];
			m_offsets = new byte[m_encryptBufferSize];
			
			// done setup - perform the default, where we set it up as if no password is present
			int position = 0;
			
			// set m_encryptTest to random values
			System.Random rand = new System.Random();
			byte[] bytes = new byte[1];
			for (int i = 0; i < m_encryptBufferSize; i++)
			{
				rand.NextBytes(bytes);
				
				sbyte[] sbytes = ObRun.ObUtils.ObSupportClass.ToSByteArray(bytes);
				sbyte b = sbytes[0];
				if (b < 0)
					b *= - 1;
				
				m_encryptText[i] = b;
			}
			
			// set m_offsets to random values
			for (int i = 0; i < m_encryptBufferSize; i++)
			{
				rand.NextBytes(bytes);
				byte b = bytes[0];
				if (b < 0)
					b = (byte) (b * - 1);
				m_offsets[i] = b;
			}
			
			// now store the password
			// password length is stored at the start of encrypte stream!
			// W need to write the password at the following valid position.
			// encryptText[position] = bytePassword[pwPos]
			// offsets[offsetPosition] = position
			m_offsetPosition = 1;
			for (int pwPos = 0; pwPos < password.Length; pwPos++)
			{
				bool posvalid = true;
				// generate a valid position
				while (posvalid)
				{
					position = getRandomValue(rand, m_encryptedAS400Size);
					posvalid = isPositionUsed(position, m_offsetPosition, m_offsets);
				}
				m_encryptText[position] = bytePassword[pwPos];
				m_offsets[m_offsetPosition] = (byte) position;
				
				m_offsetPosition++;
			} // end password for loop
			
			// store password length at beginning of offset stream
			m_offsets[0] = (byte) (m_offsetPosition - 1);
		}
		
		/// <summary>  <p>
		/// This method takes a long string encrypted length of a password, two bits long, and constructs an encrypted
		/// text byte array along with the decoding of the offset positions. Although this seems like a waste of time,
		/// it coverts passwords into a reasonably secure format - in particular when the random aspect is added to 
		/// create a new password -> this is the equivalent of the IAOBR code { SecureString * SecureString::CreatePackedString(int byteCount) },
		/// which gets called from Password::encryptPassword (SecureString& password)
		/// </p>
		/// </summary>
		/// <param name="bufferSize">		The size of the buffer to read
		/// 
		/// </param>
		/// <returns> 		     encryptedText, the string objects that contains the encrypted password
		/// 
		/// </returns>
		private string createLongString(int bufferSize)
		{
			// *4 to ensure we get enough space for the entire password and offset arithmetic
			
			sbyte[] datatopack = new sbyte[bufferSize * 4];
			int ptr = 0;
			int i;
			sbyte[] stringbytes;
			for (i = 0; i < bufferSize; i++)
			{
				// convert the numeral to a base 16 value.
				stringbytes = ObRun.ObUtils.ObSupportClass.ToSByteArray(System.Convert.ToString((byte) m_encryptText[i], 16));
				if (stringbytes.Length == 1)
				{
					datatopack[ptr] = (sbyte) (48); // packing 0 onto the front of the string
					datatopack[ptr + 1] = (sbyte) (stringbytes[0]);
				}
				else
				{
					datatopack[ptr] = (sbyte) (stringbytes[0]);
					datatopack[ptr + 1] = (sbyte) (stringbytes[1]);
				}
				ptr += 2;
			}
			
			// now the offsets
			for (i = 0; i < bufferSize; i++)
			{
				stringbytes = ObRun.ObUtils.ObSupportClass.ToSByteArray(System.Convert.ToString(m_offsets[i], 16));
				if (stringbytes.Length == 1)
				{
					datatopack[ptr] = (sbyte) (48);
					datatopack[ptr + 1] = (sbyte) (stringbytes[0]);
				}
				else
				{
					datatopack[ptr] = (sbyte) (stringbytes[0]);
					datatopack[ptr + 1] = (sbyte) (stringbytes[1]);
				}
				ptr += 2;
			}
			return ObRun.ObUtils.ObSupportClass.ToString(datatopack);
		}
		
		/// <summary>  <p>
		/// This method takes the encrypted string sent to the AS400 remote server in Simulated in E, and turns it back
		/// into an byte array of encrypted text and a byte array of offset positions - in other words it does the
		///  opposite of the code -> createLongString(m_encryptBufferSize)
		/// </p>
		/// </summary>
		private void  splitLongString()
		{
			sbyte[] data = ObRun.ObUtils.ObSupportClass.ToSByteArray(m_password);
			this.m_encryptText = new sbyte[m_encryptBufferSize];
			m_offsets = new byte[m_encryptBufferSize];
			int ptr = 0;
			
			for (int i = 0; i < m_encryptText.Length; i++)
			{
				m_encryptText[i] = (sbyte) (System.Convert.ToInt32(m_password.Substring(ptr, 2), 16));
				ptr += 2;
			} // end for

			for (int i = 0; i < m_offsets.Length; i++)
			{
				m_offsets[i] = (byte) (System.Convert.ToInt32(m_password.Substring(ptr, 2), 16));
				ptr += 2;
			} // end for
		}
		
		
		/// <summary>  <p>
		/// This code stores a string such as the user account information at random positions of the encrypted text
		/// and records those positions in the offsets. In this way computer and user information is saved into the
		/// encrypted password.
		/// </p>
		/// <p>
		/// this is the equivalent code to save the extra information from the C++ mainline -> void Password::encryptExtraInfo(std::strings1)
		/// </p>
		/// </summary>
		/// <param name="info">		The string info being changed.
		/// </param>
		private void  encryptExtraInfo(System.String info)
		{
			sbyte[] stringBytes = new sbyte[info.Length];
			System.Random rand = new System.Random();
			
			stringBytes = ObRun.ObUtils.ObSupportClass.ToSByteArray(info);
			int position = 0;
			for (int pwPos = 0; pwPos < info.Length; pwPos++)
			{
				// generate a valid position
				bool posvalid = true;
				while (posvalid)
				{
					position = getRandomValue(rand, 255);
					posvalid = isPositionUsed(position, m_offsetPosition, m_offsets);
				}
				m_encryptText[position] = stringBytes[pwPos];
				m_offsets[m_offsetPosition] = (byte) position;
				
				m_offsetPosition++;
			} // end password for loop
		}
		
		/// <summary>  <p>
		/// Check the information to see if we can decode it using this program - ie if the info is correct then we
		/// create the connection.
		/// </p>
		/// <p>
		/// This is the opposite operation to Password::validateEncryption in IAOBR.
		/// </p>
		/// </summary>
		private bool validateExtraEncryption()
		{
			bool gotValid = false;
			
			int ptr = m_offsets[0] + 1;
			// get the extra encryption keyword
			m_extraEncryption = (char) this.m_encryptText[m_offsets[ptr]];
			ptr++;
			
			if (m_extraEncryption == NONE)
				gotValid = true;
			else
			{
				if (m_extraEncryption == USER || m_extraEncryption == USER_AND_COMPUTER)
				{
					System.String userName;
					try
					{
						userName = System.Environment.UserName;
						System.Text.StringBuilder userBuffer = new System.Text.StringBuilder();
						for (int i = 0; i < userName.Length; i++)
						{
							int pos = m_offsets[i + ptr];
							userBuffer.Append((char)this.m_encryptText[pos]);
						}
						
						System.String username = new System.String(userBuffer.ToString().ToCharArray());
						ptr += userName.Length;
						if (username.Equals(userName))
							gotValid = true;
					}
					catch (System.Exception e)
					{
						M_ObApp.WriteStackTracex(e);
					}
				}
				
				if (m_extraEncryption == COMPUTER || m_extraEncryption == USER_AND_COMPUTER)
				{
					try
					{
						System.String ipAddress = System.Net.Dns.GetHostByName(System.Net.Dns.GetHostName()).AddressList[0].ToString();
						int slashPos = ipAddress.IndexOf('/');
						if (slashPos >= 0)
							ipAddress = ipAddress.Substring(0, slashPos);
						System.Text.StringBuilder ipBuffer = new System.Text.StringBuilder();
						for (int i = 0; i < ipAddress.Length; i++)
						{
							int pos = m_offsets[i + ptr];
							ipBuffer.Append((char)this.m_encryptText[pos]);
						}
						System.String ip = new System.String(ipBuffer.ToString().ToCharArray());

						gotValid = ip.Equals(ipAddress) && (gotValid || m_extraEncryption == COMPUTER);
					}
					catch (System.Exception e)
					{
						M_ObApp.WriteStackTracex(e);
					}
				}
			}
			
			return gotValid;
		}
		/// <summary>  <p>
		/// This method returns a random number from 1 up to four below the highest value given.
		/// </p>
		/// 
		/// </summary>
		/// <returns> 		     A random number as described above.
		/// 
		/// </returns>
		private int getRandomValue(System.Random rand, int highestValue)
		{
			return rand.Next(1, highestValue - 3);
		}
		
		/// <summary>  <p>
		/// This method simple tells you if a offset position is used or not. This could be replaced by a proper array
		/// function.
		/// </p>
		/// 
		/// <p>
		/// this is the equivalent of Password::isPosUsed (int pos)
		/// </p>
		/// 
		/// </summary>
		/// <param name="position">		The offset position to check
		/// </param>
		/// <param name="offsetPosition">		The maximum offset position to check up until.
		/// </param>
		/// <param name="offsets">		The aray of offset bytes which to check negainst.
		/// 
		/// </param>
		/// <returns> 		     true if the value is used in the offest array.
		/// 
		/// </returns>
		private bool isPositionUsed(int position, int offsetPosition, byte[] offsets)
		{
			for (int i = 0; i <= offsetPosition; i++)
			{
				byte off = offsets[i];
				if (off == position)
					return true;
			}
			
			return false;
		}
		
		/// <summary>  <p>
		/// This method sets an encoding function that is specialized for EBCDIC translations of certain characters.
		/// </p>
		/// 
		/// </summary>
		private void  setEBCDICencoding()
		{
			m_encoding = new ObEBCDICEncoding(this, m_strencoding);
		}
	}
}

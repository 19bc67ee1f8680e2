namespace ObRun.ObComms
{
	using System;
	using ObRun.ObMain;
	using ObRun.ObEnvironment;
	using ObRun.ObRTTypes;
	using ObRun.ObUtils;
	using Plex.Common.Configuration;
	
	/// <summary>  The JAVA connection is a short lived connection. It is open when a call is made and closed after the request is processed.
	/// This saves the JAVA queues from being tied up for long periods of time. First a connection request is sent to the JAVA server with
	/// a copy of the call information. If the request is oke and the connection is established, then the ObRunCallObject gets sent along
	/// with call information. A return ObRunCallObject and the return call information gets sent back after the request is processed. If
	/// an exception occurs then the exception is sent back immediately. Then the call information object gets sent to the JAVA server to
	/// close the connection.
	/// </summary>
	/// <seealso cref="ObRun.ObComms.ObConversation">
	/// </seealso>
	public sealed class ObConversationJava:ObConversation
	{
		internal string m_environment;
		
		public string Environment
		{
			get
			{
				return m_environment;
			}
			
		}
		
		
		public ObConversationJava(System.String location, System.String remoteSystem, ObApplication app):base(location, remoteSystem, app, 1)
		{
			LocationSettings locsettings = M_ObApp.getLocationSettings(location);
			m_environment = locsettings.Environment;
			Port = locsettings.Port;
			SecureConnection = locsettings.SecureConnection;
			
			if (m_environment == null || m_environment.Length == 0)
				m_environment = "Default";
			
			CallInfo = ObCallInfo.createOpenRequest(m_environment);
		}

		/// <summary>  <p>
		/// The allocate() method sends an open request to the remote server and checks if the boolean value true is 
		/// returned to verify that the connection to the remote server was established. If a false value is returned or
		/// an exception is thrown, then an error message is displayed.
		/// </p>
		/// 
		/// </summary>
		/// <returns> 		     the outcome of the connection to the remote system. True means connected and false
		/// means a problem has occurred.
		/// 
		/// </returns>
		public override bool allocate()
		{
			if (Allocated == true)
				return true;
			
			if (m_socket == null)
			{
				m_socket = new ObSocketStreamJava(SystemName, Port, M_ObApp);
			}
			
			Allocated = m_socket.connectTcpClient(SecureConnection, Location);
			
			if (!Allocated)
			{
				M_ObApp.logx(ObLog.ERROR, M_ObApp.getResourceString2("MSG_NotStartRemote")); //NOT LOCALIZABLE
				return false;
			}
			else
			{
				CallInfo = ObCallInfo.createOpenRequest(m_environment);
				if (M_ObApp is ObApplicationServer )
				{
					CallInfo.m_userId = ((ObRun.ObMain.ObApplicationServer) M_ObApp).M_ObClientConnect.getListenerClientStatus(ObClientConnect.ListenerClientStatus.UserID);
				}
				try
				{
					m_socket.write(CallInfo);
					CallInfo = (ObCallInfo) m_socket.read();
				}
				catch (System.Exception e)
				{
					M_ObApp.WriteStackTracex(e);
					Allocated = false;
					return false;
				}
				
				if (CallInfo.m_rmtExcept != null)
				{
					M_ObApp.WriteStackTracex(CallInfo.m_rmtExcept);
					Allocated = false;
					return false;
				}
				else
					return Allocated;
			}
		}

		/// <summary>  <p>
		/// The deAllocate() method sends a close request to the remote server and waits for the JAVA server to either close
		/// the connection or send an exception. Regardless of the result, the outcome is ignored.
		/// </p>
		/// 
		/// </summary>
		/// <returns> 		     This method always returns true.
		/// 
		/// </returns>
		public override bool deAllocate()
		{
			CallInfo = ObCallInfo.createCloseRequest();
			try
			{
				m_socket.write(CallInfo);
				CallInfo = (ObCallInfo) m_socket.read();
			}
			catch (System.Exception e)
			{
				M_ObApp.WriteStackTracex(e);
			}
			finally
			{
				// connection should start off as failed this is for the next conversation
				m_socket.Disconnect();
				Allocated = false;
			}
			
			return true;
		}

		
		/// <summary>  <p>
		/// The callFunction method executes a method on the remote JAVA server. It sends the method name and the in-parameters
		/// of the call. The call to the remote system is synchronous; the returned parameters are copied into the
		/// original ones on the calling machine.
		/// </p>
		/// 
		/// </summary>
		/// <param name="function">		             The method name that will be executed.
		/// 
		/// </param>
		/// <param name="fncParam">		             The parameters passed to the remote JAVA system; they receive the returned
		/// values, the returning status and the call status.
		/// 
		/// </param>
		public void  callFunction(System.String function, ObFncParameter fncParam)
		{
			try
			{
				// make the call itself
				CallInfo = ObCallInfo.createCallRequest(function);
				CallInfo.m_environment = m_environment;
				m_socket.write(CallInfo);
				m_socket.write(((ObVariableGroupX) fncParam.m_in.Clone()));
			}
			catch (System.Exception e)
			{
				fncParam.ReturningStatus = new ObCharFld("");
				fncParam.setReturnedStatus();
				fncParam.CallStatus = false;
				deAllocate();
				M_ObApp.WriteStackTracex(e);
				return ;
			}
			
			try
			{
				// get the response to the call
				CallInfo = (ObCallInfo) m_socket.read();
				if (CallInfo.m_rmtExcept != null)
					throw CallInfo.m_rmtExcept; // no parameters follow a remote exception
				ObFncParameter funParameter = (ObFncParameter) m_socket.read();
				fncParam.m_out.copy(funParameter.m_out);
				fncParam.m_in.copy(funParameter.m_in);
				fncParam.ReturningStatus = funParameter.m_returning;
				fncParam.setReturnedStatus();
				fncParam.CallStatus = funParameter.m_functionCall;
			}
			catch (System.Exception e)
			{
				fncParam.ReturningStatus = new ObCharFld("");
				fncParam.setReturnedStatus();
				fncParam.CallStatus = false;
				deAllocate();
				M_ObApp.WriteStackTracex(e);
				return ;
			}
			
			if (CallInfo.m_rmtExcept != null)
				M_ObApp.WriteStackTracex(CallInfo.m_rmtExcept);
							
			m_callmade++;
			Lastcalledfunction = function;
		}
	}
}

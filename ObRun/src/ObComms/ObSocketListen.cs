using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;

using System.Threading;
using System.Security.Cryptography.X509Certificates;
using ObRun.ObEnvironment;

namespace ObRun.ObComms
{
	/// <summary> Abstract class. Used as a listener which waits for clients. When a new client connects the abstract method
	/// createNewClient is called.
	/// </summary>
    public abstract class ObSocketListen
	{
		/// <summary> Property: Instance
		///
		/// </summary>
		/// <returns> Thread
		/// </returns>

		public Thread Instance
		{
			set
			{
				m_ThreadField = value;
			}
			get
			{
				return m_ThreadField;
			}
		}

        public static readonly int DEFAULTPORT = 2006;
		private System.Threading.Thread m_ThreadField;
		private int m_port;
		private System.Net.Sockets.TcpListener m_serverSocket;
		public static readonly int DEFAULTCLIENTLIMIT = 100;
		
		virtual public int Port
		{
			get
			{
				return m_port;
			}
			set
			{
				m_port = value;
			}
		}
		private int m_clientLimit;
		protected internal Hashtable m_currentClients;
		private int m_clientsServiced = 0;
		private bool m_Interrupted = false;
		
		abstract public void  reportStatistics();
		/// <summary> Property: ClientLimit
		///
		/// </summary>
		/// <returns> int
		/// </returns>
		protected internal int ClientLimit
		{
			get
			{
				return m_clientLimit;
			}
			set
			{
				m_clientLimit = value;
			}
		}
		/// <summary>The number of currently connected clients
		/// </summary>
		/// <returns>int
		/// </returns>
		public int CurrentConnectedClients
		{
			get
			{
				return m_currentClients.Count;
			}
		}
		
		private bool m_keepWaiting = true;
		
		private bool m_AcceptNewClient = true;
		abstract public void  log(int severity, String message);
		abstract public void  log(int severity, String message, String client);
		public bool KeepWaiting
		{
			set
			{
				m_keepWaiting = value;
			}
			get
			{
				return m_keepWaiting;
			}
		}
		/// <summary> Property: NumberofClientServiced
		///
		/// </summary>
		/// <returns> int
		/// </returns>
		public int ClientsServiced
		{
			set
			{
				m_clientsServiced = value;
			}
			get
			{
				return m_clientsServiced;
			}
		}
		public bool AcceptNewClient
		{
			set
			{
				m_AcceptNewClient = value;
			}
			get
			{
				return m_AcceptNewClient;
			}
		}
		public bool m_secureConnection = false;
		private System.Net.IPAddress m_ipaddressversion = IPAddress.Any;
		protected System.Net.IPAddress IPaddressversion
		{
			get
			{
				return m_ipaddressversion;
			}
			set
			{
				m_ipaddressversion = value;
			}
		}
		protected internal String[] m_enabledSuites = null;
		protected internal String[] m_dynamicProviders = null;
		protected bool Interrupted
		{
			get
			{
				return m_Interrupted;
			}
			set
			{
				m_Interrupted = value;
			}
		}

		public static readonly System.String ObSocketListen_SUPPORTED = "SUPPORTED";

		/// <summary> Constructor for this class. Client should pass in the port number to listen on
		/// 
		/// </summary>
		/// <param name="port">The port number on which to wait for an incoming request
		///
		/// </param>
		/// <param name="secure">Determines whether SSL is used.</param>
		public ObSocketListen(int port, bool secure)
		{
			m_ThreadField = new System.Threading.Thread(new System.Threading.ThreadStart(this.Run));
			m_port = port;
			m_secureConnection = secure;
		}

		/// <summary> Abstract method, creates a new client when a new client connects.
		///  
		/// </summary>
		/// <param name="client">The client object, normally a socket.
		/// </param>
		/// <param name="toomanyClients">If this value is true, number of current clients has achieved the limit for connection. If false, new client can be accepted</param>
		/// <param name="maxClients">Maximum number of client connections that are allowed. </param>
		/// <param name="ipendpoint">The IPEndPoint from which the client socet originates.</param>
		/// <param name="secure">Determines whether the protocol used, SSL or plain socket. When true, SSL is used.</param>
		abstract public void createNewClient(TcpClient client, bool toomanyClients, int maxClients, IPEndPoint ipendpoint, bool secure);
		
		public void Run()
		{
			try
			{
                TcpListener listner;
                Exception e;

				try
				{
                    if (m_secureConnection)
                    {
                        serverCertificate = getServerCert();
                    }
					
					try
					{
                        listner = new TcpListener(IPaddressversion, m_port);
                        listner.Start();
                        // Assign this instance variable inorder to close the SSL client threads started below by calling the stopListening method in the ObSocketService class.
                        m_serverSocket = listner;
					}
					catch (System.Exception e1)
					{
                        e = e1;
                        if (this is ObSocketService)
						{
                            String message = String.Format(((ObSocketService)this).getResourceString("MSG_ListenerCouldNotBeStarted"), new System.Object[] { e.Message });
                            ((ObSocketService)this).log(ObLog.ERROR, message);
						}
						System.Console.Out.WriteLine(e.Message);
						m_keepWaiting = false;
						return ;
					}
					
					m_keepWaiting = false;
					while (true)
					{
						TcpClient tcpclientSocket;
						tcpclientSocket = m_serverSocket.AcceptTcpClient(); // a blocking call until someone attempts to connect
						
						bool toomanyClients = false;
						
						if (!AcceptNewClient || m_currentClients.Count >= m_clientLimit)
						{
							toomanyClients = true;
						}
						// Do not worry about createNewClient. Stack limit might be an issue by creating a new thread for each client.
						// But it was proven that Client Session Manager spaws a new thread for each client, where the dispatcher needs to 
						// authenticate a new connection and send APPFLOW signon/off logging. The Stack limit issue was solved by setting
						// the max thread stak size to 256Kb. 
						createNewClient(
										tcpclientSocket, 
                                        toomanyClients, 
                                        m_clientLimit, 
                                        (IPEndPoint)tcpclientSocket.Client.RemoteEndPoint,
                                        m_secureConnection
										);
                    }
				}
				catch (System.Exception e2)
				{
                    e = e2;
                    if (!Interrupted)
                    {
                        WriteStackTrace(e);

                        if (this is ObSocketService) ((ObSocketService)this).log(ObLog.ERROR, ((ObSocketService)this).getResourceString("MSG_ServiceNotRunning"));
                    }
                    m_keepWaiting = false;
				}
			} finally
			{
				if (!Interrupted) stopListening();
			}
		}
		
		virtual public void  stopListening()
		{
			try
			{
                if (m_serverSocket != null) m_serverSocket.Stop();
				reportStatistics();
			}
			catch (System.Exception e)
			{
                WriteStackTrace(e);
			}
		}
		
		virtual public void  WriteStackTrace(System.Exception e)
		{
			System.Console.Out.WriteLine(e.Message);
			System.Console.Out.WriteLine(e.StackTrace);
		}
		
		public void  initClientList(int limit)
		{
			m_clientLimit = limit;
            m_currentClients = Hashtable.Synchronized(new Hashtable(m_clientLimit));
		}
		
		virtual public void  addClient(System.Object client)
		{
			ClientsServiced++;
			m_currentClients[((ObClientConnect) client).Instance] = client;
		}
		virtual public void  removeClient(System.Object client)
		{
			m_currentClients.Remove(System.Threading.Thread.CurrentThread);
		}
		
		public void  terminateClient()
		{
			ObClientConnect client = (ObClientConnect) m_currentClients[System.Threading.Thread.CurrentThread];
			if (client != null)
			{
				client.terminate();
			}
		}
		protected Hashtable clients()
		{
			return m_currentClients;
		}

		public bool isListnerStarted()
		{
			return !(m_serverSocket==null);
		}

        #pragma warning disable 169, 414
        static X509Certificate serverCertificate = null;
        #pragma warning restore 169, 414

        public static X509Certificate getServerCert()
        {
            X509Store store = new X509Store(StoreName.Root , StoreLocation.CurrentUser );
            store.Open(OpenFlags.ReadOnly);

            X509CertificateCollection certificates= store.Certificates.Find(X509FindType.FindBySubjectName, "VALDAVEX", false);
            return certificates[0];
        }

    }
}

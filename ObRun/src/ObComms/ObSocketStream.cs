using System;
using System.Text;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Net.Security;
using ObRun.ObEnvironment;
namespace ObRun.ObComms
{
	public abstract class ObSocketStream
	{
		private TcpClient m_tcpclient = null;
		private int m_port = 0;
		private bool m_secure;
		protected internal IPEndPoint m_ipendpoint = null;
		protected internal string m_inetAddress = null;
		protected bool m_connected = false;
		protected internal Stream m_input = null;
		protected internal Stream m_output = null;
		private ObRun.ObMain.ObApplication m_obapp;
		public string m_errString;
		private string m_strClientEncoding = "";
		private System.Text.Encoding m_clientencoding;
		protected ObClientType m_obclienttype;

		public ObSocketStream(String address, int port, ObRun.ObMain.ObApplication obapp)
		{
			m_inetAddress = address;
			m_port = port;
			M_ObApp = obapp;
            IPAddress _ipaddress = Dns.GetHostEntry(address).AddressList[0];
            m_ipendpoint = new IPEndPoint(_ipaddress, m_port);
		}
		public ObSocketStream()
		{
            m_inetAddress = null;
            m_port = 0;
            m_ipendpoint = null;
		}


		public virtual bool connectTcpClient(bool secure, string location)
		{
			m_secure = secure;
			try
			{
				m_tcpclient = new TcpClient(m_inetAddress, m_port);
			}
			catch (System.Exception e)
			{
				M_ObApp.logx(ObLog.ERROR, M_ObApp.getResourceString2("MSG_CheckDispatcher"));
				M_ObApp.WriteStackTracex(e);
				return false;
			}
			if (createStreams(false, secure))
			{
				m_connected = true;
				return true;
			}
			return false;
		}
		public bool connectListener(TcpClient socket, IPEndPoint ipendpoint, bool secure, ObClientType obclienttype)
		{
			m_tcpclient = socket;
			m_connected = true;
			m_ipendpoint = ipendpoint;
			m_port = m_ipendpoint.Port;
			m_inetAddress = m_ipendpoint.ToString();
			m_secure = secure;
			m_obclienttype = obclienttype;
			if (m_obclienttype.m_strClientEncoding != null && m_obclienttype.m_strClientEncoding.Length > 0)
			{
				m_strClientEncoding = m_obclienttype.m_strClientEncoding;
				try
				{
					m_clientencoding = System.Text.Encoding.GetEncoding(m_strClientEncoding);
				}
				catch
				{
					m_clientencoding = System.Text.Encoding.Default;
					m_strClientEncoding = System.Text.Encoding.Default.EncodingName;
				}
			}
			else
			{
				m_clientencoding = System.Text.Encoding.Default;
				m_strClientEncoding = System.Text.Encoding.Default.EncodingName;
			}

			return createStreams(true, secure);
		}

		/// <summary>
		/// disconnects the dispatcher by closing the socket
		/// and both input and output streams
		/// returns true if successful , otherwise it returns false
		/// </summary>
		public virtual bool Disconnect()
		{
			if (m_tcpclient == null) return true;

			try
			{
				if (m_input != null)
					m_input.Close();
				if (m_output != null)
					m_output.Close();
				m_tcpclient.Close();
			}
			catch (Exception e)
			{
				m_connected = false;
				M_ObApp.WriteStackTracex(e);
				return false;
			}
			m_connected = false;
			return true;
		}

		/// <summary>
		/// Creates input and OutputStreams utilized by the indirect readobject
		/// and indirect Writeobject methods to utilize the bytestreams for indirect
		/// calls
		/// </summary>
		/// <returns>true if successful , otherwise it returns false
		/// </returns>
		public abstract bool createStreams(bool server, bool secure);

		/// <summary>
		/// Returns the object read from the input stream
		/// </summary>
		/// <returns>the object read from the stream</returns>

		public abstract Object read();

		/// <summary>
		/// writes the specified object out to the stream
		/// </summary>
		/// <param name="obj">the object to be written</param>
		public abstract void write(Object obj);
		protected virtual void sendCSClientInfo()
		{
		}

		public static readonly System.String ObSocketStream_SUPPORTED = "SUPPORTED";
		protected TcpClient M_TcpClient
		{
			get
			{
				return m_tcpclient;
			}
			set
			{
				m_tcpclient = value;
			}
		}
		protected int M_Port
		{
			get
			{
				return m_port;
			}
		}
		protected System.Text.Encoding M_ClientEncoding
		{
			get
			{
				return m_clientencoding;
			}
		}
		protected bool M_secure
		{
			get
			{
				return m_secure;
			}
		}
		internal ObRun.ObMain.ObApplication M_ObApp
		{
			get
			{
				return m_obapp;
			}
			set
			{
				m_obapp = value;
			}
		}

        public static bool ValidateServerCertificate(
  object sender,
  System.Security.Cryptography.X509Certificates.X509Certificate certificate,
  System.Security.Cryptography.X509Certificates.X509Chain chain,
  System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            if (sslPolicyErrors == System.Net.Security.SslPolicyErrors.None)
                return true;

            Console.WriteLine("Certificate error: {0}", sslPolicyErrors);
            // Do not allow this client to communicate with unauthenticated servers.
            return false;
        }
	}
}

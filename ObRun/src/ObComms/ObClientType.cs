/*
 * Decides which language a newly connected client uses from the first byte it sends, and prepares
 * the streams for talking to it. ObClientConnect.Run creates an instance, calls getClientType on
 * the accepted socket, picks a socket stream from the returned code, and passes the instance to
 * that stream's connectListener. The public input and output streams and the client encoding are
 * set here for that later use. With a secure service both streams are TLS 1.2 wrappers; otherwise
 * both are the socket's own network stream.
 */
using System ;
using System.IO ;
using System.Net.Sockets ;

using ObRun ;
using ObRun.ObMain ;
using ObRun.ObEnvironment ;
using ObRun.ObUtils ;

namespace ObRun.ObComms
{
    public class ObClientType
    {
        #region Public Methods

        /// <summary>
        /// Display names returned by ObClientConnect.ClientTypeName for the type codes below.
        /// </summary>
        public static readonly string CS = "C#";
        public static readonly string WINC = "WINC";
        public static readonly string JAVA = "JAVA";
        public static readonly string unKnown = "unknown";

        /// <summary>
        /// Type codes returned by getClientType; ObCS is also the default when the first byte is
        /// not recognized.
        /// </summary>
        public const sbyte ObCS = 0;
        public const sbyte ObCPP = 1;
        public const sbyte ObJAVA = 2;

        public Stream m_inputStream;
        public Stream m_outputStream;

        public string m_strClientEncoding = "";

        #endregion

	    #region Non Public Methods

	    /// <summary>
	    /// This method is used to determine what language the client that 
	    /// invoked this listener was written in.
	    /// </summary>
        public sbyte getClientType(TcpClient socket, ObService srv)
        {
            // Any first byte other than the matched ones, including -1 at end of stream, leaves
            // the type as ObCS.
            sbyte type = ObCS;
            if (srv.m_secureConnection == true)
            {
                try
                {
                    // The client must complete a TLS handshake against the server certificate
                    // before its type byte can be read.
                    m_inputStream = new System.Net.Security.SslStream(socket.GetStream(), false);
                    ((System.Net.Security.SslStream)m_inputStream).AuthenticateAsServer(
                        ObSocketListen.getServerCert(), false, System.Security.Authentication.SslProtocols.Tls12, true);

                    // Only 'D' and 'J' are recognized on the secure path, so a 'C' client is
                    // reported as ObCS here.
                    switch (m_inputStream.ReadByte()) // client type
                    {
                        case (byte)'D':
                            type = ObCS;
                            break;
                        case (byte)'J':
                            type = ObJAVA;
                            break;
                    }

                    // A second SslStream over the same network stream is authenticated for
                    // writing, so the client must perform a second handshake.
                    m_outputStream = new System.Net.Security.SslStream(socket.GetStream(), false);
                    ((System.Net.Security.SslStream)m_outputStream).AuthenticateAsServer(
                        ObSocketListen.getServerCert(), false, System.Security.Authentication.SslProtocols.Tls12, true);
                }
                catch (System.Security.Authentication.AuthenticationException exception)
                {
                    // Only authentication failures are caught here; any other exception propagates
                    // to the caller.
                    srv.WriteStackTrace(exception);
                    if (exception.InnerException != null)
                    {
                        srv.WriteStackTrace(exception.InnerException);
                    }
                    if (m_inputStream != null) m_inputStream.Close();
                    // On failure the type read so far is returned: ObCS if the first handshake
                    // failed, or the byte's type if the second one did.
                    return type;
                }
                finally 
                {
                }
                return type;
            }
            try
            {
                m_inputStream = socket.GetStream();
                m_outputStream = socket.GetStream();

                // Casting -1 to sbyte gives -1, which matches no case.
                switch ((sbyte)m_inputStream.ReadByte())
                {
                    case (sbyte)'D':
                        type = ObCS;
                        break;
                    case (sbyte)'J':
                        type = ObJAVA;
                        break;
                    case (sbyte)'C':
                        {
                            // The 'C' negotiation exchanges single zero bytes as acknowledgements
                            // between each read.
                            type = ObCPP;
                            // Connected to WINC

                            // Try to read any supurflous characters
                            if (((NetworkStream)m_inputStream).DataAvailable)
                                m_inputStream.ReadByte();

                            // Initial nego (ignored by win client)
                            var versionByte = (byte)0;
                            m_outputStream.WriteByte(versionByte);
                            m_outputStream.Flush();

                            // Nine characters are read, but only the first eight are kept as the
                            // version string.
                            char[] bytes = new char[9];
                            for (int i = 0; i < 9; i++)
                                bytes[i] = (char)m_inputStream.ReadByte();
                            // Try to read any supurflous bytes
                            if (((NetworkStream)m_inputStream).DataAvailable)
                                m_inputStream.ReadByte();

                            System.String wincVersion = new System.String(bytes);

                            wincVersion = wincVersion.Substring(0, 8);

                            // On a version mismatch the error text is written and logged, yet the
                            // negotiation still continues and the type stays ObCPP.
                            if (!ObVersionInfo.confirmVersion(wincVersion, srv))
                            {
                                var errorMessage = string.Format(srv.getResourceString("MSG_WINCClientVersionUnableToConnect"), wincVersion, ObVersionInfo.getVersionString(srv));
                                var sbytes = ObSupportClass.ToSByteArray(errorMessage);
                                for (int i = 0; i < sbytes.Length; i++)
                                {
                                    m_outputStream.WriteByte((byte)(sbytes[i]));
                                }
                                // report error
                                srv.log(ObLog.ERROR, errorMessage);
                            }

                            m_outputStream.WriteByte(versionByte);
                            m_outputStream.Flush();

                            // Client encoding string
                            if (int.Parse(wincVersion.Substring(2, 3)) >= 500)
                            {
                                char[] cbytes = new char[30];
                                for (int i = 0; i < 30; i++)
                                    cbytes[i] = (char)m_inputStream.ReadByte();
                                // Try to read any supurflous bytes
                                if (((NetworkStream)m_inputStream).DataAvailable)
                                    m_inputStream.ReadByte();

                                // Trimming removes padding so the stored encoding name is the bare
                                // string.
                                m_strClientEncoding = (new System.String(cbytes)).Trim();

                                m_outputStream.WriteByte(versionByte);
                                m_outputStream.Flush();
                            }

                        }
                        break;
                }
            }
            catch (System.Exception exc)
            {
                // Read or parse failures are logged, and the type reached so far is returned.
                srv.log(ObLog.ERROR, srv.getResourceString("MSG_ErrorType"));
            }
            return type;
        }

	    #endregion

    }
}

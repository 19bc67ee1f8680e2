/*
 * Supplies buffered input and output streams to ObSocketStream and builds them in createStreams,
 * leaving read and write to subclasses. On the listener side, both streams wrap the streams
 * already held by m_obclienttype, and the secure flag makes no difference there. On the client
 * side, the output stream is built first, sendCSClientInfo runs, and only then is the input stream
 * built. In secure mode each direction gets its own SslStream over the same TcpClient stream, with
 * a separate handshake for each. Disconnect closes the buffered streams and then defers to the
 * base.
 */
using System;
using System.Net.Security;
using System.Security.Authentication;
using System.Net.Sockets;
using System.IO;
using ObRun.ObUtils;
using ObRun.ObEnvironment;
namespace ObRun.ObComms
{
	public abstract class ObSocketStreamBuffered : ObSocketStream
	{
		protected internal int m_dataLength;

		public ObSocketStreamBuffered(String address, int port, ObRun.ObMain.ObApplication obapp)
			: base(address, port, obapp)
		{
		}

		public ObSocketStreamBuffered()
		{
		}

		/// <summary>
		/// The getter casts m_input, so it would throw if m_input held anything other than a
		/// BufferedStream; every assignment in createStreams stores one.
		/// </summary>
		public virtual BufferedStream InputStream
		{
			get
			{
				return (BufferedStream) m_input;
			}
			set
			{
				m_input = value;
			}
		}
		public virtual BufferedStream OutputStream
		{
			get
			{
				return (BufferedStream) m_output;
			}
			set
			{
				m_output = value;
			}
		}

        public override bool createStreams(bool server, bool secure)
        {

            try
            {
                if (!secure)
                {
                    if (server)
                    {
                        // The listener path depends on connectListener having set m_obclienttype;
                        // when it is null, false is returned before any stream is created.
                        if (m_obclienttype == null) return false;
                        OutputStream = new BufferedStream(m_obclienttype.m_outputStream);
                        InputStream = new BufferedStream(m_obclienttype.m_inputStream);
                    }
                    else
                    {
                        // The output stream exists before sendCSClientInfo is called, and the
                        // input stream is built only afterwards; the base sendCSClientInfo does
                        // nothing.
                        OutputStream = new BufferedStream(M_TcpClient.GetStream());

                        sendCSClientInfo();

                        InputStream = new BufferedStream(M_TcpClient.GetStream());
                    }
                }
                else
                {
                    if (server)
                    {
                        if (m_obclienttype == null) return false;
                        OutputStream = new BufferedStream(m_obclienttype.m_outputStream);
                        InputStream = new BufferedStream(m_obclienttype.m_inputStream);
                    }
                    else
                    {

                        // With leaveInnerStreamOpen false, closing this SslStream also closes the
                        // TcpClient's network stream. ValidateServerCertificate accepts a
                        // certificate only when there are no policy errors.
                        SslStream sslStream = new SslStream(
                                                this.M_TcpClient.GetStream(),
                                                false,
                                                new RemoteCertificateValidationCallback(ObSocketStream.ValidateServerCertificate),
                                                null
                                                );

                        String targetHost = "VALDAVEX";
                        // The server name must match the name on the server certificate.
                        try
                        {
                            // This blocks until the handshake finishes. An AuthenticationException
                            // is logged together with its inner exception and yields false;
                            // IOException is handled by the outer catch, and other exception types
                            // propagate.
                            sslStream.AuthenticateAsClient(targetHost);
                            OutputStream = new BufferedStream(sslStream);
                        }
                        catch (AuthenticationException e)
                        {
                            M_ObApp.WriteStackTracex(e);
                            if (e.InnerException != null)
                            {
                                M_ObApp.WriteStackTracex(e.InnerException);
                            }
                            if (sslStream != null) sslStream.Close();
                            return false;
                        }

                        sendCSClientInfo();

                        // A second TLS handshake is made over the same network stream for the
                        // input direction, after the client info has gone out through the first
                        // one.
                        SslStream sslStream1 = new SslStream(
                                                                this.M_TcpClient.GetStream(),
                                                                false,
                                                                new RemoteCertificateValidationCallback(ObSocketStream.ValidateServerCertificate),
                                                                null
                                                            );

                        // The server name must match the name on the server certificate.
                        try
                        {
                            sslStream1.AuthenticateAsClient(targetHost);
                            InputStream = new BufferedStream(sslStream1);
                        }
                        catch (AuthenticationException e)
                        {
                            M_ObApp.WriteStackTracex(e);
                            if (e.InnerException != null)
                            {
                                M_ObApp.WriteStackTracex(e.InnerException);
                            }
                            // The OutputStream from the first handshake stays assigned after this
                            // failure; Disconnect is what closes it.
                            if (sslStream1 != null) sslStream1.Close();
                            return false;
                        }
                    }
                }

            }
            catch (IOException e)
            {
                // An IOException from any step, such as GetStream on a closed client, is logged
                // here and yields false.
                M_ObApp.logx(ObLog.ERROR, M_ObApp.getResourceString2("MSG_ConnectFailed"));
                M_ObApp.WriteStackTracex(e);
                return false;
            }
            return true;
        }

		/// <summary>
		/// disconnects the dispatcher by closing the socket and
		/// the input and output streams
		/// </summary>
		/// <returns>true if successful , otherwise it returns false
		/// </returns>
        public override bool Disconnect()
        {
            // Close errors, including a NullReferenceException when a stream was never created,
            // are swallowed, and finally makes sure base.Disconnect still closes the socket and
            // reports the result.
            bool returnValue;
            try
            {
                OutputStream.Close();
                InputStream.Close();
            }
            catch { }
            finally
            {
                returnValue = base.Disconnect();
            }
            return returnValue;
        }

		/// <summary>
		/// Returns the object read from the input stream
		/// </summary>
		/// <returns>the object read from the stream</returns>
		public  abstract override Object read();

		/// <summary>
		/// writes the specified object out to the stream
		/// </summary>
		/// <param name="obj">the object to be written</param>
		public  abstract override void write(Object obj);


	}
}

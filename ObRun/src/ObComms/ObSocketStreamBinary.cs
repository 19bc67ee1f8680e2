using System;
using System.IO;
using System.Text;
using ObRun.ObMain;

namespace ObRun.ObComms
{
    public abstract class ObSocketStreamBinary : ObSocketStreamBuffered
    {
        public abstract override object read();

        public abstract override void write(object obj);

        public virtual BinaryReader InputStream
        {
            set
            {
                m_inputStream = value;
            }

            get
            {
                return m_inputStream;
            }
        }

        public virtual BinaryWriter OutputStream
        {
            set
            {
                m_outputStream = value;
            }

            get
            {
                return m_outputStream;
            }
        }

        /// <summary>This is an instance of BinaryWriter.
        /// </summary>
        private BinaryWriter m_outputStream = null;

        /// <summary>This is an instance of BinaryReader.
        /// </summary>
        private BinaryReader m_inputStream = null;

        /// <summary>This method is implemented.
        /// </summary>
        public ObSocketStreamBinary(String address, int port, ObApplication obapp)
            : base(address, port, obapp)
        {
        }

        public ObSocketStreamBinary()
            : base()
        {
        }

        /// <summary>This method is implemented.
        /// </summary>
        override public bool createStreams(bool server, bool secure)
        {
            // The UTF-8 binary reader and writer wrap the base streams only when the base streams
            // were created; the result is false when creation failed.
            if (base.createStreams(server, secure))
            {
                OutputStream = new BinaryWriter(base.OutputStream, Encoding.UTF8);
                InputStream = new BinaryReader(base.InputStream, Encoding.UTF8);
                return true;
            }
            return false;
        }

        /// <summary>This method is implemented.
        /// </summary>
        override public bool Disconnect()
        {
            bool returnValue;
            // Closing failures, including streams that were never created, are ignored so that the
            // base disconnect always runs.
            try
            {
                OutputStream.Close();
                InputStream.Close();
            }
            catch
            {
            }
            returnValue = base.Disconnect();
            return returnValue;
        }
    }
}

using System.Data;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using ObRun.ObMain;
using ObRun.ObUtils;
using Xunit;

namespace ObRun.Tests
{
    public class DispatcherTests
    {
        static ObAdminRequest Req(ObAdminRequest req, int port)
        {
            req.RemoteSystem = "127.0.0.1";
            req.Port = port;
            return req;
        }

        // A .NET client's open: 'D', then an ObCallInfo each way.
        static ObCallInfo Open(int port)
        {
            using (TcpClient c = new TcpClient("127.0.0.1", port))
            {
                NetworkStream s = c.GetStream();
                s.ReadTimeout = 10000;
                s.WriteByte((byte)'D');
                BinaryFormatter f = new BinaryFormatter();
                f.Serialize(s, ObCallInfo.createOpenRequest("Default"));
                return (ObCallInfo)f.Deserialize(s);
            }
        }

        [Fact]
        public void StatusPauseResume()
        {
            using (Dispatcher d = new Dispatcher())
            {
                Assert.Equal("The dispatcher has started.", d.Output);
                DataSet ds = ObAdminApi.getListenerStatus(Req(ObAdminRequest.CreateObAdminRequestForListnerStatus(), d.Port));
                System.Console.WriteLine(ds.GetXml());
                Assert.True((bool)ds.Tables["Listeners"].Rows[0]["AcceptNewClient"]);
                Assert.Null(Open(d.Port).m_rmtExcept);

                Assert.Equal(0, ObAdminApi.ChangeListnerStatus(Req(ObAdminRequest.CreateObAdminRequestForPauseListner(), d.Port)));
                ds = ObAdminApi.getListenerStatus(Req(ObAdminRequest.CreateObAdminRequestForListnerStatus(), d.Port));
                Assert.False((bool)ds.Tables["Listeners"].Rows[0]["AcceptNewClient"]);
                System.Console.WriteLine(Open(d.Port).m_rmtExcept.Message);

                Assert.Equal(0, ObAdminApi.ChangeListnerStatus(Req(ObAdminRequest.CreateObAdminRequestForResumeListner(), d.Port)));
                Assert.Null(Open(d.Port).m_rmtExcept);
            }
        }
    }
}

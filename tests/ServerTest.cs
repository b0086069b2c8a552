using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Text;
using KSlIncoaBD;
using KSlIncoaServer;
using Xunit;

namespace KSlIncoaBD.Tests
{
    // Opens the stand-in application server on a free loopback port for each test, and a
    // KSlIncoa client as a COM client would create it.
    public abstract class ServerTest : IDisposable
    {
        protected readonly KSlIncoa Client = new KSlIncoa();
        readonly int port;
        ServiceHost host;

        protected ServerTest()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            host = KSlIncoaService.Open(port);
        }

        protected void Connect()
        {
            Client.Set_Appserver("localhost:" + port, "KSlIncoaWCF");
        }

        protected void Login()
        {
            Connect();
            Assert.Equal(0, Client.ProgramLogin(new object[] { "ana", "P01" }, out _, out _));
        }

        // Drops every session: the stand-in's host is stopped and a new one opened at the same address.
        protected void DropSessions()
        {
            host.Abort();
            host = KSlIncoaService.Open(port);
        }

        protected static string Text(object packet)
        {
            return Encoding.UTF8.GetString((byte[])packet);
        }

        public void Dispose()
        {
            Client.Dispose();
            host.Abort();
        }
    }
}

/*
 * Checks client-activated remoting over loopback. ServerHost, created in a second application
 * domain, picks a free port and registers Echo with a Server on it. The test then registers Echo
 * with the client for that port, so new Echo() returns a transparent proxy whose calls run in the
 * server's domain. Comparing DomainId across the domains shows where a call executed.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting;
using Vision.Remoting;
using Xunit;

namespace Vision.Remoting.Tests
{
    public class Echo : MarshalByRefObject
    {
        public int DomainId() { return AppDomain.CurrentDomain.Id; }
    }

    public class ServerHost : MarshalByRefObject
    {
        private Server _Server;

        public int Start()
        {
            // Port 0 lets the system choose a free port, which is read back and released so Server
            // can listen on it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            _Server = new Server(port);
            _Server.RegisterObject(typeof(Echo));
            return port;
        }

        public int DomainId() { return AppDomain.CurrentDomain.Id; }
    }

    public class RemoteTests
    {
        [Fact]
        public void ClientActivatesAnObjectThatTheServerServesOnLoopback()
        {
            // The server runs in its own application domain, as it runs in its own service process.
            AppDomain domain = AppDomain.CreateDomain("server", null, AppDomain.CurrentDomain.SetupInformation);
            var host = (ServerHost)domain.CreateInstanceAndUnwrap(typeof(ServerHost).Assembly.FullName, typeof(ServerHost).FullName);
            int port = host.Start();

            // After this registration, new Echo() in this domain is activated on the server
            // instead of locally.
            Client.Instance().RegisterObject(typeof(Echo), "localhost", port);
            var echo = new Echo();

            Assert.True(RemotingServices.IsTransparentProxy(echo));
            Assert.Equal(host.DomainId(), echo.DomainId());
            Assert.NotEqual(AppDomain.CurrentDomain.Id, echo.DomainId());
        }
    }
}

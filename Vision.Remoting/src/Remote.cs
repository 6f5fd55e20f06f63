/*
 * Sets up .NET Remoting over TCP. Client's Instance lazily creates one shared Client, whose
 * constructor registers a client-only TCP channel, and RegisterObject maps a type so that creating
 * it activates it on a remote host. Server registers a listening TCP channel on a given port and
 * registers the types it serves; Dispose or the finalizer unregisters that channel.
 */
namespace Vision.Remoting
{
    using System;
    using System.Runtime.Remoting;
    using System.Runtime.Remoting.Channels;
    using System.Runtime.Remoting.Channels.Tcp;
    using System.Runtime.Serialization.Formatters;

    public class Client
    {
        private static Client _Instance = null;
        private static readonly object LockCheck = new object();

        public static Client Instance()
        {
            Client instance;

            // The lock makes the null check and the creation atomic, so concurrent first callers
            // share one instance.
            lock (LockCheck)
            {
                if (_Instance == null)
                    _Instance = new Client();

                instance = _Instance;
            }

            return instance;
        }

        public Client()
        {
            // With no arguments the channel listens on no port and only makes outgoing calls.
            var channel = new TcpChannel();
            // Mono cannot secure a TCP channel; security is asked for where the runtime gives it.
            ChannelServices.RegisterChannel(channel, Type.GetType("Mono.Runtime") == null);
        }

        ~Client()
        {
        }

        public void RegisterObject(Type t, string server, int port)
        {
            var url = string.Format("tcp://{0}:{1}", server, port);
            RemotingConfiguration.RegisterActivatedClientType(t, url);
        }
    }

    public class Server :
        IDisposable
    {
        private TcpChannel _Channnel;

        public Server(int port)
        {
            var properties = new System.Collections.Hashtable();
            properties.Add("port", port);

            var providerServer = new BinaryServerFormatterSinkProvider();
            // The low filter level restricts which types incoming messages may deserialize.
            providerServer.TypeFilterLevel = TypeFilterLevel.Low;

            _Channnel = new TcpChannel(properties, null, providerServer);
            ChannelServices.RegisterChannel(_Channnel, Type.GetType("Mono.Runtime") == null);
        }

        ~Server()
        {
            Dispose();
        }

        public void RegisterObject(WellKnownServiceTypeEntry entry)
        {
            RemotingConfiguration.RegisterWellKnownServiceType(entry);
        }

        public void RegisterObject(Type t)
        {
            RemotingConfiguration.RegisterActivatedServiceType(t);
        }

        public void Dispose()
        {
            lock (this)
            {
                if (_Channnel != null)
                {
                    ChannelServices.UnregisterChannel(_Channnel);
                    _Channnel = null;
                }
                // Later Dispose calls find the field null and skip unregistering.
                GC.SuppressFinalize(this);
            }
        }
    }
}

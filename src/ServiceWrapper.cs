using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Builds the client channel for the service contract T at net.tcp://hostAndPort/serviceName,
    /// on the application server. The contract requires a session, which NetTcpBinding carries.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public ServiceWrapper(string hostAndPort, string serviceName)
        {
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
            EndpointAddress address = new EndpointAddress("net.tcp://" + hostAndPort + "/" + serviceName);
            Channel = new ChannelFactory<T>(binding, address).CreateChannel();
        }

        public T Channel { get; private set; }
    }
}

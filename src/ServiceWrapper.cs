using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Builds the client channel for the service contract T at net.tcp://valueA/valueB, where
    /// valueA is the application server's host and port and valueB the service's name on it. The
    /// contract requires a session, which NetTcpBinding carries.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public ServiceWrapper(string valueA, string valueB)
        {
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
            EndpointAddress address = new EndpointAddress("net.tcp://" + valueA + "/" + valueB);
            Channel = new ChannelFactory<T>(binding, address).CreateChannel();
        }

        public T Channel { get; private set; }
    }
}

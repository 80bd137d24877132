using System.ServiceModel;
namespace KactusDiscovery
{
    /// <summary>
    /// Builds the client channel of the service contract T at net.tcp://{valueA}/{valueB}, where
    /// valueA is the server's host:port and valueB the service's name. The binding has no
    /// security; net.tcp gives the session that the contract requires.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string valueA, string valueB)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + valueA + "/" + valueB));
            Channel = factory.CreateChannel();
        }
    }
}

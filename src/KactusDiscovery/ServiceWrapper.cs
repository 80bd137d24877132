using System.ServiceModel;
namespace KactusDiscovery
{
    /// <summary>
    /// Builds the client channel of the service contract T at
    /// net.tcp://{serverAddress}/{serviceName}, where serverAddress is the server's host:port. The
    /// binding has no security; net.tcp gives the session that the contract requires.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string serverAddress, string serviceName)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + serverAddress + "/" + serviceName));
            Channel = factory.CreateChannel();
        }
    }
}

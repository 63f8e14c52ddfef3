namespace KactusDiscovery
{
    using System.ServiceModel;

    /// <summary>
    /// Builds the WCF channel to the application server: valueA is the server's host and valueB
    /// its TCP port; the endpoint is named after the contract. Closing or aborting the channel
    /// also releases its factory.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public ServiceWrapper(string valueA, string valueB)
        {
            var factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + valueA + ":" + valueB + "/" + typeof(T).Name));
            Channel = factory.CreateChannel();
            // The factory serves only this channel, so it is released when the channel closes.
            ((ICommunicationObject)Channel).Closed += delegate { factory.Abort(); };
        }

        public T Channel { get; }
    }
}

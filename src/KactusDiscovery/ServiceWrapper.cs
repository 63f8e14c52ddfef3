namespace KactusDiscovery
{
    using System.ServiceModel;

    /// <summary>
    /// Builds the WCF channel to the application server at host pStServidor, TCP port pStPuerto;
    /// the endpoint is named after the contract. Closing or aborting the channel also releases its
    /// factory.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public ServiceWrapper(string pStServidor, string pStPuerto)
        {
            var factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + pStServidor + ":" + pStPuerto + "/" + typeof(T).Name));
            Channel = factory.CreateChannel();
            // The factory serves only this channel, so it is released when the channel closes.
            ((ICommunicationObject)Channel).Closed += delegate { factory.Abort(); };
        }

        public T Channel { get; }
    }
}

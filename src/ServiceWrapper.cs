namespace KactusDiscovery {
    
    
    /// <summary>
    /// Creates a session channel of contract T to net.tcp://server:port/ followed by the
    /// contract's name.
    /// </summary>
    public class ServiceWrapper<T> {
        
        public ServiceWrapper(string server, string port) {
            System.ServiceModel.NetTcpBinding binding = new System.ServiceModel.NetTcpBinding(System.ServiceModel.SecurityMode.None);
            System.ServiceModel.EndpointAddress address = new System.ServiceModel.EndpointAddress(("net.tcp://" + server + ":" + port + "/" + typeof(T).Name));
            System.ServiceModel.ChannelFactory<T> factory = new System.ServiceModel.ChannelFactory<T>(binding, address);
            // This must come before CreateChannel, which opens the factory and fixes the operation
            // behaviors it uses.
            KactusDiscovery.KnownTypesBehavior.AddTo(factory.Endpoint.Contract);
            this.Channel = factory.CreateChannel();
        }
        
        public T Channel { get; private set; }
    }
}

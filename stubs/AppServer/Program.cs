// Stand-in for the application server's host: serves AppServerService on net.tcp://localhost:PORT/IAppServerService.
namespace AppServer {
    
    
    public static class Program {
        
        /// <summary>
        /// Opens a host for AppServerService at the address that Set_Appserver("localhost", port) reaches.
        /// </summary>
        public static System.ServiceModel.ServiceHost Open(string port) {
            System.ServiceModel.ServiceHost host = new System.ServiceModel.ServiceHost(typeof(AppServer.AppServerService));
            System.ServiceModel.Description.ServiceEndpoint endpoint = host.AddServiceEndpoint(typeof(AppServerBridge.ServiceReference.IAppServerService), new System.ServiceModel.NetTcpBinding(System.ServiceModel.SecurityMode.None), ("net.tcp://localhost:" + port + "/IAppServerService"));
            KactusDiscovery.KnownTypesBehavior.AddTo(endpoint.Contract);
            host.Open();
            return host;
        }
        
        public static void Main(string[] args) {
            System.ServiceModel.ServiceHost host = Open(args[0]);
            System.Console.WriteLine(("AppServer listening on " + host.Description.Endpoints[0].Address.Uri));
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }
    }
}

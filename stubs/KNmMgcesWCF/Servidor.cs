// Stand-in application server program: hosts ServicioKNmMgces at the address ServiceWrapper builds.
namespace KNmMgcesWCF
{
    using System;
    using System.ServiceModel;
    using System.Threading;
    using KNmMgcesBD.ServiceReference;

    public static class Servidor
    {
        /// <summary>
        /// Opens the service at net.tcp://localhost:pPuerto/IKNmMgcesWCF.
        /// </summary>
        public static ServiceHost Abrir(int pPuerto)
        {
            var host = new ServiceHost(typeof(ServicioKNmMgces));
            host.AddServiceEndpoint(typeof(IKNmMgcesWCF), new NetTcpBinding(SecurityMode.None),
                "net.tcp://localhost:" + pPuerto + "/" + typeof(IKNmMgcesWCF).Name);
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            var host = Abrir(args.Length > 0 ? int.Parse(args[0]) : 8523);
            Console.WriteLine("Escuchando en " + host.Description.Endpoints[0].Address);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}

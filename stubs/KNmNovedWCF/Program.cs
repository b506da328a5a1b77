// A plain stand-in for the application server: it hosts the service IKNmNovedWCF so that
// KNmNoved has something to talk to. It runs no providers and no database.
using System;
using System.ServiceModel;

namespace KNmNovedWCF
{
    public static class Program
    {
        /// <summary>
        /// Opens the service at net.tcp://localhost:port/KNmNovedWCF with the binding that the
        /// client builds, one service instance per session.
        /// </summary>
        private static ServiceHost Host(int port)
        {
            ServiceHost host = new ServiceHost(typeof(KNmNovedWCFService));
            host.AddServiceEndpoint(typeof(KNmNovedBD.ServiceReference.IKNmNovedWCF), new NetTcpBinding(SecurityMode.None),
                "net.tcp://localhost:" + port + "/KNmNovedWCF");
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8523;
            ServiceHost host = Host(port);
            Console.WriteLine("Listening at " + host.Description.Endpoints[0].Address + ", Enter ends it");
            Console.ReadLine();
            host.Close();
        }
    }
}

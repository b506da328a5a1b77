// A plain stand-in for the application server: it hosts the service IKNmNovedWCF so that
// KNmNoved has something to talk to. It runs no providers and no database.
using System;
using System.ServiceModel;

namespace KNmNovedWCF
{
    public static class Program
    {
        /// <summary>
        /// Opens the service at net.tcp://localhost:PORT/KNmNovedWCF with the binding that the
        /// client builds, one service instance per session; PORT is the first argument, 8523 when none.
        /// </summary>
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8523;
            ServiceHost host = new ServiceHost(typeof(KNmNovedWCFService));
            host.AddServiceEndpoint(typeof(KNmNovedBD.ServiceReference.IKNmNovedWCF), new NetTcpBinding(SecurityMode.None),
                "net.tcp://localhost:" + port + "/KNmNovedWCF");
            host.Open();
            Console.WriteLine("Listening at " + host.Description.Endpoints[0].Address + ", Enter ends it");
            Console.ReadLine();
            host.Close();
        }
    }
}

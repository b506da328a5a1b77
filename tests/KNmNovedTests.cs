/*
 * Checks KNmNoved through xUnit, with the expected values taken from how KNmNovedWCF.exe builds
 * its answers, so the assertions show how KNmNoved converts arguments and results on their way
 * across the call. xUnit builds a new instance for each test and calls Dispose after it, and that
 * kills the server process. Some tests call Dispose and StartStandIn themselves in the middle of
 * the test. This cuts the connection and brings up a new server on the same port, whose session
 * has no login and no providers yet.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using Xunit;

namespace KNmNovedBD.Tests
{
    /// <summary>
    /// Each test runs the stand-in application server as its own process on a free loopback port,
    /// as it runs beside the COM client, and drives KNmNoved as that client does. The server is
    /// ended by killing it: under Mono, closing a WCF listener inside the test process can crash
    /// that process.
    /// </summary>
    public class KNmNovedTests : IDisposable
    {
        /// <summary>
        /// Chosen once in the constructor and reused by every restart, so the address KNmNoved
        /// already holds stays valid after StartStandIn runs again.
        /// </summary>
        private readonly int port;
        private Process standIn;

        public KNmNovedTests()
        {
            // Binding port 0 lets the system pick a free port. Stopping the listener right away
            // releases that port so the server process can bind it.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            StartStandIn();
        }

        private void StartStandIn()
        {
            // The executable is looked for beside the test assembly, and the port goes to it as
            // its first argument.
            ProcessStartInfo start = new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "KNmNovedWCF.exe"), port.ToString());
            start.UseShellExecute = false;
            // A redirected input that is never written keeps the server's Console.ReadLine
            // waiting, so it listens until it is killed.
            start.RedirectStandardInput = true;
            start.RedirectStandardOutput = true;
            standIn = Process.Start(start);
            // The server writes its first line only after host.Open, so reading it ensures the
            // port is listening before any call is made.
            standIn.StandardOutput.ReadLine();
        }

        public void Dispose()
        {
            // WaitForExit after Kill lets the process end fully before a following StartStandIn
            // binds the same port again.
            standIn.Kill();
            standIn.WaitForExit();
        }

        private KNmNoved LoggedIn()
        {
            KNmNoved server = new KNmNoved();
            server.Set_Appserver("localhost:" + port, "KNmNovedWCF");
            object dataOut;
            string error;
            // A login that succeeds returns 0, and the server then records the user for this
            // session, so later calls pass its CheckLogin.
            Assert.Equal(0, server.ProgramLogin(new object[] { "ana", "secreto" }, out dataOut, out error));
            return server;
        }

        [Fact]
        public void ConnectAndLogin()
        {
            using (KNmNoved server = new KNmNoved())
            {
                server.Set_Appserver("localhost:" + port, "KNmNovedWCF");
                object dataOut;
                string error;
                Assert.Equal(1, server.ProgramLogin(new object[] { "", "secreto" }, out dataOut, out error));
                Assert.Equal("The user is missing", error);

                Assert.Equal(0, server.ProgramLogin(new object[] { "ana", "secreto" }, out dataOut, out error));
                // dataOut reaches the caller as an object[] whose first item is the user name.
                Assert.Equal("ana", ((object[])dataOut)[0]);
            }
        }

        [Fact]
        public void ProviderCalls()
        {
            using (KNmNoved server = LoggedIn())
            {
                int records;
                // The server counts one parameter and joins it to nothing, so a DBNull is expected
                // to travel as a single empty item and to come back in parameters as an empty
                // string.
                object parameters = DBNull.Value;
                object ownerData = "od";
                Assert.Equal("dspA||", server.AS_GetRecords("dspA", -1, out records, 0, null, ref parameters, ref ownerData));
                Assert.Equal(1, records);
                Assert.Equal("", parameters);

                // A plain value such as 5 is expected to be sent as a one-item array.
                parameters = 5;
                Assert.Equal("dspA|SELECT 1|5", server.AS_GetRecords("dspA", -1, out records, 0, "SELECT 1", ref parameters, ref ownerData));

                int errors;
                // The server returns null here, and the caller is expected to receive DBNull.Value
                // for it.
                Assert.Equal(DBNull.Value, server.AS_ApplyUpdates("dspB", "delta", 0, out errors, ref ownerData));
                Assert.Equal(0, errors);

                Assert.Equal("dspC|", server.AS_DataRequest("dspC", DBNull.Value));
                Assert.Equal("dspC|x,y", server.AS_DataRequest("dspC", new object[] { "x", "y" }));
                Assert.Equal("dspD|od", server.AS_GetParams("dspD", ref ownerData));
                // This answer comes as UTF-8 bytes, so it is decoded before it is compared.
                Assert.Equal("dspE|row|2", Encoding.UTF8.GetString((byte[])server.AS_RowRequest("dspE", "row", 2, ref ownerData)));
                server.AS_Execute("dspF", "DELETE FROM T", ref parameters, ref ownerData);
                // The list follows the order in which each provider was first used in this
                // session; dspA appears once although it was used twice.
                Assert.Equal("dspA,dspB,dspC,dspD,dspE,dspF", server.AS_GetProviderNames());
            }
        }

        [Fact]
        public void ReconnectsAndLogsInAgainAfterALostConnection()
        {
            using (KNmNoved server = LoggedIn())
            {
                // The new server has no login, so this call succeeds only if KNmNoved connects
                // again and logs in again on its own.
                Dispose();
                StartStandIn();

                int records;
                object parameters = new object[] { "p1", "p2" };
                object ownerData = "";
                Assert.Equal("dspA|SELECT 1|p1,p2", server.AS_GetRecords("dspA", -1, out records, 0, "SELECT 1", ref parameters, ref ownerData));

                Dispose();
                StartStandIn();
                object dataOut;
                string error;
                // The server returns the number of items sent, here 1, and echoes them back.
                Assert.Equal(1, server.EjecutarSQL(new object[] { "UPDATE T SET A = 1" }, out dataOut, out error));
                Assert.Equal(new object[] { "UPDATE T SET A = 1" }, dataOut);

                // Under Mono a lost connection arrives as TimeoutException: the delta may already
                // be applied, so it is not sent again, but the connection and login are rebuilt.
                Dispose();
                StartStandIn();
                int errors;
                COMException timedOut = Assert.Throws<COMException>(() => server.AS_ApplyUpdates("dspB", "delta", 0, out errors, ref ownerData));
                Assert.StartsWith("System.TimeoutException", timedOut.Message);
                // An empty list shows that the new session has seen no provider call at all.
                Assert.Equal("", server.AS_GetProviderNames());

                // A login that meets a lost connection fails; it is not reported as success.
                Dispose();
                StartStandIn();
                Assert.Equal(1, server.ProgramLogin(new object[] { "ana", "secreto" }, out dataOut, out error));
            }
        }

        [Fact]
        public void ServerCalls()
        {
            using (KNmNoved server = LoggedIn())
            {
                object dataOut;
                string error;
                // A DBNull is expected to arrive as one empty string, which gives a count of 1.
                Assert.Equal(1, server.Generic(DBNull.Value, out dataOut));
                Assert.Equal(new object[] { "" }, dataOut);
                Assert.Equal(2, server.Generic(new object[] { "a", 1 }, out dataOut));
                Assert.Equal(new object[] { "a", 1 }, dataOut);

                // Client and server share this machine's clock, so a one-minute window is enough.
                Assert.InRange(server.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
                server.ActualizarSalidas("NM001");
                server.BuscarPathProgramaArreglo(new object[] { "NM001", "NM002" }, "", "U", "ana", out dataOut);
                Assert.Equal(new object[] { "NM001", "NM002" }, dataOut);
                Assert.Equal(3, server.GenerarRMT(new object[] { "01", "2026", "12" }));
                server.AsignaEmpresa(new object[] { "01" });
                Assert.Equal(2, server.EjecutarSQL(new object[] { "SELECT 1", "x" }, out dataOut, out error));
                Assert.Equal(new object[] { "SELECT 1", "x" }, dataOut);
                Assert.Equal(1, server.SpNivelEndeu(new object[] { "123" }, out dataOut, out error));
                Assert.Equal(new object[] { "123" }, dataOut);
            }
        }

        [Fact]
        public void ErrorsReachTheCallerAsCOMException()
        {
            // Set_Appserver has not been called yet, so even the first call is expected to fail as
            // a COMException.
            KNmNoved server = new KNmNoved();
            Assert.Throws<COMException>(() => server.BuscarFechaServidor());

            server.Set_Appserver("localhost:" + port, "KNmNovedWCF");
            // The FaultException text from CheckLogin reaches the caller unchanged as the
            // COMException message.
            COMException fault = Assert.Throws<COMException>(() => server.GenerarRMT(new object[] { "01" }));
            Assert.Equal("A login is needed: call ProgramLogin first", fault.Message);

            server.Dispose();
            COMException closed = Assert.Throws<COMException>(() => server.AsignaEmpresa(new object[] { "01" }));
            // Unlike the fault text, messages for other exceptions, here and for the
            // TimeoutException above, begin with the exception's type name.
            Assert.StartsWith("System.ObjectDisposedException", closed.Message);
        }
    }
}

// Does the older COM client's part: connects, logs in, and makes a server call, a provider call
// and an SQL call. Arguments: host:port, service name, user, password.
using System;
using System.Runtime.InteropServices;
using KNmNovedBD;

namespace Example
{
    public static class Program
    {
        /// <summary>
        /// A result that is an object[] prints its items joined by ", ". Any other value goes
        /// through Convert.ToString, which turns null into an empty string.
        /// </summary>
        private static string Show(object value)
        {
            object[] values = value as object[];
            return values == null ? Convert.ToString(value) : string.Join(", ", values);
        }

        public static int Main(string[] args)
        {
            // The using block disposes the client on each return path, including the return inside
            // the catch.
            using (KNmNoved server = new KNmNoved())
            {
                try
                {
                    // args[0] is host:port and args[1] the service name. With fewer than four
                    // arguments, indexing args throws an exception that the COMException catch
                    // does not handle.
                    server.Set_Appserver(args[0], args[1]);
                    object dataOut;
                    string error;
                    // ProgramLogin returns 1 when the login is refused, with the reason in error.
                    if (server.ProgramLogin(new object[] { args[2], args[3] }, out dataOut, out error) == 1)
                    {
                        Console.WriteLine("Login refused: " + error);
                        return 1;
                    }
                    Console.WriteLine("Logged in: " + Show(dataOut));
                    Console.WriteLine("Server date: " + server.BuscarFechaServidor());

                    int records;
                    // parameters and ownerData are object locals because they go to the call by
                    // ref, so the call may replace them.
                    object parameters = new object[] { "01" };
                    object ownerData = "";
                    object data = server.AS_GetRecords("dspEmpleados", -1, out records, 0, "SELECT * FROM EMPLEADOS WHERE COD_EMPR = :EMPR", ref parameters, ref ownerData);
                    Console.WriteLine("AS_GetRecords: " + Show(data) + " (" + records + " records)");

                    int result = server.EjecutarSQL(new object[] { "UPDATE EMPLEADOS SET ACTIVO = 'S'" }, out dataOut, out error);
                    // The count in result is printed but not checked, so the exit code stays 0
                    // whatever it is.
                    Console.WriteLine("EjecutarSQL: " + result + ", " + Show(dataOut) + error);
                    return 0;
                }
                catch (COMException e)
                {
                    // Exit code 2 sets a call failure apart from a refused login, which gives 1.
                    Console.WriteLine("Error: " + e.Message);
                    return 2;
                }
            }
        }
    }
}

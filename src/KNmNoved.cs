/*
 * Connects COM clients to a WCF service that requires a session. Each public member casts its COM
 * variant arguments to the object[] shapes the service contract expects, sends the call through
 * the channel held in com, and turns failures into a COMException. The channel is null until
 * Set_Appserver builds it. ProgramLogin saves its input so that InicializaServer can later rebuild
 * the channel and log in again on the new session. Most AS_ methods and EjecutarSQL repeat a call
 * once after such a reconnect, while the other service methods only report failures. Dispose
 * closes the channel, or aborts it when it has faulted.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KactusDiscovery;


namespace KNmNovedBD
{
    [
    ClassInterface(ClassInterfaceType.AutoDual),
    ComVisible(true),
    Guid("798C2FE7-2A23-4586-8B53-0E619F0EA2CC")
    ]
    [ProgId("KNmNovedBD.KNmNoved")]
    public class KNmNoved: IKNmNoved, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Added after the exception's type name when a communication failure or timeout is
        /// reported. The AS_ methods and Generic join the two with no separator; the methods after
        /// Generic put two spaces between them.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Null until Set_Appserver runs, so any call made before then throws a
        /// NullReferenceException inside the try, and a general catch turns it into a COMException.
        /// The service contract requires a session, so every replacement channel is a new session
        /// on which InicializaServer has to log in again.
        /// </summary>
        private KNmNovedBD.ServiceReference.IKNmNovedWCF com;
        /// <summary>
        /// Set by ProgramLogin on every call and replayed by InicializaServer after a reconnect.
        /// </summary>
        private object g_data_in;               //Almacena Variables de inicializacion
        /// <summary>
        /// Overwritten by each relogin in InicializaServer; only g_Txterror is read afterwards, as
        /// the message when that relogin returns 1.
        /// </summary>
        private object g_data_out;                                 //Almacena Variables de inicializacion
        private string g_Txterror;                   //Almacena Variables de inicializacion
        /// <summary>
        /// Kept so that InicializaServer can rebuild a channel from the same two values.
        /// </summary>
        private string g_valueA;                           //Almacena Variables de inicializacion
        private string g_valueB;                        //Almacena Variables de inicializacion


        /// <summary>
        /// Creates no channel; com stays null until Set_Appserver is called.
        /// </summary>
        public KNmNoved()
        {
        }

        #region "AppServer Region"

        /// <summary>
        /// Rebuilds the channel and logs in again with the data saved from the last login. Only a
        /// login result of 1 raises an error here, and it carries the login's error text. It
        /// relies on Set_Appserver and ProgramLogin having run at least once.
        /// </summary>
        private void InicializaServer()
        {
            // Aborts whatever channel com holds and replaces it with one built from the saved
            // values.
            Set_Appserver(g_valueA, g_valueB);
            // ProgramLogin turns a CommunicationException or TimeoutException into a result of 1,
            // with the exception's message in g_Txterror, so a reconnect that cannot reach the
            // service ends here. A fault or any other login error is thrown by ProgramLogin itself
            // as a COMException and leaves through this method.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }

        /// <summary>
        /// This must be called before any other member. Each call replaces the channel and aborts
        /// the previous one.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB)
        {
            g_valueA = valueA; //Almacena Variables de inicializacion
            g_valueB = valueB; //Almacena Variables de inicializacion
            // Abort drops the old channel at once even when it has faulted; Close would throw in
            // that state.
            if (com != null)
            {
                ((IClientChannel)com).Abort();
            }
            // Only the Channel of the ServiceWrapper is kept; the wrapper takes the same two
            // values.
            com = (new ServiceWrapper<ServiceReference.IKNmNovedWCF>(valueA, valueB)).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
            return;
        }

        /// <summary>
        /// A CommunicationException triggers one reconnect, a new login and a single retry. If the
        /// retry fails, its exception leaves this method as is, because the catch blocks here do
        /// not wrap it. A TimeoutException reconnects and logs in again but is not retried.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object result;
            try
            {
                result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result becomes DBNull.Value, which COM interop hands to the caller as a
                // Null variant rather than an empty one.
                if (result == null)
                {
                    return DBNull.Value;
                }
                return result;
            }
            catch (FaultException e)
            {
                // FaultException derives from CommunicationException, so this clause must come
                // before the CommunicationException clause. A fault from the service is passed on
                // with only its message and no reconnect.
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                InicializaServer();
                // The retry runs on the new channel with the same Delta and OwnerData, and
                // ErrorCount is set by this second call.
                object result1 = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (result1 == null)
                {
                    return DBNull.Value;
                }
                return result1;
            }
            catch (TimeoutException e)
            {
                // The server may already have applied the delta, so it is not sent again.
                InicializaServer();
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // The service gets an empty string in place of a null command.
            if (CommandText == null)
            {
                CommandText = "";
            }
            // A DBNull Params becomes "" here, so it reaches the service as the one-element array
            // {""}.
            if (Params is System.DBNull)
            {
                Params = "";
            }
            object[] parametros;
            // An array is sent as it is; any other value is wrapped, so 7 becomes {7} and null
            // becomes {null}.
            if ((Params is object[]) && (!(Params is System.DBNull)))
            {
                parametros = (object[])Params;
            }
            else
            {
                parametros = new object[] { Params };
            }

            try
            {
                // parametros is passed by ref, but Params is set to "" after every successful
                // call, so parameter values that the service returns never reach the COM caller.
                object resltado = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref parametros, ref OwnerData);
                Params = "";
                return resltado;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                InicializaServer();
                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref parametros, ref OwnerData);
                Params = "";
                return result;
            }
            catch (TimeoutException e)
            {
                // Unlike AS_ApplyUpdates, a timeout here also reconnects and repeats the read
                // once. An exception from either retry leaves the method as it is, without being
                // wrapped.
                InicializaServer();
                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref parametros, ref OwnerData);
                Params = "";
                return result;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] parametros;
            // Any Data that is not DBNull is cast before the try, so a scalar raises an
            // InvalidCastException directly and not a COMException. A null Data goes through as a
            // null array.
            if (!(Data is System.DBNull))
            {
                parametros = (object[])Data;
            }
            else
            {
                parametros = new object[] { "" };
            }

            try
            {
                return com.AS_DataRequest(ProviderName, parametros);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // Only a communication failure is retried, once, on a new channel; a timeout is
                // reported without a reconnect.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, parametros);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // Recovers the same way as AS_DataRequest: one reconnect and retry for
                // communication failures, none for timeouts.
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // The retry sends the OwnerData the caller passed in, on the new session.
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // Handles errors the same way as AS_GetParams, and the retry uses the same Row and
                // RequestType.
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // Communication failures are not retried here, and the channel stays as it is. The
                // next call through a method that reconnects replaces it once it has faulted.
                throw new COMException(e.Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        #endregion


        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Stored before the cast and the call, so even input that makes this login fail is
                // what InicializaServer replays.
                g_data_in = p_data_in;
                // A value that is not an object[] throws an InvalidCastException here, and the
                // last catch reports it as a COMException with only its message.
                object[] pDataIN = (object[])p_data_in;
                object[] pDataOUT;

                int Result = com.ProgramLogin(pDataIN, out pDataOUT, out p_txtError);
                p_data_out = pDataOUT;
                return Result;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // A communication failure or timeout gives result 1 instead of an exception.
                // p_data_out is then the boxed integer 0, not an array, and p_txtError holds the
                // exception's message.
                p_data_out = 0;
                p_txtError = e.Message;
                return 1;
            }
            catch (TimeoutException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;
                return 1;
            }
            catch (Exception e)
            {
                throw new COMException(e.Message);
            }
        }

        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] parametros;
            // A DBNull input is sent as {""}. Anything else is cast outside the try, so a value
            // that is not an array raises an InvalidCastException without being wrapped.
            if (pDataIN is System.DBNull)
            {
                parametros = new object[] { "" };
            }
            else
            {
                parametros = (object[])pDataIN;
            }

            try
            {
                object[] pDataintOut;

                int result = com.Generic(parametros, out pDataintOut);
                pDataOUT = pDataintOut;
                return result;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // Generic never reconnects; communication failures and timeouts both become a
                // COMException made of the type name and Message.
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public DateTime BuscarFechaServidor()
        {
            try
            {
                // Nothing reconnects on failure. From here on, messages put two spaces between the
                // type name and the text, e.g. "System.TimeoutException" + "  " + Message.
                return com.BuscarFechaServidor();
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                // Returns nothing, so success can only be seen as the absence of a COMException.
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // The cast is inside the try, so a pArrPrograma that is not an array comes back as
                // a COMException naming InvalidCastException.
                object[] parametros = (object[])pArrPrograma;
                object[] pDataoutINT;
                com.BuscarPathProgramaArreglo(parametros, pStParams, pStTipUsua, pStCodUsua, out pDataoutINT);
                // The typed array from the service is returned to COM as a plain object.
                pDataOUT = pDataoutINT;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                // A pDataIN that is not an array fails in the same way as in
                // BuscarPathProgramaArreglo; a null pDataIN goes through as a null array.
                object[] parametros = (object[])pDataIN;
                return com.GenerarRMT(parametros);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] parametros = (object[])pDataIN;
                // Returns nothing to check, so any error shows up only as a COMException.
                com.AsignaEmpresa(parametros);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] parametros = (object[])pDataIN;
                object[] pDataOUTINT;
                int result = com.EjecutarSQL(parametros, out pDataOUTINT, out pStError);
                pDataOUT = pDataOUTINT;
                return result;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // Both communication failures and timeouts reconnect, log in again and send the
                // same input once more. pDataOUT, pStError and the result then come from that
                // second run, and its exceptions are not wrapped.
                InicializaServer();
                object[] parametros = (object[])pDataIN;
                object[] pDataOUTINT;
                int result = com.EjecutarSQL(parametros, out pDataOUTINT, out pStError);
                pDataOUT = pDataOUTINT;
                return result;
            }
            catch (TimeoutException e)
            {
                InicializaServer();
                object[] parametros = (object[])pDataIN;
                object[] pDataOUTINT;
                int result = com.EjecutarSQL(parametros, out pDataOUTINT, out pStError);
                pDataOUT = pDataOUTINT;
                return result;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public int SpNivelEndeu(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] parametros = (object[])pDataIn;
                object[] pDataOUTINT;
                int result = com.SpNivelEndeu(parametros, out pDataOUTINT, out pStError);
                pDataOut = pDataOUTINT;
                return result;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // Unlike EjecutarSQL, this method does not reconnect; both kinds of failure are
                // only reported.
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        public void Dispose()
        {

            // com is not set back to null, so a later Set_Appserver aborts this closed channel
            // before it builds a new one.
            if (com != null)
            {
                // Close throws on a faulted channel, so that channel is aborted. Any other state
                // gets Close, which ends the session in an orderly way.
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else
                {
                    ((IClientChannel)com).Close();
                }
            }
        }

    }
}

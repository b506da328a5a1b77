// A plain stand-in for the application server's service: every answer is made from what the
// request carries. Mono's WCF ignores [ServiceKnownType], so where the contract says object the
// answer is a string or its UTF-8 bytes, never an object[].
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Text;
using KNmNovedBD.ServiceReference;

namespace KNmNovedWCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KNmNovedWCFService : IKNmNovedWCF
    {
        private string user;
        private readonly List<string> providers = new List<string>();

        private void CheckLogin()
        {
            if (user == null)
            {
                throw new FaultException("A login is needed: call ProgramLogin first");
            }
        }

        /// <summary>
        /// Checks the login and notes the provider for AS_GetProviderNames.
        /// </summary>
        private void UseProvider(string ProviderName)
        {
            CheckLogin();
            if (!providers.Contains(ProviderName))
            {
                providers.Add(ProviderName);
            }
        }

        private static string Join(object[] values)
        {
            return values == null ? "" : string.Join(",", values.Select(v => Convert.ToString(v)));
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            UseProvider(ProviderName);
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            UseProvider(ProviderName);
            RecsOut = Params == null ? 0 : Params.Length;
            return ProviderName + "|" + CommandText + "|" + Join(Params);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            UseProvider(ProviderName);
            return ProviderName + "|" + Join(Data);
        }

        public object AS_GetProviderNames()
        {
            CheckLogin();
            return string.Join(",", providers);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            UseProvider(ProviderName);
            return ProviderName + "|" + OwnerData;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            UseProvider(ProviderName);
            return Encoding.UTF8.GetBytes(ProviderName + "|" + Row + "|" + RequestType);
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            UseProvider(ProviderName);
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string name = pDataIN != null && pDataIN.Length > 0 ? Convert.ToString(pDataIN[0]) : "";
            if (name == "")
            {
                pDataOUT = new object[0];
                pStError = "The user is missing";
                return 1;
            }
            user = name;
            pDataOUT = new object[] { user, DateTime.Now };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            CheckLogin();
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            CheckLogin();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            CheckLogin();
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            CheckLogin();
            pDataOUT = pArrPrograma;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            CheckLogin();
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            CheckLogin();
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            CheckLogin();
            pDataOUT = pDataIN;
            pStError = "";
            return pDataIN.Length;
        }

        public int SpNivelEndeu(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            CheckLogin();
            pDataOut = pDataIn;
            pStError = "";
            return pDataIn.Length;
        }
    }
}

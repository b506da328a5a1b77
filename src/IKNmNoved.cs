/*
 * COM-visible contract, under a fixed GUID, for the class that passes each call on to a WCF
 * service. Set_Appserver sets up the channel. The int results and out parameters carry the
 * service's replies back to the COM caller.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmNovedBD
{
    [GuidAttribute("C56A16DB-9142-452B-9596-FC4DF4B58923")]
    [ComVisible(true)]
    public interface IKNmNoved
    {
        void Set_Appserver(string valueA, string valueB);

        /// <summary>
        /// Returns 1 when the service cannot be reached, and p_txtError then gives the reason. The
        /// input is kept and sent again whenever the connection is rebuilt.
        /// </summary>
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);

        int Generic(object pDataIN, out object pDataOUT);

        DateTime BuscarFechaServidor();

        void ActualizarSalidas(string pStCodProg);

        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);

        int GenerarRMT(object pDataIN);

        void AsignaEmpresa(object pDataIN);

        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);

        int SpNivelEndeu(object pDataIn, out object pDataOut, out string pStError);
    }
}

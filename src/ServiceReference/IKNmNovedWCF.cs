namespace KNmNovedBD.ServiceReference {
    
    
    /// <summary>
    ///NOTA: el código generado se podría haber modificado
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://kactus", ConfigurationName="ServiceReference.IKNmNovedWCF", SessionMode=System.ServiceModel.SessionMode.Required)]
    public interface IKNmNovedWCF {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmNovedWCF/AS_ApplyUpdates", ReplyAction="http://kactus/IKNmNovedWCF/AS_ApplyUpdatesResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmNovedWCF/AS_GetRecords", ReplyAction="http://kactus/IKNmNovedWCF/AS_GetRecordsResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmNovedWCF/AS_DataRequest", ReplyAction="http://kactus/IKNmNovedWCF/AS_DataRequestResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_DataRequest(string ProviderName, object[] Data);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmNovedWCF/AS_GetProviderNames", ReplyAction="http://kactus/IKNmNovedWCF/AS_GetProviderNamesResponse")]
        object AS_GetProviderNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmNovedWCF/AS_GetParams", ReplyAction="http://kactus/IKNmNovedWCF/AS_GetParamsResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetParams(string ProviderName, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmNovedWCF/AS_RowRequest", ReplyAction="http://kactus/IKNmNovedWCF/AS_RowRequestResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmNovedWCF/AS_Execute", ReplyAction="http://kactus/IKNmNovedWCF/AS_ExecuteResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmNovedWCF/ProgramLogin", ReplyAction="http://kactus/IKNmNovedWCF/ProgramLoginResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmNovedWCF/Generic", ReplyAction="http://kactus/IKNmNovedWCF/GenericResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int Generic(object[] pDataIN, out object[] pDataOUT);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmNovedWCF/BuscarFechaServidor", ReplyAction="http://kactus/IKNmNovedWCF/BuscarFechaServidorResponse")]
        System.DateTime BuscarFechaServidor();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmNovedWCF/ActualizarSalidas", ReplyAction="http://kactus/IKNmNovedWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmNovedWCF/BuscarPathProgramaArreglo", ReplyAction="http://kactus/IKNmNovedWCF/BuscarPathProgramaArregloResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmNovedWCF/GenerarRMT", ReplyAction="http://kactus/IKNmNovedWCF/GenerarRMTResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int GenerarRMT(object[] pDataIN);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmNovedWCF/AsignaEmpresa", ReplyAction="http://kactus/IKNmNovedWCF/AsignaEmpresaResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AsignaEmpresa(object[] pDataIN);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmNovedWCF/EjecutarSQL", ReplyAction="http://kactus/IKNmNovedWCF/EjecutarSQLResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmNovedWCF/SpNivelEndeu", ReplyAction="http://kactus/IKNmNovedWCF/SpNivelEndeuResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int SpNivelEndeu(object[] pDataIn, out object[] pDataOut, out string pStError);
    }
}

using System;
using System.ServiceModel;

namespace KSlIncoaBD.ServiceReference
{
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [ServiceContract(Namespace = "http://kactus", ConfigurationName = "ServiceReference.IKSlIncoaWCF", SessionMode = SessionMode.Required)]
    public interface IKSlIncoaWCF
    {
        [OperationContract(Action = "http://kactus/IKSlIncoaWCF/AS_ApplyUpdates", ReplyAction = "http://kactus/IKSlIncoaWCF/AS_ApplyUpdatesResponse")]
        [ServiceKnownType(typeof(object[]))]
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);


        [OperationContract(Action = "http://kactus/IKSlIncoaWCF/AS_GetRecords", ReplyAction = "http://kactus/IKSlIncoaWCF/AS_GetRecordsResponse")]
        [ServiceKnownType(typeof(object[]))]
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);


        [OperationContract(Action = "http://kactus/IKSlIncoaWCF/AS_DataRequest", ReplyAction = "http://kactus/IKSlIncoaWCF/AS_DataRequestResponse")]
        [ServiceKnownType(typeof(object[]))]
        object AS_DataRequest(string ProviderName, object[] Data);

        [OperationContract(Action = "http://kactus/IKSlIncoaWCF/AS_GetProviderNames", ReplyAction = "http://kactus/IKSlIncoaWCF/AS_GetProviderNamesResponse")]
        object AS_GetProviderNames();

        [OperationContract(Action = "http://kactus/IKSlIncoaWCF/AS_GetParams", ReplyAction = "http://kactus/IKSlIncoaWCF/AS_GetParamsResponse")]
        [ServiceKnownType(typeof(object[]))]
        object AS_GetParams(string ProviderName, ref object OwnerData);


        [OperationContract(Action = "http://kactus/IKSlIncoaWCF/AS_RowRequest", ReplyAction = "http://kactus/IKSlIncoaWCF/AS_RowRequestResponse")]
        [ServiceKnownType(typeof(object[]))]
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);


        [OperationContract(Action = "http://kactus/IKSlIncoaWCF/AS_Execute", ReplyAction = "http://kactus/IKSlIncoaWCF/AS_ExecuteResponse")]
        [ServiceKnownType(typeof(object[]))]
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);

        [OperationContract(Action = "http://kactus/IKSlIncoaWCF/ProgramLogin", ReplyAction = "http://kactus/IKSlIncoaWCF/ProgramLoginResponse")]
        [ServiceKnownType(typeof(object[]))]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);

        [OperationContract(Action = "http://kactus/IKSlIncoaWCF/Generic", ReplyAction = "http://kactus/IKSlIncoaWCF/GenericResponse")]
        [ServiceKnownType(typeof(object[]))]
        int Generic(object[] pDataIN, out object[] pDataOUT);

        [OperationContract(Action = "http://kactus/IKSlIncoaWCF/BuscarFechaServidor", ReplyAction = "http://kactus/IKSlIncoaWCF/BuscarFechaServidorResponse")]
        DateTime BuscarFechaServidor();

        [OperationContract(Action = "http://kactus/IKSlIncoaWCF/ActualizarSalidas", ReplyAction = "http://kactus/IKSlIncoaWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);

        [OperationContract(Action = "http://kactus/IKSlIncoaWCF/BuscarPathProgramaArreglo", ReplyAction = "http://kactus/IKSlIncoaWCF/BuscarPathProgramaArregloResponse")]
        [ServiceKnownType(typeof(object[]))]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);

        [OperationContract(Action = "http://kactus/IKSlIncoaWCF/GenerarRMT", ReplyAction = "http://kactus/IKSlIncoaWCF/GenerarRMTResponse")]
        [ServiceKnownType(typeof(object[]))]
        int GenerarRMT(object[] pDataIN);

        [OperationContract(Action = "http://kactus/IKSlIncoaWCF/AsignaEmpresa", ReplyAction = "http://kactus/IKSlIncoaWCF/AsignaEmpresaResponse")]
        [ServiceKnownType(typeof(object[]))]
        void AsignaEmpresa(object[] pDataIN);

        [OperationContract(Action = "http://kactus/IKSlIncoaWCF/EjecutarSQL", ReplyAction = "http://kactus/IKSlIncoaWCF/EjecutarSQLResponse")]
        [ServiceKnownType(typeof(object[]))]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);

        [OperationContract(Action = "http://kactus/IKSlIncoaWCF/Procesar", ReplyAction = "http://kactus/IKSlIncoaWCF/ProcesarResponse")]
        [ServiceKnownType(typeof(object[]))]
        int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError);

        [OperationContract(Action = "http://kactus/IKSlIncoaWCF/Progreso", ReplyAction = "http://kactus/IKSlIncoaWCF/ProgresoResponse")]
        [ServiceKnownType(typeof(object[]))]
        int Progreso(object[] pDataIn, out object[] pDataOut, out string pStError);
    
        [OperationContract(Action = "http://kactus/IKSlIncoaWCF/EnvCorEmpl", ReplyAction = "http://kactus/IKSlIncoaWCF/EnvCorEmplResponse")]
        [ServiceKnownType(typeof(object[]))]
        int EnvCorEmpl(object[] pDataIn, out object[] pDataOut, out string pStError);
    }
}

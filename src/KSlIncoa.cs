/*
 * Exposes a COM-registered object that implements the IKSlIncoa operations and the
 * Midas.IAppServer provider calls by forwarding each one to a session-based WCF channel of
 * IKSlIncoaWCF, held in the com field. Set_Appserver must run first to build that channel, and
 * ProgramLogin normally follows, since its input is kept and replayed whenever InicializaServer
 * rebuilds the connection. Methods convert COM variants into object arrays on the way in and hand
 * arrays back as plain objects. They turn WCF exceptions into COMException; several reconnect and
 * retry once after a channel failure, while others return 0 or throw. Dispose closes or aborts the
 * channel.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KSlIncoaBD.ServiceReference;
namespace KSlIncoaBD
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("A9B25430-0F73-4029-A23D-5D4C247AA746")]
    [ProgId("KSlIncoaBD.KSlIncoa")]
    public class KSlIncoa : IKSlIncoa, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// WCF channel to the service. It stays null until Set_Appserver runs, so a remote call
        /// made before then raises a NullReferenceException inside the try block, which the
        /// catch-all turns into a COMException.
        /// </summary>
        IKSlIncoaWCF com;
        /// <summary>
        /// Inactivity text appended to the exception's type name for timeouts and some channel
        /// failures. The AS_ methods join the two with no separator, so the type name runs straight
        /// into this text, while the other methods insert two spaces.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Last login input passed to ProgramLogin. InicializaServer replays it after reconnecting,
        /// so a rebuilt channel gets the same login as the original one.
        /// </summary>
        object g_data_in;
        /// <summary>
        /// These two fields receive the output and error text of the replayed login; g_Txterror
        /// becomes the COMException message when that login returns 1.
        /// </summary>
        object g_data_out;
        string g_Txterror;
        /// <summary>
        /// Endpoint arguments from the last Set_Appserver call, reused by InicializaServer to
        /// rebuild the channel.
        /// </summary>
        string g_valueA;
        string g_valueB;
        public KSlIncoa()
        {
        }
        /// <summary>
        /// Rebuilds the channel with the stored endpoint values and repeats the login. Only a
        /// result of 1 is treated as failure; a login that itself hits a channel failure or timeout
        /// returns 0, so nothing is thrown here and the caller's retry runs on the new channel.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_valueA, g_valueB);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new COMException(g_Txterror);//Se informa el error obtenido
        }

        #region IAppServer Members
        /// <summary>
        /// Retries once after a dropped channel. The retry sits inside a catch block, so a second
        /// failure escapes unwrapped instead of being turned into a COMException. A timeout is
        /// reported with the inactivity message, as the service may already have applied the delta.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object result;
            // FaultException derives from CommunicationException, so its catch has to stay ahead
            // of the CommunicationException one, or service-side faults would take the reconnect
            // path. TimeoutException is not a CommunicationException and is caught separately.
            try
            {
                result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result becomes DBNull.Value so the COM caller receives a Null variant
                // instead of a null reference.
                if (result == null)
                    return DBNull.Value;
                else
                    return result;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException )
            {
                InicializaServer();
                object retryResult;
                // ErrorCount and OwnerData are assigned again by this second call, replacing
                // anything the failed attempt left in them.
                retryResult = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (retryResult == null)
                    return DBNull.Value;
                else
                    return retryResult;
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

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // COM callers may pass no command text; the service always receives a string.
            if (CommandText == null)
                CommandText = "";
            if (Params is DBNull)
                Params = "";
            // Normalises Params into the array the contract expects. DBNull has already become ""
            // and is wrapped as {""}, an existing object array is passed as is, and any other
            // value is wrapped, e.g. Params = 5 gives {5}.
            object[] CommandData = (Params is object[] && !(Params is DBNull)) ? (object[])Params : new object[] { Params };

            object aux;
            try
            {
                aux = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref CommandData, ref OwnerData);
                // On success the caller's Params is reset to an empty string; whatever the service
                // wrote back into CommandData stays in the local array.
                Params = "";
                return aux;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException )
            {
                InicializaServer();
                object aux1;
                aux1 = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref CommandData, ref OwnerData);
                Params = "";
                return aux1;
            }
            catch (TimeoutException)
            {
                // Unlike most other operations, a timeout here also reconnects and repeats the
                // request once instead of reporting the inactivity text. An exception from this
                // retry is not handled by the sibling catch clauses, since they only cover the try
                // block.
                InicializaServer();
                object aux1;
                aux1 = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref CommandData, ref OwnerData);
                Params = "";
                return aux1;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            // Data must be DBNull or an object array. DBNull is replaced by {""} because the
            // contract takes object[].
            object[] DataIn = (!(Data is DBNull)) ? (object[])Data : new object[] { "" };

            try
            {
                return com.AS_DataRequest(ProviderName, DataIn);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException )
            {
                // Reconnect and send the same request once more on the new channel.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, DataIn);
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

        /// <summary>
        /// Forwards with no argument conversion. A channel failure reconnects and asks once more,
        /// the same pattern used by AS_GetParams and AS_RowRequest.
        /// </summary>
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
            catch (CommunicationException )
            {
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
                // OwnerData is passed by reference, so values the service returns in it reach the
                // COM caller.
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException )
            {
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
            catch (CommunicationException )
            {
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

        /// <summary>
        /// Channel failures are not retried here. Only the exception message is passed on, without
        /// the type name.
        /// </summary>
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

        #region Servidor virtual por Set_Appserver y Metodos de links
        /// <summary>
        /// Aborts the previous channel and replaces it. The two values are kept so
        /// InicializaServer can rebuild the same connection later.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB)
        {
            // Stored before the channel is built, so they are kept even if constructing the
            // wrapper throws.
            g_valueA = valueA;
            g_valueB = valueB;

            if (com != null)
                ((IClientChannel)com).Abort();
            com = new KactusDiscovery.ServiceWrapper<IKSlIncoaWCF>(valueA, valueB).Channel;
        }

        /// <summary>
        /// Returns the service's result code, which InicializaServer treats as a failed login when
        /// it is 1.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Saved before the cast so InicializaServer can replay the login later. A
                // non-array input throws InvalidCastException, which the last catch turns into a
                // COMException.
                g_data_in = p_data_in;
                object[] DataIN = (object[])p_data_in;
                object[] DataOUT;
                int pintRes = com.ProgramLogin(DataIN, out DataOUT, out p_txtError);
                p_data_out = DataOUT;
                return pintRes;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // A channel failure or timeout does not throw. The caller gets 0, a boxed 0 as
                // output and the exception text in p_txtError, so the failure is visible only
                // through p_txtError.
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;
            }
            catch (TimeoutException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;
            }
            catch (Exception e)
            {
                throw new COMException(e.Message);
            }
        }

        public int Generic(object pDataIN, out object pDataOUT)
        {
            // DBNull stands in for no input and becomes the one-element array {""}; any other
            // value must already be an object array.
            object[] DataIN = pDataIN is DBNull ? new object[] { "" } : (object[])pDataIN;
            try
            {
                object[] DataOUT;
                int pintRes = com.Generic(DataIN, out DataOUT);
                pDataOUT = DataOUT;
                return pintRes;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // Channel failures and timeouts are reported with the inactivity text instead of
                // the exception's own message.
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

        /// <summary>
        /// Returns the service's date with no retry. A dropped channel keeps surfacing as a
        /// COMException until Set_Appserver or a retrying method rebuilds it.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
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

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out Object pDataOUT)
        {
            try
            {
                // The COM caller passes a variant array. Casting it to object[] matches the
                // contract, and the array the service returns is handed back as a plain object.
                object[] pareIN = (object[])pArrPrograma;
                com.BuscarPathProgramaArreglo(pareIN, pStParams, pStTipUsua, pStCodUsua, out object[] pareOUT);
                pDataOUT = pareOUT;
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
        }//Fin metodo

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] pareIN = (object[])pDataIN;
                return com.GenerarRMT(pareIN);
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
                object[] DataIN = (object[])pDataIN;
                com.AsignaEmpresa(DataIN);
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


        /// <summary>
        /// Retries once after a dropped channel. A failure on that second try leaves this method
        /// unwrapped. A timeout is reported with the inactivity message, as the service may still
        /// be running the statement.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] DataIN = (object[])pDataIN;
                int pintRes = com.EjecutarSQL(DataIN, out object[] DataOUT, out pStError);
                pDataOUT = DataOUT;
                return pintRes;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException )
            {
                // The try-block locals are out of scope here, so the input is cast again before
                // resending on the new channel.
                InicializaServer();
                object[] DataIN = (object[])pDataIN;
                int pintRes = com.EjecutarSQL(DataIN, out object[] DataOUT, out pStError);
                pDataOUT = DataOUT;
                return pintRes;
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

        /// <summary>
        /// Like ProgramLogin, a channel failure or timeout returns 0 with the exception text in
        /// pStError and a boxed 0 in pDataOut instead of throwing.
        /// </summary>
        public int Procesar(object pDataIn, out Object pDataOut, out string pStError)
        {
            try
            {
                object[] pareIn = (object[])pDataIn;
                int row = com.Procesar(pareIn, out object[] pareOut, out pStError);
                pDataOut = pareOut;
                return row;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                pDataOut = 0;
                pStError = e.Message;
                return 0;
            }
            catch (TimeoutException e)
            {
                pDataOut = 0;
                pStError = e.Message;
                return 0;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }//Fin metodo

        public int Progreso(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] pareIn = (object[])pDataIn;
                int row = com.Progreso(pareIn, out object[] pareOut, out pStError);
                pDataOut = pareOut;
                return row;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException )
            {
                // Both a channel failure and a timeout reconnect and query the progress once more.
                InicializaServer();
                object[] pareIn = (object[])pDataIn;
                int row = com.Progreso(pareIn, out object[] pareOut, out pStError);
                pDataOut = pareOut;
                return row;
            }
            catch (TimeoutException )
            {
                InicializaServer();
                object[] pareIn = (object[])pDataIn;
                int row = com.Progreso(pareIn, out object[] pareOut, out pStError);
                pDataOut = pareOut;
                return row;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }//Fin metodo
        
        /// <summary>
        /// No retry here: channel failures and timeouts surface as a COMException carrying the
        /// inactivity text.
        /// </summary>
        public int EnvCorEmpl(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] pareIn = (object[])pDataIn;
                int row = com.EnvCorEmpl(pareIn, out object[] pareOut, out pStError);
                pDataOut = pareOut;
                return row;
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
        }//Fin metodo
        #endregion

        #region métodos para reemplazar la llamada de com

        private void OnChannelFaulted(object sender, EventArgs e)
        {

        }

        #endregion
        /// <summary>
        /// Calling Close on a faulted WCF channel throws, so a faulted channel is aborted instead;
        /// otherwise Close ends the session. com is left set after disposal.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                // The cast gives access to the channel's state and its Close and Abort methods, as
                // Set_Appserver also relies on when it aborts a previous channel.
                IClientChannel channel = (IClientChannel)com;
                if (channel.State == CommunicationState.Faulted)
                {
                    channel.Abort();
                }
                else
                {
                    channel.Close();
                }
            }
        }
    }//Fin de clase
}//Fin namespace

using System;
using System.ServiceModel;
using System.Runtime.InteropServices;
namespace KGnTaplaBD
{
    /// <summary>
    /// COM interface used by the desktop client; its GUID and member order make up the binary
    /// contract that the client depends on.
    /// </summary>
    [Guid("D404F5B6-9413-49BE-9D38-FDF79E419297")]
    [ComVisible(true)]
    public interface IKGnTapla
    {
        void Set_Appserver(string serverAddress, string serviceName);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
    [Guid("CA139854-A783-45A3-8E07-1870A45F3ADC")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("KGnTaplaBD.KGnTapla")]
    public class KGnTapla : IKGnTapla, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Session channel (SessionMode.Required). It is null until Set_Appserver runs, so every
        /// service call before that throws a NullReferenceException, which is reported as a
        /// COMException.
        /// </summary>
        private ServiceReference.IKGnTaplaWCF com;

        private object g_data_in;
        private object g_data_out;
        private string g_Txterror;
        private string g_serverAddress;
        private string g_serviceName;
        /// <summary>
        /// Shown to the user when a session is treated as timed out through inactivity and is not
        /// re-established automatically.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        public KGnTapla()
        {
        }
        /// <summary>
        /// Rebuilds the channel from the last Set_Appserver arguments and replays the last
        /// ProgramLogin input. It only works after both have been called once; before that,
        /// g_data_in is null and the login cast passes null to the service. A login result of 1 is
        /// treated as a failure and raised as a COM error carrying the server's text.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_serverAddress, g_serviceName);
            // ProgramLogin returns 0 on a communication or timeout failure, so a reconnect that
            // cannot reach the server does not throw here; the retry that follows is what fails.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
        }

        public void Set_Appserver(string serverAddress, string serviceName)
        {
            g_serverAddress = serverAddress;
            g_serviceName = serviceName;
            // The previous channel, often faulted when a reconnect rebuilds it, is aborted before it
            // is replaced. The endpoint values are stored so that InicializaServer can rebuild the
            // channel later.
            if (this.com != null)
                ((IClientChannel)this.com).Abort();
            this.com = new KactusDiscovery.ServiceWrapper<ServiceReference.IKGnTaplaWCF>(serverAddress, serviceName).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        { }

        #region IAppServer
        public object AS_ApplyUpdates(string ProviderName,
                                               object Delta,
                                               int MaxErrors,
                                               out int ErrorCount,
                                               ref object OwnerData)
        {
            try
            {
                object objreturn = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is returned as DBNull, so a COM client receives an empty variant
                // rather than a null reference.
                return (objreturn != null) ? objreturn : System.DBNull.Value;
            }
            catch (FaultException FEx)
            {
                // FaultException is caught first because it derives from CommunicationException;
                // it is a server-side error and should be reported, not retried after a reconnect.
                throw new System.Runtime.InteropServices.COMException(FEx.Message);
            }
            catch (CommunicationException)
            {
                // Reconnect path: InicializaServer builds a new channel and logs in again with the
                // stored arguments, then the call is retried once. If the retry also fails, its
                // exception leaves this catch unhandled and reaches the COM caller without being
                // wrapped.
                InicializaServer();
                object objreturn = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return (objreturn != null) ? objreturn : System.DBNull.Value;
            }
            catch (TimeoutException)  //Control de inactividad
            {
                InicializaServer();
                object objreturn = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return (objreturn != null) ? objreturn : System.DBNull.Value;
            }
            catch (Exception Ex)
            {
                throw new COMException(Ex.GetType().FullName + Ex.Message);
            }
        }

        public object AS_GetRecords(string ProviderName,
                                                int Count,
                                                out int RecsOut,
                                                int Options,
                                                string CommandText,
                                                ref object Params,
                                                ref object OwnerData)
        {
            if (CommandText == null)
            {
                CommandText = "";
            }

            // COM callers pass DBNull for an empty variant. It becomes "" so the service receives
            // a serializable value and not DBNull.
            if (Params is DBNull)
            {
                Params = "";
            }
            // The service contract takes object[] for Params. A single value, including the ""
            // that replaced DBNull above, is wrapped in a one-element array; an array is passed
            // through as is. The DBNull test here can never be true, because DBNull was already
            // replaced.
            object[] arrParams = (!(Params is object[]) || Params is DBNull) ? new object[] { Params } : (object[])Params;

            try
            {
                object objreturn = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrParams, ref OwnerData);
                // The service's arrParams, with any output parameters, is returned in Params, on
                // success and in the retry paths.
                Params = arrParams;
                return objreturn;
            }
            catch (FaultException FEx)
            {
                throw new System.Runtime.InteropServices.COMException(FEx.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object objreturn = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrParams, ref OwnerData);
                Params = arrParams;
                return objreturn;
            }
            catch (TimeoutException)  //Control de inactividad
            {
                InicializaServer();
                object objreturn = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrParams, ref OwnerData);
                Params = arrParams;
                return objreturn;
            }
            catch (Exception Ex)
            {
                throw new COMException(Ex.GetType().FullName + Ex.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            // Anything other than DBNull must already be an object[]; any other type fails this
            // cast before the try block and reaches the caller as an InvalidCastException, not a
            // COMException.
            object[] arrData = (!(Data is DBNull)) ? (object[])Data : new object[] { "" };
            try
            {
                return com.AS_DataRequest(ProviderName, arrData);
            }
            catch (FaultException FEx)
            {
                throw new System.Runtime.InteropServices.COMException(FEx.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, arrData);
            }
            catch (TimeoutException TEx)  //Control de inactividad
            {
                // For this call a timeout is reported as the inactivity message and is not
                // retried; only a CommunicationException reconnects. The same applies to
                // AS_GetProviderNames, AS_GetParams and AS_RowRequest.
                throw new COMException(TEx.GetType().FullName + Message);
            }
            catch (Exception Ex)
            {
                throw new COMException(Ex.GetType().FullName + Ex.Message);
            }
        }

        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException FEx)
            {
                throw new System.Runtime.InteropServices.COMException(FEx.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException TEx)  //Control de inactividad
            {
                throw new COMException(TEx.GetType().FullName + Message);
            }
            catch (Exception Ex)
            {
                throw new COMException(Ex.GetType().FullName + Ex.Message);
            }
        }

        public object AS_GetParams(string ProviderName,
                                               ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException FEx)
            {
                throw new System.Runtime.InteropServices.COMException(FEx.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException TEx)  //Control de inactividad
            {
                throw new COMException(TEx.GetType().FullName + Message);
            }
            catch (Exception Ex)
            {
                throw new COMException(Ex.GetType().FullName + Ex.Message);
            }
        }

        public object AS_RowRequest(string ProviderName,
                                                object Row,
                                                int RequestType,
                                                ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException FEx)
            {
                throw new System.Runtime.InteropServices.COMException(FEx.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException TEx)  //Control de inactividad
            {
                throw new COMException(TEx.GetType().FullName + Message);
            }
            catch (Exception Ex)
            {
                throw new COMException(Ex.GetType().FullName + Ex.Message);
            }
        }
        #endregion
        #region IKGnTapla
        /// <summary>
        /// The only provider call in which a CommunicationException is reported rather than
        /// reconnected and retried.
        /// </summary>
        public void AS_Execute(string ProviderName,
                                                string CommandText,
                                                ref object Params,
                                                ref object OwnerData)
        {
            // Llamar método AS_Execute del objeto KGnTapla del Servidor
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException FEx)
            {
                throw new System.Runtime.InteropServices.COMException(FEx.Message);
            }
            catch (CommunicationException CEx)
            {
                throw new System.Runtime.InteropServices.COMException(CEx.Message);
            }
            catch (TimeoutException TEx)  //Control de inactividad
            {
                throw new COMException(TEx.GetType().FullName + Message);
            }
            catch (Exception Ex)
            {
                throw new COMException(Ex.GetType().FullName + Ex.Message);
            }
        }
        #endregion
        #region KGnTapla
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            // Llamar método ProgramLogin del objeto KGnTapla del Servidor
            try
            {
                // Keep this assignment before the service call: InicializaServer replays g_data_in
                // after a dropped session, so it must hold the most recent login input even if
                // this call then fails.
                g_data_in = p_data_in;
                object[] arrdata = (object[])p_data_in;

                object[] dataout;
                int returnvalue;

                returnvalue = com.ProgramLogin(arrdata, out dataout, out p_txtError);
                p_data_out = dataout;

                return returnvalue;
            }
            catch (FaultException FEx)
            {
                throw new System.Runtime.InteropServices.COMException(FEx.Message);
            }
            catch (CommunicationException CEx)
            {
                // A communication or timeout failure becomes a return of 0 with the exception text
                // in p_txtError instead of a COM error. Callers that treat only 1 as failure will
                // see a lost connection as success.
                p_data_out = 0;
                p_txtError = CEx.Message;
                return 0;
            }
            catch (TimeoutException TEx)  //Control de inactividad
            {
                p_data_out = 0;
                p_txtError = TEx.Message;
                return 0;
            }
            catch (Exception Ex)
            {
                throw new COMException(Ex.Message);
            }
        }
        public int Generic(object pDataIN, out object pDataOUT)
        {
            // Llamar método Generic del objeto KGnTapla del Servidor
            object[] arrdataIN = (pDataIN is DBNull) ? new object[]{""} : (object[])pDataIN;
            
            try
            {
                object[] dataout;
                int returnvalue;
                returnvalue = com.Generic(arrdataIN, out dataout);
                pDataOUT = dataout;
                return returnvalue;
            }
            catch (FaultException FEx)
            {
                throw new System.Runtime.InteropServices.COMException(FEx.Message);
            }
            catch (CommunicationException CEx)
            {
                // Generic does not reconnect; a dropped connection is reported with the inactivity
                // message so the user logs in again.
                throw new COMException(CEx.GetType().FullName + Message);                         
            }
            catch (TimeoutException TEx)  //Control de inactividad
            {
                throw new COMException(TEx.GetType().FullName + Message);
            }
            catch (Exception Ex)
            {
                throw new COMException(Ex.GetType().FullName + Ex.Message);
            }
        }
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException FEx)
            {
                throw new System.Runtime.InteropServices.COMException(FEx.Message);
            }
            catch (CommunicationException CEx)
            {
                throw new COMException(CEx.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException TEx)  //Control de inactividad
            {
                throw new COMException(TEx.GetType().FullName + "  " + Message);
            }
            catch (Exception Ex)
            {
                throw new COMException(Ex.GetType().FullName + "  " + Ex.Message);
            }
        }
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException FEx)
            {
                throw new System.Runtime.InteropServices.COMException(FEx.Message);
            }
            catch (CommunicationException CEx)
            {
                throw new COMException(CEx.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException TEx)  //Control de inactividad
            {
                throw new COMException(TEx.GetType().FullName + "  " + Message);
            }
            catch (Exception Ex)
            {
                throw new COMException(Ex.GetType().FullName + "  " + Ex.Message);
            }
        }
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] arrprog = (object[])pArrPrograma;
                object[] dataout;

                com.BuscarPathProgramaArreglo(arrprog, pStParams, pStTipUsua, pStCodUsua, out dataout);
                pDataOUT = dataout;
            }
            catch (FaultException FEx)
            {
                throw new System.Runtime.InteropServices.COMException(FEx.Message);
            }
            catch (CommunicationException CEx)
            {
                throw new COMException(CEx.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException TEx)  //Control de inactividad
            {
                throw new COMException(TEx.GetType().FullName + "  " + Message);
            }
            catch (Exception Ex)
            {
                throw new COMException(Ex.GetType().FullName + "  " + Ex.Message);
            }
        }
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] arrdataIN = (object[])pDataIN;
                return com.GenerarRMT(arrdataIN);
            }
            catch (FaultException FEx)
            {
                throw new System.Runtime.InteropServices.COMException(FEx.Message);
            }
            catch (CommunicationException CEx)
            {
                throw new COMException(CEx.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException TEx)  //Control de inactividad
            {
                throw new COMException(TEx.GetType().FullName + "  " + Message);
            }
            catch (Exception Ex)
            {
                throw new COMException(Ex.GetType().FullName + "  " + Ex.Message);
            }
        }
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] arrdataIN = (object[])pDataIN;
                com.AsignaEmpresa(arrdataIN);
            }
            catch (FaultException FEx)
            {
                throw new System.Runtime.InteropServices.COMException(FEx.Message);
            }
            catch (CommunicationException CEx)
            {
                throw new COMException(CEx.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException TEx)  //Control de inactividad
            {
                throw new COMException(TEx.GetType().FullName + "  " + Message);
            }
            catch (Exception Ex)
            {
                throw new COMException(Ex.GetType().FullName + "  " + Ex.Message);
            }
        }

        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] arrdataIN = (object[])pDataIN;
                object[] dataout;

                int returnvalue = com.EjecutarSQL(arrdataIN, out dataout, out pStError);
                pDataOUT = dataout;
                return returnvalue;
            }
            catch (FaultException FEx)
            {
                throw new System.Runtime.InteropServices.COMException(FEx.Message);
            }
            catch (CommunicationException)
            {
                // A dropped connection or timeout triggers one login and retry. The input is cast
                // again here because the array declared in the try block is not in scope in the
                // catch.
                InicializaServer();
                object[] arrdataIN = (object[])pDataIN;
                object[] dataout;

                int returnvalue = com.EjecutarSQL(arrdataIN, out dataout, out pStError);
                pDataOUT = dataout;
                return returnvalue;
            }
            catch (TimeoutException)  //Control de inactividad
            {
                InicializaServer();
                object[] arrdataIN = (object[])pDataIN;
                object[] dataout;

                int returnvalue = com.EjecutarSQL(arrdataIN, out dataout, out pStError);
                pDataOUT = dataout;
                return returnvalue;
            }
            catch (Exception Ex)
            {
                throw new COMException(Ex.GetType().FullName + "  " + Ex.Message);
            }
        }
        #endregion
        #region IDisposable
        /// <summary>
        /// A faulted channel is aborted because Close on a faulted channel throws. Any other state
        /// is closed gracefully.
        /// </summary>
        public void Dispose()
        {
            if (this.com != null)
            {
                if (((IClientChannel)this.com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)this.com).Abort();
                }
                else
                {
                    (this.com as ICommunicationObject).Close();
                }
            }
        }


        #endregion
    }
}

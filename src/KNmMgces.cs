/*
 * Exposes a COM-creatable object that forwards each IKNmMgces and IAppServer call to a WCF service
 * channel. It turns COM variants into object arrays and WCF failures into COMException. Callers
 * call Set_Appserver first to create the channel, then ProgramLogin, whose input is kept so
 * InicializaServer can later rebuild the channel and replay the login. On a CommunicationException
 * or TimeoutException, some methods reconnect and retry once, some return an error code, and the
 * rest throw a COMException carrying the inactivity message. Dispose closes or aborts the channel.
 */
namespace KNmMgcesBD
{
    using System;
    using Midas;
    using KactusDiscovery;
    using System.ServiceModel;
    using System.Runtime.InteropServices;


    /// <summary>
    /// AutoDual generates a class interface with all public members, so the AS_ methods, which
    /// IKNmMgces does not declare, are reachable from COM as well.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)] // expose class as COM
    [ComVisible(true)] // make class visible to COM
    [Guid("899BD0B2-AE9E-4CB2-AE66-1CC86F087797")] // this GUID will stay the same
    [ProgId("KNmMgcesBD.KNmMgces")] // the ProgID (Version Independent)
    public class KNmMgces : IKNmMgces, IAppServer, IDisposable
    {
        /// <summary>
        /// Current service channel. It is null until Set_Appserver runs and is replaced on every
        /// later call to it, including reconnects from InicializaServer.
        /// </summary>
        private ServiceReference.IKNmMgcesWCF com = null;

        /// <summary>
        /// Last input passed to ProgramLogin, replayed by InicializaServer after a connection
        /// failure.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// These two receive the output and error text of a replayed login; only the error text is
        /// read, to build the exception when that login fails.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;

        /// <summary>
        /// Server and port from the last Set_Appserver call, kept so that a reconnect targets the
        /// same endpoint.
        /// </summary>
        private string g_servidor;
        private string g_puerto;


        /// <summary>
        /// COM activation through the ProgId needs a public parameterless constructor; no channel
        /// exists until Set_Appserver is called.
        /// </summary>
        public KNmMgces()
        {
        }

        /// <summary>
        /// Rebuilds the connection after a failed call by recreating the channel for the stored
        /// endpoint and logging in again with the stored input. The contract requires sessions, so
        /// a new channel starts without the old session.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_servidor, g_puerto);

            // A return of 1 counts as a failed login and its error text becomes the COMException
            // message, so the retried call that follows never runs.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1) throw new System.Runtime.InteropServices.COMException(g_Txterror);
        }

        /// <summary>
        /// Each call aborts the previous channel, which may be faulted, and replaces it.
        /// </summary>
        public void Set_Appserver(string pStServidor, string pStPuerto)
        {
            // Stored before the channel is created, so InicializaServer can repeat this call with
            // the same endpoint.
            g_servidor = pStServidor;
            g_puerto = pStPuerto;

            if (com != null) ((IClientChannel)com).Abort();

            // Only the wrapper's Channel is kept, and every forwarded call reuses it until the
            // next Set_Appserver.
            com = new ServiceWrapper<ServiceReference.IKNmMgcesWCF>(pStServidor, pStPuerto).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }


        #region IDisposable Members

        /// <summary>
        /// A faulted WCF channel cannot be closed, since Close would throw, so it is aborted
        /// instead; a channel in any other state is closed normally, and aborted if that fails.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                    return;
                }

                try
                {
                    ((IClientChannel)com).Close();
                }
                catch (CommunicationException)
                {
                    ((IClientChannel)com).Abort();
                }
                catch (TimeoutException)
                {
                    ((IClientChannel)com).Abort();
                }
            }
        }

        #endregion


        /// <summary>
        /// Spanish text saying the inactivity time was exceeded and asking the user to sign in
        /// again. Several methods prefix it with the failing exception's type name.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";


        #region IKNmMgces Members

        /// <summary>
        /// FaultException is caught before CommunicationException because it derives from it. A
        /// fault raised by the service is passed on as a message, while a broken or timed-out
        /// channel triggers a reconnect and a single retry.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object value = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result becomes DBNull.Value, so the COM caller receives a null variant
                // rather than an empty one.
                if (value == null) return System.DBNull.Value;
                else return value;
            }
            catch (FaultException faultException)
            {
                throw new System.Runtime.InteropServices.COMException(faultException.Message);
            }
            catch (CommunicationException comException)
            {
                // The retry runs inside the catch block, so a second failure leaves the method
                // unwrapped instead of reaching the catch clauses below. The same holds for every
                // retry in this class.
                InicializaServer();
                object value = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (value == null) return System.DBNull.Value;
                else return value;
            }
            catch (TimeoutException timeOutException)
            {
                InicializaServer();
                object value = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (value == null) return System.DBNull.Value;
                else return value;
            }
            catch (Exception exception)
            {
                // Any other exception is reported as its full type name joined directly to its
                // message, with no separator.
                throw new System.Runtime.InteropServices.COMException(exception.GetType().FullName + exception.Message);
            }
        }

        /// <summary>
        /// The contract takes Params as object[], so a DBNull or single value is wrapped in a
        /// one-element array, while an array passes through unchanged.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // A null CommandText is sent as an empty string.
            if (CommandText == null) CommandText = "";
            // DBNull becomes an array holding one empty string after the else branch wraps it; a
            // scalar such as 5 becomes an array holding 5.
            if (Params is System.DBNull) Params = "";
            object[] arrParams;
            if (Params is object[])
            {
                arrParams = ((object[])Params);
            }
            else
            {
                arrParams = new object[1];
                arrParams[0] = Params;
            }

            try
            {
                object value = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrParams, ref OwnerData);
                // On success the caller's Params is set to an empty string, so values the service
                // wrote into arrParams are not passed back.
                Params = "";
                return value;
            }
            catch (FaultException faultException)
            {
                throw new COMException(faultException.Message);
            }
            catch (CommunicationException comException)
            {
                // Reconnects and retries once with the same arrParams; the timeout branch below
                // does the same.
                InicializaServer();
                object value = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrParams, ref OwnerData);
                Params = "";
                return value;
            }
            catch (TimeoutException timeOutException)
            {
                InicializaServer();
                object value = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrParams, ref OwnerData);
                Params = "";
                return value;
            }
            catch (Exception exception)
            {
                throw new System.Runtime.InteropServices.COMException(exception.GetType().FullName + exception.Message);
            }
        }

        /// <summary>
        /// Unlike AS_GetRecords, this retries only on CommunicationException; a timeout is reported
        /// with the inactivity message.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] arrParams;
            // DBNull is sent as an array holding one empty string, and any other value must
            // already be object[]. The cast runs before the try, so a non-array throws
            // InvalidCastException to the caller without COMException wrapping.
            if (Data is System.DBNull) {
                arrParams = new object[1];
                arrParams[0] = "";
            } else {
                arrParams = ((object[])Data);
            }

            try
            {
                return com.AS_DataRequest(ProviderName, arrParams);
            }
            catch (FaultException faultException)
            {
                throw new System.Runtime.InteropServices.COMException(faultException.Message);
            }
            catch (CommunicationException comException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, arrParams);
            }
            catch (TimeoutException timeOutException)
            {
                // The type name is joined directly to Message, so the text begins with
                // System.TimeoutException.
                throw new System.Runtime.InteropServices.COMException(timeOutException.GetType().FullName + Message);
            }
            catch (Exception exception)
            {
                throw new System.Runtime.InteropServices.COMException(exception.GetType().FullName + exception.Message);
            }
        }

        /// <summary>
        /// Same handling as AS_DataRequest: reconnect and retry once on a communication failure,
        /// inactivity message on a timeout.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException faultException)
            {
                throw new System.Runtime.InteropServices.COMException(faultException.Message);
            }
            catch (CommunicationException comException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException timeOutException)
            {
                throw new System.Runtime.InteropServices.COMException(timeOutException.GetType().FullName + Message);
            }
            catch (Exception exception)
            {
                throw new System.Runtime.InteropServices.COMException(exception.GetType().FullName + exception.Message);
            }
        }

        /// <summary>
        /// Follows the AS_DataRequest pattern; OwnerData is passed by ref, so the value returned by
        /// the service replaces the caller's.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException faultException)
            {
                throw new System.Runtime.InteropServices.COMException(faultException.Message);
            }
            catch (CommunicationException comException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException timeOutException)
            {
                throw new System.Runtime.InteropServices.COMException(timeOutException.GetType().FullName + Message);
            }
            catch (Exception exception)
            {
                throw new System.Runtime.InteropServices.COMException(exception.GetType().FullName + exception.Message);
            }
        }

        /// <summary>
        /// Same pattern as AS_GetParams, with Row and RequestType forwarded unchanged.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException faultException)
            {
                throw new System.Runtime.InteropServices.COMException(faultException.Message);
            }
            catch (CommunicationException comException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException timeOutException)
            {
                throw new System.Runtime.InteropServices.COMException(timeOutException.GetType().FullName + Message);
            }
            catch (Exception exception)
            {
                throw new System.Runtime.InteropServices.COMException(exception.GetType().FullName + exception.Message);
            }
        }

        /// <summary>
        /// The only AS_ method that never reconnects: a communication failure is reported with that
        /// exception's own message and a timeout with the inactivity message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException faultException)
            {
                throw new System.Runtime.InteropServices.COMException(faultException.Message);
            }
            catch (CommunicationException comException)
            {
                throw new System.Runtime.InteropServices.COMException(comException.Message);
            }
            catch (TimeoutException timeOutException)
            {
                throw new System.Runtime.InteropServices.COMException(timeOutException.GetType().FullName + Message);
            }
            catch (Exception exception)
            {
                throw new System.Runtime.InteropServices.COMException(exception.GetType().FullName + exception.Message);
            }
        }

        /// <summary>
        /// The input is saved in g_data_in before the call, even if the call then fails, so
        /// InicializaServer can replay it. Connection problems are not thrown: they come back as 0
        /// with the exception text in p_txtError.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                object[] retParams;
                // The input must be an object[]; any other value makes this cast throw, and the
                // catch-all below turns it into a COMException with the bare message.
                var retorno = com.ProgramLogin((object[])p_data_in, out retParams, out p_txtError);
                p_data_out = retParams;
                return retorno;
            }
            catch (FaultException faultException)
            {
                throw new COMException(faultException.Message);
            }
            catch (CommunicationException comException)
            {
                // p_data_out becomes a boxed 0 instead of an array, so callers check the return
                // value before reading it.
                p_data_out = 0;
                p_txtError = comException.Message;
                return 0;
            }
            catch (TimeoutException timeOutException)
            {
                p_data_out = 0;
                p_txtError = timeOutException.Message;
                return 0;
            }
            catch (Exception exception)
            {
                throw new COMException(exception.Message);
            }
        }

        /// <summary>
        /// DBNull input is sent as an array holding one empty string, and other values are cast to
        /// object[] before the try, as in AS_DataRequest. No failure here triggers a reconnect.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] arrParams;
            if (pDataIN is System.DBNull) {
                arrParams = new object[1];
                arrParams[0]="";
            } else {
                arrParams = ((object[])pDataIN);
            }


            try
            {
                object[] retParams;
                var retorno= com.Generic(arrParams, out retParams);
                pDataOUT = retParams;
                return retorno;

            }
            catch (FaultException faultException)
            {
                throw new COMException(faultException.Message);
            }
            catch (CommunicationException comException)
            {
                // Communication failures and timeouts both report the type name followed directly
                // by the inactivity message.
                throw new COMException(comException.GetType().FullName + Message);
            }
            catch (TimeoutException timeOutException)
            {
                throw new COMException(timeOutException.GetType().FullName + Message);
            }
            catch (Exception exception)
            {
                throw new COMException(exception.GetType().FullName + exception.Message);
            }
        }
        /// <summary>
        /// From here through AsignaEmpresa the methods never reconnect. A service fault passes its
        /// message through, and other failures give the type name, two spaces, and either the
        /// inactivity message or the exception's own message.
        /// </summary>
        public System.DateTime BuscarFechaServidor() {
            try
            {
                // The DateTime comes from the service call; no local clock is read.
                return com.BuscarFechaServidor();
            }
            catch (FaultException faultException)
            {
                throw new COMException(faultException.Message);
            }
            catch (CommunicationException comException)
            {
                throw new COMException(comException.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException timeOutException)
            {
                throw new COMException(timeOutException.GetType().FullName + "  " + Message);
            }
            catch (Exception exception)
            {
                throw new COMException(exception.GetType().FullName + "  " + exception.Message);
            }
        }
        /// <summary>
        /// Sends only the program code, and the service returns nothing.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg) {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException faultException)
            {
                throw new COMException(faultException.Message);
            }
            catch (CommunicationException comException)
            {
                throw new COMException(comException.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException timeOutException)
            {
                throw new COMException(timeOutException.GetType().FullName + "  " + Message);
            }
            catch (Exception exception)
            {
                throw new COMException(exception.GetType().FullName + "  " + exception.Message);
            }
        }
        /// <summary>
        /// pArrPrograma is cast to object[] inside the try, so a non-array becomes a COMException;
        /// the returned array reaches the caller through pDataOUT as an object.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT) {
            try
            {

                object[] retParams;
                com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out retParams);
                pDataOUT = retParams;
            }
            catch (FaultException faultException)
            {
                throw new COMException(faultException.Message);
            }
            catch (CommunicationException comException)
            {
                throw new COMException(comException.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException timeOutException)
            {
                throw new COMException(timeOutException.GetType().FullName + "  " + Message);
            }
            catch (Exception exception)
            {
                throw new COMException(exception.GetType().FullName + "  " + exception.Message);
            }
        }

        /// <summary>
        /// Returns the service's integer result unchanged; the input must be an object[].
        /// </summary>
        public int GenerarRMT(object pDataIN) {
            try
            {
                return com.GenerarRMT((object[])pDataIN);

            }
            catch (FaultException faultException)
            {
                throw new COMException(faultException.Message);
            }
            catch (CommunicationException comException)
            {
                throw new COMException(comException.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException timeOutException)
            {
                throw new COMException(timeOutException.GetType().FullName + "  " + Message);
            }
            catch (Exception exception)
            {
                throw new COMException(exception.GetType().FullName + "  " + exception.Message);
            }
        }

        /// <summary>
        /// Forwards the array input and returns nothing, with the same failure handling as
        /// GenerarRMT.
        /// </summary>
        public void AsignaEmpresa(object pDataIN) {
            try
            {

                com.AsignaEmpresa((object[])pDataIN);

            }
            catch (FaultException faultException)
            {
                throw new COMException(faultException.Message);
            }
            catch (CommunicationException comException)
            {
                throw new COMException(comException.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException timeOutException)
            {
                throw new COMException(timeOutException.GetType().FullName + "  " + Message);
            }
            catch (Exception exception)
            {
                throw new COMException(exception.GetType().FullName + "  " + exception.Message);
            }
        }

        /// <summary>
        /// Like AS_ApplyUpdates, this reconnects and retries once on a communication failure or
        /// timeout. The retry casts pDataIN again and overwrites both out parameters.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError) {
            try
            {


                object[] retParams;

                var retorno = com.EjecutarSQL((object[])pDataIN, out retParams, out pStError);
                pDataOUT = retParams;
                return retorno;

            }
            catch (FaultException faultException)
            {
                throw new COMException(faultException.Message);
            }
            catch (CommunicationException comException)
            {
                // If the replayed login fails, InicializaServer throws a COMException that reaches
                // the caller, and the retry is skipped.
                InicializaServer();
                object[] retParams;


                var retorno = com.EjecutarSQL((object[])pDataIN, out retParams, out pStError);
                pDataOUT = retParams;
                return retorno;
            }
            catch (TimeoutException timeOutException)
            {
                InicializaServer();
                object[] retParams;


                var retorno = com.EjecutarSQL((object[])pDataIN, out retParams, out pStError);
                pDataOUT = retParams;
                return retorno;
            }
            catch (Exception exception)
            {
                throw new COMException(exception.GetType().FullName + "  " + exception.Message);
            }
        }

        /// <summary>
        /// Connection problems come back through the results instead of a throw or a retry: return
        /// value 0, a boxed 0 in pDataOut and the exception message in pStError, the same shape
        /// ProgramLogin uses.
        /// </summary>
        public int Procesar(object pDataIn, out object pDataOut, out string pStError) {
            try
            {


                object[] retParams;

               var retorno = com.Procesar((object[])pDataIn, out retParams, out pStError);
               pDataOut = retParams;
               return retorno;

            }
            catch (FaultException faultException)
            {
                throw new COMException(faultException.Message);
            }
            catch (CommunicationException comException)
            {
                pDataOut = 0;
                pStError = comException.Message;
                return 0;
            }
            catch (TimeoutException timeOutException)
            {
                pDataOut = 0;
                pStError = timeOutException.Message;
                return 0;
            }
            catch (Exception exception)
            {
                throw new COMException(exception.GetType().FullName + "  " + exception.Message);
            }
        }

        /// <summary>
        /// Unlike Procesar, a communication failure or timeout here reconnects and retries once, so
        /// the call survives a dropped channel if the replayed login succeeds.
        /// </summary>
        public int Progreso(object pDataIn, out object pDataOut, out string pStError) {
            try
            {


                object[] retParams;

               var retorno = com.Progreso((object[])pDataIn, out retParams, out pStError);
               pDataOut = retParams;
               return retorno;

            }
            catch (FaultException faultException)
            {
                throw new COMException(faultException.Message);
            }
            catch (CommunicationException comException)
            {
                InicializaServer();
                object[] retParams;


                var retorno = com.Progreso((object[])pDataIn, out retParams, out pStError);
                pDataOut = retParams;
                return retorno;
            }
            catch (TimeoutException timeOutException)
            {
                InicializaServer();
                object[] retParams;


                var retorno = com.Progreso((object[])pDataIn, out retParams, out pStError);
                pDataOut = retParams;
                return retorno;
            }
            catch (Exception exception)
            {
                throw new COMException(exception.GetType().FullName + "  " + exception.Message);
            }
        }

        #endregion
    }
}

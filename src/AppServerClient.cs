/*
 * Forwards COM calls, both the Midas IAppServer members and the IAppServerClient members, to a WCF
 * channel stored in com, converting object arguments to the object[] shapes the service contract
 * expects. Set_Appserver must run first, since it is the only place the channel is created, and
 * ProgramLogin then records its input in g_data_in. When a communication failure or timeout hits
 * one of the retrying methods, InicializaServer rebuilds the channel from the saved server and
 * port and replays that login, and the call is made once more. Other failures reach COM callers as
 * COMException, and Dispose closes or aborts the channel.
 */
namespace AppServerBridge {
    using Midas;
    using System.Runtime.InteropServices;
    using KactusDiscovery;
    
    
    /// <summary>
    /// AutoDual exposes every public member, including Dispose and the Midas methods, through a
    /// class interface for both late-bound and early-bound COM clients; the ProgId is the name COM
    /// callers use to create it.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    [System.Runtime.InteropServices.GuidAttribute("69941D4B-903D-4A75-985E-7A2909C03F82")]
    [System.Runtime.InteropServices.ProgIdAttribute("KNmMdejaBD.KNmMdeja")]
    public class AppServerClient : AppServerBridge.IAppServerClient, Midas.IAppServer, System.IDisposable {
        /// <summary>
        /// Null until Set_Appserver runs. Every forwarding method goes through it, and reconnection
        /// replaces it with a new channel.
        /// </summary>
        private AppServerBridge.ServiceReference.IAppServerService com;
        /// <summary>
        /// Input of the most recent ProgramLogin call, kept so InicializaServer can log in again on
        /// a fresh channel.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Written only by the replayed login in InicializaServer; no other member reads it.
        /// </summary>
        private object g_data_out;
        /// <summary>
        /// Error text from the replayed login, used as the COMException message when that login
        /// fails.
        /// </summary>
        private string g_Txterror;
        /// <summary>
        /// Server and port from the last Set_Appserver call, reused to rebuild the channel after a
        /// failure.
        /// </summary>
        private string g_server;
        private string g_port;
        /// <summary>
        /// Inactivity notice that replaces the real exception text when a timeout, and in some
        /// methods a communication failure, is reported to COM.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// This method should be used to persist client data sets.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData) {
            object Result;
            try {
                // The result is forwarded unchanged except for null, which becomes DBNull.Value so
                // the COM caller receives a null variant instead of an empty one.
                Result = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if ((Result == null)) {
                    return System.DBNull.Value;
                }
                else {
                    return Result;
                }
            }
            catch (System.ServiceModel.FaultException ex) {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException) {
                // Reconnect and send the same delta once more. A failure on this second attempt
                // propagates as it is, because the later catch clauses do not cover code inside a
                // catch.
                this.InicializaServer();
                Result = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if ((Result == null)) {
                    return System.DBNull.Value;
                }
                else {
                    return Result;
                }
            }
            catch (System.TimeoutException) {
                // A timeout gets the same single reconnect and retry as a communication failure
                // here.
                this.InicializaServer();
                Result = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if ((Result == null)) {
                    return System.DBNull.Value;
                }
                else {
                    return Result;
                }
            }
            catch (System.Exception exception) {
                // Type name and message are joined without a separator, e.g.
                // System.InvalidCastException followed directly by its message text.
                throw new System.Runtime.InteropServices.COMException((exception.GetType().FullName + exception.Message));
            }
        }
        
        /// <summary>
        /// This method gets data from server and makes it available to the client.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData) {
            // The service receives an empty string rather than null for a missing command.
            if ((CommandText == null)) {
                CommandText = "";
            }
            // Params is normalised to an object[] for the contract: DBNull becomes {""}, a scalar
            // such as 5 becomes {5}, and an existing object[] is passed as is.
            if ((Params is System.DBNull)) {
                Params = "";
            }
            object[] paramObjectCollection;
            if ((Params is object[])) {
                paramObjectCollection = ((object[])(Params));
            }
            else {
                paramObjectCollection = new object[1];
                paramObjectCollection[0] = Params;
            }
            object Result;
            try {
                // Params and OwnerData are both passed by reference, so the service can change
                // them and the caller sees the new values.
                Result = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref paramObjectCollection, ref  OwnerData);
                // Params carries back the array that the server returned.
                Params = paramObjectCollection;
                return Result;
            }
            catch (System.ServiceModel.FaultException ex) {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException) {
                // The retry reuses the already normalised array, so a scalar Params is not wrapped
                // a second time.
                this.InicializaServer();
                Result = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref paramObjectCollection, ref  OwnerData);
                Params = paramObjectCollection;
                return Result;
            }
            catch (System.TimeoutException) {
                this.InicializaServer();
                Result = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref paramObjectCollection, ref  OwnerData);
                Params = paramObjectCollection;
                return Result;
            }
            catch (System.Exception exception) {
                throw new System.Runtime.InteropServices.COMException((exception.GetType().FullName + exception.Message));
            }
        }
        
        /// <summary>
        /// This method allows the client to send custom requests to the application server.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data) {
            object[] ObjectCollection;
            // Data must be DBNull or an object[]. DBNull becomes a one-element array holding an
            // empty string, and because the cast runs before the try, any other type fails with
            // InvalidCastException rather than COMException.
            if ((Data is System.DBNull == false)) {
                ObjectCollection = ((object[])(Data));
            }
            else {
                ObjectCollection = new object[1];
                ObjectCollection[0] = "";
            }
            try {
                return this.com.AS_DataRequest(ProviderName, ObjectCollection);
            }
            catch (System.ServiceModel.FaultException ex) {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException) {
                // Only a communication failure is retried here; a timeout is reported with the
                // inactivity notice instead.
                this.InicializaServer();
                return this.com.AS_DataRequest(ProviderName, ObjectCollection);
            }
            catch (System.TimeoutException exception) {
                throw new System.Runtime.InteropServices.COMException((exception.GetType().FullName + this.Message));
            }
            catch (System.Exception exception) {
                throw new System.Runtime.InteropServices.COMException((exception.GetType().FullName + exception.Message));
            }
        }
        
        /// <summary>
        /// This method gets the names of the providers registered on the application server.
        /// </summary>
        public object AS_GetProviderNames() {
            try {
                return this.com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException ex) {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException) {
                // Same single reconnect and retry as AS_DataRequest, and the exception propagates
                // unconverted if the second call also fails.
                this.InicializaServer();
                return this.com.AS_GetProviderNames();
            }
            catch (System.TimeoutException exception) {
                throw new System.Runtime.InteropServices.COMException((exception.GetType().FullName + this.Message));
            }
            catch (System.Exception exception) {
                throw new System.Runtime.InteropServices.COMException((exception.GetType().FullName + exception.Message));
            }
        }
        
        /// <summary>
        /// This method gets parameter settings from a specified provider.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData) {
            try {
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex) {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException) {
                // OwnerData is passed by reference again on the retry, so the caller sees the
                // value from the retried call.
                this.InicializaServer();
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException exception) {
                throw new System.Runtime.InteropServices.COMException((exception.GetType().FullName + this.Message));
            }
            catch (System.Exception exception) {
                throw new System.Runtime.InteropServices.COMException((exception.GetType().FullName + exception.Message));
            }
        }
        
        /// <summary>
        /// This method sends a request for a specified row to a specified provider.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData) {
            try {
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex) {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException) {
                // Retried once after reconnecting. Row is forwarded as the COM caller supplied it,
                // without conversion to an array.
                this.InicializaServer();
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException exception) {
                throw new System.Runtime.InteropServices.COMException((exception.GetType().FullName + this.Message));
            }
            catch (System.Exception exception) {
                throw new System.Runtime.InteropServices.COMException((exception.GetType().FullName + exception.Message));
            }
        }
        
        /// <summary>
        /// This method executes a command on a specified provider.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData) {
            try {
                this.com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex) {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException exception) {
                throw new System.Runtime.InteropServices.COMException(exception.Message);
            }
            catch (System.TimeoutException exception) {
                throw new System.Runtime.InteropServices.COMException((exception.GetType().FullName + this.Message));
            }
            catch (System.Exception exception) {
                throw new System.Runtime.InteropServices.COMException((exception.GetType().FullName + exception.Message));
            }
        }
        
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError) {
            try {
                // Stored before the call so that a later reconnect replays this login even if the
                // call below fails.
                this.g_data_in = p_data_in;
                // p_data_in must be an object[]; any other value fails the cast inside the try and
                // comes back as a COMException carrying only the cast message.
                object[] inputCollection = ((object[])(p_data_in));
                object[] outputCollection;
                int ProgramLoginResult = this.com.ProgramLogin(inputCollection, out outputCollection, out p_txtError);
                p_data_out = outputCollection;
                return ProgramLoginResult;
            }
            catch (System.ServiceModel.FaultException ex) {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException exception) {
                // Connection loss and timeout are reported through the return value instead of an
                // exception: the result is 0, p_data_out holds the boxed int 0 and p_txtError
                // holds the exception text.
                p_data_out = 0;
                p_txtError = exception.Message;
                // ProgramLogin never reconnects, which lets InicializaServer call it without
                // recursing into itself.
                return 0;
            }
            catch (System.TimeoutException exception) {
                p_data_out = 0;
                p_txtError = exception.Message;
                return 0;
            }
            catch (System.Exception exception) {
                throw new System.Runtime.InteropServices.COMException(exception.Message);
            }
        }
        
        public int Generic(object pDataIN, out object pDataOUT) {
            object[] inputCollection;
            // DBNull input becomes {""}. Anything else must be an object[], and because it is cast
            // outside the try, a wrong type surfaces as InvalidCastException.
            if ((pDataIN is System.DBNull)) {
                inputCollection = new object[1];
                inputCollection[0] = "";
            }
            else {
                inputCollection = ((object[])(pDataIN));
            }
            try {
                object[] outputCollection;
                int GenericResult = this.com.Generic(inputCollection, out outputCollection);
                pDataOUT = outputCollection;
                return GenericResult;
            }
            catch (System.ServiceModel.FaultException ex) {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException exception) {
                // Neither a communication failure nor a timeout is retried; both come back as the
                // exception type name followed by the inactivity notice.
                throw new System.Runtime.InteropServices.COMException((exception.GetType().FullName + this.Message));
            }
            catch (System.TimeoutException exception) {
                throw new System.Runtime.InteropServices.COMException((exception.GetType().FullName + this.Message));
            }
            catch (System.Exception exception) {
                throw new System.Runtime.InteropServices.COMException((exception.GetType().FullName + exception.Message));
            }
        }
        
        public System.DateTime BuscarFechaServidor() {
            try {
                return this.com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException ex) {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException cex) {
                // From here on the type name and text are separated by two spaces, e.g.
                // System.TimeoutException, two spaces, then the inactivity notice.
                throw new System.Runtime.InteropServices.COMException((cex.GetType().FullName + ("  " + this.Message)));
            }
            catch (System.TimeoutException exception) {
                throw new System.Runtime.InteropServices.COMException((exception.GetType().FullName + ("  " + this.Message)));
            }
            catch (System.Exception exception) {
                throw new System.Runtime.InteropServices.COMException((exception.GetType().FullName + ("  " + exception.Message)));
            }
        }
        
        public void ActualizarSalidas(string pStCodProg) {
            try {
                // pStCodProg goes to the service unchanged, including null. All four failure kinds
                // end in a COMException, and none is retried.
                this.com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException ex) {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException cex) {
                throw new System.Runtime.InteropServices.COMException((cex.GetType().FullName + ("  " + this.Message)));
            }
            catch (System.TimeoutException exception) {
                throw new System.Runtime.InteropServices.COMException((exception.GetType().FullName + ("  " + this.Message)));
            }
            catch (System.Exception exception) {
                throw new System.Runtime.InteropServices.COMException((exception.GetType().FullName + ("  " + exception.Message)));
            }
        }
        
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT) {
            try {
                // pArrPrograma must be an object[]; any other type fails inside the try and is
                // reported as a COMException naming InvalidCastException.
                object[] inputCollection = ((object[])(pArrPrograma));
                object[] outputCollection;
                this.com.BuscarPathProgramaArreglo(inputCollection, pStParams, pStTipUsua, pStCodUsua, out outputCollection);
                // pDataOUT is set only on success; every failure path throws instead.
                pDataOUT = outputCollection;
            }
            catch (System.ServiceModel.FaultException ex) {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException cex) {
                throw new System.Runtime.InteropServices.COMException((cex.GetType().FullName + ("  " + this.Message)));
            }
            catch (System.TimeoutException exception) {
                throw new System.Runtime.InteropServices.COMException((exception.GetType().FullName + ("  " + this.Message)));
            }
            catch (System.Exception exception) {
                throw new System.Runtime.InteropServices.COMException((exception.GetType().FullName + ("  " + exception.Message)));
            }
        }
        
        public int GenerarRMT(object pDataIN) {
            try {
                // Same object[] precondition as BuscarPathProgramaArreglo; the service's integer
                // result is returned unchanged.
                object[] inputCollection = ((object[])(pDataIN));
                return this.com.GenerarRMT(inputCollection);
            }
            catch (System.ServiceModel.FaultException ex) {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException cex) {
                throw new System.Runtime.InteropServices.COMException((cex.GetType().FullName + ("  " + this.Message)));
            }
            catch (System.TimeoutException exception) {
                throw new System.Runtime.InteropServices.COMException((exception.GetType().FullName + ("  " + this.Message)));
            }
            catch (System.Exception exception) {
                throw new System.Runtime.InteropServices.COMException((exception.GetType().FullName + ("  " + exception.Message)));
            }
        }
        
        public void AsignaEmpresa(object pDataIN) {
            try {
                // Unlike Generic, DBNull is not replaced here, so it fails the cast and comes back
                // as a COMException.
                object[] inputCollection = ((object[])(pDataIN));
                this.com.AsignaEmpresa(inputCollection);
            }
            catch (System.ServiceModel.FaultException ex) {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException cex) {
                throw new System.Runtime.InteropServices.COMException((cex.GetType().FullName + ("  " + this.Message)));
            }
            catch (System.TimeoutException exception) {
                throw new System.Runtime.InteropServices.COMException((exception.GetType().FullName + ("  " + this.Message)));
            }
            catch (System.Exception exception) {
                throw new System.Runtime.InteropServices.COMException((exception.GetType().FullName + ("  " + exception.Message)));
            }
        }
        
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError) {
            object[] inputCollection;
            int EjecutarSQLResult;
            object[] outputCollection;
            try {
                // The cast is inside the try, so a non-array pDataIN ends in the last catch as a
                // COMException.
                inputCollection = ((object[])(pDataIN));
                EjecutarSQLResult = this.com.EjecutarSQL(inputCollection, out outputCollection, out pStError);
                pDataOUT = outputCollection;
                return EjecutarSQLResult;
            }
            catch (System.ServiceModel.FaultException ex) {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException) {
                // Both communication failures and timeouts reconnect, recast the input and run the
                // statement a second time; the out parameters are taken from that second call.
                this.InicializaServer();
                inputCollection = ((object[])(pDataIN));
                EjecutarSQLResult = this.com.EjecutarSQL(inputCollection, out outputCollection, out pStError);
                pDataOUT = outputCollection;
                return EjecutarSQLResult;
            }
            catch (System.TimeoutException) {
                this.InicializaServer();
                inputCollection = ((object[])(pDataIN));
                EjecutarSQLResult = this.com.EjecutarSQL(inputCollection, out outputCollection, out pStError);
                pDataOUT = outputCollection;
                return EjecutarSQLResult;
            }
            catch (System.Exception exception) {
                throw new System.Runtime.InteropServices.COMException((exception.GetType().FullName + ("  " + exception.Message)));
            }
        }
        
        
        /// <summary>
        /// COM creation by ProgId needs this public parameterless constructor. It leaves com null
        /// until Set_Appserver runs.
        /// </summary>
        public AppServerClient() {
        }
        
        /// <summary>
        /// Order matters here: the channel is rebuilt first, then the stored login is replayed on
        /// it. A result of 1 from ProgramLogin, or the boxed 0 it puts in p_data_out on a lost
        /// connection, is treated as a failed login and thrown with the returned error text.
        /// </summary>
        private void InicializaServer() {
            this.Set_Appserver(this.g_server, this.g_port);
            // Any exception from the login other than a lost connection or timeout is already a
            // COMException and passes out of this method unchanged.
            if (((this.ProgramLogin(this.g_data_in, out this.g_data_out, out this.g_Txterror) == 1) 
                        || (this.g_data_out is int))) {
                throw new System.Runtime.InteropServices.COMException(this.g_Txterror);
            }
        }
        
        /// <summary>
        /// Each call creates a new channel and aborts the previous one, which may be faulted.
        /// </summary>
        public void Set_Appserver(string server, string port) {
            this.g_server = server;
            this.g_port = port;
            // The new wrapper is built before the old channel is aborted. If construction throws,
            // com still holds the previous channel, while g_server and g_port already hold the new
            // values.
            ServiceWrapper<ServiceReference.IAppServerService> client = new ServiceWrapper<ServiceReference.IAppServerService>(server, port);
            if ((this.com != null)) {
                ((System.ServiceModel.IClientChannel)(this.com)).Abort();
            }
            // Only the wrapper's channel is kept; the wrapper object itself is not stored.
            this.com = client.Channel;
        }
        
        private void OnChannelFaulted(object sender, System.EventArgs e) {
        }
        
        public void Dispose() {
            if ((this.com != null)) {
                System.ServiceModel.IClientChannel channel = ((System.ServiceModel.IClientChannel)(this.com));
                // Closing a faulted WCF channel throws, so a faulted channel is aborted and any
                // other channel is closed normally.
                if ((channel.State == System.ServiceModel.CommunicationState.Faulted)) {
                    channel.Abort();
                }
                else {
                    channel.Close();
                }
            }
        }
    }
}

// Stand-in for the remote application server: a plain implementation of the service contract
// whose every answer is computed from the call's own input, so that each call of AppServerClient has a peer.
namespace AppServer {
    
    
    [System.ServiceModel.ServiceBehaviorAttribute(InstanceContextMode=System.ServiceModel.InstanceContextMode.PerSession, IncludeExceptionDetailInFaults=true)]
    public class AppServerService : AppServerBridge.ServiceReference.IAppServerService {
        
        /// <summary>
        /// Provider name to the last data applied to it, shared by every session of the process.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, object> providers = new System.Collections.Generic.Dictionary<string, object>();
        
        /// <summary>
        /// The user of this session's accepted login, or null.
        /// </summary>
        private string user;
        
        private void Receive(string operation, object first) {
            object[] array = first as object[];
            if ((array != null)) {
                first = ((array.Length > 0) ? array[0] : null);
            }
            System.Console.WriteLine((operation + " " + first));
            if ((operation != "ProgramLogin") && (this.user == null)) {
                throw new System.ServiceModel.FaultException("The session has not logged in.");
            }
        }
        
        private static bool IsEmpty(object[] data, int index) {
            return ((data == null) || (data.Length <= index) || string.IsNullOrEmpty(System.Convert.ToString(data[index])));
        }
        
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData) {
            this.Receive("AS_ApplyUpdates", ProviderName);
            lock (providers) {
                providers[ProviderName] = Delta;
            }
            ErrorCount = 0;
            return null;
        }
        
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData) {
            this.Receive("AS_GetRecords", ProviderName);
            object data;
            lock (providers) {
                if (!providers.TryGetValue(ProviderName, out data)) {
                    throw new System.ServiceModel.FaultException(("No data has been applied to provider " + ProviderName + "."));
                }
            }
            object[] rows = data as object[];
            RecsOut = ((rows != null) ? rows.Length : 1);
            return data;
        }
        
        public object AS_DataRequest(string ProviderName, object[] Data) {
            this.Receive("AS_DataRequest", ProviderName);
            return Data;
        }
        
        public object AS_GetProviderNames() {
            this.Receive("AS_GetProviderNames", null);
            lock (providers) {
                return string.Join(",", providers.Keys);
            }
        }
        
        public object AS_GetParams(string ProviderName, ref object OwnerData) {
            this.Receive("AS_GetParams", ProviderName);
            return OwnerData;
        }
        
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData) {
            this.Receive("AS_RowRequest", ProviderName);
            return Row;
        }
        
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData) {
            this.Receive("AS_Execute", ProviderName);
            OwnerData = CommandText;
        }
        
        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError) {
            this.Receive("ProgramLogin", pDataIN);
            if ((IsEmpty(pDataIN, 0) || IsEmpty(pDataIN, 1))) {
                pDataOUT = new object[0];
                pStError = "The login was refused: a user and a password are required.";
                return 1;
            }
            this.user = System.Convert.ToString(pDataIN[0]);
            pDataOUT = new object[] { this.user };
            pStError = "";
            return 0;
        }
        
        public int Generic(object[] pDataIN, out object[] pDataOUT) {
            this.Receive("Generic", pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }
        
        public System.DateTime BuscarFechaServidor() {
            this.Receive("BuscarFechaServidor", null);
            return System.DateTime.Now;
        }
        
        public void ActualizarSalidas(string pStCodProg) {
            this.Receive("ActualizarSalidas", pStCodProg);
        }
        
        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT) {
            this.Receive("BuscarPathProgramaArreglo", pArrPrograma);
            pDataOUT = new object[pArrPrograma.Length];
            for (int i = 0; (i < pArrPrograma.Length); i++) {
                pDataOUT[i] = (pArrPrograma[i] + ".exe");
            }
        }
        
        public int GenerarRMT(object[] pDataIN) {
            this.Receive("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }
        
        public void AsignaEmpresa(object[] pDataIN) {
            this.Receive("AsignaEmpresa", pDataIN);
        }
        
        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError) {
            this.Receive("EjecutarSQL", pDataIN);
            if (IsEmpty(pDataIN, 0)) {
                pDataOUT = new object[0];
                pStError = "No SQL was sent.";
                return 1;
            }
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }
    }
}

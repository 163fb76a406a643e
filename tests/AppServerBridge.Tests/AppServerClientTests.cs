/*
 * The constructor and Dispose bracket every test, because xUnit creates a new instance of this
 * class for each test: it reserves a port, opens a host there and points a new client at it, then
 * aborts the host afterwards. Most tests call Login first, since AppServerService faults any call
 * of a session that has not logged in. RestartServer replaces the host on the same port, which
 * kills the client's session but not provider data, because AppServerService keeps that data in a
 * static dictionary shared by every host of the process.
 */
namespace AppServerBridge.Tests {
    
    
    /// <summary>
    /// Each test hosts the stand-in application server in-process on a free loopback port and
    /// calls it through AppServerClient, as the COM host would.
    /// </summary>
    public class AppServerClientTests : System.IDisposable {
        
        private string port;
        private System.ServiceModel.ServiceHost host;
        private AppServerBridge.AppServerClient client = new AppServerBridge.AppServerClient();
        
        public AppServerClientTests() {
            // Port 0 makes the system pick a free loopback port; the listener is stopped at once
            // so that the host can bind that same port.
            System.Net.Sockets.TcpListener listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            this.port = ((System.Net.IPEndPoint)(listener.LocalEndpoint)).Port.ToString();
            listener.Stop();
            this.host = AppServer.Program.Open(this.port);
            this.client.Set_Appserver("localhost", this.port);
        }
        
        public void Dispose() {
            // Abort tears the host down without waiting for sessions, so a faulted or still-open
            // client channel cannot hold up the end of a test.
            this.host.Abort();
        }
        
        /// <summary>
        /// AppServerService accepts any non-empty user and password and returns 1 when either is
        /// empty.
        /// </summary>
        private int Login(string password, out object dataOut, out string error) {
            return this.client.ProgramLogin(new object[] { "ana", password }, out dataOut, out error);
        }
        
        private void Login() {
            object dataOut;
            string error;
            Xunit.Assert.Equal(0, this.Login("secreto", out dataOut, out error));
        }
        
        private void RestartServer() {
            // The new host has no sessions, so the client's existing channel is dead and its next
            // call meets a lost connection.
            this.host.Close();
            this.host = AppServer.Program.Open(this.port);
        }
        
        [Xunit.Fact]
        public void ProgramLogin_AcceptsUserAndPassword_RefusesAnEmptyPassword() {
            object dataOut;
            string error;
            Xunit.Assert.Equal(0, this.Login("secreto", out dataOut, out error));
            // The accepted user comes back as the only element of dataOut.
            Xunit.Assert.Equal(new object[] { "ana" }, dataOut);
            Xunit.Assert.Equal(1, this.Login("", out dataOut, out error));
            Xunit.Assert.Contains("refused", error);
        }
        
        [Xunit.Fact]
        public void ApplyUpdatesThenGetRecords_ReturnsTheAppliedDataAndTheServersParams() {
            this.Login();
            Midas.IAppServer appServer = this.client;
            int errorCount;
            int recsOut;
            object ownerData = null;
            object parameters = System.DBNull.Value;
            // AppServerService returns null here, and the assertion requires the caller to receive
            // DBNull.Value.
            Xunit.Assert.Equal(System.DBNull.Value, appServer.AS_ApplyUpdates("Apply", new object[] { "Ana", 42 }, 0, out errorCount, ref ownerData));
            Xunit.Assert.Equal(0, errorCount);
            Xunit.Assert.Equal(new object[] { "Ana", 42 }, appServer.AS_GetRecords("Apply", -1, out recsOut, 0, null, ref parameters, ref ownerData));
            // recsOut is the length of the stored object[]: two elements give 2.
            Xunit.Assert.Equal(2, recsOut);
            // AppServerService leaves Params as received, so this checks what DBNull.Value became
            // on the way: a one-element array holding an empty string.
            Xunit.Assert.Equal(new object[] { "" }, parameters);
            parameters = new object[] { "p" };
            appServer.AS_GetRecords("Apply", -1, out recsOut, 0, "SELECT", ref parameters, ref ownerData);
            Xunit.Assert.Equal(new object[] { "p" }, parameters);
        }
        
        [Xunit.Fact]
        public void OtherProviderCalls_BringTheServersAnswersBack() {
            this.Login();
            Midas.IAppServer appServer = this.client;
            int errorCount;
            object ownerData = null;
            appServer.AS_ApplyUpdates("Names", "delta", 0, out errorCount, ref ownerData);
            // Contains, not Equal: the provider dictionary is static, so names applied by other
            // tests in the same process may be listed too.
            Xunit.Assert.Contains("Names", ((string)(appServer.AS_GetProviderNames())).Split(','));
            // DBNull.Value sent as Data comes back as { "" }, the same conversion as for Params.
            Xunit.Assert.Equal(new object[] { "" }, appServer.AS_DataRequest("Names", System.DBNull.Value));
            Xunit.Assert.Equal(new object[] { "x", 1 }, appServer.AS_DataRequest("Names", new object[] { "x", 1 }));
            ownerData = "owner";
            Xunit.Assert.Equal("owner", appServer.AS_GetParams("Names", ref ownerData));
            Xunit.Assert.Equal(new object[] { 7 }, appServer.AS_RowRequest("Names", new object[] { 7 }, 0, ref ownerData));
            object parameters = null;
            appServer.AS_Execute("Names", "DELETE", ref parameters, ref ownerData);
            // AS_Execute writes CommandText into OwnerData, so this shows the ref value travels
            // back to the caller.
            Xunit.Assert.Equal("DELETE", ownerData);
        }
        
        [Xunit.Fact]
        public void ServiceCalls_BringTheServersAnswersBack() {
            this.Login();
            object dataOut;
            // The result is the length of what the server received; DBNull.Value arrives as a
            // one-element array, giving 1.
            Xunit.Assert.Equal(1, this.client.Generic(System.DBNull.Value, out dataOut));
            Xunit.Assert.Equal(new object[] { "" }, dataOut);
            Xunit.Assert.Equal(2, this.client.Generic(new object[] { "a", 1 }, out dataOut));
            Xunit.Assert.Equal(new object[] { "a", 1 }, dataOut);
            Xunit.Assert.InRange(this.client.BuscarFechaServidor(), System.DateTime.Now.AddMinutes(-1), System.DateTime.Now.AddMinutes(1));
            this.client.BuscarPathProgramaArreglo(new object[] { "NOM001", "NOM002" }, "", "U", "ana", out dataOut);
            Xunit.Assert.Equal(new object[] { "NOM001.exe", "NOM002.exe" }, dataOut);
            Xunit.Assert.Equal(3, this.client.GenerarRMT(new object[] { 1, 2, 3 }));
            // These two return nothing, so the test only requires that they do not throw.
            this.client.AsignaEmpresa(new object[] { "01" });
            this.client.ActualizarSalidas("NOM001");
        }
        
        [Xunit.Fact]
        public void EjecutarSQL_AnswersTheSql_RefusesAnEmptySql() {
            this.Login();
            object dataOut;
            string error;
            Xunit.Assert.Equal(0, this.client.EjecutarSQL(new object[] { "SELECT 1", 5 }, out dataOut, out error));
            Xunit.Assert.Equal(new object[] { "SELECT 1", 5 }, dataOut);
            // A blank first element is refused with 1 and an error text.
            Xunit.Assert.Equal(1, this.client.EjecutarSQL(new object[] { "" }, out dataOut, out error));
            Xunit.Assert.NotEmpty(error);
        }
        
        [Xunit.Fact]
        public void EjecutarSQLAndGetRecords_AfterARestart_ReconnectAndLogInAgain() {
            this.Login();
            object dataOut;
            string error;
            // The private field com is read before the restart, so the channel in use then can be
            // checked after the client has recovered.
            System.ServiceModel.ICommunicationObject lostChannel = ((System.ServiceModel.ICommunicationObject)(typeof(AppServerBridge.AppServerClient).GetField("com", (System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)).GetValue(this.client)));
            this.RestartServer();
            // The first call after the restart meets the dead session; returning 0 requires the
            // client to reconnect, log in again on the new session and repeat the call.
            Xunit.Assert.Equal(0, this.client.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            Xunit.Assert.Equal(new object[] { "SELECT 1" }, dataOut);
            Xunit.Assert.Equal(System.ServiceModel.CommunicationState.Closed, lostChannel.State);
            Midas.IAppServer appServer = this.client;
            int errorCount;
            int recsOut;
            object ownerData = null;
            object parameters = System.DBNull.Value;
            appServer.AS_ApplyUpdates("Restart", "row", 0, out errorCount, ref ownerData);
            this.RestartServer();
            // AS_GetRecords also recovers, and "row" is still there because the static provider
            // data outlives the host.
            Xunit.Assert.Equal("row", appServer.AS_GetRecords("Restart", -1, out recsOut, 0, null, ref parameters, ref ownerData));
            // A server that takes the reconnect and then drops it fails the replayed login.
            this.host.Close();
            System.Net.Sockets.TcpListener listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, int.Parse(this.port));
            listener.Start();
            listener.BeginAcceptTcpClient((result) => listener.EndAcceptTcpClient(result).Close(), null);
            // The accepted and dropped connection must end in a COMException, not a result.
            Xunit.Assert.Throws<System.Runtime.InteropServices.COMException>(() => this.client.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            listener.Stop();
        }
        
        [Xunit.Fact]
        public void CallsThatDoNotRetry_AfterARestart_ReportTheLostConnection() {
            this.Login();
            object dataOut;
            string error;
            this.RestartServer();
            // Generic does not recover from the lost session; the failure reaches the caller as a
            // COMException carrying the text checked next.
            System.Runtime.InteropServices.COMException exception = Xunit.Assert.Throws<System.Runtime.InteropServices.COMException>(() => this.client.Generic(new object[] { "a" }, out dataOut));
            Xunit.Assert.Contains("El tiempo de inactividad", exception.Message);
            // Set_Appserver is called again and followed by a fresh login before the next restart.
            this.client.Set_Appserver("localhost", this.port);
            this.Login();
            this.RestartServer();
            // After a restart ProgramLogin does not throw: the assertions require a result of 0,
            // the int 0 as dataOut and a non-empty error text.
            Xunit.Assert.Equal(0, this.Login("secreto", out dataOut, out error));
            Xunit.Assert.Equal(0, dataOut);
            Xunit.Assert.NotEmpty(error);
        }
        
        [Xunit.Fact]
        public void ServiceFault_ReachesTheCallerWithTheServicesMessage() {
            // With no login, Receive throws a FaultException, and its message must reach the
            // caller unchanged inside the COMException.
            System.Runtime.InteropServices.COMException exception = Xunit.Assert.Throws<System.Runtime.InteropServices.COMException>(() => this.client.BuscarFechaServidor());
            Xunit.Assert.Equal("The session has not logged in.", exception.Message);
        }
        
        [Xunit.Fact]
        public void Dispose_ClosesTheChannel() {
            this.Login();
            this.client.Dispose();
            // After Dispose any call must fail, here with a COMException.
            Xunit.Assert.Throws<System.Runtime.InteropServices.COMException>(() => this.client.GenerarRMT(new object[] { 1 }));
        }
    }
}

// Does the host program's part: creates AppServerClient, as the COM host would, and calls it.
// Usage: Client.exe SERVER PORT USER PASSWORD
namespace Client {
    
    
    public static class Program {
        
        /// <summary>
        /// Fewer than four arguments throw IndexOutOfRangeException at the first missing index,
        /// before anything is printed.
        /// </summary>
        public static int Main(string[] args) {
            AppServerBridge.AppServerClient client = new AppServerBridge.AppServerClient();
            client.Set_Appserver(args[0], args[1]);
            object dataOut;
            string error;
            // A nonzero result means the login was refused; its error text is printed and the exit
            // code is 1.
            if ((client.ProgramLogin(new object[] { args[2], args[3] }, out dataOut, out error) != 0)) {
                System.Console.WriteLine(error);
                return 1;
            }
            // Provider calls are made through the Midas.IAppServer interface that AppServerClient
            // implements.
            Midas.IAppServer appServer = client;
            int errorCount;
            int recsOut;
            object ownerData = null;
            object parameters = System.DBNull.Value;
            // Data is applied to "Clientes" before it is read, because AppServerService faults
            // AS_GetRecords for a provider that has no applied data.
            appServer.AS_ApplyUpdates("Clientes", new object[] { "Ana", 42 }, 0, out errorCount, ref ownerData);
            object records = appServer.AS_GetRecords("Clientes", -1, out recsOut, 0, null, ref parameters, ref ownerData);
            System.Console.WriteLine(("AS_GetRecords: " + string.Join(", ", (object[])(records))));
            System.Console.WriteLine(("BuscarFechaServidor: " + client.BuscarFechaServidor()));
            object sqlOut;
            int sqlResult = client.EjecutarSQL(new object[] { "SELECT 1" }, out sqlOut, out error);
            System.Console.WriteLine(("EjecutarSQL: " + sqlResult + " " + string.Join(", ", (object[])(sqlOut))));
            client.Dispose();
            return 0;
        }
    }
}

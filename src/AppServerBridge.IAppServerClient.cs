/*
 * Declares the COM-visible contract that AppServerClient implements for callers outside .NET.
 * Array arguments are typed as plain object so COM clients can pass variant arrays, and the
 * implementation casts them to object[].
 */
namespace AppServerBridge {
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// This interface shows how to use methods of the remoting server
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    [System.Runtime.InteropServices.GuidAttribute("F5CF14A8-4F5A-4F1A-831C-CDBBB32F2907")]
    public interface IAppServerClient {
        
        /// <summary>
        /// Must be called before any other member, because the implementation builds its service
        /// channel only here.
        /// </summary>
        void Set_Appserver(string server, string port);
        
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        
        int Generic(object pDataIN, out object pDataOUT);
        
        System.DateTime BuscarFechaServidor();
        
        void ActualizarSalidas(string pStCodProg);
        
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        
        int GenerarRMT(object pDataIN);
        
        void AsignaEmpresa(object pDataIN);
        
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}

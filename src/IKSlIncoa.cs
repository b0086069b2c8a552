using System;
using System.Runtime.InteropServices;

namespace KSlIncoaBD
{
    /// <summary>
    /// COM interface for the non-provider operations. Members use object rather than object[] so
    /// COM clients can pass variants; the implementation casts them to object[].
    /// </summary>
    [ComVisible(true)]
    [Guid("B26A94AC-599C-4D9E-A0D1-E97CD78B7F08")]
    public interface IKSlIncoa
    {
        /// <summary>
        /// Must be called before any other member, because it creates the channel that all of them
        /// use.
        /// </summary>
        void Set_Appserver(string valueA, string valueB);

        //Validacion de options programa
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);

        //Metodos genericos
        int Generic(object pDataIN, out object pDataOUT);

        //buscar fecha servidor
        DateTime BuscarFechaServidor();
        
        //Metodo que llama resumen de salidas
        void ActualizarSalidas(string pStCodProg);

        //Metodo que llama parámetros de programas
        void BuscarPathProgramaArreglo(Object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);

        /// <summary>
        /// pDataIN must hold an object array, or the call fails with a COMException.
        /// </summary>
        int GenerarRMT(object pDataIN);

        //metodo que asigna la empresa
        void AsignaEmpresa(object pDataIN);

        //Metodo que ejecuta un SQL no valido para KSL
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);

        //Metodo que ejecuta Stored Procedure para KSL
        int Procesar(object pDataIn, out Object pDataOut, out string pStError);

        //Metodo que Consulta Stored Procedure Progreso para KSL
        int Progreso(object pDataIn, out Object pDataOut, out string pStError);
    
        /// <summary>
        /// Dropped or timed-out sessions are reported as COMException, with no reconnect.
        /// </summary>
        int EnvCorEmpl(object pDataIn, out Object pDataOut, out string pStError);

    }//Fin de clase
}//Fin de namespace

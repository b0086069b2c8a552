// Stand-in for the application server behind IKSlIncoaWCF: a plain service that answers each call
// from what it brought and from its session's state, so that KSlIncoa can run here. It is not the
// real application server.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Text;
using System.Threading;
using KSlIncoaBD.ServiceReference;

namespace KSlIncoaServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class KSlIncoaService : IKSlIncoaWCF
    {
        string user;
        string company;
        readonly List<string> providers = new List<string>();

        static void Main(string[] args)
        {
            Open(int.Parse(args[0]));
            Thread.Sleep(Timeout.Infinite);
        }

        public static ServiceHost Open(int port)
        {
            var host = new ServiceHost(typeof(KSlIncoaService));
            host.AddServiceEndpoint(typeof(IKSlIncoaWCF), new NetTcpBinding(SecurityMode.None),
                "net.tcp://localhost:" + port + "/KSlIncoaWCF");
            host.Description.Behaviors.Find<ServiceDebugBehavior>().IncludeExceptionDetailInFaults = true;
            host.Open();
            Console.WriteLine("KSlIncoaServer listening on port " + port);
            return host;
        }

        static string Show(object value)
        {
            if (value == null) return "null";
            if (value is byte[] bytes) return Encoding.UTF8.GetString(bytes);
            if (value is object[] items) return "{" + string.Join(",", items.Select(Show)) + "}";
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        // Logs the call; every operation but ProgramLogin needs a logged-in session.
        void Call(string operation, params object[] inputs)
        {
            Console.WriteLine(operation + " " + string.Join(" ", inputs.Select(Show)));
            if (user == null && operation != "ProgramLogin")
                throw new FaultException(operation + ": la sesion no ha hecho ProgramLogin");
        }

        // What was received, followed by the session's company once AsignaEmpresa has set it.
        object[] Answer(object[] received)
        {
            return company == null ? received : received.Concat(new object[] { company }).ToArray();
        }

        // A data packet built from the request: the provider, its inputs and the company.
        byte[] Packet(string provider, params object[] inputs)
        {
            if (!providers.Contains(provider))
                providers.Add(provider);
            return Encoding.UTF8.GetBytes(Show(Answer(new object[] { provider }.Concat(inputs).ToArray())));
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Call("ProgramLogin", (object)pDataIN);
            string name = Show(pDataIN.FirstOrDefault());
            pDataOUT = new object[0];
            if (pDataIN.Length == 0 || name == "")
            {
                pStError = "Usuario vacio";
                return 1;
            }
            user = name;
            pDataOUT = Answer(new object[] { "Bienvenido " + user }.Concat(pDataIN.Skip(1)).ToArray());
            pStError = "";
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Call("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            // The delta's rows are separated by ';' and an empty row cannot be applied. As in
            // MIDAS, the result holds the failed rows and is null when every row applied.
            string[] rows = Show(Delta).Split(';');
            ErrorCount = rows.Count(row => row == "");
            OwnerData = rows.Length - ErrorCount;
            return ErrorCount == 0 ? null : Packet(ProviderName, ErrorCount);
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Call("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            RecsOut = Math.Min(Count, Params.Length);
            OwnerData = Show(OwnerData) + "/" + RecsOut;
            return Packet(ProviderName, CommandText, Params);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Call("AS_DataRequest", ProviderName, Data);
            return Packet(ProviderName, (object)Data);
        }

        public object AS_GetProviderNames()
        {
            Call("AS_GetProviderNames");
            return string.Join(",", providers);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Call("AS_GetParams", ProviderName, OwnerData);
            OwnerData = ProviderName;
            return Packet(ProviderName, "params");
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Call("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            OwnerData = RequestType;
            return Packet(ProviderName, Row);
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Call("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            Params = Encoding.UTF8.GetString(Packet(ProviderName, CommandText, Params));
            OwnerData = CommandText.Length;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Call("Generic", (object)pDataIN);
            pDataOUT = Answer(pDataIN);
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Call("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Call("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Call("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = Answer(pArrPrograma.Concat(new object[] { pStParams, pStTipUsua, pStCodUsua }).ToArray());
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Call("GenerarRMT", (object)pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Call("AsignaEmpresa", (object)pDataIN);
            company = Show(pDataIN.FirstOrDefault());
        }

        int Run(string operation, object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Call(operation, (object)pDataIn);
            pDataOut = Answer(pDataIn);
            pStError = "";
            return pDataIn.Length;
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            return Run("EjecutarSQL", pDataIN, out pDataOUT, out pStError);
        }

        public int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            return Run("Procesar", pDataIn, out pDataOut, out pStError);
        }

        public int Progreso(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            return Run("Progreso", pDataIn, out pDataOut, out pStError);
        }

        public int EnvCorEmpl(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            return Run("EnvCorEmpl", pDataIn, out pDataOut, out pStError);
        }
    }
}

/*
 * Expected values follow KSlIncoaService's rules. A packet is the UTF-8 text of the provider and
 * inputs, with arrays in braces and items joined by commas. Array answers echo what was sent, plus
 * the session's company once it is set. The service keeps the user, company and provider list per
 * session, so each test begins with none of them.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Xunit;

namespace KSlIncoaBD.Tests
{
    // One test for each operation KSlIncoa offers, each called as a COM client calls it.
    public class OperationTests : ServerTest
    {
        /// <summary>
        /// Without ProgramLogin the service's Call throws a FaultException, and the test expects
        /// the client to raise it as a COMException with the fault's text unchanged.
        /// </summary>
        [Fact]
        public void SetAppserverConnectsAndAServiceFaultKeepsItsText()
        {
            Connect();
            var e = Assert.Throws<COMException>(() => Client.BuscarFechaServidor());
            Assert.Equal("BuscarFechaServidor: la sesion no ha hecho ProgramLogin", e.Message);
        }

        [Fact]
        public void ProgramLoginAnswersFromItsInput()
        {
            Connect();
            // The service answers "Bienvenido " plus the first item, then the remaining items; no
            // company is set yet, so nothing follows "P01".
            Assert.Equal(0, Client.ProgramLogin(new object[] { "ana", "P01" }, out object output, out string error));
            Assert.Equal(new object[] { "Bienvenido ana", "P01" }, (object[])output);
            Assert.Equal("", error);
        }

        [Fact]
        public void ProgramLoginWithAnEmptyUserReturnsOneWithItsText()
        {
            Connect();
            // Show("") gives an empty name, which takes the service's failure branch: it returns 1
            // with that text.
            Assert.Equal(1, Client.ProgramLogin(new object[] { "" }, out _, out string error));
            Assert.Equal("Usuario vacio", error);
        }

        [Fact]
        public void AsGetRecords()
        {
            Login();
            object parameters = new object[] { 1, "b" }, owner = "o";
            // Packet joins provider, CommandText and Params into "{Clientes,SELECT,{1,b}}".
            // RecsOut is the smaller of Count 5 and the 2 params, and OwnerData becomes "o/2". The
            // service never assigns Params, yet the test expects it back as an empty string.
            object packet = Client.AS_GetRecords("Clientes", 5, out int recsOut, 0, "SELECT", ref parameters, ref owner);
            Assert.Equal("{Clientes,SELECT,{1,b}}", Text(packet));
            Assert.Equal(2, recsOut);
            Assert.Equal("o/2", owner);
            Assert.Equal("", parameters);
        }

        [Fact]
        public void AsApplyUpdatesReturnsTheRowsThatFailed()
        {
            Login();
            object owner = null;
            // "a;;b" splits into "a", "" and "b": the one empty row gives ErrorCount 1, OwnerData
            // 3 - 1 = 2, and a packet of the provider and that count.
            object result = Client.AS_ApplyUpdates("Clientes", "a;;b", 10, out int errors, ref owner);
            Assert.Equal("{Clientes,1}", Text(result));
            Assert.Equal(1, errors);
            Assert.Equal(2, owner);
        }

        [Fact]
        public void AsDataRequest()
        {
            Login();
            // Data arrives as one array, so it shows nested in its own braces.
            Assert.Equal("{Clientes,{1,b}}", Text(Client.AS_DataRequest("Clientes", new object[] { 1, "b" })));
        }

        [Fact]
        public void AsGetProviderNamesListsTheProvidersUsed()
        {
            Login();
            // Packet records each provider once, in order of first use, and AS_GetProviderNames
            // joins that session's list with commas.
            Client.AS_DataRequest("Clientes", new object[] { 1 });
            Client.AS_DataRequest("Pedidos", new object[] { 2 });
            Assert.Equal("Clientes,Pedidos", Client.AS_GetProviderNames());
        }

        [Fact]
        public void AsGetParams()
        {
            Login();
            object owner = 0;
            Assert.Equal("{Clientes,params}", Text(Client.AS_GetParams("Clientes", ref owner)));
            Assert.Equal("Clientes", owner);
        }

        [Fact]
        public void AsRowRequest()
        {
            Login();
            object owner = 0;
            Assert.Equal("{Clientes,fila}", Text(Client.AS_RowRequest("Clientes", "fila", 3, ref owner)));
            Assert.Equal(3, owner);
        }

        [Fact]
        public void AsExecute()
        {
            Login();
            object parameters = 9, owner = 0;
            // Params is replaced by the packet's text, a string rather than bytes, so it is
            // compared without Text; OwnerData becomes the length of "DELETE", 6.
            Client.AS_Execute("Clientes", "DELETE", ref parameters, ref owner);
            Assert.Equal("{Clientes,DELETE,9}", parameters);
            Assert.Equal(6, owner);
        }

        [Fact]
        public void Generic()
        {
            Login();
            Assert.Equal(2, Client.Generic(new object[] { 1, "b" }, out object output));
            Assert.Equal(new object[] { 1, "b" }, (object[])output);
        }

        [Fact]
        public void BuscarFechaServidor()
        {
            Login();
            // The host runs in the test process, so its DateTime.Now falls within a minute of the
            // test's clock.
            Assert.InRange(Client.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidasReachesTheServer()
        {
            Login();
            // ActualizarSalidas returns nothing, so the only sign it arrived is the line Call
            // writes; the host shares this process, so redirecting Console.Out catches it.
            var console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                Client.ActualizarSalidas("P01");
            }
            finally
            {
                // Restoring in finally keeps a failing call from leaving later output redirected.
                Console.SetOut(console);
            }
            Assert.Contains("ActualizarSalidas P01", output.ToString());
        }

        [Fact]
        public void BuscarPathProgramaArreglo()
        {
            Login();
            Client.BuscarPathProgramaArreglo(new object[] { "P01", 2 }, "x", "A", "u1", out object output);
            Assert.Equal(new object[] { "P01", 2, "x", "A", "u1" }, (object[])output);
        }

        [Fact]
        public void GenerarRMT()
        {
            Login();
            Assert.Equal(3, Client.GenerarRMT(new object[] { 1, 2, 3 }));
        }

        [Fact]
        public void AsignaEmpresaIsCarriedByLaterAnswers()
        {
            Login();
            // AsignaEmpresa stores its first item as the session's company, and Answer appends it
            // to every later array answer, so Generic's {1} returns as {1, "E01"}.
            Client.AsignaEmpresa(new object[] { "E01" });
            Client.Generic(new object[] { 1 }, out object output);
            Assert.Equal(new object[] { 1, "E01" }, (object[])output);
        }

        [Fact]
        public void EjecutarSQL()
        {
            Login();
            // EjecutarSQL, Procesar, Progreso and EnvCorEmpl all go through Run, which echoes the
            // input, returns its length and sets an empty error.
            Assert.Equal(2, Client.EjecutarSQL(new object[] { "SELECT 1", 2 }, out object output, out string error));
            Assert.Equal(new object[] { "SELECT 1", 2 }, (object[])output);
            Assert.Equal("", error);
        }

        [Fact]
        public void Procesar()
        {
            Login();
            Assert.Equal(2, Client.Procesar(new object[] { "SP01", 1 }, out object output, out _));
            Assert.Equal(new object[] { "SP01", 1 }, (object[])output);
        }

        [Fact]
        public void Progreso()
        {
            Login();
            Assert.Equal(2, Client.Progreso(new object[] { "SP01", 1 }, out object output, out _));
            Assert.Equal(new object[] { "SP01", 1 }, (object[])output);
        }

        [Fact]
        public void EnvCorEmpl()
        {
            Login();
            Assert.Equal(2, Client.EnvCorEmpl(new object[] { "e1@x", "e2@x" }, out object output, out _));
            Assert.Equal(new object[] { "e1@x", "e2@x" }, (object[])output);
        }

        [Fact]
        public void DisposeClosesTheChannel()
        {
            Login();
            Client.Dispose();
            // After Dispose, the test expects the next call to fail as a COMException whose
            // message starts with ObjectDisposedException's name.
            var e = Assert.Throws<COMException>(() => Client.Generic(new object[] { 1 }, out _));
            Assert.StartsWith("System.ObjectDisposedException", e.Message);
        }
    }
}

/*
 * DropSessions aborts the host and opens a new one on the same port, so the client's session is
 * lost and the new service instance has no user. Progreso and AS_GetRecords are expected to replay
 * the login and retry. Generic is expected to report the inactivity text, and ProgramLogin and
 * Procesar to return 0 with the transport's message.
 */
using System.Runtime.InteropServices;
using Xunit;

namespace KSlIncoaBD.Tests
{
    // After the stand-in drops every session, as the real server does after inactivity.
    public class ReconnectTests : ServerTest
    {
        [Fact]
        public void ProgresoRetriesAfterReplayingTheLogin()
        {
            Login();
            DropSessions();
            // The echo can only come from a session that has passed ProgramLogin, since Call
            // refuses every other operation while user is null.
            Assert.Equal(2, Client.Progreso(new object[] { "SP01", 7 }, out object output, out _));
            Assert.Equal(new object[] { "SP01", 7 }, (object[])output);
        }

        [Fact]
        public void AsGetRecordsRetriesAfterReplayingTheLogin()
        {
            Login();
            DropSessions();
            object parameters = new object[] { 1, 2 }, owner = null;
            // The empty CommandText leaves nothing between the commas, and RecsOut is the smaller
            // of 5 and 2.
            Assert.Equal("{P,,{1,2}}", Text(Client.AS_GetRecords("P", 5, out int recsOut, 0, "", ref parameters, ref owner)));
            Assert.Equal(2, recsOut);
        }

        [Fact]
        public void GenericReportsTheInactivityMessage()
        {
            Login();
            DropSessions();
            var e = Assert.Throws<COMException>(() => Client.Generic(new object[] { 1 }, out _));
            Assert.EndsWith("El tiempo de inactividad ha sido superado, por favor ingrese nuevamente", e.Message);
        }

        [Fact]
        public void ProgramLoginReturnsZeroWithTheTransportsMessage()
        {
            Login();
            DropSessions();
            Assert.Equal(0, Client.ProgramLogin(new object[] { "ana" }, out object output, out string error));
            Assert.Equal(0, output);
            Assert.NotEmpty(error);
        }

        [Fact]
        public void ProcesarReturnsZeroWithTheTransportsMessage()
        {
            Login();
            DropSessions();
            Assert.Equal(0, Client.Procesar(new object[] { "SP01" }, out object output, out string error));
            Assert.Equal(0, output);
            Assert.NotEmpty(error);
        }
    }
}

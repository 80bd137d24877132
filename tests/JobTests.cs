using System;
using System.Runtime.InteropServices;
using Xunit;

namespace KGnTaplaBD.Tests
{
    /// <summary>One test for each job of KGnTapla, run against the stand-in after a login.</summary>
    public class JobTests
    {
        [Fact]
        public void Generic_ReturnsTheItemCount_AndTheDataBack()
        {
            using var server = new StandIn();
            var tapla = server.Connect();
            Assert.Equal(2, tapla.Generic(new object[] { "a", 7 }, out object dataOut));
            Assert.Equal(new object[] { "a", 7 }, (object[])dataOut);
        }

        [Fact]
        public void BuscarFechaServidor_GivesTheServersClock()
        {
            using var server = new StandIn();
            DateTime date = server.Connect().BuscarFechaServidor();
            // The window of two minutes covers the time of the call; both clocks are this
            // machine's local time.
            Assert.InRange(date, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas_SendsTheProgramCode()
        {
            using var server = new StandIn();
            server.Connect().ActualizarSalidas("PRG042");
            Assert.True(server.Printed("ActualizarSalidas(PRG042)"));
        }

        [Fact]
        public void EjecutarSQL_RunsAsTheUserInTheAssignedCompany_AndAnEmptyTextGetsTheServersText()
        {
            using var server = new StandIn();
            var tapla = server.Connect();
            tapla.AsignaEmpresa(new object[] { "EMP01" });

            Assert.Equal(0, tapla.EjecutarSQL(new object[] { "select 1" }, out object dataOut, out _));
            Assert.Equal(new object[] { "ana", "EMP01", "select 1" }, (object[])dataOut);

            Assert.Equal(1, tapla.EjecutarSQL(new object[] { "" }, out _, out string error));
            Assert.Contains("SQL vacío", error);
        }

        [Fact]
        public void BuscarPathProgramaArreglo_GivesOnePathForEachProgram()
        {
            using var server = new StandIn();
            server.Connect().BuscarPathProgramaArreglo(new object[] { "P1", "P2" }, "-x", "A", "ana", out object dataOut);
            Assert.Equal(new object[] { "/programas/P1 -x", "/programas/P2 -x" }, (object[])dataOut);
        }

        [Fact]
        public void GenerarRMT_ReturnsTheItemCount()
        {
            using var server = new StandIn();
            Assert.Equal(3, server.Connect().GenerarRMT(new object[] { 1, 2, 3 }));
        }

        [Fact]
        public void ProviderCalls_ThroughIAppServer()
        {
            using var server = new StandIn();
            Midas.IAppServer appServer = server.Connect();
            object owner = "o";

            Assert.Equal(DBNull.Value, appServer.AS_ApplyUpdates("clientes", "fila1", 0, out int errors, ref owner));
            Assert.Equal(0, errors);
            object execParams = "";
            appServer.AS_Execute("clientes", "fila2", ref execParams, ref owner);

            object parameters = DBNull.Value;
            object records = appServer.AS_GetRecords("clientes", -1, out int recsOut, 0, null, ref parameters, ref owner);
            // A Count of -1 takes every row. The rows come back in the order they were added: the
            // Delta, then the CommandText.
            Assert.Equal(new object[] { "fila1", "fila2" }, (object[])records);
            Assert.Equal(2, recsOut);
            Assert.Equal(new object[] { "" }, (object[])owner);
            Assert.Equal(new object[] { "" }, (object[])parameters);

            Assert.Contains("clientes", ((string)appServer.AS_GetProviderNames()).Split(','));
            // Two rows were added under "clientes", one by AS_ApplyUpdates and one by AS_Execute,
            // so this gives 2.
            Assert.Equal(2, appServer.AS_GetParams("clientes", ref owner));
            Assert.Equal("fila1", appServer.AS_RowRequest("clientes", "fila1", 0, ref owner));
            Assert.Equal(new object[] { "" }, (object[])appServer.AS_DataRequest("clientes", DBNull.Value));
        }
    }

    /// <summary>The error paths that the jobs rest on.</summary>
    public class ErrorPathTests
    {
        [Fact]
        public void CallBeforeLogin_GivesTheServersFaultAsCOMException()
        {
            using var server = new StandIn();
            var tapla = server.Connect(null);
            var error = Assert.Throws<COMException>(() => tapla.Generic(new object[] { "a" }, out _));
            Assert.Contains("No hay ningún usuario conectado", error.Message);
        }

        [Fact]
        public void CallBeforeSetAppserver_GivesCOMException()
        {
            // Set_Appserver is never called, so there is no server to reach.
            Assert.Throws<COMException>(() => new KGnTapla().Generic(new object[] { "a" }, out _));
        }

        [Fact]
        public void DroppedSession_GenericReportsInactivity_OthersReconnectWithTheLogin()
        {
            var first = new StandIn();
            string address = first.Address;
            var tapla = first.Connect("luis");
            first.Dispose();

            using (var second = new StandIn(address))
            {
                // Generic does not log in again. It surfaces the inactivity text instead.
                var error = Assert.Throws<COMException>(() => tapla.Generic(new object[] { "a" }, out _));
                Assert.Contains("El tiempo de inactividad ha sido superado", error.Message);
                // The new process keeps no rows under any provider, so the names list is empty.
                Assert.Equal("", tapla.AS_GetProviderNames());
                // The other calls log in again with the user and password given at Connect.
                Assert.True(second.Printed("ProgramLogin([luis, clave])"));
            }

            using (var third = new StandIn(address))
            {
                Assert.Equal(0, tapla.EjecutarSQL(new object[] { "select 1" }, out object dataOut, out _));
                // Again a new process, so the login is replayed here too; the reply carries the
                // replayed user.
                Assert.Equal("luis", ((object[])dataOut)[0]);
            }
        }

        [Fact]
        public void Dispose_ClosesTheChannel()
        {
            using var server = new StandIn();
            var tapla = server.Connect();
            tapla.Dispose();
            // After Dispose any call fails, even one that needs no data.
            Assert.Throws<COMException>(() => tapla.BuscarFechaServidor());
        }
    }
}

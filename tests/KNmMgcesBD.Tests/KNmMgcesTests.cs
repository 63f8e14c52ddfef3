/*
 * Runs every KNmMgces call over WCF against ServicioKNmMgces, which Servidor.Abrir hosts in this
 * process on port 8601, so client and server share one process, one console and one static packet
 * store. xUnit builds a new instance for each test: the field initializer opens the host, the
 * constructor points the client at it, and Dispose aborts it. Most tests log in first, because the
 * server faults any other call on a session that has no login. Caer aborts and reopens the host to
 * cut the connection, after which the client must either log in again and retry or report the
 * failure. Provider names differ between tests because saved packets outlive each host.
 */
namespace KNmMgcesBD.Tests
{
    using System;
    using System.IO;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.ServiceModel;
    using System.Text;
    using KNmMgcesWCF;
    using Xunit;

    /// <summary>
    /// Drives KNmMgces as the COM client does, against the stand-in server hosted in this process.
    /// Every test shares one port, so they all stay in this class and run one after another.
    /// </summary>
    public class KNmMgcesTests : IDisposable
    {
        private const int Puerto = 8601;
        /// <summary>
        /// Opened in the field initializer, so the host is listening before the constructor calls
        /// Set_Appserver; not readonly because Caer swaps in a new host.
        /// </summary>
        private ServiceHost g_host = Servidor.Abrir(Puerto);
        private readonly KNmMgces g_app = new KNmMgces();

        public KNmMgcesTests()
        {
            // Each test starts with a new client pointed at the new host, and with no login yet.
            g_app.Set_Appserver("localhost", Puerto.ToString());
        }

        public void Dispose()
        {
            // Abort drops open sessions at once and frees the port for the next test's host.
            g_host.Abort();
        }

        private int Login(string pStUsuario)
        {
            object dataOut;
            string txtError;
            return g_app.ProgramLogin(new object[] { pStUsuario, "secret" }, out dataOut, out txtError);
        }

        /// <summary>
        /// Drops every open connection: the client's next call fails, as after a network cut.
        /// </summary>
        private void Caer()
        {
            // ServicioKNmMgces lives per session, so the reopened host has no logged-in user; only
            // the static packet store survives.
            g_host.Abort();
            g_host = Servidor.Abrir(Puerto);
        }

        private static string Salida(Action pLlamada)
        {
            // This capture works only because the server runs in this process and writes to the
            // same Console; the finally restores the writer even if the call throws.
            var anterior = Console.Out;
            var salida = new StringWriter();
            Console.SetOut(salida);
            try
            {
                pLlamada();
            }
            finally
            {
                Console.SetOut(anterior);
            }
            return salida.ToString();
        }

        [Fact]
        public void Set_Appserver_LlegaAlServidor_YSuFaltaLlegaComoCOMException()
        {
            // No login was made, so the server's fault text arrives unchanged as the COMException
            // message.
            var error = Assert.Throws<COMException>(() => g_app.AS_GetProviderNames());
            Assert.Equal("La sesion no tiene login", error.Message);
        }

        [Fact]
        public void Set_Appserver_OtraVez_CierraElCanalAnterior()
        {
            // Reads the private field com by reflection, so renaming that field breaks this test.
            var anterior = (IClientChannel)typeof(KNmMgces).GetField("com", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(g_app);
            g_app.Set_Appserver("localhost", Puerto.ToString());
            // A second Set_Appserver must close the previous channel rather than leave it open.
            Assert.Equal(CommunicationState.Closed, anterior.State);
        }

        [Fact]
        public void ProgramLogin_DevuelveCodigoDatosYErrorDelServidor()
        {
            object dataOut;
            string txtError;
            Assert.Equal(0, g_app.ProgramLogin(new object[] { "ADMIN", "secret" }, out dataOut, out txtError));
            Assert.Equal(new object[] { "ADMIN" }, (object[])dataOut);
            // An empty user is refused with code 1, and the server's error text comes back.
            Assert.Equal(1, g_app.ProgramLogin(new object[] { "", "secret" }, out dataOut, out txtError));
            Assert.Equal("Usuario vacio", txtError);
        }

        [Fact]
        public void ProgramLogin_ConexionCaida_DevuelveCeroConElMensaje()
        {
            Login("ADMIN");
            Caer();
            object dataOut;
            string txtError;
            // After a drop, ProgramLogin does not throw: it reports code 0, dataOut 0 and a
            // message.
            Assert.Equal(0, g_app.ProgramLogin(new object[] { "ADMIN", "secret" }, out dataOut, out txtError));
            Assert.Equal(0, dataOut);
            Assert.NotEmpty(txtError);
        }

        [Fact]
        public void AS_GetRecords_DevuelveElPaqueteYParamsVacio()
        {
            Login("ADMIN");
            int recsOut;
            object parametros = new object[] { "a", "b" };
            object ownerData = null;
            var paquete = g_app.AS_GetRecords("REGISTROS", -1, out recsOut, 0, "select", ref parametros, ref ownerData);
            Assert.Equal("select|a|b", Encoding.UTF8.GetString((byte[])paquete));
            Assert.Equal(2, recsOut);
            // After the call, Params comes back as an empty string.
            Assert.Equal("", parametros);
        }

        [Fact]
        public void AS_GetRecords_NormalizaCommandTextYParams()
        {
            Login("ADMIN");
            int recsOut;
            object ownerData = null;
            object parametros = DBNull.Value;
            var paquete = g_app.AS_GetRecords("NORMALIZA", -1, out recsOut, 0, null, ref parametros, ref ownerData);
            // Null CommandText and DBNull Params still reach the server as an empty command and
            // one parameter that prints as empty, which gives "|" and RecsOut 1.
            Assert.Equal("|", Encoding.UTF8.GetString((byte[])paquete));
            Assert.Equal(1, recsOut);
            parametros = 5;
            // A single value, 5, is sent as one parameter, which gives "select|5" and RecsOut 1.
            paquete = g_app.AS_GetRecords("NORMALIZA", -1, out recsOut, 0, "select", ref parametros, ref ownerData);
            Assert.Equal("select|5", Encoding.UTF8.GetString((byte[])paquete));
            Assert.Equal(1, recsOut);
        }

        [Fact]
        public void AS_ApplyUpdates_GuardaElDeltaYDevuelveDBNull()
        {
            Login("ADMIN");
            int errorCount;
            object ownerData = null;
            var delta = Encoding.UTF8.GetBytes("delta");
            Assert.Equal(DBNull.Value, g_app.AS_ApplyUpdates("APLICA", delta, -1, out errorCount, ref ownerData));
            Assert.Equal(0, errorCount);
            int recsOut;
            object parametros = DBNull.Value;
            // The saved delta now takes precedence over CommandText, so AS_GetRecords returns the
            // packet stored under APLICA.
            Assert.Equal(delta, g_app.AS_GetRecords("APLICA", -1, out recsOut, 0, "", ref parametros, ref ownerData));
        }

        [Fact]
        public void AS_DataRequest_EnviaLosDatosYDBNullComoVacio()
        {
            Login("ADMIN");
            Assert.Equal("P:x,y", g_app.AS_DataRequest("P", new object[] { "x", "y" }));
            // DBNull.Value as Data reaches the server as an empty list, so only the provider
            // prefix remains.
            Assert.Equal("P:", g_app.AS_DataRequest("P", DBNull.Value));
        }

        [Fact]
        public void AS_GetProviderNames_NombraLosProveedoresConPaquete()
        {
            Login("ADMIN");
            int errorCount;
            object ownerData = null;
            g_app.AS_ApplyUpdates("NOMBRES", new byte[] { 1 }, -1, out errorCount, ref ownerData);
            // Contains rather than Equal, because packets saved by other tests in this process
            // stay in the shared store.
            Assert.Contains("NOMBRES", (string)g_app.AS_GetProviderNames());
        }

        [Fact]
        public void AS_GetParams_DevuelveLaRespuestaDelServidor()
        {
            Login("ADMIN");
            object ownerData = "o";
            Assert.Equal("P:o", g_app.AS_GetParams("P", ref ownerData));
        }

        [Fact]
        public void AS_RowRequest_DevuelveLaRespuestaDelServidor()
        {
            Login("ADMIN");
            object ownerData = null;
            Assert.Equal("P:fila,3", g_app.AS_RowRequest("P", "fila", 3, ref ownerData));
        }

        [Fact]
        public void AS_Execute_DevuelveEnParamsLoEjecutado()
        {
            Login("ADMIN");
            object parametros = null;
            object ownerData = null;
            g_app.AS_Execute("P", "borrar", ref parametros, ref ownerData);
            // Params goes in null and comes back holding the server's echo.
            Assert.Equal("P:borrar", parametros);
        }

        [Fact]
        public void Generic_EnviaLosDatosYDBNullComoVacio()
        {
            Login("ADMIN");
            object dataOut;
            Assert.Equal(0, g_app.Generic(new object[] { "a" }, out dataOut));
            Assert.Equal(new object[] { "Generic:a" }, (object[])dataOut);
            // DBNull.Value is sent as an empty array, which leaves only the prefix.
            g_app.Generic(DBNull.Value, out dataOut);
            Assert.Equal(new object[] { "Generic:" }, (object[])dataOut);
        }

        [Fact]
        public void BuscarFechaServidor_DevuelveElRelojDelServidor()
        {
            Login("ADMIN");
            // Server and test share the machine clock, so a minute either side allows for a slow
            // run.
            Assert.InRange(g_app.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas_LlegaAlServidor()
        {
            Login("ADMIN");
            // The server's line names the session user, which shows that the call ran on the
            // logged-in session.
            Assert.Contains("ActualizarSalidas ADMIN: PRG01", Salida(() => g_app.ActualizarSalidas("PRG01")));
        }

        [Fact]
        public void BuscarPathProgramaArreglo_DevuelveLaRespuestaDelServidor()
        {
            Login("ADMIN");
            object dataOut;
            g_app.BuscarPathProgramaArreglo(new object[] { "PRG01" }, "p", "T", "U", out dataOut);
            Assert.Equal(new object[] { "T/U/p:PRG01" }, (object[])dataOut);
        }

        [Fact]
        public void GenerarRMT_DevuelveLaRespuestaDelServidor()
        {
            Login("ADMIN");
            Assert.Equal(3, g_app.GenerarRMT(new object[] { "a", "b", "c" }));
        }

        [Fact]
        public void AsignaEmpresa_LlegaAlServidor()
        {
            Login("ADMIN");
            Assert.Contains("AsignaEmpresa ADMIN: 01", Salida(() => g_app.AsignaEmpresa(new object[] { "01" })));
        }

        [Fact]
        public void EjecutarSQL_DevuelveLaRespuestaDelServidor()
        {
            Login("ADMIN");
            object dataOut;
            string error;
            Assert.Equal(0, g_app.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
            Assert.Equal(new object[] { "EjecutarSQL:select 1" }, (object[])dataOut);
        }

        [Fact]
        public void Procesar_DevuelveLaRespuestaDelServidor()
        {
            Login("ADMIN");
            object dataOut;
            string error;
            Assert.Equal(0, g_app.Procesar(new object[] { "lote" }, out dataOut, out error));
            Assert.Equal(new object[] { "Procesar:lote" }, (object[])dataOut);
        }

        [Fact]
        public void Progreso_DevuelveLaRespuestaDelServidor()
        {
            Login("ADMIN");
            object dataOut;
            string error;
            Assert.Equal(0, g_app.Progreso(new object[] { "lote" }, out dataOut, out error));
            Assert.Equal(new object[] { "Progreso:lote" }, (object[])dataOut);
        }

        /// <summary>
        /// The new server session has no login, so an answer proves the library logged in again.
        /// </summary>
        [Fact]
        public void LlamadasQueReintentan_TrasCaida_VuelvenAEntrarYResponden()
        {
            Login("ADMIN");
            object dataOut;
            string error;
            Caer();
            // Unlike Procesar in the next test, EjecutarSQL hides the drop: it returns code 0 with
            // a real echo, not dataOut 0 and an error.
            Assert.Equal(0, g_app.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
            Assert.Equal(new object[] { "EjecutarSQL:select 1" }, (object[])dataOut);
            // Each drop is separate, so this checks that the retry works again after an earlier
            // recovery.
            Caer();
            Assert.Equal(0, g_app.Progreso(new object[] { "lote" }, out dataOut, out error));
            Assert.Equal(new object[] { "Progreso:lote" }, (object[])dataOut);
            Caer();
            int recsOut;
            object parametros = "a";
            object ownerData = null;
            // AS_GetRecords retries too, and the scalar "a" still arrives as a single parameter.
            var paquete = g_app.AS_GetRecords("REINTENTO", -1, out recsOut, 0, "select", ref parametros, ref ownerData);
            Assert.Equal("select|a", Encoding.UTF8.GetString((byte[])paquete));
        }

        [Fact]
        public void LlamadasSinReintento_TrasCaida_InformanSinReintentar()
        {
            Login("ADMIN");
            Caer();
            // BuscarFechaServidor does not retry, so the drop surfaces as a COMException with this
            // timeout text.
            var error = Assert.Throws<COMException>(() => g_app.BuscarFechaServidor());
            Assert.Contains("El tiempo de inactividad ha sido superado", error.Message);
            // A new Set_Appserver and login give a working session before the second drop.
            g_app.Set_Appserver("localhost", Puerto.ToString());
            Login("ADMIN");
            Caer();
            object dataOut;
            string txtError;
            // Procesar does not retry either, but it reports the drop as ProgramLogin does: code
            // 0, dataOut 0 and a message.
            Assert.Equal(0, g_app.Procesar(new object[] { "lote" }, out dataOut, out txtError));
            Assert.Equal(0, dataOut);
            Assert.NotEmpty(txtError);
        }

        [Fact]
        public void Reintento_ConLoginRechazado_DaCOMExceptionConElTextoDelServidor()
        {
            Login("ADMIN");
            // A refused login still becomes the saved payload for the next re-login.
            Login("");
            Caer();
            object dataOut;
            string txtError;
            // The retry's login is refused, so EjecutarSQL throws with the server's text rather
            // than returning a code.
            var error = Assert.Throws<COMException>(() => g_app.EjecutarSQL(new object[] { "select 1" }, out dataOut, out txtError));
            Assert.Equal("Usuario vacio", error.Message);
        }

        [Fact]
        public void Dispose_CierraElCanal()
        {
            Login("ADMIN");
            g_app.Dispose();
            // After Dispose, calls throw a COMException whose message names
            // ObjectDisposedException.
            var error = Assert.Throws<COMException>(() => g_app.BuscarFechaServidor());
            Assert.Contains("ObjectDisposedException", error.Message);
        }
    }
}

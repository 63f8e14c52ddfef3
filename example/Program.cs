// The start: does the COM client's part (there is no COM here) against the application server.
// Arguments: host port user password provider "command text".
namespace Example
{
    using System;
    using System.Runtime.InteropServices;
    using System.Text;
    using KNmMgcesBD;

    /// <summary>
    /// Exit codes: 0 after a full run, 1 when the login answers code 1, and 2 when any call raises
    /// COMException.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var appServer = new KNmMgces();
            try
            {
                appServer.Set_Appserver(args[0], args[1]);

                object dataOut;
                string txtError;
                // The login payload is user, then password; the server's answer comes back in
                // dataOut and txtError beside the code.
                int codigo = appServer.ProgramLogin(new object[] { args[2], args[3] }, out dataOut, out txtError);
                Console.WriteLine("Login: " + codigo + " " + string.Join(",", (object[])dataOut) + " " + txtError);
                if (codigo == 1) return 1;

                int recsOut;
                // DBNull.Value stands for no parameters; Params and OwnerData go by ref and may
                // come back changed.
                object parametros = DBNull.Value;
                object ownerData = null;
                // The records arrive as a byte array, which is printed here as UTF-8 text.
                var registros = (byte[])appServer.AS_GetRecords(args[4], -1, out recsOut, 0, args[5], ref parametros, ref ownerData);
                Console.WriteLine("Registros: " + Encoding.UTF8.GetString(registros) + " (RecsOut " + recsOut + ")");

                Console.WriteLine("Fecha del servidor: " + appServer.BuscarFechaServidor());
                appServer.Dispose();
                return 0;
            }
            catch (COMException comException)
            {
                // Server faults and connection failures both reach this client as COMException.
                Console.WriteLine(comException.Message);
                return 2;
            }
        }
    }
}

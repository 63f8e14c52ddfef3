// Stand-in for the application server behind IKNmMgcesWCF, a whole business back end that can't be
// had here. It answers each call from what the call carries and keeps the data packets in memory.
namespace KNmMgcesWCF
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;
    using System.Text;
    using KNmMgcesBD.ServiceReference;

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class ServicioKNmMgces : IKNmMgcesWCF
    {
        /// <summary>
        /// One data packet per provider name, shared by every session.
        /// </summary>
        private static readonly Dictionary<string, byte[]> g_paquetes = new Dictionary<string, byte[]>();

        /// <summary>
        /// User of this session's login; null until ProgramLogin accepts one.
        /// </summary>
        private string g_usuario;

        private void ValidarSesion()
        {
            if (g_usuario == null) throw new FaultException("La sesion no tiene login");
        }

        private static object[] Eco(string pStOperacion, object[] pDatos)
        {
            return new object[] { pStOperacion + ":" + string.Join(",", pDatos) };
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            var usuario = Convert.ToString(pDataIN[0]);
            pDataOUT = new object[] { usuario };
            if (usuario == "")
            {
                pStError = "Usuario vacio";
                return 1;
            }
            g_usuario = usuario;
            pStError = "";
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            ValidarSesion();
            lock (g_paquetes) g_paquetes[ProviderName] = (byte[])Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            ValidarSesion();
            RecsOut = Params.Length;
            byte[] paquete;
            lock (g_paquetes) if (g_paquetes.TryGetValue(ProviderName, out paquete)) return paquete;
            return Encoding.UTF8.GetBytes(CommandText.Trim() + "|" + string.Join("|", Params));
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            ValidarSesion();
            return Eco(ProviderName, Data)[0];
        }

        public object AS_GetProviderNames()
        {
            ValidarSesion();
            lock (g_paquetes) return string.Join(",", g_paquetes.Keys.OrderBy(n => n));
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            ValidarSesion();
            return Eco(ProviderName, new[] { OwnerData })[0];
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            ValidarSesion();
            return Eco(ProviderName, new[] { Row, RequestType })[0];
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            ValidarSesion();
            Params = Eco(ProviderName, new object[] { CommandText })[0];
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            ValidarSesion();
            pDataOUT = Eco("Generic", pDataIN);
            return 0;
        }

        public DateTime BuscarFechaServidor()
        {
            ValidarSesion();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            ValidarSesion();
            Console.WriteLine("ActualizarSalidas " + g_usuario + ": " + pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            ValidarSesion();
            pDataOUT = Eco(pStTipUsua + "/" + pStCodUsua + "/" + pStParams, pArrPrograma);
        }

        public int GenerarRMT(object[] pDataIN)
        {
            ValidarSesion();
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            ValidarSesion();
            Console.WriteLine("AsignaEmpresa " + g_usuario + ": " + string.Join(",", pDataIN));
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            ValidarSesion();
            pDataOUT = Eco("EjecutarSQL", pDataIN);
            pStError = "";
            return 0;
        }

        public int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            ValidarSesion();
            pDataOut = Eco("Procesar", pDataIn);
            pStError = "";
            return 0;
        }

        public int Progreso(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            ValidarSesion();
            pDataOut = Eco("Progreso", pDataIn);
            pStError = "";
            return 0;
        }
    }
}

/*
 * Declares the COM-visible contract that KNmMgces implements. Parameters typed object carry COM
 * variants, which the implementation casts or wraps into object arrays before forwarding them to
 * the service.
 */
namespace KNmMgcesBD
{
    using System;
    using System.Runtime.InteropServices;

    [ComVisible(true)] // make class visible to COM
    [GuidAttribute("E783E5A7-1870-440C-99FC-A547C9DB8594")] // this GUID will stay the same
    public interface IKNmMgces
	{
        /// <summary>
        /// Must be called before any other member, because it creates the channel that every other
        /// call goes through.
        /// </summary>
        void Set_Appserver(string pStServidor, string pStPuerto);

        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        int Procesar(object pDataIn, out object pDataOut, out string pStError);
        int Progreso(object pDataIn, out object pDataOut, out string pStError);
	}
}

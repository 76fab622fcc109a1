/*
 * Runs read-only queries over payment records in the point-of-sale database, each returning a
 * DataTable from one stored procedure. Every method fills a parameter array whose first entry,
 * @varSentencia, picks the query, then passes it to SqlData.GetData.
 */
using Datos;
using System;
using System.Data;
using System.Data.SqlClient;

namespace CajaLogica
{
    public class clsFormaPago
    {
        private const string strSP = "prc_ptv_mantenimiento_forma_pago";
        #region atributos
        public int FPA_ID { get; set; }
        public int DOC_DOCUMENTO_REFERENCIA { get; set; }
        public int DOC_FECHA { get; set; }
        public int TPA_NOMBRE { get; set; }
        public int FPA_VALOR { get; set; }
        public int FPA_DATOS_ADICIONALES { get; set; }
        public int FPA_NUMERO_DOCUMENTO { get; set; }
        public int DOC_USUAERIO_CREA { get; set; }
        #endregion


        /// <summary>
        /// All filters, including the payment type id and both dates, travel as strings exactly as
        /// given, with no parsing or checking here. GetData takes the procedure name first and the
        /// connection key second, the reverse of the Reader, Scalar and NonQuery calls in the other
        /// classes.
        /// </summary>
        public static DataTable funSelectPagosDocumentos(string intIdTipoPago, string strdatosAdicionales, string strNoDocumento, string strDesde, string strHasta)
        {
            DataTable dt = new DataTable();
            SqlParameter[] parametros = new SqlParameter[6];
            int intIndice = -1;
            intIndice++;
            parametros[intIndice] = new SqlParameter("@varSentencia", "SELECT_PAGOS_DOCUMENTOS");
            intIndice++;
            parametros[intIndice] = new SqlParameter("@intidTipoPago", intIdTipoPago);
            intIndice++;
            parametros[intIndice] = new SqlParameter("@varDatosAdicionales", strdatosAdicionales);
            intIndice++;
            parametros[intIndice] = new SqlParameter("@varNumeroDocumento", strNoDocumento);
            intIndice++;
            parametros[intIndice] = new SqlParameter("@varFechaInicio", strDesde);
            intIndice++;
            parametros[intIndice] = new SqlParameter("@varFechaFinal", strHasta);
            dt = SqlData.GetData(strSP, Constantes.BDD_PUNTO_VENTA, parametros);

            return dt;
        }
        /// <summary>
        /// Fetches the payments of one document by its id under SELECT_PAGOS_DOCUMENTO, singular,
        /// which is a different operation from the multi-filter search above.
        /// </summary>
        public static DataTable funSelectPagosDocumento(int intIdDocumento)
        {
            DataTable dt = new DataTable();
            SqlParameter[] parametros = new SqlParameter[2];
            int intIndice = -1;
            intIndice++;
            parametros[intIndice] = new SqlParameter("@varSentencia", "SELECT_PAGOS_DOCUMENTO");
            intIndice++;
            parametros[intIndice] = new SqlParameter("@intIdDocumento", intIdDocumento);
            dt = SqlData.GetData(strSP, Constantes.BDD_PUNTO_VENTA, parametros);

            return dt;
        }

        /// <summary>
        /// Filters the modification report by company, creating user, document number, document id
        /// and a date range passed as strings. The catch rethrows with a bare throw, which keeps
        /// the original stack trace, so errors reach the caller as if there were no try block.
        /// </summary>
        public static DataTable funSelectReporteModificacion(int intIdEmpresa, string strUsuario, string strNoDocumento, int intIdDocumento, string strFechaDesde, string strFechaHasta)
        {
            try
            {
                DataTable dt = new DataTable();
                SqlParameter[] parametros = new SqlParameter[7];
                int intIndice = -1;
                intIndice++;
                parametros[intIndice] = new SqlParameter("@varSentencia", "SELECT_REP_MODIFICACION");
                intIndice++;
                parametros[intIndice] = new SqlParameter("@intIdEmpresa", intIdEmpresa);
                intIndice++;
                parametros[intIndice] = new SqlParameter("@varUsuarioCrea", strUsuario);
                intIndice++;
                parametros[intIndice] = new SqlParameter("@varNumeroDocumento", strNoDocumento);
                intIndice++;
                parametros[intIndice] = new SqlParameter("@intIdDocumento", intIdDocumento);
                intIndice++;
                parametros[intIndice] = new SqlParameter("@varFechaInicio", strFechaDesde);
                intIndice++;
                parametros[intIndice] = new SqlParameter("@varFechaFinal", strFechaHasta);
                dt = SqlData.GetData(strSP, Constantes.BDD_PUNTO_VENTA, parametros);

                return dt;
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Lists the payment forms of one company. As in funSelectReporteModificacion, exceptions
        /// pass through unchanged.
        /// </summary>
        public static DataTable funSelectFormasdePago(int intIdEmpresa)
        {
            try
            {
                DataTable dt = new DataTable();
                SqlParameter[] parametros = new SqlParameter[2];
                int intIndice = -1;
                intIndice++;
                parametros[intIndice] = new SqlParameter("@varSentencia", "SELECT_FORMA_PAGO");
                intIndice++;
                parametros[intIndice] = new SqlParameter("@intIdEmpresa", intIdEmpresa);
                dt = SqlData.GetData(strSP, Constantes.BDD_PUNTO_VENTA, parametros);

                return dt;
            }
            catch (System.Exception)
            {
                throw;
            }
        }
    }
}

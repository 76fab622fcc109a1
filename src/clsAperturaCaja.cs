/*
 * Records the opening of a cash drawer and reads back the last closing stored for one, both
 * through a single stored procedure where the @varSentencia text picks the operation. funInsert
 * sends drawer, company, user and amount and returns the procedure's scalar as an id.
 * funSelectCajaApertura looks up by host and company and hands the first row to funMake, which
 * builds nested clsCaja and clsCierreCaja objects so callers read closing data through objCierre.
 */
using System;
using System.Data.SqlClient;
using Datos;

namespace CajaLogica
{
    public class clsAperturaCaja
    {
        const string strSP = "prc_ptv_mantenimiento_movimiento_cajas";
        #region properties
        public int CAJ_ID { get; set; }
        public int ACJ_ID { get; set; }
        public string ACJ_USUARIO_CREA { get; set; }
        public string ACJ_USUARIO_MODIFICA { get; set; }
        public DateTime ACJ_FECHA_CREA { get; set; }
        public DateTime ACJ_FECHA_MODIFICA { get; set; }

        /// <summary>
        /// Set by funMake with only CAJ_DESCRIPCION filled; null after a lookup that finds no row.
        /// </summary>
        public clsCaja objCaja { get; set; }
        public clsCierreCaja objCierre { get; set; }
        public decimal CMV_MONTO { get; set; }
        #endregion properties

        #region Constructor
        public clsAperturaCaja(int ACJ_ID, int CAJ_ID, string ACJ_USUARIO_CREA, string ACJ_USUARIO_MODIFICA, DateTime ACJ_FECHA_CREA, DateTime ACJ_FECHA_MODIFICA, clsCaja objCaja, decimal CMV_MONTO, clsCierreCaja objCierre)
        {
            this.CAJ_ID = CAJ_ID;
            this.ACJ_USUARIO_CREA = ACJ_USUARIO_CREA;
            this.ACJ_USUARIO_MODIFICA = ACJ_USUARIO_MODIFICA;
            this.ACJ_FECHA_CREA = ACJ_FECHA_CREA;
            this.ACJ_FECHA_MODIFICA = ACJ_FECHA_MODIFICA;
            this.objCaja = objCaja;
            this.CMV_MONTO = CMV_MONTO;
            this.objCierre = objCierre;
            this.ACJ_ID = ACJ_ID;
        }
        public clsAperturaCaja() { }
        #endregion Constructor

        #region methods
        /// <summary>
        /// Drawer id, company and user come from objGuardar.objCaja, so objCaja must be set; the
        /// user is the drawer's CAJ_USUARIO_CREA, not ACJ_USUARIO_CREA. Only CMV_MONTO is read from
        /// the opening itself.
        /// </summary>
        public static int funInsert(clsAperturaCaja objGuardar)
        {
            int intIdRet = 0;
            SqlParameter[] arrParam = new SqlParameter[5];
            // Starts at -1 and is incremented before each store, filling slots 0 to 4; the array
            // size must match the number of parameters.
            int intCounter = -1;
            intCounter += 1; arrParam[intCounter] = new SqlParameter("@varSentencia", "APERTURA");
            intCounter += 1; arrParam[intCounter] = new SqlParameter("@intCajId", objGuardar.objCaja.CAJ_ID);
            intCounter += 1; arrParam[intCounter] = new SqlParameter("@intEmpId", objGuardar.objCaja.EMP_ID);
            intCounter += 1; arrParam[intCounter] = new SqlParameter("@varUsuario", objGuardar.objCaja.CAJ_USUARIO_CREA);
            intCounter += 1; arrParam[intCounter] = new SqlParameter("@decMonto", objGuardar.CMV_MONTO);

            intIdRet = Convert.ToInt32(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, arrParam));

            return intIdRet;
        }

        /// <summary>
        /// With no row the result has CAJ_ID 0 and null objCaja and objCierre; only the first row
        /// is read.
        /// </summary>
        public static clsAperturaCaja funSelectCajaApertura(clsCaja objParam)
        {
            clsAperturaCaja objApertura = new clsAperturaCaja();
            SqlParameter[] arrParam = new SqlParameter[3];
            int intCounter = -1;

            intCounter += 1; arrParam[intCounter] = new SqlParameter("@varSentencia", "SELECT ULT CIERRE");
            intCounter += 1; arrParam[intCounter] = new SqlParameter("@varCajHost", objParam.CAJ_HOST);
            intCounter += 1; arrParam[intCounter] = new SqlParameter("@intEmpId", objParam.EMP_ID);

            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, arrParam))
            {
                if (sdrReader.Read())
                {
                    objApertura = funMake(sdrReader);
                }
            }
            return objApertura;
        }
        #endregion
        #region auxMethods
        /// <summary>
        /// If CAJ_ID is DBNull the object stays empty. CCH_ID and CCH_SECUENCIA are read without a
        /// DBNull check, so the procedure must return values for them once this branch runs.
        /// </summary>
        private static clsAperturaCaja funMake(SqlDataReader sdrReader)
        {
            clsAperturaCaja objRetorno = new clsAperturaCaja();

            if (sdrReader["CAJ_ID"] != DBNull.Value)
            {
                objRetorno.CAJ_ID = Convert.ToInt32(sdrReader["CAJ_ID"]);
                objRetorno.objCierre = new clsCierreCaja() { CCH_ID = Convert.ToInt32(sdrReader["CCH_ID"]) };
                objRetorno.objCaja = new clsCaja() { CAJ_DESCRIPCION = sdrReader["CAJ_DESCRIPCION"] != DBNull.Value ? Convert.ToString(sdrReader["CAJ_DESCRIPCION"]) : "" };
                // A CCH_ID of -2 or lower fills only drawer id, closing id and description; -1 or
                // higher also fills date, amount and audit fields, with null dates as today and
                // null texts as "".
                if (objRetorno.objCierre.CCH_ID > -2)
                {
                    objRetorno.objCierre.CCH_FECHA = sdrReader["CCH_FECHA"] != DBNull.Value ? Convert.ToDateTime(sdrReader["CCH_FECHA"]) : DateTime.Today;
                    objRetorno.CMV_MONTO = sdrReader["CMV_MONTO"] != DBNull.Value ? Convert.ToDecimal(sdrReader["CMV_MONTO"]) : 0;
                    objRetorno.ACJ_USUARIO_CREA = sdrReader["ACJ_USUARIO_CREA"] != DBNull.Value ? Convert.ToString(sdrReader["ACJ_USUARIO_CREA"]) : "";
                    objRetorno.ACJ_FECHA_CREA = sdrReader["ACJ_FECHA_CREA"] != DBNull.Value ? Convert.ToDateTime(sdrReader["ACJ_FECHA_CREA"]) : DateTime.Today;
                    objRetorno.ACJ_USUARIO_MODIFICA = sdrReader["ACJ_USUARIO_MODIFICA"] != DBNull.Value ? Convert.ToString(sdrReader["ACJ_USUARIO_MODIFICA"]) : "";
                    objRetorno.ACJ_FECHA_MODIFICA = sdrReader["ACJ_FECHA_MODIFICA"] != DBNull.Value ? Convert.ToDateTime(sdrReader["ACJ_FECHA_MODIFICA"]) : DateTime.Today;
                    objRetorno.objCierre.CCH_SECUENCIA = Convert.ToInt32(sdrReader["CCH_SECUENCIA"]);
                }
            }
            return objRetorno;
        }
        #endregion
    }
}

/*
 * Reads and writes cash-drawer movements through one stored procedure in the point-of-sale
 * database. The select takes a clsCaja that identifies host, company and drawer, and turns each
 * reader row into an instance with funMake. Insert and update take a filled instance plus the
 * company id as a separate argument, because the class has no company property, and return the
 * procedure's scalar as an int. The state change returns the SqlData.NonQuery result instead. Each
 * call picks its operation through the @varSentencia text.
 */
using Datos;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace CajaLogica
{
    public class clsMovimientoCaja
    {
        private const string strSP = "prc_ptv_mantenimiento_movimiento_cajas";
        #region atributos
        public int CMV_ID { get; set; }
        public int ACJ_ID { get; set; }
        public string CMV_DESCRIPCION { get; set; }
        public int CMV_ESTADO { get; set; }
        public decimal CMV_MONTO { get; set; }
        /// <summary>
        /// funMake fills none of the _DESC properties, so they stay null on loaded rows.
        /// </summary>
        public string CMV_MONTO_DESC { get; set; }

        public string CMV_TIPO_MOV_CJ { get; set; }
        public string CMV_TIPO_MOV_CJ_DESC { get; set; }

        public string CMV_TIPO_MOTIVOS { get; set; }
        public string CMV_TIPO_MOTIVOS_DESC { get; set; }

        public string CMV_USUARIO_CREA { get; set; }
        public DateTime CMV_DT_FEC_CREA { get; set; }
        public string CMV_USUARIO_MODIFICA { get; set; }
        public DateTime CMV_DT_FEC_MODIFICA { get; set; }
        #endregion

        #region constructores
        /// <summary>
        /// Sets every stored field; the _DESC display properties are left null.
        /// </summary>
        public clsMovimientoCaja(int CMV_ID, int ACJ_ID, string CMV_DESCRIPCION, int CMV_ESTADO, string CMV_USUARIO_CREA, string CMV_USUARIO_MODIFICA, DateTime CMV_DT_FEC_CREA, DateTime CMV_DT_FEC_MODIFICA, decimal CMV_MONTO, string CMV_TIPO_MOV_CJ, string CMV_TIPO_MOTIVOS)
        {
            this.CMV_ID = CMV_ID;
            this.ACJ_ID = ACJ_ID;
            this.CMV_DESCRIPCION = CMV_DESCRIPCION;
            this.CMV_ESTADO = CMV_ESTADO;
            this.CMV_USUARIO_CREA = CMV_USUARIO_CREA;
            this.CMV_USUARIO_MODIFICA = CMV_USUARIO_MODIFICA;
            this.CMV_DT_FEC_CREA = CMV_DT_FEC_CREA;
            this.CMV_DT_FEC_MODIFICA = CMV_DT_FEC_MODIFICA;
            this.CMV_MONTO = CMV_MONTO;
            this.CMV_TIPO_MOV_CJ = CMV_TIPO_MOV_CJ;
            this.CMV_TIPO_MOTIVOS = CMV_TIPO_MOTIVOS;
        }

        public clsMovimientoCaja()
        {

        }
        #endregion


        /// <summary>
        /// Filters by the drawer's host name, company and drawer id taken from objParam, which must
        /// not be null. Returns an empty list when no rows match, and the using block disposes the
        /// reader even if a row fails to convert.
        /// </summary>
        public static List<clsMovimientoCaja> funSelectCajaMovimientos(clsCaja objParam)
        {
            List<clsMovimientoCaja> lisResul = new List<clsMovimientoCaja>();
            SqlParameter[] sqlPara = new SqlParameter[4];
            int i = -1;
            i++; sqlPara[i] = new SqlParameter("@varSentencia", "SELECT DETALLE");
            i++; sqlPara[i] = new SqlParameter("@varCajHost", objParam.CAJ_HOST);
            i++; sqlPara[i] = new SqlParameter("@intEmpId", objParam.EMP_ID);
            i++; sqlPara[i] = new SqlParameter("@intCajId", objParam.CAJ_ID);
            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, sqlPara))
            {
                while (sdrReader.Read())
                {
                    lisResul.Add(funMake(sdrReader));
                }
            }
            return lisResul;
        }



        public static int funInsert(clsMovimientoCaja objGuardar, int intEmpID)
        {
            int intResultado = 0;
            SqlParameter[] sqlPara = new SqlParameter[8];
            int i = -1;
            i++; sqlPara[i] = new SqlParameter("@varSentencia", "INSERTAR MOV");
            i++; sqlPara[i] = new SqlParameter("@intAperturaId", objGuardar.ACJ_ID);
            i++; sqlPara[i] = new SqlParameter("@intEmpId", intEmpID);
            i++; sqlPara[i] = new SqlParameter("@varUsuario", objGuardar.CMV_USUARIO_CREA);
            i++; sqlPara[i] = new SqlParameter("@decMonto", objGuardar.CMV_MONTO);
            i++; sqlPara[i] = new SqlParameter("@varTipoMovimiento", objGuardar.CMV_TIPO_MOV_CJ);
            i++; sqlPara[i] = new SqlParameter("@varTipoMotivo", objGuardar.CMV_TIPO_MOTIVOS);
            i++; sqlPara[i] = new SqlParameter("@varDescripcion", objGuardar.CMV_DESCRIPCION);
            intResultado = Convert.ToInt32(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, sqlPara));
            return intResultado;
        }
        public static int funUpdate(clsMovimientoCaja objGuardar, int intEmpID)
        {
            int intResultado = 0;
            SqlParameter[] sqlPara = new SqlParameter[8];
            int i = -1;
            i++; sqlPara[i] = new SqlParameter("@varSentencia", "UPDATE");
            i++; sqlPara[i] = new SqlParameter("@intMovimientoId", objGuardar.CMV_ID);
            i++; sqlPara[i] = new SqlParameter("@intEmpId", intEmpID);
            i++; sqlPara[i] = new SqlParameter("@varUsuario", objGuardar.CMV_USUARIO_CREA);
            i++; sqlPara[i] = new SqlParameter("@decMonto", objGuardar.CMV_MONTO);
            i++; sqlPara[i] = new SqlParameter("@varTipoMovimiento", objGuardar.CMV_TIPO_MOV_CJ);
            i++; sqlPara[i] = new SqlParameter("@varTipoMotivo", objGuardar.CMV_TIPO_MOTIVOS);
            i++; sqlPara[i] = new SqlParameter("@varDescripcion", objGuardar.CMV_DESCRIPCION);
            intResultado = Convert.ToInt32(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, sqlPara));
            return intResultado;
        }

        /// <summary>
        /// Sends only the id, the company, the user and CMV_ESTADO; every other field of objGuardar
        /// is ignored. Unlike insert and update, the result comes from SqlData.NonQuery rather than
        /// a scalar.
        /// </summary>
        public static int funUpdateEstado(clsMovimientoCaja objGuardar, int intEmpID)
        {
            int intResultado = 0;
            SqlParameter[] sqlPara = new SqlParameter[5];
            int i = -1;
            i++; sqlPara[i] = new SqlParameter("@varSentencia", "UPDATE ESTADO");
            i++; sqlPara[i] = new SqlParameter("@intMovimientoId", objGuardar.CMV_ID);
            i++; sqlPara[i] = new SqlParameter("@intEmpId", intEmpID);
            i++; sqlPara[i] = new SqlParameter("@varUsuario", objGuardar.CMV_USUARIO_CREA);
            i++; sqlPara[i] = new SqlParameter("@intEstado", objGuardar.CMV_ESTADO);
            intResultado = SqlData.NonQuery(Constantes.BDD_PUNTO_VENTA, strSP, sqlPara);
            return intResultado;
        }

        #region metodos privados

        /// <summary>
        /// ACJ_ID and CMV_ID are converted without a DBNull check, so those columns must be
        /// non-null or Convert.ToInt32 throws. Every other column has a NULL fallback: an empty
        /// string for text, 0 for the state, 0m for the amount and DateTime.Today for both dates. A
        /// NULL modification date therefore reads as midnight today and looks the same as a real
        /// one.
        /// </summary>
        private static clsMovimientoCaja funMake(SqlDataReader sdrReader)
        {
            clsMovimientoCaja objMovimiento = new clsMovimientoCaja();
            objMovimiento.ACJ_ID = Convert.ToInt32(sdrReader["ACJ_ID"]);
            objMovimiento.CMV_ID = Convert.ToInt32(sdrReader["CMV_ID"]);
            objMovimiento.CMV_DESCRIPCION = sdrReader["CMV_DESCRIPCION"] != DBNull.Value ? Convert.ToString(sdrReader["CMV_DESCRIPCION"]) : "";
            objMovimiento.CMV_ESTADO = sdrReader["CMV_ESTADO"] != DBNull.Value ? Convert.ToInt32(sdrReader["CMV_ESTADO"]) : 0;
            objMovimiento.CMV_USUARIO_CREA = sdrReader["CMV_USUARIO_CREA"] != DBNull.Value ? Convert.ToString(sdrReader["CMV_USUARIO_CREA"]) : "";
            objMovimiento.CMV_DT_FEC_CREA = sdrReader["CMV_DT_FEC_CREA"] != DBNull.Value ? Convert.ToDateTime(sdrReader["CMV_DT_FEC_CREA"]) : DateTime.Today;
            objMovimiento.CMV_USUARIO_MODIFICA = sdrReader["CMV_USUARIO_MODIFICA"] != DBNull.Value ? Convert.ToString(sdrReader["CMV_USUARIO_MODIFICA"]) : "";
            objMovimiento.CMV_DT_FEC_MODIFICA = sdrReader["CMV_DT_FEC_MODIFICA"] != DBNull.Value ? Convert.ToDateTime(sdrReader["CMV_DT_FEC_MODIFICA"]) : DateTime.Today;
            objMovimiento.CMV_TIPO_MOTIVOS = sdrReader["CMV_TIPO_MOTIVOS"] != DBNull.Value ? Convert.ToString(sdrReader["CMV_TIPO_MOTIVOS"]) : "";
            objMovimiento.CMV_TIPO_MOV_CJ = sdrReader["CMV_TIPO_MOV_CJ"] != DBNull.Value ? Convert.ToString(sdrReader["CMV_TIPO_MOV_CJ"]) : "";
            objMovimiento.CMV_MONTO = sdrReader["CMV_MONTO"] != DBNull.Value ? Convert.ToDecimal(sdrReader["CMV_MONTO"]) : 0m;
            return objMovimiento;
        }

        #endregion
    }
}

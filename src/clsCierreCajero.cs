/*
 * Maps per-payment-type cashier closing detail rows to and from one stored procedure in the
 * point-of-sale database. Every static method builds a parameter array whose first entry,
 * @varSentencia, names the operation, then hands it to SqlData with the same connection key and
 * procedure name. The three insert variants take the closing id from a clsCierreCaja and their
 * detail values from the first element of its objCierreCajero collection, and return the
 * procedure's scalar as an int. The two selects turn reader rows into instances through
 * funMakeCajero, which fills only some of the properties.
 */
using Datos;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace CajaLogica
{
    public class clsCierreCajero
    {
        private const string strSP = "prc_ptv_mantenimiento_cierre_cajas";
        #region atributos
        public int CCJ_ID { get; set; }
        public int CCJ_TPA_ID { get; set; }
        public string CCJ_TPA_DESCRIPCION { get; set; }
        public decimal CCJ_MONTO { get; set; }
        public string CCJ_MONTO_DESC { get; set; }      
        public string CCJ_USUARIO_CREA { get; set; }
        public DateTime CCJ_FECHA_CREA { get; set; }
        public int CCJ_ESTADO { get; set; }
        public int CCJ_TIPO_CUADRE { get; set; }
        public decimal CCJ_CUADRE_VALOR { get; set; }


        #endregion

        #region constructores
        /// <summary>
        /// Sets six properties only; the description fields, CCJ_TIPO_CUADRE and CCJ_CUADRE_VALOR
        /// stay at null or zero, so the Dis inserts send 0 for the squaring fields unless they are
        /// set afterwards.
        /// </summary>
        public clsCierreCajero(int CCJ_TPA_ID, decimal CCJ_MONTO, string CCJ_USUARIO_CREA, DateTime CCJ_FECHA_CREA, int CCJ_ID, int CCJ_ESTADO)
        {
            this.CCJ_ID = CCJ_ID;
            this.CCJ_TPA_ID = CCJ_TPA_ID;
            this.CCJ_MONTO = CCJ_MONTO;
            this.CCJ_USUARIO_CREA = CCJ_USUARIO_CREA;
            this.CCJ_FECHA_CREA = CCJ_FECHA_CREA;
            this.CCJ_ESTADO = CCJ_ESTADO;
        }

        public clsCierreCajero()
        {

        }
        #endregion

        /// <summary>
        /// The array length must match the number of parameters added, because a fifth assignment
        /// would throw IndexOutOfRangeException. Whatever SqlData.NonQuery returns is passed back
        /// unchanged.
        /// </summary>
        public static int funEliminarDetalleCajero(int intCierreCajeroId, int intEmpId, string varUsuario)
        {
            SqlParameter[] parametros = new SqlParameter[4];
            int intIndice = -1;
            intIndice++;
            parametros[intIndice] = new SqlParameter("@varSentencia", "ELIMINAR DETALLE");
            intIndice++;
            parametros[intIndice] = new SqlParameter("@intCierreCajeroId", intCierreCajeroId);
            intIndice++;
            parametros[intIndice] = new SqlParameter("@intEmpId", intEmpId);
            intIndice++;
            parametros[intIndice] = new SqlParameter("@varUsuario", varUsuario);
            return SqlData.NonQuery(Constantes.BDD_PUNTO_VENTA, strSP, parametros);
        }

        /// <summary>
        /// Sends only objCierreCajero[0]; later entries are not sent, and an empty collection
        /// throws before the database is reached. The closing id comes from objGuardar.CCH_ID and
        /// the company from objGuardar.objCaja, which must not be null. Convert.ToInt32 turns a
        /// null scalar into 0 but throws on DBNull.
        /// </summary>
        public static int funInsertCierreCajero(clsCierreCaja objGuardar)
        {
            int intResultado = 0;
            SqlParameter[] sqlPara = new SqlParameter[7];
            int i = -1;
            i++; sqlPara[i] = new SqlParameter("@varSentencia", "INSERT DETALLE");
            i++; sqlPara[i] = new SqlParameter("@intCierreId", objGuardar.CCH_ID);
            i++; sqlPara[i] = new SqlParameter("@intEmpId", objGuardar.objCaja.EMP_ID);
            i++; sqlPara[i] = new SqlParameter("@intTipoPago", objGuardar.objCierreCajero[0].CCJ_TPA_ID);
            i++; sqlPara[i] = new SqlParameter("@decMonto", objGuardar.objCierreCajero[0].CCJ_MONTO);
            i++; sqlPara[i] = new SqlParameter("@varUsuario", objGuardar.objCierreCajero[0].CCJ_USUARIO_CREA);
            i++; sqlPara[i] = new SqlParameter("@intEstado", objGuardar.objCierreCajero[0].CCJ_ESTADO);
            intResultado = Convert.ToInt32(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, sqlPara));
            return intResultado;
        }

        /// <summary>
        /// Same values as funInsertCierreCajero plus the squaring type and squaring value, nine
        /// parameters under the INSERT DETALLE DIS operation; the nine-slot array has no room for
        /// another.
        /// </summary>
        public static int funInsertCierreCajeroDis(clsCierreCaja objGuardar)
        {
            int intResultado = 0;
            SqlParameter[] sqlPara = new SqlParameter[9];
            int i = -1;
            i++; sqlPara[i] = new SqlParameter("@varSentencia", "INSERT DETALLE DIS");
            i++; sqlPara[i] = new SqlParameter("@intCierreId", objGuardar.CCH_ID);
            i++; sqlPara[i] = new SqlParameter("@intEmpId", objGuardar.objCaja.EMP_ID);
            i++; sqlPara[i] = new SqlParameter("@intTipoPago", objGuardar.objCierreCajero[0].CCJ_TPA_ID);
            i++; sqlPara[i] = new SqlParameter("@decMonto", objGuardar.objCierreCajero[0].CCJ_MONTO);
            i++; sqlPara[i] = new SqlParameter("@varUsuario", objGuardar.objCierreCajero[0].CCJ_USUARIO_CREA);
            i++; sqlPara[i] = new SqlParameter("@intEstado", objGuardar.objCierreCajero[0].CCJ_ESTADO);
            i++; sqlPara[i] = new SqlParameter("@intTipodeCuadre", objGuardar.objCierreCajero[0].CCJ_TIPO_CUADRE);
            i++; sqlPara[i] = new SqlParameter("@decValorCuadre", objGuardar.objCierreCajero[0].CCJ_CUADRE_VALOR);

            intResultado = Convert.ToInt32(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, sqlPara));
            return intResultado;
        }

        public static int funInsertCierreCajeroDisLog(clsCierreCaja objGuardar)
        {
            int intResultado = 0;
            SqlParameter[] sqlPara = new SqlParameter[10];
            int i = -1;
            i++; sqlPara[i] = new SqlParameter("@varSentencia", "INSERT DETALLE LOG");
            i++; sqlPara[i] = new SqlParameter("@intCierreId", objGuardar.CCH_ID);
            i++; sqlPara[i] = new SqlParameter("@varCambio", objGuardar.CCJ_CAMBIO_LOG);
            i++; sqlPara[i] = new SqlParameter("@intEmpId", objGuardar.Emp_id);
            i++; sqlPara[i] = new SqlParameter("@intTipoPago", objGuardar.objCierreCajero[0].CCJ_TPA_ID);
            i++; sqlPara[i] = new SqlParameter("@decMonto", objGuardar.objCierreCajero[0].CCJ_MONTO);
            i++; sqlPara[i] = new SqlParameter("@varUsuario", objGuardar.objCierreCajero[0].CCJ_USUARIO_CREA);
            i++; sqlPara[i] = new SqlParameter("@intTipodeCuadre", objGuardar.objCierreCajero[0].CCJ_TIPO_CUADRE);
            i++; sqlPara[i] = new SqlParameter("@decValorCuadre", objGuardar.objCierreCajero[0].CCJ_CUADRE_VALOR);

            intResultado = Convert.ToInt32(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, sqlPara));
            return intResultado;
        }

        /// <summary>
        /// Returns one instance per row for the given closing and company, in reader order. When no
        /// rows match, the list is empty, not null. The using block disposes the reader even if
        /// funMakeCajero throws on a row.
        /// </summary>
        public static List<clsCierreCajero> funSelectCierreCajero(int intCierreId, int intEmpId)
        {
            List<clsCierreCajero> lisResul = new List<clsCierreCajero>();
            SqlParameter[] sqlPara = new SqlParameter[3];
            int i = -1;
            i++; sqlPara[i] = new SqlParameter("@varSentencia", "SELECT CIERRE");
            i++; sqlPara[i] = new SqlParameter("@intCierreId", intCierreId);
            i++; sqlPara[i] = new SqlParameter("@intEmpId", intEmpId);
            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, sqlPara))
            {
                while (sdrReader.Read())
                {
                    lisResul.Add(funMakeCajero(sdrReader));
                }
            }
            return lisResul;
        }



        /// <summary>
        /// Reads at most the first row. When nothing matches, the result is the default-constructed
        /// object rather than null, so absence shows as CCJ_ID 0 with every other property at its
        /// default.
        /// </summary>
        public static clsCierreCajero funSelectDetalleCierreCajero(int intCierreCajeroId, int intEmpId)
        {
            clsCierreCajero objCierreCajero = new clsCierreCajero();
            SqlParameter[] sqlPara = new SqlParameter[3];
            int i = -1;
            i++; sqlPara[i] = new SqlParameter("@varSentencia", "SELECT DETALLE");
            i++; sqlPara[i] = new SqlParameter("@intCierreCajeroId", intCierreCajeroId);
            i++; sqlPara[i] = new SqlParameter("@intEmpId", intEmpId);
            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, sqlPara))
            {
                if (sdrReader.Read())
                {
                    objCierreCajero = funMakeCajero(sdrReader);
                }
            }
            return objCierreCajero;
        }

        #region metodos privados

        /// <summary>
        /// CCJ_ID and CCJ_TPA_ID are converted without a DBNull check, so those columns must be
        /// non-null. The date and user are read from the modification columns but land in
        /// CCJ_FECHA_CREA and CCJ_USUARIO_CREA. On NULL the amount becomes 0m, the date
        /// DateTime.Today (midnight of the current day) and the user an empty string.
        /// CCJ_TPA_DESCRIPCION, CCJ_MONTO_DESC, CCJ_ESTADO and the squaring fields are not read and
        /// stay at their defaults.
        /// </summary>
        private static clsCierreCajero funMakeCajero(SqlDataReader sdrReader)
        {
            clsCierreCajero cajero = new clsCierreCajero();
            cajero.CCJ_ID = Convert.ToInt32(sdrReader["CCJ_ID"]);
            cajero.CCJ_MONTO = sdrReader["CCJ_MONTO"] != DBNull.Value ? Convert.ToDecimal(sdrReader["CCJ_MONTO"]) : 0m;
            cajero.CCJ_TPA_ID = Convert.ToInt32(sdrReader["CCJ_TPA_ID"]);
            cajero.CCJ_FECHA_CREA = sdrReader["CCJ_FECHA_MODIFICA"] != DBNull.Value ? Convert.ToDateTime(sdrReader["CCJ_FECHA_MODIFICA"]) : DateTime.Today;
            cajero.CCJ_USUARIO_CREA = sdrReader["CCJ_USUARIO_MODIFICA"] != DBNull.Value ? Convert.ToString(sdrReader["CCJ_USUARIO_MODIFICA"]) : "";
            return cajero;
        }
        #endregion
    }
}

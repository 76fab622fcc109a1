/*
 * Reads and writes cash drawers, the link between a drawer, its host and a user, and the cash on
 * hand, all through one stored procedure where the @varSentencia text picks the operation. Each
 * method fills a SqlParameter array with a counter that starts at -1 and is incremented before
 * every store, then calls SqlData.Reader, Scalar or NonQuery. Reader results go row by row to
 * funMake, which fills the full record, or to funMakeCombo, which fills only id and description
 * for lists. Single lookups that find no row return an empty clsCaja with CAJ_ID 0 rather than
 * null.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using Datos;

namespace CajaLogica
{
    public class clsCaja
    {
        const string strSP = "prc_ptv_mantenimiento_cajas";
        #region properties
        public int CAJ_ID { get; set; }
        public int EMP_ID { get; set; }
        public string CAJ_DESCRIPCION { get; set; }
        public int CAJ_ESTADO { get; set; }
        /// <summary>
        /// Not filled by any method in this class; funMake leaves it null.
        /// </summary>
        public string CAJ_ESTADO_DESC { get; set; }
        public string CAJ_USUARIO_CREA { get; set; }
        public DateTime CAJ_FECHA_CREA { get; set; }
        public string CAJ_USUARIO_MODIFICA { get; set; }
        public DateTime CAJ_FECHA_MODIFICA { get; set; }
        public string CAJ_HOST { get; set; }

        /// <summary>
        /// Like CAJ_BODEGA_DESC, never set by this class's constructors or readers.
        /// </summary>
        public string CAJ_ESTADO_APE_DESC { get; set; }
        public string CAJ_BODEGA_DESC { get; set; }
        #endregion properties

        #region Constructor
        /// <summary>
        /// Leaves CAJ_ESTADO_DESC and the two extra description properties unset.
        /// </summary>
        public clsCaja(int CAJ_ID, int EMP_ID,string CAJ_DESCRIPCION, int CAJ_ESTADO, string CAJ_USUARIO_CREA, string CAJ_USUARIO_MODIFICA, DateTime CAJ_FECHA_CREA, DateTime CAJ_FECHA_MODIFICA, string CAJ_HOST)
        {
            this.CAJ_ID = CAJ_ID;
            this.CAJ_FECHA_CREA = CAJ_FECHA_CREA;
            this.CAJ_FECHA_MODIFICA = CAJ_FECHA_MODIFICA;
            this.CAJ_DESCRIPCION = CAJ_DESCRIPCION;
            this.CAJ_ESTADO = CAJ_ESTADO;
            this.CAJ_USUARIO_CREA = CAJ_USUARIO_CREA;
            this.CAJ_USUARIO_MODIFICA = CAJ_USUARIO_MODIFICA;
            this.EMP_ID = EMP_ID;
            this.CAJ_HOST = CAJ_HOST;
        }
        public clsCaja() { }
        #endregion Constructor

        #region methods
        /// <summary>
        /// Returns a new, empty clsCaja when no row matches, so callers can check CAJ_ID for 0;
        /// only the first row is read.
        /// </summary>
        public static clsCaja funSelectDetalleCaja(int intCajaId,int intEmpId)
        {
            clsCaja objCaja = new clsCaja();
            SqlParameter[] arrParam = new SqlParameter[3];
            int intCounter = -1;

            intCounter += 1; arrParam[intCounter] = new SqlParameter("@varSentencia", "SELECT");
            intCounter += 1; arrParam[intCounter] = new SqlParameter("@intCajId", intCajaId);
            intCounter += 1; arrParam[intCounter] = new SqlParameter("@intEmpId", intEmpId);

            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, arrParam))
            {
                if (sdrReader.Read())
                {
                    objCaja = funMake(sdrReader);
                }
            }
            return objCaja;
        }

        public static List<clsCaja> funSelectCajaCombo(int? intEmpId, string strUsuario, string sentencia)
        {
            List<clsCaja> lstRetorno = new List<clsCaja>();
            lstRetorno.Add(new clsCaja() { CAJ_DESCRIPCION = "TODOS", CAJ_ID = 0 });
            SqlParameter[] arrParam = new SqlParameter[3];
            int intCounter = -1;

            intCounter += 1; arrParam[intCounter] = new SqlParameter("@varSentencia", sentencia);
            intCounter += 1; arrParam[intCounter] = new SqlParameter("@intEmpId", intEmpId);
            intCounter += 1; arrParam[intCounter] = new SqlParameter("@varUsuario",strUsuario);

            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, arrParam))
            {
                while (sdrReader.Read())
                {
                    lstRetorno.Add(funMakeCombo(sdrReader));
                }
            }
            return lstRetorno;
        }

        public static List<clsCaja> funSelectDetalleCajas(int intEmpId)
        {
            List<clsCaja> lstRetorno = new List<clsCaja>();
            SqlParameter[] arrParam = new SqlParameter[2];
            int intCounter = -1;

            intCounter += 1; arrParam[intCounter] = new SqlParameter("@varSentencia", "SELECT TODOS");
            intCounter += 1; arrParam[intCounter] = new SqlParameter("@intEmpId", intEmpId);

            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, arrParam))
            {
                while (sdrReader.Read())
                {
                    clsCaja objCaja = funMake(sdrReader);
                    objCaja.EMP_ID = intEmpId;
                    lstRetorno.Add(objCaja);
                }
            }
            return lstRetorno;
        }

        /// <summary>
        /// Sends CAJ_USUARIO_CREA as the user and returns the procedure's scalar converted to int
        /// as the new id.
        /// </summary>
        public static int funInsert(clsCaja objGuardar)
        {
            int intIdRet = 0;
            SqlParameter[] arrParam = new SqlParameter[6];
            int intCounter = -1;
            intCounter += 1; arrParam[intCounter] = new SqlParameter("@varSentencia", "INSERT");
            intCounter += 1; arrParam[intCounter] = new SqlParameter("@intEmpId", objGuardar.EMP_ID);
            intCounter += 1; arrParam[intCounter] = new SqlParameter("@varDescripcion", objGuardar.CAJ_DESCRIPCION);
            intCounter += 1; arrParam[intCounter] = new SqlParameter("@intEstado", objGuardar.CAJ_ESTADO);
            intCounter += 1; arrParam[intCounter] = new SqlParameter("@varUsuario", objGuardar.CAJ_USUARIO_CREA);
            intCounter += 1; arrParam[intCounter] = new SqlParameter("@varCajHost", objGuardar.CAJ_HOST);
            
            intIdRet = Convert.ToInt32(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, arrParam));

            return intIdRet;
        }

        /// <summary>
        /// The user for the update is taken from CAJ_USUARIO_CREA, not CAJ_USUARIO_MODIFICA, so
        /// callers must fill that field. NonQuery's count of affected rows is the return value.
        /// </summary>
        public static int funUpdate(clsCaja objGuardar)
        {
            int intIdRet = 0;
            SqlParameter[] arrParam = new SqlParameter[7];
            int intCounter = -1;
            intCounter += 1; arrParam[intCounter] = new SqlParameter("@varSentencia", "UPDATE");
            intCounter += 1; arrParam[intCounter] = new SqlParameter("@intCajId", objGuardar.CAJ_ID);
            intCounter += 1; arrParam[intCounter] = new SqlParameter("@varDescripcion", objGuardar.CAJ_DESCRIPCION);
            intCounter += 1; arrParam[intCounter] = new SqlParameter("@intEstado", objGuardar.CAJ_ESTADO);
            intCounter += 1; arrParam[intCounter] = new SqlParameter("@varUsuario", objGuardar.CAJ_USUARIO_CREA);
            intCounter += 1; arrParam[intCounter] = new SqlParameter("@varCajHost", objGuardar.CAJ_HOST);
            intCounter += 1; arrParam[intCounter] = new SqlParameter("@intEmpId", objGuardar.EMP_ID);
            
            intIdRet = SqlData.NonQuery(Constantes.BDD_PUNTO_VENTA,strSP, arrParam);

            return intIdRet;
        }

        /// <summary>
        /// Returns the scalar's text as it comes, without parsing it into a number or a state.
        /// </summary>
        public static string funSelectEstadoCaja(clsCaja objConsulta)
        {
            SqlParameter[] arrParam = new SqlParameter[3];
            int intCounter = -1;

            intCounter += 1; arrParam[intCounter] = new SqlParameter("@varSentencia", "SELECT ESTADO");
            intCounter += 1; arrParam[intCounter] = new SqlParameter("@intEmpId", objConsulta.EMP_ID);
            intCounter += 1; arrParam[intCounter] = new SqlParameter("@intCajId", objConsulta.CAJ_ID);
            
            return SqlData.Scalar(Constantes.BDD_PUNTO_VENTA,strSP, arrParam).ToString();
        }

        /// <summary>
        /// Sends drawer id, host and creating user under INSERT_CAU; the returned int is the
        /// procedure's scalar. A failure resets intIdRet and is thrown again, so the caller never
        /// sees a 0 from an error.
        /// </summary>
        public static int funInsertCajaUsuario(clsCaja objGuardar)
        {
            int intIdRet = 0;
            try
            {
                SqlParameter[] arrParam = new SqlParameter[5];
                int intCounter = -1;
                intCounter += 1; arrParam[intCounter] = new SqlParameter("@varSentencia", "INSERT_CAU");
                intCounter += 1; arrParam[intCounter] = new SqlParameter("@intCajId", objGuardar.CAJ_ID);
                intCounter += 1; arrParam[intCounter] = new SqlParameter("@varCajHost", objGuardar.CAJ_HOST);
                intCounter += 1; arrParam[intCounter] = new SqlParameter("@varUsuario", objGuardar.CAJ_USUARIO_CREA);

                intIdRet = Convert.ToInt32(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, arrParam));
            }
            catch (Exception ex)
            {
                intIdRet = 0;
                throw ex;
            }
            return intIdRet;
        }
        /// <summary>
        /// Identifies the link only by host and sends CAJ_USUARIO_MODIFICA, not CAJ_USUARIO_CREA,
        /// as the user; no drawer id is sent.
        /// </summary>
        public static int funUpdateCajaUsuario(clsCaja objGuardar)
        {
            int intIdRet = 0;
            try
            {
                SqlParameter[] arrParam = new SqlParameter[3];
                int intCounter = -1;
                intCounter += 1; arrParam[intCounter] = new SqlParameter("@varSentencia", "UPDATE_CAU");
                intCounter += 1; arrParam[intCounter] = new SqlParameter("@varCajHost", objGuardar.CAJ_HOST);
                intCounter += 1; arrParam[intCounter] = new SqlParameter("@varUsuario", objGuardar.CAJ_USUARIO_MODIFICA);

                intIdRet = Convert.ToInt32(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, arrParam));
            }
            catch (Exception ex)
            {
                intIdRet = 0;
                throw ex;
            }
            return intIdRet;
        }
        #region consultas para ventas
        /// <summary>
        /// Returns the cash held for the company and user. The user is upper-cased and sent as the
        /// host parameter. A failure, such as a null strUsuario, a DBNull scalar or a connection
        /// error, reaches the caller instead of reading as an empty drawer.
        /// </summary>
        public static decimal funEfectivoActual(int intEmpId, string strUsuario)
        {
            decimal decMonto = 0;
            try
            {
                SqlParameter[] arrParam = new SqlParameter[3];
                int intCounter = -1;
                intCounter += 1; arrParam[intCounter] = new SqlParameter("@varSentencia", "SELECT_EFECTIVO_ACTUAL");
                intCounter += 1; arrParam[intCounter] = new SqlParameter("@intEmpId", intEmpId);
                intCounter += 1; arrParam[intCounter] = new SqlParameter("@varCajHost", strUsuario.ToUpper());

                // Convert.ToDecimal turns the scalar into the amount; a numeric value such as
                // 150.25 comes back unchanged.
                decMonto = Convert.ToDecimal(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, arrParam));
                return decMonto;
            }
            catch (Exception)
            {
                throw;
            }
        }
        
        #endregion
        #endregion

        #region auxMethods
        /// <summary>
        /// Every column but CAJ_ID is DBNull-checked: null texts become "", a null state 0 and null
        /// dates today. EMP_ID is not read, so callers that need it set it afterwards.
        /// </summary>
        private static clsCaja funMake(SqlDataReader sdrReader)
        {
            clsCaja objRetorno = new clsCaja();

            // No DBNull check here, so every row must carry a drawer id.
            objRetorno.CAJ_ID = Convert.ToInt32(sdrReader["CAJ_ID"]);
            objRetorno.CAJ_DESCRIPCION = sdrReader["CAJ_DESCRIPCION"] != DBNull.Value ? Convert.ToString(sdrReader["CAJ_DESCRIPCION"]) : "";
            objRetorno.CAJ_ESTADO = sdrReader["CAJ_ESTADO"] != DBNull.Value ? Convert.ToInt32(sdrReader["CAJ_ESTADO"]) : 0;
            objRetorno.CAJ_USUARIO_CREA = sdrReader["CAJ_USUARIO_CREA"] != DBNull.Value ? Convert.ToString(sdrReader["CAJ_USUARIO_CREA"]) : "";
            objRetorno.CAJ_FECHA_CREA = sdrReader["CAJ_FECHA_CREA"] != DBNull.Value ? Convert.ToDateTime(sdrReader["CAJ_FECHA_CREA"]) : DateTime.Today;
            objRetorno.CAJ_USUARIO_MODIFICA = sdrReader["CAJ_USUARIO_MODIFICA"] != DBNull.Value ? Convert.ToString(sdrReader["CAJ_USUARIO_MODIFICA"]) : "";
            objRetorno.CAJ_FECHA_MODIFICA = sdrReader["CAJ_FECHA_MODIFICA"] != DBNull.Value ? Convert.ToDateTime(sdrReader["CAJ_FECHA_MODIFICA"]) : DateTime.Today;
            objRetorno.CAJ_HOST = sdrReader["CAJ_HOST"] != DBNull.Value ? Convert.ToString(sdrReader["CAJ_HOST"]) : "";
            return objRetorno;
        }
        /// <summary>
        /// Reads only the two columns the list queries need, so the procedure branch for a list may
        /// return just CAJ_ID and CAJ_DESCRIPCION.
        /// </summary>
        private static clsCaja funMakeCombo(SqlDataReader sdrReader)
        {
            clsCaja objRetorno = new clsCaja();
            
            objRetorno.CAJ_ID = Convert.ToInt32(sdrReader["CAJ_ID"]);
            objRetorno.CAJ_DESCRIPCION = sdrReader["CAJ_DESCRIPCION"] != DBNull.Value ? Convert.ToString(sdrReader["CAJ_DESCRIPCION"]) : "";
            return objRetorno;
        }
        #endregion
    }
}

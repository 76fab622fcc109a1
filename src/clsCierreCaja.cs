/*
 * Reads and writes cash-register closing records through a single stored procedure, where the
 * @varSentencia value picks the operation. Write and lookup methods build a SqlParameter array and
 * call Datos.SqlData.Scalar or NonQuery, then convert the first returned value. Row lookups call
 * Datos.SqlData.Reader, read at most one row and pass it to one of the private funMake builders,
 * each filling a different set of properties. The select methods start from an empty object whose
 * CCH_ID is 0 and keep it when no row comes back. funSelectCierre, funSelectCierreById and
 * funSelectCierreByIdRep load the cashier closing list only when CCH_ID is above 0. Several calls
 * dereference objCaja or objAperturaCaja, so those must be set before the call.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace CajaLogica
{
    public class clsCierreCaja
    {
        private const string strSP = "prc_ptv_mantenimiento_cierre_cajas";

        /// <summary>
        /// Stays 0 on objects made with the parameterless constructor, and the select methods rely
        /// on that 0 to tell that no row was read.
        /// </summary>
        public int CCH_ID { get; set; }
        /// <summary>
        /// When filled from a row whose CCH_FECHA is NULL, funMake and funMakeRep set the current
        /// time, while funMakeDis sets today's date at midnight.
        /// </summary>
        public DateTime CCH_FECHA { get; set; }
        public string CCH_USUARIO_CREA { get; set; }
        public string CCH_USUARIO { get; set; }
        public string CCJ_TPA_DESCRIPCION { get; set; }
        public string CCH_MOTIVO { get; set; }
        /// <summary>
        /// funInsertCierre, funSelectScalar and funCierreCaja read EMP_ID, CAJ_ID or CAJ_HOST from
        /// here, so a null value makes them throw NullReferenceException.
        /// </summary>
        public clsCaja objCaja { get; set; }
        public decimal CCH_MONTO { get; set; }
        /// <summary>
        /// funInsertCierre reads ACJ_ID from here, so it must be set before an insert.
        /// </summary>
        public clsAperturaCaja objAperturaCaja { get; set; }
        /// <summary>
        /// Stays null unless a select method found a row with CCH_ID above 0 and then queried the
        /// cashier closings.
        /// </summary>
        public List<clsCierreCajero> objCierreCajero { get; set; }
        public int CCH_ESTADO { get; set; }
        public int CCH_TIPO_CUADRE { get; set; }
        public int CCH_SECUENCIA { get; set; }
        public string CCJ_CAMBIO_LOG { get; set; }
        /// <summary>
        /// EFECTIVO_CAJERO and EFECTIVO_SISTEMA are filled only by funMakeEfectivo. Every other
        /// builder leaves them at 0.
        /// </summary>
        public decimal EFECTIVO_CAJERO { get; set; }
        public decimal EFECTIVO_SISTEMA { get; set; }

        public int Emp_id { get; set; }
        /// <summary>
        /// CAJAID and ACJ_FECHA hold flat copies of the box id and the opening's modification date,
        /// filled only by funMakeDis, which leaves objCaja and objAperturaCaja null.
        /// </summary>
        public int CAJAID { get; set; }
        public DateTime ACJ_FECHA { get; set; }

        /// <summary>
        /// CCH_USUARIO_CREA is not set here, so the insert and close methods need it assigned
        /// separately.
        /// </summary>
        public clsCierreCaja(int CCH_ID, DateTime CCH_FECHA, clsCaja objCaja, clsAperturaCaja objAperturaCaja, List<clsCierreCajero> objCierreCajero, decimal CCH_MONTO, string CCH_USUARIO, string CCH_MOTIVO)
        {
            this.CCH_ID = CCH_ID;
            this.CCH_FECHA = CCH_FECHA;
            this.objCaja = objCaja;
            this.objAperturaCaja = objAperturaCaja;
            this.objCierreCajero = objCierreCajero;
            this.CCH_MONTO = CCH_MONTO;
            this.CCH_USUARIO = CCH_USUARIO;
            this.CCH_MOTIVO = CCH_MOTIVO;
        }

        /// <summary>
        /// Gives the "no row" result used by the select methods: CCH_ID 0, and every nested object
        /// and list null.
        /// </summary>
        public clsCierreCaja()
        { }

        /// <summary>
        /// Sets only the box, which is all funSelectScalar reads from its argument.
        /// </summary>
        public clsCierreCaja(clsCaja objCaja)
        {
            this.objCaja = objCaja;
        }

        /// <summary>
        /// Opens a closing for the opening in objAperturaCaja, the box and company in objCaja and
        /// the creating user. Returns the procedure's first value as an int, and Convert.ToInt32
        /// turns a null object into 0.
        /// </summary>
        public static int funInsertCierre(clsCierreCaja objGuardar)
        {
            int intRetorno = 0;
            SqlParameter[] arrParametros = new SqlParameter[5];
            // Starting at -1 with pre-increment puts the first parameter at index 0. The array
            // length must be at least the number of parameters added, or the next assignment
            // throws IndexOutOfRangeException.
            int intIndice = -1;
            arrParametros[++intIndice] = new SqlParameter("@varSentencia", "INSERT");
            arrParametros[++intIndice] = new SqlParameter("@intAperturaId", objGuardar.objAperturaCaja.ACJ_ID);
            arrParametros[++intIndice] = new SqlParameter("@intEmpId", objGuardar.objCaja.EMP_ID);
            arrParametros[++intIndice] = new SqlParameter("@varUsuario", objGuardar.CCH_USUARIO_CREA);
            arrParametros[++intIndice] = new SqlParameter("@intCajId", objGuardar.objCaja.CAJ_ID);
            intRetorno = Convert.ToInt32(Datos.SqlData.Scalar(Datos.Constantes.BDD_PUNTO_VENTA, strSP, arrParametros));

            return intRetorno;
        }

        /// <summary>
        /// Authorizes the closing identified by CCH_ID. The company comes from the separate long
        /// argument rather than from objCaja, so objCaja may be null here.
        /// </summary>
        public static int funAutorizarCierreDis(clsCierreCaja objAutorizar, long intEmpId)
        {
            int intRetorno = 0;
            SqlParameter[] arrParametros = new SqlParameter[5];
            int intIndice = -1;
            arrParametros[++intIndice] = new SqlParameter("@varSentencia", "AUTORIZAR CIERRE DIS");
            arrParametros[++intIndice] = new SqlParameter("@intCCH_ID", objAutorizar.CCH_ID);
            arrParametros[++intIndice] = new SqlParameter("@intEmpId", intEmpId);
            arrParametros[++intIndice] = new SqlParameter("@varUsuario", objAutorizar.CCH_USUARIO);
            arrParametros[++intIndice] = new SqlParameter("@varMotivo", objAutorizar.CCH_MOTIVO);
            intRetorno = Convert.ToInt32(Datos.SqlData.Scalar(Datos.Constantes.BDD_PUNTO_VENTA, strSP, arrParametros));

            return intRetorno;
        }

        /// <summary>
        /// Instance method that reverses the closing whose id is this object's CCH_ID, the only
        /// property it sends.
        /// </summary>
        public int funReversoCierreSistema()
        {
            int intRetorno = 0;
            SqlParameter[] arrParametros = new SqlParameter[5];
            int intIndice = -1;
            arrParametros[++intIndice] = new SqlParameter("@varSentencia", "REVERSO_CIERRE_SIST");
            arrParametros[++intIndice] = new SqlParameter("@intCCH_ID", CCH_ID);
            intRetorno = Convert.ToInt32(Datos.SqlData.Scalar(Datos.Constantes.BDD_PUNTO_VENTA, strSP, arrParametros));
            return intRetorno;
        }

        /// <summary>
        /// Finds the closing for the box given by host, company and box id, and keeps only the
        /// first row the reader returns.
        /// </summary>
        public static clsCierreCaja funSelectCierre(clsCaja objParam)
        {
            clsCierreCaja objCierreCaja = new clsCierreCaja();

            SqlParameter[] arrParametros = new SqlParameter[4];
            int intIndice = -1;
            arrParametros[++intIndice] = new SqlParameter("@varSentencia", "SELECT");
            arrParametros[++intIndice] = new SqlParameter("@varCajHost", objParam.CAJ_HOST);
            arrParametros[++intIndice] = new SqlParameter("@intEmpId", objParam.EMP_ID);
            arrParametros[++intIndice] = new SqlParameter("@intCajId", objParam.CAJ_ID);

            using (SqlDataReader sdrReader = Datos.SqlData.Reader(Datos.Constantes.BDD_PUNTO_VENTA, strSP, arrParametros))
            {
                if (sdrReader.Read())
                {
                    objCierreCaja = funMake(sdrReader);
                    // funMake does not read the host or company columns, so both are copied from
                    // the argument. funCierreCaja sends objCaja.CAJ_HOST and EMP_ID, so the
                    // returned object can be passed to it directly.
                    objCierreCaja.objCaja.CAJ_HOST = objParam.CAJ_HOST;
                    objCierreCaja.objCaja.EMP_ID = objParam.EMP_ID;
                }
            }

            // With no row, CCH_ID is 0 and objCaja is null, so the caller must check CCH_ID before
            // touching objCaja or objCierreCajero.
            if(objCierreCaja.CCH_ID > 0)
            {
                List<clsCierreCajero> objCierreCajeros = clsCierreCajero.funSelectCierreCajero(objCierreCaja.CCH_ID, objParam.EMP_ID);
                objCierreCaja.objCierreCajero = objCierreCajeros;
            }
            

            return objCierreCaja;
        }

        /// <summary>
        /// Same flow as funSelectCierre, but keyed by closing id. The cashier list is queried with
        /// the intCierreId argument, not the id read from the row.
        /// </summary>
        public static clsCierreCaja funSelectCierreById(int intCierreId, int intEmpId,int intCajaId)
        {
            clsCierreCaja objCierreCaja = new clsCierreCaja();
            SqlParameter[] arrParametros = new SqlParameter[4];
            int intIndice = -1;
            arrParametros[++intIndice] = new SqlParameter("@varSentencia", "SELECT_BY_ID");
            arrParametros[++intIndice] = new SqlParameter("@intEmpId", intEmpId);
            arrParametros[++intIndice] = new SqlParameter("@intCierreId", intCierreId);
            arrParametros[++intIndice] = new SqlParameter("@intCajId", intCajaId);
            using (SqlDataReader sdrReader = Datos.SqlData.Reader(Datos.Constantes.BDD_PUNTO_VENTA, strSP, arrParametros))
            {
                if (sdrReader.Read())
                {
                    objCierreCaja = funMake(sdrReader);
                }
            }
            if (objCierreCaja.CCH_ID > 0)
            {
                List<clsCierreCajero> objCierreCajeros = clsCierreCajero.funSelectCierreCajero(intCierreId, intEmpId);
                objCierreCaja.objCierreCajero = objCierreCajeros;
            }
            return objCierreCaja;
        }

        /// <summary>
        /// Differs from funSelectCierreById only in the sentencia and in using funMakeRep, which
        /// also fills CCH_MONTO and CCH_TIPO_CUADRE.
        /// </summary>
        public static clsCierreCaja funSelectCierreByIdRep(int intCierreId, int intEmpId, int intCajaId)
        {
            clsCierreCaja objCierreCaja = new clsCierreCaja();
            SqlParameter[] arrParametros = new SqlParameter[4];
            int intIndice = -1;
            arrParametros[++intIndice] = new SqlParameter("@varSentencia", "SELECT_BY_IDREP");
            arrParametros[++intIndice] = new SqlParameter("@intEmpId", intEmpId);
            arrParametros[++intIndice] = new SqlParameter("@intCierreId", intCierreId);
            arrParametros[++intIndice] = new SqlParameter("@intCajId", intCajaId);
            using (SqlDataReader sdrReader = Datos.SqlData.Reader(Datos.Constantes.BDD_PUNTO_VENTA, strSP, arrParametros))
            {
                if (sdrReader.Read())
                {
                    objCierreCaja = funMakeRep(sdrReader);
                }
            }
            if (objCierreCaja.CCH_ID > 0)
            {
                List<clsCierreCajero> objCierreCajeros = clsCierreCajero.funSelectCierreCajero(intCierreId, intEmpId);
                objCierreCaja.objCierreCajero = objCierreCajeros;
            }
            return objCierreCaja;
        }
        
        /// <summary>
        /// Loads no cashier list. funMakeDis never sets CCH_ID, so the result has CCH_ID 0 whether
        /// or not a row was found, and a caller cannot use it to detect a hit.
        /// </summary>
        public static clsCierreCaja funSelectdatosCierreDis(int intCierreId, int intEmpId)
        {
            clsCierreCaja objCierreCaja = new clsCierreCaja();
            SqlParameter[] arrParametros = new SqlParameter[4];
            int intIndice = -1;
            arrParametros[++intIndice] = new SqlParameter("@varSentencia", "SELECTDATOSCIERRE");
            arrParametros[++intIndice] = new SqlParameter("@intEmpId", intEmpId);
            arrParametros[++intIndice] = new SqlParameter("@intCierreId", intCierreId);
            using (SqlDataReader sdrReader = Datos.SqlData.Reader(Datos.Constantes.BDD_PUNTO_VENTA, strSP, arrParametros))
            {
                if (sdrReader.Read())
                {
                    objCierreCaja = funMakeDis(sdrReader);
                }
            }
            return objCierreCaja;
        }

        /// <summary>
        /// Runs whatever sentencia the caller passes, with box id, host and company from
        /// objConsulta.objCaja. The first returned value is converted to int.
        /// </summary>
        public static int funSelectScalar(clsCierreCaja objConsulta, string sentencia)
        {
            int intRetorno = 0;
            SqlParameter[] arrParametros = new SqlParameter[4];
            int intIndice = -1;
            arrParametros[++intIndice] = new SqlParameter("@varSentencia", sentencia);
            arrParametros[++intIndice] = new SqlParameter("@intCajId", objConsulta.objCaja.CAJ_ID);
            arrParametros[++intIndice] = new SqlParameter("@varCajHost", objConsulta.objCaja.CAJ_HOST);
            arrParametros[++intIndice] = new SqlParameter("@intEmpId", objConsulta.objCaja.EMP_ID);
            intRetorno = Convert.ToInt32(Datos.SqlData.Scalar(Datos.Constantes.BDD_PUNTO_VENTA, strSP, arrParametros));
            return intRetorno;
        }

        /// <summary>
        /// Closes the box for closing CCH_ID under the creating user. Unlike the other writes it
        /// returns a decimal, and Convert.ToDecimal turns a null object into 0.
        /// </summary>
        public static decimal funCierreCaja(clsCierreCaja objGuardar)
        {
            decimal decRetorno = 0;
            SqlParameter[] arrParametros = new SqlParameter[6];
            int intIndice = -1;
            arrParametros[++intIndice] = new SqlParameter("@varSentencia", "CIERRE");
            arrParametros[++intIndice] = new SqlParameter("@intCierreId", objGuardar.CCH_ID);
            arrParametros[++intIndice] = new SqlParameter("@intEmpId", objGuardar.objCaja.EMP_ID);
            arrParametros[++intIndice] = new SqlParameter("@intCajId", objGuardar.objCaja.CAJ_ID);
            arrParametros[++intIndice] = new SqlParameter("@varCajHost", objGuardar.objCaja.CAJ_HOST);
            arrParametros[++intIndice] = new SqlParameter("@varUsuario", objGuardar.CCH_USUARIO_CREA);
            decRetorno = Convert.ToDecimal(Datos.SqlData.Scalar(Datos.Constantes.BDD_PUNTO_VENTA, strSP, arrParametros));
            return decRetorno;
        }

        /// <summary>
        /// Closes by box alone, with no closing id, taking the user from the box's
        /// CAJ_USUARIO_CREA. It needs only a clsCaja, not a clsCierreCaja.
        /// </summary>
        public static int funCierreCajaAdmin(clsCaja objGuardar)
        {
            int intRetorno = 0;
            SqlParameter[] arrParametros = new SqlParameter[6];
            int intIndice = -1;
            arrParametros[++intIndice] = new SqlParameter("@varSentencia", "CIERRE_ADMIN");
            arrParametros[++intIndice] = new SqlParameter("@intEmpId", objGuardar.EMP_ID);
            arrParametros[++intIndice] = new SqlParameter("@intCajId", objGuardar.CAJ_ID);
            arrParametros[++intIndice] = new SqlParameter("@varUsuario", objGuardar.CAJ_USUARIO_CREA);
            arrParametros[++intIndice] = new SqlParameter("@varCajHost", objGuardar.CAJ_HOST);
            intRetorno = Convert.ToInt32(Datos.SqlData.Scalar(Datos.Constantes.BDD_PUNTO_VENTA, strSP, arrParametros));
            return intRetorno;

        }

        /// <summary>
        /// Sends the same four values as funCierreCajaAdmin and differs only in the sentencia.
        /// </summary>
        public static int funCierreCajaAdminDistrib(clsCaja objGuardar)
        {
            int intRetorno = 0;
            SqlParameter[] arrParametros = new SqlParameter[6];
            int intIndice = -1;
            arrParametros[++intIndice] = new SqlParameter("@varSentencia", "CIERRE_ADMIN_DISTRIB");
            arrParametros[++intIndice] = new SqlParameter("@intEmpId", objGuardar.EMP_ID);
            arrParametros[++intIndice] = new SqlParameter("@intCajId", objGuardar.CAJ_ID);
            arrParametros[++intIndice] = new SqlParameter("@varUsuario", objGuardar.CAJ_USUARIO_CREA);
            arrParametros[++intIndice] = new SqlParameter("@varCajHost", objGuardar.CAJ_HOST);
            intRetorno = Convert.ToInt32(Datos.SqlData.Scalar(Datos.Constantes.BDD_PUNTO_VENTA, strSP, arrParametros));
            return intRetorno;

        }

        /// <summary>
        /// Returns an object holding only the cashier-counted and system cash totals. With no row
        /// both stay 0.
        /// </summary>
        public static clsCierreCaja funCierreEfectivo(int intCierreId, int intEmpId)
        {
            clsCierreCaja objCierreCaja = new clsCierreCaja();
            SqlParameter[] arrParametros = new SqlParameter[4];
            int intIndice = -1;
            arrParametros[++intIndice] = new SqlParameter("@varSentencia", "SELECT_CIERRE_EFECTIVO");
            arrParametros[++intIndice] = new SqlParameter("@intEmpId", intEmpId);
            arrParametros[++intIndice] = new SqlParameter("@intCierreId", intCierreId);
            using (SqlDataReader sdrReader = Datos.SqlData.Reader(Datos.Constantes.BDD_PUNTO_VENTA, strSP, arrParametros))
            {
                if (sdrReader.Read())
                {
                    objCierreCaja = funMakeEfectivo(sdrReader);
                }
            }
            return objCierreCaja;
        }

        /// <summary>
        /// Returns the closing's state as an int, with the same null-to-0 conversion as the other
        /// scalar calls.
        /// </summary>
        public static int funSelectEstadoCierre(int intCierreId, int intEmpId)
        {
            SqlParameter[] arrParametros = new SqlParameter[6];
            int intIndice = -1;
            arrParametros[++intIndice] = new SqlParameter("@varSentencia", "SELECT_ESTADO_CIERRE");
            arrParametros[++intIndice] = new SqlParameter("@intEmpId", intEmpId);
            arrParametros[++intIndice] = new SqlParameter("@intCierreId", intCierreId);
            int intRetorno = Convert.ToInt32(Datos.SqlData.Scalar(Datos.Constantes.BDD_PUNTO_VENTA, strSP, arrParametros));
            return intRetorno;
        }

        /// <summary>
        /// Saves the reason, balance type, amount, state and user for closing CCH_ID. It returns
        /// the value reported by Datos.SqlData.NonQuery rather than a selected value.
        /// </summary>
        public static int funUpdateCierre(clsCierreCaja objGuardar, int intEmpId)
        {
            int intRetorno = 0;
            SqlParameter[] arrParametros = new SqlParameter[8];
            int intIndice = -1;
            arrParametros[++intIndice] = new SqlParameter("@varSentencia", "UPDATE MOTIVO");
            arrParametros[++intIndice] = new SqlParameter("@varMotivo", objGuardar.CCH_MOTIVO);
            arrParametros[++intIndice] = new SqlParameter("@varTipoCuadre", objGuardar.CCH_TIPO_CUADRE);
            arrParametros[++intIndice] = new SqlParameter("@intCierreId", objGuardar.CCH_ID);
            arrParametros[++intIndice] = new SqlParameter("@varUsuario", objGuardar.CCH_USUARIO);
            arrParametros[++intIndice] = new SqlParameter("@decMonto", objGuardar.CCH_MONTO);
            arrParametros[++intIndice] = new SqlParameter("@intEmpId", intEmpId);
            arrParametros[++intIndice] = new SqlParameter("@intEstado", objGuardar.CCH_ESTADO);
            intRetorno = Datos.SqlData.NonQuery(Datos.Constantes.BDD_PUNTO_VENTA, strSP, arrParametros);
            return intRetorno;
        }

        /// <summary>
        /// Returns the date as text, so callers must parse it. Convert.ToString gives an empty
        /// string for both null and DBNull, so "" means no date was found.
        /// </summary>
        public static string funSelectUltCierre(int intEmpId, int intCajaId)
        {
            SqlParameter[] arrParametros = new SqlParameter[3];
            int intIndice = -1;
            arrParametros[++intIndice] = new SqlParameter("@varSentencia", "SELECT_FECHA_ULT_CIERRE");
            arrParametros[++intIndice] = new SqlParameter("@intEmpId", intEmpId);
            arrParametros[++intIndice] = new SqlParameter("@intCajId", intCajaId);
            string strRetorno = Convert.ToString(Datos.SqlData.Scalar(Datos.Constantes.BDD_PUNTO_VENTA, strSP, arrParametros));
            return strRetorno;
        }

        /// <summary>
        /// Same text conversion as funSelectUltCierre, but for the pending closing date.
        /// </summary>
        public static string funSelectFechaCierre(int intEmpId, int intCajaId)
        {
            SqlParameter[] arrParametros = new SqlParameter[3];
            int intIndice = -1;
            arrParametros[++intIndice] = new SqlParameter("@varSentencia", "SELECT_FECHA_CIERRE_PEN");
            arrParametros[++intIndice] = new SqlParameter("@intEmpId", intEmpId);
            arrParametros[++intIndice] = new SqlParameter("@intCajId", intCajaId);
            string strRetorno = Convert.ToString(Datos.SqlData.Scalar(Datos.Constantes.BDD_PUNTO_VENTA, strSP, arrParametros));
            return strRetorno;
        }

        /// <summary>
        /// Same text conversion as funSelectUltCierre, with the sentencia for the other closing
        /// flow.
        /// </summary>
        public static string funSelectUltCierreDis(int intEmpId, int intCajaId)
        {
            SqlParameter[] arrParametros = new SqlParameter[3];
            int intIndice = -1;
            arrParametros[++intIndice] = new SqlParameter("@varSentencia", "SELECT_FECHA_ULT_CIERRE_DIS");
            arrParametros[++intIndice] = new SqlParameter("@intEmpId", intEmpId);
            arrParametros[++intIndice] = new SqlParameter("@intCajId", intCajaId);
            string strRetorno = Convert.ToString(Datos.SqlData.Scalar(Datos.Constantes.BDD_PUNTO_VENTA, strSP, arrParametros));
            return strRetorno;
        }

        /// <summary>
        /// CCH_ID, CAJ_ID and ACJ_ID are converted without a DBNull check, so a NULL in any of them
        /// throws. Every other column falls back: a NULL CMV_MONTO becomes 0, and a NULL
        /// ACJ_FECHA_MODIFICA becomes today at midnight. CCH_MONTO and CCH_TIPO_CUADRE are not
        /// read.
        /// </summary>
        private static clsCierreCaja funMake(SqlDataReader sdrReader)
        {
            clsCierreCaja objCierreCaja = new clsCierreCaja
            {
                CCH_ID = Convert.ToInt32(sdrReader["CCH_ID"]),
                CCH_FECHA = sdrReader["CCH_FECHA"] != DBNull.Value ? Convert.ToDateTime(sdrReader["CCH_FECHA"]) : DateTime.Now,
                CCH_SECUENCIA = sdrReader["CCH_SECUENCIA"] != DBNull.Value ? Convert.ToInt32(sdrReader["CCH_SECUENCIA"]) : 0,
                objCaja = new clsCaja()
                {
                    CAJ_ID = Convert.ToInt32(sdrReader["CAJ_ID"]),
                    CAJ_DESCRIPCION = sdrReader["CAJ_DESCRIPCION"] != DBNull.Value ? Convert.ToString(sdrReader["CAJ_DESCRIPCION"]) : ""
                },
                objAperturaCaja = new clsAperturaCaja()
                {
                    ACJ_ID = Convert.ToInt32(sdrReader["ACJ_ID"]),
                    ACJ_FECHA_MODIFICA = sdrReader["ACJ_FECHA_MODIFICA"] != DBNull.Value ? Convert.ToDateTime(sdrReader["ACJ_FECHA_MODIFICA"]) : DateTime.Today,
                    ACJ_USUARIO_MODIFICA = sdrReader["ACJ_USUARIO_MODIFICA"] != DBNull.Value ? Convert.ToString(sdrReader["ACJ_USUARIO_MODIFICA"]) : "",
                    CMV_MONTO = sdrReader["CMV_MONTO"] != DBNull.Value ? Convert.ToDecimal(sdrReader["CMV_MONTO"]) : 0

                },
                CCH_USUARIO_CREA = sdrReader["CCH_USUARIO_CREA"] != DBNull.Value ? Convert.ToString(sdrReader["CCH_USUARIO_CREA"]) : ""
            };

            return objCierreCaja;
        }

        /// <summary>
        /// Same mapping as funMake plus CCH_MONTO and CCH_TIPO_CUADRE. Both default to 0 when NULL,
        /// so a stored amount of 0 and a missing one look the same.
        /// </summary>
        private static clsCierreCaja funMakeRep(SqlDataReader sdrReader)
        {
            clsCierreCaja objCierreCaja = new clsCierreCaja
            {
                CCH_ID = Convert.ToInt32(sdrReader["CCH_ID"]),
                CCH_FECHA = sdrReader["CCH_FECHA"] != DBNull.Value ? Convert.ToDateTime(sdrReader["CCH_FECHA"]) : DateTime.Now,
                CCH_SECUENCIA = sdrReader["CCH_SECUENCIA"] != DBNull.Value ? Convert.ToInt32(sdrReader["CCH_SECUENCIA"]) : 0,
                CCH_MONTO = sdrReader["CCH_MONTO"] != DBNull.Value ? Convert.ToDecimal(sdrReader["CCH_MONTO"]) : 0,
                CCH_TIPO_CUADRE = sdrReader["CCH_TIPO_CUADRE"] != DBNull.Value ? Convert.ToInt32(sdrReader["CCH_TIPO_CUADRE"]) : 0,
                objCaja = new clsCaja()
                {
                    CAJ_ID = Convert.ToInt32(sdrReader["CAJ_ID"]),
                    CAJ_DESCRIPCION = sdrReader["CAJ_DESCRIPCION"] != DBNull.Value ? Convert.ToString(sdrReader["CAJ_DESCRIPCION"]) : ""
                },
                objAperturaCaja = new clsAperturaCaja()
                {
                    ACJ_ID = Convert.ToInt32(sdrReader["ACJ_ID"]),
                    ACJ_FECHA_MODIFICA = sdrReader["ACJ_FECHA_MODIFICA"] != DBNull.Value ? Convert.ToDateTime(sdrReader["ACJ_FECHA_MODIFICA"]) : DateTime.Today,
                    ACJ_USUARIO_MODIFICA = sdrReader["ACJ_USUARIO_MODIFICA"] != DBNull.Value ? Convert.ToString(sdrReader["ACJ_USUARIO_MODIFICA"]) : "",
                    CMV_MONTO = sdrReader["CMV_MONTO"] != DBNull.Value ? Convert.ToDecimal(sdrReader["CMV_MONTO"]) : 0

                },
                CCH_USUARIO_CREA = sdrReader["CCH_USUARIO_CREA"] != DBNull.Value ? Convert.ToString(sdrReader["CCH_USUARIO_CREA"]) : ""
            };

            return objCierreCaja;
        }

        /// <summary>
        /// Every column is DBNull-checked, so this builder never throws on NULL. For example, a
        /// NULL CAJ_ID gives CAJAID 0, and a NULL ACJ_FECHA_MODIFICA gives today's date.
        /// </summary>
        private static clsCierreCaja funMakeDis(SqlDataReader sdrReader)
        {
            clsCierreCaja objCierreCaja = new clsCierreCaja
            {                
                CAJAID = sdrReader["CAJ_ID"] != DBNull.Value ? Convert.ToInt32(sdrReader["CAJ_ID"]) : 0,
                ACJ_FECHA = sdrReader["ACJ_FECHA_MODIFICA"] != DBNull.Value ? Convert.ToDateTime(sdrReader["ACJ_FECHA_MODIFICA"]) : DateTime.Today,
                CCH_SECUENCIA = sdrReader["CCH_SECUENCIA"] != DBNull.Value ? Convert.ToInt32(sdrReader["CCH_SECUENCIA"]) : 0,
                CCH_FECHA = sdrReader["CCH_FECHA"] != DBNull.Value ? Convert.ToDateTime(sdrReader["CCH_FECHA"]) : DateTime.Today
            };

            return objCierreCaja;
        }

        /// <summary>
        /// Neither column is DBNull-checked, so a NULL in EFECTIVO_CAJERO or EFECTIVO_SISTEMA makes
        /// Convert.ToDecimal throw InvalidCastException.
        /// </summary>
        private static clsCierreCaja funMakeEfectivo(SqlDataReader sdrReader)
        {
            clsCierreCaja objCierreCaja = new clsCierreCaja
            {
                EFECTIVO_CAJERO = Convert.ToDecimal(sdrReader["EFECTIVO_CAJERO"]),
                EFECTIVO_SISTEMA = Convert.ToDecimal(sdrReader["EFECTIVO_SISTEMA"])
            };

            return objCierreCaja;
        }
    }
}

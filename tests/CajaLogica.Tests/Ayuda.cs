/*
 * Builds the rows the tests run against in a live MariaDB: a register with a host and user of its
 * own, an opening and its cash movements, a closing with its count lines, and sales documents with
 * one payment each. The opening id returned by funAbrir links everything else, since
 * funMovimiento, funDocumento and funIniciarCierre all hang their rows on it. A test therefore
 * calls funCajaNueva, then funAbrir, before any of them. funDocumento writes TERCERO, DOCUMENTO
 * and FORMA_PAGO directly, so the reports see sales that the library itself never inserts.
 */
using System;
using System.Collections.Generic;
using CajaLogica;
using MySqlConnector;

namespace CajaLogica.Tests
{
    /// <summary>
    /// Helpers of the tests: a new register of company 1 with a host and user of its own, its
    /// opening, and the sales documents that another module of the POS writes, put straight into
    /// MariaDB (STANDIN_MARIADB, set by stubs/servidor.sh).
    /// </summary>
    public static class Ayuda
    {
        /// <summary>
        /// Row ids the database is expected to hold already: the company, the payment types cash,
        /// card and cheque, the document types invoice and receipt, and the one bank every payment
        /// is tied to.
        /// </summary>
        public const int EMP = 1, EFECTIVO = 1, TARJETA = 2, CHEQUE = 3, FACTURA = 1, RECIBO = 2, BANCO = 1;

        /// <summary>
        /// Returns the prefix plus the first 12 hex digits of a new GUID in upper case, so "HOST-"
        /// gives a 17-character value. The tests use it to keep hosts, users and references apart
        /// in a shared database.
        /// </summary>
        public static string funUnico(string strPrefijo)
        {
            return strPrefijo + Guid.NewGuid().ToString("N").Substring(0, 12).ToUpper();
        }

        public static clsCaja funCajaNueva(string strUsuario = null)
        {
            // Without a user, a unique one is made, so lists filtered by creator or user hold only
            // this register's rows. The host is always unique.
            clsCaja objCaja = new clsCaja { EMP_ID = EMP, CAJ_DESCRIPCION = "CAJA PRUEBA", CAJ_ESTADO = 1, CAJ_USUARIO_CREA = strUsuario ?? funUnico("U"), CAJ_HOST = funUnico("HOST-") };
            // The id comes back from the insert and is stored on the object, because every later
            // helper and query reaches the register through CAJ_ID.
            objCaja.CAJ_ID = clsCaja.funInsert(objCaja);
            return objCaja;
        }

        /// <summary>
        /// Returns the new opening's id (ACJ_ID), which the movement, document and closing helpers
        /// need.
        /// </summary>
        public static int funAbrir(clsCaja objCaja, decimal decMonto)
        {
            return clsAperturaCaja.funInsert(new clsAperturaCaja { objCaja = objCaja, CMV_MONTO = decMonto });
        }

        public static int funMovimiento(int intAcjId, string strTipo, decimal decMonto, string strUsuario)
        {
            // Each movement goes to company EMP with motive "VARIOS" and a description built from
            // its type, e.g. "EGRESO DE PRUEBA".
            return clsMovimientoCaja.funInsert(new clsMovimientoCaja { ACJ_ID = intAcjId, CMV_TIPO_MOV_CJ = strTipo, CMV_MONTO = decMonto, CMV_USUARIO_CREA = strUsuario, CMV_TIPO_MOTIVOS = "VARIOS", CMV_DESCRIPCION = strTipo + " DE PRUEBA" }, EMP);
        }

        /// <summary>
        /// A register opened with 100, an INGRESO of 20 and an EGRESO of 5: 115 in cash.
        /// </summary>
        public static clsCaja funCajaDelDia(out int intAcjId)
        {
            clsCaja objCaja = funCajaNueva();
            // Expected cash for this opening is 100 + 20 − 5 = 115, which the closing tests
            // compare counts against.
            intAcjId = funAbrir(objCaja, 100m);
            funMovimiento(intAcjId, "INGRESO", 20m, objCaja.CAJ_USUARIO_CREA);
            funMovimiento(intAcjId, "EGRESO", 5m, objCaja.CAJ_USUARIO_CREA);
            return objCaja;
        }

        public static clsCierreCaja funIniciarCierre(clsCaja objCaja, int intAcjId)
        {
            // The closing carries only the opening's id, not the full opening. Its user is the
            // register's creator, so queries by creator find it.
            clsCierreCaja objCierre = new clsCierreCaja(objCaja) { objAperturaCaja = new clsAperturaCaja { ACJ_ID = intAcjId }, CCH_USUARIO_CREA = objCaja.CAJ_USUARIO_CREA };
            // The returned id is written back, because funContar and funCierreCaja work on
            // objCierre.CCH_ID.
            objCierre.CCH_ID = clsCierreCaja.funInsertCierre(objCierre);
            return objCierre;
        }

        /// <summary>
        /// One line of the cashier's count; with a balance type, a distributor line.
        /// </summary>
        public static int funContar(clsCierreCaja objCierre, int intTpaId, decimal decMonto, int? intTipoCuadre = null, decimal decValorCuadre = 0)
        {
            clsCierreCajero objLinea = new clsCierreCajero(intTpaId, decMonto, objCierre.CCH_USUARIO_CREA, DateTime.Now, 0, 1) { CCJ_TIPO_CUADRE = intTipoCuadre ?? 0, CCJ_CUADRE_VALOR = decValorCuadre };
            // The list is replaced, not appended to, so each insert sends exactly this one line;
            // calling funContar twice gives two separate lines.
            objCierre.objCierreCajero = new List<clsCierreCajero> { objLinea };
            // A null balance type sends a cashier line; any balance type, 0 included, sends a
            // distributor line.
            return intTipoCuadre == null ? clsCierreCajero.funInsertCierreCajero(objCierre) : clsCierreCajero.funInsertCierreCajeroDis(objCierre);
        }

        /// <summary>
        /// A document of the opening, with one payment, for a customer; returns its id.
        /// </summary>
        public static int funDocumento(int intAcjId, int intTpdId, string strReferencia, int intTpaId, decimal decValor, string strTarjeta = null, string strModifica = null)
        {
            using (MySqlConnection objConexion = new MySqlConnection(Environment.GetEnvironmentVariable("STANDIN_MARIADB")))
            {
                objConexion.Open();
                // One batch runs three statements. The customer insert sets LAST_INSERT_ID to the
                // customer's id, which the document row takes as TER_ID. Company, opening and user
                // are copied from the opening row. The last SELECT then returns the document's own
                // id.
                MySqlCommand objComando = new MySqlCommand(
                    "INSERT INTO TERCERO (TER_IDEN, TER_NOMBRE) VALUES (@ref, 'CLIENTE PRUEBA');" +
                    "INSERT INTO DOCUMENTO (EMP_ID, TPD_ID, ACJ_ID, TER_ID, DOC_DOCUMENTO_REFERENCIA, DOC_FECHA, DOC_USUARIO_CREA) " +
                    "SELECT EMP_ID, @tpd, ACJ_ID, LAST_INSERT_ID(), @ref, NOW(), ACJ_USUARIO_CREA FROM APERTURA_CAJA WHERE ACJ_ID = @acj;" +
                    "SELECT LAST_INSERT_ID();", objConexion);
                objComando.Parameters.AddWithValue("@acj", intAcjId);
                objComando.Parameters.AddWithValue("@tpd", intTpdId);
                objComando.Parameters.AddWithValue("@ref", strReferencia);
                int intDocId = Convert.ToInt32(objComando.ExecuteScalar());
                objComando = new MySqlCommand(
                    "INSERT INTO FORMA_PAGO (DOC_ID, TPA_ID, BCO_ID, FPA_VALOR, FPA_DATOS_ADICIONALES, FPA_NUMERO_DOCUMENTO, FPA_USUARIO_MODIFICA, FPA_FECHA_MODIFICA) " +
                    "VALUES (@doc, @tpa, @bco, @valor, @tarjeta, @nro, @modifica, IF(@modifica IS NULL, NULL, NOW()))", objConexion);
                objComando.Parameters.AddWithValue("@doc", intDocId);
                objComando.Parameters.AddWithValue("@tpa", intTpaId);
                objComando.Parameters.AddWithValue("@bco", BANCO);
                objComando.Parameters.AddWithValue("@valor", decValor);
                objComando.Parameters.AddWithValue("@tarjeta", strTarjeta);
                // The payment's document number is the reference prefixed with "N".
                objComando.Parameters.AddWithValue("@nro", "N" + strReferencia);
                objComando.Parameters.AddWithValue("@modifica", strModifica);
                objComando.ExecuteNonQuery();
                return intDocId;
            }
        }
    }
}

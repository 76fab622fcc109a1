/*
 * Runs one cash-box day against the library and prints each result. The order of calls matters:
 * the CAJ_ID returned by funInsert is stored on the object before funInsertCajaUsuario, the ACJ_ID
 * of the opening ties the movements and the closing together, and CCH_ID is set before the cashier
 * count and funCierreCaja use the closing. The header read back after the closing supplies the
 * balance type, the sequence and the dates.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using CajaLogica;

namespace CajaEjemplo
{
    /// <summary>
    /// Un día de una caja con la librería: crearla y ligarla a un host y usuario, abrirla, un
    /// INGRESO y un EGRESO, el efectivo en caja, el conteo del cajero y el cierre.
    /// Argumentos: apertura ingreso egreso contado (100 20 5 115 por defecto).
    /// </summary>
    public static class Program
    {
        public static void Main(string[] arrArgs)
        {
            decimal[] arrMontos = { 100m, 20m, 5m, 115m };
            // Arguments past the fourth are ignored, and any missing ones keep their defaults.
            // They are parsed with the invariant culture, so 12.50 is read the same on every
            // machine.
            for (int i = 0; i < arrArgs.Length && i < arrMontos.Length; i++)
            {
                arrMontos[i] = decimal.Parse(arrArgs[i], CultureInfo.InvariantCulture);
            }
            const int intEmpId = 1;
            const string strUsuario = "CAJERO";
            // The tick count makes the host differ from one run to the next, so each run creates
            // its own cash box instead of finding one left by an earlier run.
            clsCaja objCaja = new clsCaja { EMP_ID = intEmpId, CAJ_DESCRIPCION = "CAJA EJEMPLO", CAJ_ESTADO = 1, CAJ_USUARIO_CREA = strUsuario, CAJ_HOST = "HOST-EJEMPLO-" + DateTime.Now.Ticks };
            objCaja.CAJ_ID = clsCaja.funInsert(objCaja);
            clsCaja.funInsertCajaUsuario(objCaja);
            Console.WriteLine("Caja {0} ligada a {1} y {2}", objCaja.CAJ_ID, objCaja.CAJ_HOST, strUsuario);

            int intAcjId = clsAperturaCaja.funInsert(new clsAperturaCaja { objCaja = objCaja, CMV_MONTO = arrMontos[0] });
            Console.WriteLine("Apertura {0} con {1:0.00}", intAcjId, arrMontos[0]);
            foreach (var objMov in new[] { ("INGRESO", arrMontos[1]), ("EGRESO", arrMontos[2]) })
            {
                clsMovimientoCaja.funInsert(new clsMovimientoCaja { ACJ_ID = intAcjId, CMV_TIPO_MOV_CJ = objMov.Item1, CMV_MONTO = objMov.Item2, CMV_USUARIO_CREA = strUsuario, CMV_TIPO_MOTIVOS = "EJEMPLO", CMV_DESCRIPCION = objMov.Item1 + " DE EJEMPLO" }, intEmpId);
                Console.WriteLine("{0} {1:0.00}", objMov.Item1, objMov.Item2);
            }
            Console.WriteLine("Efectivo en caja: {0:0.00}", clsCaja.funEfectivoActual(intEmpId, strUsuario));

            clsCierreCaja objCierre = new clsCierreCaja(objCaja) { objAperturaCaja = new clsAperturaCaja { ACJ_ID = intAcjId }, CCH_USUARIO_CREA = strUsuario };
            objCierre.CCH_ID = clsCierreCaja.funInsertCierre(objCierre);
            // The cash payment id is looked up by the name EFECTIVO. First throws if no payment
            // type has that name.
            int intEfectivo = clsFormaPago.funSelectFormasdePago(intEmpId).Rows.Cast<DataRow>().Where(r => (string)r["TPA_NOMBRE"] == "EFECTIVO").Select(r => Convert.ToInt32(r["TPA_ID"])).First();
            objCierre.objCierreCajero = new List<clsCierreCajero> { new clsCierreCajero(intEfectivo, arrMontos[3], strUsuario, DateTime.Now, 0, 1) };
            clsCierreCajero.funInsertCierreCajero(objCierre);
            Console.WriteLine("Contado por el cajero: {0:0.00}", arrMontos[3]);

            decimal decDiferencia = clsCierreCaja.funCierreCaja(objCierre);
            clsCierreCaja objCabecera = clsReporteCaja.funSelectCierreCabecera(objCierre.CCH_ID, intEmpId);
            string[] arrCuadre = { "SOBRANTE", "FALTANTE", "CUADRADO" };
            // CCH_TIPO_CUADRE is used as an index: 0 gives SOBRANTE, 1 gives FALTANTE and 2 gives
            // CUADRADO. Any other value throws IndexOutOfRangeException.
            Console.WriteLine("Diferencia: {0:0.00} ({1})", decDiferencia, arrCuadre[objCabecera.CCH_TIPO_CUADRE]);
            Console.WriteLine("Cierre {0}: secuencia {1}, {2:yyyy-MM-dd HH:mm}, cajero {3}, apertura {4:yyyy-MM-dd HH:mm}, monto {5:0.00}",
                objCierre.CCH_ID, objCabecera.CCH_SECUENCIA, objCabecera.CCH_FECHA, objCabecera.CCH_USUARIO_CREA, objCabecera.objAperturaCaja.ACJ_FECHA_CREA, objCabecera.CCH_MONTO);
        }
    }
}

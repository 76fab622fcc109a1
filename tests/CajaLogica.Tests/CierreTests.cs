/*
 * Walks a register's closing through the database: starting it, adding and deleting the cashier's
 * count lines, confirming it, reading it back, and the administrator, distributor-authorization
 * and reversal paths. Every test starts from funCajaDelDia, so the expected cash is 115 (opening
 * 100 + INGRESO 20 − EGRESO 5) and the closing's difference is counted cash minus 115. Closing
 * states seen here are 1 once confirmed or closed by the administrator, 2 once a distributor
 * closing is authorized, and 3 after a reversal. The register reads "CERRADA" after a closing and
 * "ABIERTA" again after a reversal.
 */
using System;
using System.Linq;
using CajaLogica;
using Xunit;

namespace CajaLogica.Tests
{
    public class CierreTests
    {
        [Fact]
        public void CierreIniciadoYConteoDelCajero()
        {
            clsCaja objCaja = Ayuda.funCajaDelDia(out int intAcj);
            clsCierreCaja objCierre = Ayuda.funIniciarCierre(objCaja, intAcj);
            Assert.True(objCierre.CCH_ID > 0);
            int intEfectivo = Ayuda.funContar(objCierre, Ayuda.EFECTIVO, 115m);
            int intSobra = Ayuda.funContar(objCierre, Ayuda.EFECTIVO, 40m);
            // Both lines come back in insertion order, each with its own id.
            Assert.Equal(new[] { intEfectivo, intSobra }, clsCierreCajero.funSelectCierreCajero(objCierre.CCH_ID, Ayuda.EMP).Select(l => l.CCJ_ID));

            clsCierreCajero objLinea = clsCierreCajero.funSelectDetalleCierreCajero(intSobra, Ayuda.EMP);
            Assert.Equal(40m, objLinea.CCJ_MONTO);
            Assert.Equal(Ayuda.EFECTIVO, objLinea.CCJ_TPA_ID);
            Assert.Equal(objCaja.CAJ_USUARIO_CREA, objLinea.CCJ_USUARIO_CREA);

            // a deleted line no longer counts
            Assert.Equal(1, clsCierreCajero.funEliminarDetalleCajero(intSobra, Ayuda.EMP, "SUPERVISOR"));
            Assert.Single(clsCierreCajero.funSelectCierreCajero(objCierre.CCH_ID, Ayuda.EMP));
            // With the 40 line deleted, only the 115 remains, and 115 − 115 gives a difference of
            // 0.
            Assert.Equal(0m, clsCierreCaja.funCierreCaja(objCierre));
        }

        [Fact]
        public void CierreConfirmadoYLeido()
        {
            clsCaja objCaja = Ayuda.funCajaDelDia(out int intAcj);
            // A card invoice of 50 adds to the expected card total but not to the expected cash.
            Ayuda.funDocumento(intAcj, Ayuda.FACTURA, Ayuda.funUnico("F"), Ayuda.TARJETA, 50m);
            clsCierreCaja objConsulta = new clsCierreCaja(objCaja);
            Assert.Equal(intAcj, clsCierreCaja.funSelectScalar(objConsulta, "SELECT APERTURA"));
            clsCierreCaja objSinCierre = clsCierreCaja.funSelectCierre(objCaja);
            // Before a closing exists, the read gives CCH_ID 0 but still carries the open opening
            // with its amount of 100.
            Assert.Equal(0, objSinCierre.CCH_ID);
            Assert.Equal(intAcj, objSinCierre.objAperturaCaja.ACJ_ID);
            Assert.Equal(100m, objSinCierre.objAperturaCaja.CMV_MONTO);

            clsCierreCaja objCierre = Ayuda.funIniciarCierre(objCaja, intAcj);
            Ayuda.funContar(objCierre, Ayuda.EFECTIVO, 110m);
            Ayuda.funContar(objCierre, Ayuda.TARJETA, 50m);
            clsCierreCaja objEnCurso = clsCierreCaja.funSelectCierre(objCaja);
            Assert.Equal(objCierre.CCH_ID, objEnCurso.CCH_ID);
            Assert.Equal(2, objEnCurso.objCierreCajero.Count);
            Assert.Equal(objCaja.CAJ_HOST, objEnCurso.objCaja.CAJ_HOST);

            // Counted cash 110 − expected 115 = −5. Once confirmed, the register reads as closed
            // and no open opening is found (0).
            Assert.Equal(-5m, clsCierreCaja.funCierreCaja(objCierre));
            Assert.Equal("CERRADA", clsCaja.funSelectEstadoCaja(objCaja));
            Assert.Equal(0, clsCierreCaja.funSelectScalar(objConsulta, "SELECT APERTURA"));
            Assert.Equal(1, clsCierreCaja.funSelectEstadoCierre(objCierre.CCH_ID, Ayuda.EMP));

            clsCierreCaja objPorId = clsCierreCaja.funSelectCierreById(objCierre.CCH_ID, Ayuda.EMP, objCaja.CAJ_ID);
            Assert.Equal(1, objPorId.CCH_SECUENCIA);
            Assert.Equal(2, objPorId.objCierreCajero.Count);
            // The opening's modifier is the closing user, set when the closing was confirmed.
            Assert.Equal(objCaja.CAJ_USUARIO_CREA, objPorId.objAperturaCaja.ACJ_USUARIO_MODIFICA);
            clsCierreCaja objRep = clsCierreCaja.funSelectCierreByIdRep(objCierre.CCH_ID, Ayuda.EMP, objCaja.CAJ_ID);
            // The closing amount sums all counted lines, 110 cash + 50 card = 160. Balance type 1
            // goes with the −5 shortfall.
            Assert.Equal(160m, objRep.CCH_MONTO);
            Assert.Equal(1, objRep.CCH_TIPO_CUADRE);
            clsCierreCaja objEfectivo = clsCierreCaja.funCierreEfectivo(objCierre.CCH_ID, Ayuda.EMP);
            Assert.Equal(110m, objEfectivo.EFECTIVO_CAJERO);
            // Cash counted is 110 against 115 expected; the card invoice is left out of the
            // expected cash.
            Assert.Equal(115m, objEfectivo.EFECTIVO_SISTEMA);
        }

        /// <summary>
        /// Each row gives counted cash, the expected difference from 115, and the balance type: 0
        /// for a surplus, 1 for a shortfall, 2 for an exact count. For example, 121.5 − 115 = 6.5
        /// gives type 0.
        /// </summary>
        [Theory]
        [InlineData(115, 0, 2)]
        [InlineData(110, -5, 1)]
        [InlineData(121.5, 6.5, 0)]
        public void CuadreSegunLaDiferencia(decimal decContado, decimal decDiferencia, int intTipoCuadre)
        {
            clsCaja objCaja = Ayuda.funCajaDelDia(out int intAcj);
            clsCierreCaja objCierre = Ayuda.funIniciarCierre(objCaja, intAcj);
            Ayuda.funContar(objCierre, Ayuda.EFECTIVO, decContado);
            Assert.Equal(decDiferencia, clsCierreCaja.funCierreCaja(objCierre));
            // The register id passed here is 0, yet the closing is still found by its own id.
            Assert.Equal(intTipoCuadre, clsCierreCaja.funSelectCierreByIdRep(objCierre.CCH_ID, Ayuda.EMP, 0).CCH_TIPO_CUADRE);
        }

        [Fact]
        public void CierreNoEncontrado()
        {
            clsCierreCaja objCierre = clsCierreCaja.funSelectCierreById(-1, Ayuda.EMP, 0);
            Assert.Equal(0, objCierre.CCH_ID);
            // An unknown closing comes back with id 0 and no count list. A new register with no
            // opening has no closing either.
            Assert.Null(objCierre.objCierreCajero);
            Assert.Equal(0, clsCierreCaja.funSelectCierre(Ayuda.funCajaNueva()).CCH_ID);
        }

        [Fact]
        public void MotivoCuadreYEstadoDelCierre()
        {
            clsCaja objCaja = Ayuda.funCajaDelDia(out int intAcj);
            clsCierreCaja objCierre = Ayuda.funIniciarCierre(objCaja, intAcj);
            objCierre.CCH_MOTIVO = "FALTO CAMBIO"; objCierre.CCH_TIPO_CUADRE = 1; objCierre.CCH_MONTO = 99.5m; objCierre.CCH_ESTADO = 1; objCierre.CCH_USUARIO = "SUPERVISOR";
            // The manual update stores motive, amount, balance type and state as given, with no
            // recomputation; the amount 99.5 reads back unchanged.
            Assert.Equal(1, clsCierreCaja.funUpdateCierre(objCierre, Ayuda.EMP));
            clsCierreCaja objRep = clsCierreCaja.funSelectCierreByIdRep(objCierre.CCH_ID, Ayuda.EMP, objCaja.CAJ_ID);
            Assert.Equal(99.5m, objRep.CCH_MONTO);
            Assert.Equal(1, objRep.CCH_TIPO_CUADRE);
            Assert.Equal(1, clsCierreCaja.funSelectEstadoCierre(objCierre.CCH_ID, Ayuda.EMP));
        }

        [Fact]
        public void CierreDelAdministrador()
        {
            clsCaja objCaja = Ayuda.funCajaDelDia(out int intAcj);
            // The administrator closes the open opening in one call, with no count, and gets back
            // the new closing's id. With no open opening left, the distributor variant returns 0.
            int intCch = clsCierreCaja.funCierreCajaAdmin(objCaja);
            Assert.True(intCch > 0);
            Assert.Equal("CERRADA", clsCaja.funSelectEstadoCaja(objCaja));
            Assert.Equal(1, clsCierreCaja.funSelectEstadoCierre(intCch, Ayuda.EMP));
            Assert.Equal(0, clsCierreCaja.funCierreCajaAdminDistrib(objCaja));

            // the distributor's name confirms the closing in progress of the open opening
            int intAcj2 = Ayuda.funAbrir(objCaja, 10m);
            clsCierreCaja objCierre = Ayuda.funIniciarCierre(objCaja, intAcj2);
            Ayuda.funContar(objCierre, Ayuda.EFECTIVO, 10m);
            Assert.Equal(objCierre.CCH_ID, clsCierreCaja.funCierreCajaAdminDistrib(objCaja));
            clsCierreCaja objRep = clsCierreCaja.funSelectCierreByIdRep(objCierre.CCH_ID, Ayuda.EMP, objCaja.CAJ_ID);
            Assert.Equal(2, objRep.CCH_SECUENCIA);
            Assert.Equal(2, objRep.CCH_TIPO_CUADRE);
        }

        [Fact]
        public void CierreDelDistribuidor()
        {
            clsCaja objCaja = Ayuda.funCajaDelDia(out int intAcj);
            clsCierreCaja objCierre = Ayuda.funIniciarCierre(objCaja, intAcj);
            // No authorized distributor closing exists yet, so the last-date query gives an empty
            // string.
            Assert.Equal("", clsCierreCaja.funSelectUltCierreDis(Ayuda.EMP, objCaja.CAJ_ID));
            // Passing a balance type (1, shortfall of 5) routes the line to the distributor
            // insert.
            Assert.True(Ayuda.funContar(objCierre, Ayuda.EFECTIVO, 110m, 1, -5m) > 0);
            // The log call reads the company and change text from the closing object, so both are
            // set first.
            objCierre.Emp_id = Ayuda.EMP; objCierre.CCJ_CAMBIO_LOG = "MONTO 115 A 110";
            Assert.True(clsCierreCajero.funInsertCierreCajeroDisLog(objCierre) > 0);
            clsCierreCaja.funCierreCaja(objCierre);

            objCierre.CCH_USUARIO = "SUPERVISOR"; objCierre.CCH_MOTIVO = "AUTORIZADO";
            // Authorizing uses the supervisor and motive set on the object and moves the closing
            // to state 2. After that, the distributor's last-closing date is today.
            Assert.Equal(1, clsCierreCaja.funAutorizarCierreDis(objCierre, Ayuda.EMP));
            Assert.Equal(2, clsCierreCaja.funSelectEstadoCierre(objCierre.CCH_ID, Ayuda.EMP));
            clsCierreCaja objDatos = clsCierreCaja.funSelectdatosCierreDis(objCierre.CCH_ID, Ayuda.EMP);
            Assert.Equal(objCaja.CAJ_ID, objDatos.CAJAID);
            Assert.Equal(1, objDatos.CCH_SECUENCIA);
            Assert.Equal(DateTime.Today, DateTime.Parse(clsCierreCaja.funSelectUltCierreDis(Ayuda.EMP, objCaja.CAJ_ID)).Date);
        }

        [Fact]
        public void ReversoDelCierre()
        {
            clsCaja objCaja = Ayuda.funCajaDelDia(out int intAcj);
            int intCch = clsCierreCaja.funCierreCajaAdmin(objCaja);
            // The reversal works from CCH_ID alone, marks the closing as 3 and leaves the register
            // open again.
            Assert.Equal(1, new clsCierreCaja { CCH_ID = intCch }.funReversoCierreSistema());
            Assert.Equal(3, clsCierreCaja.funSelectEstadoCierre(intCch, Ayuda.EMP));
            Assert.Equal("ABIERTA", clsCaja.funSelectEstadoCaja(objCaja));
        }

        [Fact]
        public void FechasDeCierre()
        {
            clsCaja objCaja = Ayuda.funCajaDelDia(out int intAcj);
            // While the opening is still open, the closing-date query returns today and the
            // last-closing query is empty. Closing the opening swaps the two.
            Assert.Equal("", clsCierreCaja.funSelectUltCierre(Ayuda.EMP, objCaja.CAJ_ID));
            Assert.Equal(DateTime.Today, DateTime.Parse(clsCierreCaja.funSelectFechaCierre(Ayuda.EMP, objCaja.CAJ_ID)).Date);
            clsCierreCaja.funCierreCajaAdmin(objCaja);
            Assert.Equal("", clsCierreCaja.funSelectFechaCierre(Ayuda.EMP, objCaja.CAJ_ID));
            Assert.Equal(DateTime.Today, DateTime.Parse(clsCierreCaja.funSelectUltCierre(Ayuda.EMP, objCaja.CAJ_ID)).Date);
        }
    }
}

/*
 * Checks opening, movements and cash totals of a cash box against the database through the
 * library. Each test starts from a cash box it creates itself, so the tests do not depend on each
 * other's data. The values asserted here are the markers and totals the library is expected to
 * give.
 */
using System.Linq;
using CajaLogica;
using Xunit;

namespace CajaLogica.Tests
{
    public class AperturaTests
    {
        [Fact]
        public void AperturaDeCajaYUltimoCierreDelHost()
        {
            clsCaja objCaja = Ayuda.funCajaNueva();
            // A cash box that was never opened still resolves by its host. The test expects -1 as
            // CCH_ID and 0 as the sequence of its last closing.
            clsAperturaCaja objNunca = clsAperturaCaja.funSelectCajaApertura(objCaja);
            Assert.Equal(objCaja.CAJ_ID, objNunca.CAJ_ID);
            Assert.Equal(-1, objNunca.objCierre.CCH_ID);
            Assert.Equal(0, objNunca.objCierre.CCH_SECUENCIA);

            Assert.True(Ayuda.funAbrir(objCaja, 100m) > 0);
            Assert.Equal("ABIERTA", clsCaja.funSelectEstadoCaja(objCaja));
            clsAperturaCaja objAbierta = clsAperturaCaja.funSelectCajaApertura(objCaja);
            // Once the cash box is open, the same lookup reports -2 as CCH_ID, which sets it apart
            // from the -1 of a box that was never opened.
            Assert.Equal(-2, objAbierta.objCierre.CCH_ID);
            Assert.Equal("CAJA PRUEBA", objAbierta.objCaja.CAJ_DESCRIPCION);
        }

        [Fact]
        public void SegundaAperturaDeCajaAbiertaDaCeroYNoEscribe()
        {
            clsCaja objCaja = Ayuda.funCajaNueva();
            Ayuda.funAbrir(objCaja, 100m);
            // A second opening of a box that is already open returns 0. The single movement left
            // is the APERTURA of the first opening, so the second one wrote nothing.
            Assert.Equal(0, Ayuda.funAbrir(objCaja, 50m));
            Assert.Single(clsMovimientoCaja.funSelectCajaMovimientos(objCaja));
        }

        [Fact]
        public void HostDesconocidoDaObjetoVacio()
        {
            // A host with no cash box gives an object whose cash box and closing are both null,
            // rather than an exception.
            clsAperturaCaja objApertura = clsAperturaCaja.funSelectCajaApertura(new clsCaja { EMP_ID = Ayuda.EMP, CAJ_HOST = Ayuda.funUnico("NADIE-") });
            Assert.Null(objApertura.objCaja);
            Assert.Null(objApertura.objCierre);
        }

        [Fact]
        public void MovimientosDeCaja()
        {
            clsCaja objCaja = Ayuda.funCajaNueva();
            int intAcj = Ayuda.funAbrir(objCaja, 100m);
            int intIngreso = Ayuda.funMovimiento(intAcj, "INGRESO", 20m, objCaja.CAJ_USUARIO_CREA);
            int intEgreso = Ayuda.funMovimiento(intAcj, "EGRESO", 5m, objCaja.CAJ_USUARIO_CREA);
            // Movement ids grow in insert order, so the EGRESO inserted second has the larger id.
            Assert.True(intEgreso > intIngreso);

            Assert.Equal(1, clsMovimientoCaja.funUpdate(new clsMovimientoCaja { CMV_ID = intIngreso, CMV_MONTO = 25m, CMV_TIPO_MOV_CJ = "INGRESO", CMV_TIPO_MOTIVOS = "CAMBIO", CMV_DESCRIPCION = "CORREGIDO", CMV_USUARIO_CREA = "SUPERVISOR" }, Ayuda.EMP));
            Assert.Equal(1, clsMovimientoCaja.funUpdateEstado(new clsMovimientoCaja { CMV_ID = intEgreso, CMV_ESTADO = 0, CMV_USUARIO_CREA = "SUPERVISOR" }, Ayuda.EMP));

            var lstMovimientos = clsMovimientoCaja.funSelectCajaMovimientos(objCaja);
            // The opening is listed first as an APERTURA movement, and the others follow in insert
            // order. The annulled EGRESO is still listed, with CMV_ESTADO 0.
            Assert.Equal(new[] { "APERTURA", "INGRESO", "EGRESO" }, lstMovimientos.Select(m => m.CMV_TIPO_MOV_CJ));
            clsMovimientoCaja objIngreso = lstMovimientos[1];
            Assert.Equal(intAcj, objIngreso.ACJ_ID);
            Assert.Equal(25m, objIngreso.CMV_MONTO);
            Assert.Equal("CORREGIDO", objIngreso.CMV_DESCRIPCION);
            Assert.Equal("CAMBIO", objIngreso.CMV_TIPO_MOTIVOS);
            // The user passed in CMV_USUARIO_CREA to funUpdate is recorded as
            // CMV_USUARIO_MODIFICA.
            Assert.Equal("SUPERVISOR", objIngreso.CMV_USUARIO_MODIFICA);
            Assert.Equal(0, lstMovimientos[2].CMV_ESTADO);
        }

        [Fact]
        public void EfectivoActualEnLaCaja()
        {
            clsCaja objCaja = Ayuda.funCajaNueva();
            string strUsuario = objCaja.CAJ_USUARIO_CREA;
            // A user with no open cash box has 0 in cash.
            Assert.Equal(0m, clsCaja.funEfectivoActual(Ayuda.EMP, strUsuario));

            int intAcj = Ayuda.funAbrir(objCaja, 100m);
            int intIngreso = Ayuda.funMovimiento(intAcj, "INGRESO", 20m, strUsuario);
            Ayuda.funMovimiento(intAcj, "EGRESO", 5m, strUsuario);
            Ayuda.funDocumento(intAcj, Ayuda.FACTURA, Ayuda.funUnico("F"), Ayuda.EFECTIVO, 30m);
            Ayuda.funDocumento(intAcj, Ayuda.FACTURA, Ayuda.funUnico("F"), Ayuda.TARJETA, 50m);
            // 100 + 20 - 5 + 30 in cash; the card payment is not cash; the user is sent upper-cased
            Assert.Equal(145m, clsCaja.funEfectivoActual(Ayuda.EMP, strUsuario.ToLower()));

            clsMovimientoCaja.funUpdateEstado(new clsMovimientoCaja { CMV_ID = intIngreso, CMV_ESTADO = 0, CMV_USUARIO_CREA = strUsuario }, Ayuda.EMP);
            // Annulling the INGRESO of 20 takes it out of the total: 145 - 20 = 125.
            Assert.Equal(125m, clsCaja.funEfectivoActual(Ayuda.EMP, strUsuario));
        }
    }
}

/*
 * Checks the payment and closing reports against a single day built once by DiaCerrado and shared
 * by every test in ReporteTests. Expected cash that day is 115 from the register plus 30 and 10 in
 * cash sales, which is 155; the distributor counted 150, so the difference is −5 and the closing
 * amount is 150 + 50 + 15 = 215. Tests that need other data (a second register with a pending
 * closing, or a register still open for the pre-closing) build their own register, so the shared
 * day stays as it was. Balance type 1 shows as "FALTANTE" and 2 as "CUADRADO".
 */
using System;
using System.Data;
using System.Linq;
using CajaLogica;
using Xunit;

namespace CajaLogica.Tests
{
    /// <summary>
    /// One closed day: opening 100, INGRESO 20, EGRESO 5; invoices paid 30 in cash and 50 by card
    /// (VISA, payment later modified), receipts paid 10 in cash and 15 by cheque; distributor
    /// count of cash 150 (short by 5), card 50 and cheque 15; authorized by SUPERVISOR.
    /// </summary>
    public class DiaCerrado
    {
        public clsCaja objCaja;
        /// <summary>
        /// The closing's id, the cash invoice's id and the card invoice's id, used by the tests to
        /// pick rows out of the reports.
        /// </summary>
        public int intCch, intFactura, intTarjeta;
        /// <summary>
        /// The card invoice's reference, the one payment later modified by SUPERVISOR; the payment
        /// tests look it up by this value.
        /// </summary>
        public string strTarjeta = Ayuda.funUnico("F");
        /// <summary>
        /// The value returned by funCierreCaja, expected to be 150 − 155 = −5.
        /// </summary>
        public decimal decDiferencia;

        public DiaCerrado()
        {
            objCaja = Ayuda.funCajaDelDia(out int intAcj);
            intFactura = Ayuda.funDocumento(intAcj, Ayuda.FACTURA, Ayuda.funUnico("F"), Ayuda.EFECTIVO, 30m);
            intTarjeta = Ayuda.funDocumento(intAcj, Ayuda.FACTURA, strTarjeta, Ayuda.TARJETA, 50m, "VISA", "SUPERVISOR");
            Ayuda.funDocumento(intAcj, Ayuda.RECIBO, Ayuda.funUnico("R"), Ayuda.EFECTIVO, 10m);
            Ayuda.funDocumento(intAcj, Ayuda.RECIBO, Ayuda.funUnico("R"), Ayuda.CHEQUE, 15m);
            clsCierreCaja objCierre = Ayuda.funIniciarCierre(objCaja, intAcj);
            // The three counts go in as distributor lines, so the distributor reports list them
            // with their balance types.
            Ayuda.funContar(objCierre, Ayuda.EFECTIVO, 150m, 1, -5m);
            Ayuda.funContar(objCierre, Ayuda.TARJETA, 50m, 2, 0m);
            Ayuda.funContar(objCierre, Ayuda.CHEQUE, 15m, 2, 0m);
            decDiferencia = clsCierreCaja.funCierreCaja(objCierre);
            objCierre.CCH_USUARIO = "SUPERVISOR"; objCierre.CCH_MOTIVO = "FALTA CAMBIO";
            // Authorization sets the supervisor and the motive "FALTA CAMBIO", which the header
            // and motive queries read back.
            clsCierreCaja.funAutorizarCierreDis(objCierre, Ayuda.EMP);
            intCch = objCierre.CCH_ID;
        }
    }

    /// <summary>
    /// xUnit builds DiaCerrado once for this class and hands the same instance to every test, so no
    /// test here may change its rows.
    /// </summary>
    public class ReporteTests : IClassFixture<DiaCerrado>
    {
        private readonly DiaCerrado objDia;
        /// <summary>
        /// The day's date, used as both ends of the date filters so that only today's rows are in
        /// range.
        /// </summary>
        private readonly DateTime datHoy = DateTime.Today;

        public ReporteTests(DiaCerrado objDia)
        {
            this.objDia = objDia;
        }

        [Fact]
        public void ConsultaDePagos()
        {
            Assert.Equal(-5m, objDia.decDiferencia);
            string strHoy = datHoy.ToString("yyyy-MM-dd");
            // The filter "0" with blank brand and reference returns every payment in the date
            // range.
            DataRow[] arrTodos = clsFormaPago.funSelectPagosDocumentos("0", "", "", strHoy, strHoy).Select();
            Assert.Contains(arrTodos, r => (string)r["DOC_DOCUMENTO_REFERENCIA"] == objDia.strTarjeta);
            DataTable dtUno = clsFormaPago.funSelectPagosDocumentos("2", "VISA", objDia.strTarjeta, strHoy, strHoy);
            Assert.Equal(1, dtUno.Rows.Count);
            Assert.Equal("TARJETA", dtUno.Rows[0]["TPA_NOMBRE"]);
            Assert.Equal(50m, dtUno.Rows[0]["FPA_VALOR"]);
            // Filtering by type 1 (cash) with the card invoice's reference finds nothing, even
            // with no dates.
            Assert.Equal(0, clsFormaPago.funSelectPagosDocumentos("1", "", objDia.strTarjeta, "", "").Rows.Count);

            DataTable dtDocumento = clsFormaPago.funSelectPagosDocumento(objDia.intFactura);
            Assert.Equal("EFECTIVO", dtDocumento.Rows.Cast<DataRow>().Single()["TPA_NOMBRE"]);
            // Exactly one payment of this creator's documents was modified, the card one, so the
            // modification report has a single row.
            DataRow objModificado = clsFormaPago.funSelectReporteModificacion(Ayuda.EMP, objDia.objCaja.CAJ_USUARIO_CREA, "", 0, strHoy, strHoy).Rows.Cast<DataRow>().Single();
            Assert.Equal("SUPERVISOR", objModificado["FPA_USUARIO_MODIFICA"]);
            Assert.Equal(new[] { "EFECTIVO", "TARJETA", "CHEQUE" }, clsFormaPago.funSelectFormasdePago(Ayuda.EMP).Rows.Cast<DataRow>().Select(r => (string)r["TPA_NOMBRE"]));
        }

        [Fact]
        public void SelectoresYCabeceraDelCierre()
        {
            clsCaja objConsulta = new clsCaja { EMP_ID = Ayuda.EMP, CAJ_ID = objDia.objCaja.CAJ_ID, CAJ_FECHA_CREA = datHoy };
            Assert.Equal(new[] { objDia.intCch }, clsReporteCaja.funSelectCierreCombo(objConsulta).Select(c => c.CCH_ID));
            // The shared closing is authorized, so it is not pending. The register made below has
            // a closing that is started but not confirmed, so it is.
            Assert.Empty(clsReporteCaja.funSelectCierreComboPendientes(objConsulta));
            clsCaja objOtra = Ayuda.funCajaDelDia(out int intAcj);
            int intPendiente = Ayuda.funIniciarCierre(objOtra, intAcj).CCH_ID;
            objOtra.CAJ_FECHA_CREA = datHoy;
            Assert.Equal(new[] { intPendiente }, clsReporteCaja.funSelectCierreComboPendientes(objOtra).Select(c => c.CCH_ID));

            Assert.Equal("FALTA CAMBIO", clsReporteCaja.funSelectCierreMotivo(objDia.objCaja, objDia.intCch));
            clsCierreCaja objCabecera = clsReporteCaja.funSelectCierreCabecera(objDia.intCch, Ayuda.EMP);
            Assert.Equal("SUPERVISOR", objCabecera.CCH_USUARIO);
            Assert.Equal(objDia.objCaja.CAJ_USUARIO_CREA, objCabecera.CCH_USUARIO_CREA);
            // The header's amount is the sum of the distributor's counted lines, 150 + 50 + 15 =
            // 215.
            Assert.Equal(215m, objCabecera.CCH_MONTO);
            Assert.Equal(1, objCabecera.CCH_TIPO_CUADRE);
            Assert.Equal(1, objCabecera.CCH_SECUENCIA);
            var lstUsuarios = clsReporteCaja.funSelectUsuariosCaja(Ayuda.EMP, null);
            Assert.Equal("TODOS", lstUsuarios[0].texto);
            Assert.Contains(lstUsuarios, u => u.valor == objDia.objCaja.CAJ_USUARIO_CREA);
        }

        [Fact]
        public void ReporteDelCierre()
        {
            var lstDetalle = clsReporteCaja.funSelectCierre(objDia.intCch, Ayuda.EMP, "DETALLE", "", "");
            // System rows list only the invoices (cash 30, card 50), followed by the cashier's
            // counted lines sorted by payment name. Receipts appear only in the "RECIBO" query.
            Assert.Equal(new[] { "SISTEMA EFECTIVO FACTURA 30.00", "SISTEMA TARJETA FACTURA 50.00", "CAJERO CHEQUE  15.00", "CAJERO EFECTIVO  150.00", "CAJERO TARJETA  50.00" },
                lstDetalle.Select(r => $"{r.Tipo} {r.TPA} {r.TPD} {r.Monto:0.00}"));
            Assert.All(clsReporteCaja.funSelectCierre(objDia.intCch, Ayuda.EMP, "DETALLE", "", "2"), r => Assert.Equal("TARJETA", r.TPA));
            Assert.Equal(new[] { "RECIBO CHEQUE 15.00", "RECIBO EFECTIVO 10.00" },
                clsReporteCaja.funSelectCierre(objDia.intCch, Ayuda.EMP, "RECIBO", "", "").Select(r => $"{r.Tipo} {r.TPA} {r.Monto:0.00}"));
            // Among the receipts, only the cheque one shows in "RECIBO_OTROS_PAGOS", with a count
            // of 1.
            clsReporteCaja objOtros = clsReporteCaja.funSelectCierre(objDia.intCch, Ayuda.EMP, "RECIBO_OTROS_PAGOS", "", "").Single();
            Assert.Equal("CHEQUE", objOtros.TPA);
            Assert.Equal(1, objOtros.Cantidad);
            // The totals are cash, card and cheque in that order; cash is 115 + 30 + 10 = 155.
            Assert.Equal(new[] { 155m, 50m, 15m }, clsReporteCaja.funSelectMontoTotalVentas(Ayuda.EMP, objDia.intCch));
        }

        [Fact]
        public void ReporteDelCierreDelDistribuidor()
        {
            var lstLineas = clsReporteCaja.funSelectCierreDis(objDia.intCch, Ayuda.EMP, "DETALLE DIS", "", "");
            Assert.Equal(new[] { "EFECTIVO 150.00 1 -5.00", "TARJETA 50.00 2 0.00", "CHEQUE 15.00 2 0.00" },
                lstLineas.Select(r => $"{r.TPA_NOMBRE} {r.CCJ_MONTO:0.00} {r.CCJ_TIPO_CUADRE} {r.CCJ_CUADRE_VALOR:0.00}"));
            // The day has two invoices; the two receipts are not counted.
            Assert.Equal(2, clsReporteCaja.funSelectConteoFacDis(objDia.intCch, Ayuda.EMP, "CONTEO FACTURAS DIS").Single().Cantidad);
        }

        [Fact]
        public void DetalleDeDocumentos()
        {
            var lstTodos = clsReporteCaja.funSelectDetalleDocumento(objDia.intCch, Ayuda.EMP, "", "", objDia.objCaja.CAJ_ID, "0", datHoy, datHoy);
            Assert.Equal(4, lstTodos.Count);
            // Each document row carries the closing's balance type, a shortfall here, not a type
            // of its own.
            Assert.All(lstTodos, r => Assert.Equal("FALTANTE", r.Tipo));
            clsReporteCaja objTarjeta = lstTodos.Single(r => r.Referencia == objDia.strTarjeta);
            Assert.Equal("TARJETA 50 CLIENTE PRUEBA BANCO DEL PACIFICO 1", $"{objTarjeta.TPA} {objTarjeta.Monto:0} {objTarjeta.NombreCliente} {objTarjeta.NombreBanco} {objTarjeta.Secuencia}");
            Assert.Equal(2, clsReporteCaja.funSelectDetalleDocumento(objDia.intCch, Ayuda.EMP, "2", "", objDia.objCaja.CAJ_ID, "0", datHoy, null).Count);
            // no start date: no lower bound
            Assert.Equal(4, clsReporteCaja.funSelectDetalleDocumento(objDia.intCch, Ayuda.EMP, "", "", objDia.objCaja.CAJ_ID, "0", null, datHoy).Count);
        }

        [Fact]
        public void ResumenesDeCierres()
        {
            int intCaja = objDia.objCaja.CAJ_ID;
            // Balance types "0,1,2" cover the closing. Its cash counted is 150 against 155
            // invoiced, which gives −5. Asking only for type "2" finds nothing, because the
            // closing is type 1.
            clsReporteCaja objResumen = clsReporteCaja.funSelectResumen(Ayuda.EMP, intCaja, null, "0,1,2", datHoy, datHoy).Single();
            Assert.Equal("215.00 -5.00 150.00 155.00 FALTANTE SUPERVISOR", $"{objResumen.Monto:0.00} {objResumen.Diferencia:0.00} {objResumen.EfectivoCajero:0.00} {objResumen.EfectivoFacturado:0.00} {objResumen.Tipo} {objResumen.Autorizado}");
            Assert.Empty(clsReporteCaja.funSelectResumen(Ayuda.EMP, intCaja, null, "2", datHoy, datHoy));

            // the balance-type digits choose the lines: none sent gives all
            Assert.Equal(3, clsReporteCaja.funSelectResumenDis(Ayuda.EMP, intCaja, null, "", datHoy, datHoy).Count);
            // A null company still finds the line. Type "1" keeps only the cash line, the only
            // short one.
            clsReporteCaja objFaltante = clsReporteCaja.funSelectResumenDis(null, intCaja, null, "1", datHoy, datHoy).Single();
            Assert.Equal("EFECTIVO FALTANTE 150 155", $"{objFaltante.TPA} {objFaltante.Tipo} {objFaltante.EfectivoCajero:0} {objFaltante.EfectivoFacturado:0}");
            Assert.Equal(new[] { "TARJETA", "CHEQUE" }, clsReporteCaja.funSelectResumenDis(Ayuda.EMP, intCaja, null, "0,2", datHoy, datHoy).Select(r => r.TPA));
            // Lines are grouped by balance type: card and cheque are exact (0 in total), and cash
            // is short by 5.
            Assert.Equal(new[] { "CUADRADO 0", "FALTANTE -5" },
                clsReporteCaja.funSelectResumenAgrDis(Ayuda.EMP, intCaja, objDia.objCaja.CAJ_USUARIO_CREA, "0,1,2", datHoy, datHoy).Select(r => $"{r.Tipo} {r.Monto:0}"));
        }

        [Fact]
        public void DetalleDeMovimientos()
        {
            var lstTodos = clsReporteCaja.funSelectDetalleMovimiento(Ayuda.EMP, objDia.objCaja.CAJ_ID, "0", datHoy, datHoy, "");
            // The opening shows as an "APERTURA" row next to the movements, all in sequence 1.
            Assert.Equal(new[] { "APERTURA 100 1", "INGRESO 20 1", "EGRESO 5 1" }, lstTodos.Select(r => $"{r.Tipo} {r.Monto:0} {r.Secuencia}"));
            // A null movement filter with the type "EGRESO" returns only the 5 taken out.
            Assert.Equal(5m, clsReporteCaja.funSelectDetalleMovimiento(Ayuda.EMP, objDia.objCaja.CAJ_ID, null, datHoy, datHoy, "EGRESO").Single().Monto);
        }

        [Fact]
        public void PreCierre()
        {
            clsCaja objCaja = Ayuda.funCajaDelDia(out int intAcj);
            Ayuda.funDocumento(intAcj, Ayuda.FACTURA, Ayuda.funUnico("F"), Ayuda.TARJETA, 50m, "VISA");
            Ayuda.funDocumento(intAcj, Ayuda.FACTURA, Ayuda.funUnico("F"), Ayuda.EFECTIVO, 30m);
            // The pre-closing of a register that is still open has expected cash 115 + 30 = 145
            // and card 50, and cheque is listed at 0 even with no cheque payments.
            Assert.Equal(new[] { "EFECTIVO 145", "TARJETA 50", "CHEQUE 0" }, clsReporteCaja.funSelectPreCierre(objCaja.CAJ_ID, Ayuda.EMP).Select(r => $"{r.TPA} {r.Monto:0}"));
            Assert.Equal(2, clsReporteCaja.funSelectPreCierreDetallado(objCaja.CAJ_ID, 0, "", "", datHoy).Count);
            // Filtering by bank, card brand and payment type 2 narrows the two documents down to
            // the card invoice.
            clsReporteCaja objTarjeta = clsReporteCaja.funSelectPreCierreDetallado(objCaja.CAJ_ID, Ayuda.BANCO, "VISA", "2", datHoy).Single();
            Assert.Equal("TARJETA FACTURA 50 BANCO DEL PACIFICO", $"{objTarjeta.TPA} {objTarjeta.TPD} {objTarjeta.Monto:0} {objTarjeta.NombreBanco}");
        }
    }
}

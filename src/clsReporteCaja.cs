/*
 * Reads cash-register closing reports from the point-of-sale database by calling the one stored
 * procedure named in strSP, where the @varSentencia string picks the query. Each public funSelect
 * method builds a SqlParameter array and opens a reader through SqlData.Reader on
 * Constantes.BDD_PUNTO_VENTA. It then turns each row into an object through a matching funMake
 * method. clsReporteCaja is both the row shape for most report lists and the holder of these
 * static helpers; the mappers fill different subsets of its properties, so a list has meaningful
 * values only in the fields its mapper sets. Other calls return clsCierreCaja, clsUsuario or plain
 * decimals, and no state is kept between calls beyond the constant procedure name.
 */
using Datos;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace CajaLogica
{
    /// <summary>
    /// Instances are plain report rows, and no static member reads or changes instance state. Every
    /// mapper starts from a new object, so fields it does not set keep their defaults of null
    /// strings and zero numbers.
    /// </summary>
    public class clsReporteCaja
    {
        /// <summary>
        /// Filled from different columns depending on the mapper: TIPO in funMake, funMakeResumen
        /// and funMakeDetalleMovimiento; CUADRE in funMakeDetalleDocumento; NOVEDAD in
        /// funMakeResumenDis and funMakeResumenAgrDis.
        /// </summary>
        public string Tipo { get; set; }
        /// <summary>
        /// Holds the TPA column in funMake, funMakePreCierre and funMakePrecierreDet, TPA_NOMBRE in
        /// funMakeDetalleDocumento and FORMAPAGO in funMakeResumenDis.
        /// </summary>
        public string TPA { get; set; }
        public string TPD { get; set; }
        /// <summary>
        /// Mapped as 0 when the column is null; the column read is MONTO, CCH_MONTO, CMV_MONTO,
        /// VALOR or Monto, depending on the mapper.
        /// </summary>
        public decimal Monto { get; set; }
        /// <summary>
        /// Kept as text. funMakeResumen and funMakeResumenDis store only the short date part,
        /// funMakeDetalleMovimiento stores the full date and time, and funMakeDetalleDocumento and
        /// funMakePrecierreDet convert the column straight to a string.
        /// </summary>
        public string Fecha { get; set; }
        public string Monto_DESC { get; set; }
        public string Motivo { get; set; }
        public int TipoCuadre { get; set; }
        public decimal ValorCuadre { get; set; }
        public int IDMOV { get; set; }
        public string Sucursal { get; set; }
        public string Usuario { get; set; }
        public string Caja { get; set; }
        /// <summary>
        /// Filled from CCH_SECUENCIA, NROCIERRE or SECUENCIA depending on the mapper; 0 when null.
        /// </summary>
        public int Secuencia { get; set; }
        public string Referencia { get; set; }
        public string IdCliente { get; set; }
        public string NombreCliente { get; set; }
        public string NombreBanco { get; set; }
        public string NroDocumento { get; set; }
        /// <summary>
        /// Set from CCH_USUARIO in the summary mappers, separate from Usuario, which comes from
        /// USU_NOMBRE.
        /// </summary>
        public string Autorizado { get; set; }
        /// <summary>
        /// Derived from the same CCH_FECHA value as Fecha, formatted with the short time pattern
        /// instead of the short date pattern.
        /// </summary>
        public string Hora { get; set; }
        /// <summary>
        /// Read from the DIF column as returned by the procedure; it is not computed here from
        /// EfectivoCajero and EfectivoFacturado.
        /// </summary>
        public decimal Diferencia { get; set; }
        /// <summary>
        /// Set from CCJ_MONTO, while EfectivoFacturado below comes from CCL_MONTO.
        /// </summary>
        public decimal EfectivoCajero { get; set; }
        public decimal EfectivoFacturado { get; set; }
        /// <summary>
        /// The CCJ_ fields and TPA_NOMBRE are set only by funMakeDis, from columns of the same
        /// names; the other mappers leave them at zero or null.
        /// </summary>
        public Int64 CCJ_ID { get; set; }
        public int CCJ_TPA_ID { get; set; }
        public string TPA_NOMBRE { get; set; }
        public decimal CCJ_MONTO { get; set; }
        public int CCJ_TIPO_CUADRE { get; set; }
        public decimal CCJ_CUADRE_VALOR { get; set; }

        /// <summary>
        /// Set from CCL_CANTIDAD by funMake when the sentence is RECIBO_OTROS_PAGOS, and from
        /// DOCUMENTOS by funMakeConteoFacDis.
        /// </summary>
        public int Cantidad { get; set; }

        private const string strSP = "prc_ptv_consulta_cajas";

        /// <summary>
        /// Consulta el cierre ple de caja para la combo
        /// </summary>
        public static List<clsCierreCaja> funSelectCierreCombo(clsCaja objConsulta)
        {
            List<clsCierreCaja> datos = new List<clsCierreCaja>();

            // index starts at -1, so each ++index fills the next slot starting from 0.
            SqlParameter[] parameter = new SqlParameter[4];
            int index = -1;

            parameter[++index] = new SqlParameter("@varSentencia", "SELECT CIERRE");
            parameter[++index] = new SqlParameter("@intEmpId", objConsulta.EMP_ID);
            // The passed clsCaja must have EMP_ID, CAJ_FECHA_CREA and CAJ_ID set, since all three
            // are sent as filters.
            parameter[++index] = new SqlParameter("@datFecha", objConsulta.CAJ_FECHA_CREA);
            parameter[++index] = new SqlParameter("@intCajId", objConsulta.CAJ_ID);
            // The using disposes the reader when the loop ends or when a row mapping throws.
            // funMakeCombo turns each row into one clsCierreCaja, in the order the procedure
            // returns them.
            using (var reader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, parameter))
                while (reader.Read())
                    datos.Add(funMakeCombo(reader));
            // An empty result gives an empty list, not null.
            return datos;
        }

        /// <summary>
        /// Consulta los cierres pendientes de caja para la combo
        /// </summary>
        public static List<clsCierreCaja> funSelectCierreComboPendientes(clsCaja objConsulta)
        {
            List<clsCierreCaja> datos = new List<clsCierreCaja>();

            SqlParameter[] parameter = new SqlParameter[4];
            int index = -1;

            // Sends the same parameters as funSelectCierreCombo with only the sentence changed, so
            // both lists share the funMakeCombo row shape.
            parameter[++index] = new SqlParameter("@varSentencia", "SELECT CIERRE PENDIENTES");
            parameter[++index] = new SqlParameter("@intEmpId", objConsulta.EMP_ID);
            parameter[++index] = new SqlParameter("@datFecha", objConsulta.CAJ_FECHA_CREA);
            parameter[++index] = new SqlParameter("@intCajId", objConsulta.CAJ_ID);
            using (var reader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, parameter))
                while (reader.Read())
                    datos.Add(funMakeCombo(reader));
            return datos;
        }

        /// <summary>
        /// Consulta el motivo del cierre de caja
        /// </summary>
        public static string funSelectCierreMotivo(clsCaja objConsulta, int intCierreId)
        {
            SqlParameter[] parameter = new SqlParameter[4];
            int index = -1;

            parameter[++index] = new SqlParameter("@varSentencia", "SELECT MOTIVO");
            parameter[++index] = new SqlParameter("@intEmpId", objConsulta.EMP_ID);
            // Unlike the combo queries, no date is sent here; the closing is picked by
            // @intCierreid together with the company and register ids.
            parameter[++index] = new SqlParameter("@intCierreid", intCierreId);
            parameter[++index] = new SqlParameter("@intCajId", objConsulta.CAJ_ID);

            // The single value from SqlData.Scalar is turned into text with ToString.
            return SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, parameter).ToString();
        }

        /// <summary>
        /// Consulta el monto total de ventas del sistema para el cierre
        /// </summary>
        public static List<decimal> funSelectMontoTotalVentas(int intEmpId, int intCierreId)
        {
            List<decimal> datos = new List<decimal>();

            SqlParameter[] parameter = new SqlParameter[4];
            int index = -1;

            parameter[++index] = new SqlParameter("@varSentencia", "SELECT_TOTAL_SISTEMA_VENTAS");
            parameter[++index] = new SqlParameter("@intEmpId", intEmpId);
            parameter[++index] = new SqlParameter("@intCierreid", intCierreId);

            // Each row adds one decimal from MONTO in reader order. Unlike the mappers, this has
            // no DBNull check, so each row needs a non-null MONTO.
            using (var reader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, parameter))
                while (reader.Read())
                    datos.Add(Convert.ToDecimal(reader["MONTO"]));
            return datos;
        }

        /// <summary>
        /// permite consultar
        /// </summary>
        public static List<clsReporteCaja> funSelectCierre(int intCierreId, int intEmpId, string sentencia, string intTPD, string intTPA)
        {
            // The caller's sentence goes both to the procedure and to funMake, which uses it to
            // decide which extra columns to read.
            List<clsReporteCaja> lista = new List<clsReporteCaja>();

            SqlParameter[] parameter = new SqlParameter[5];
            int index = -1;

            parameter[++index] = new SqlParameter("@varSentencia", sentencia);
            parameter[++index] = new SqlParameter("@intEmpId", intEmpId);
            parameter[++index] = new SqlParameter("@intCierreId", intCierreId);
            // The method takes intTPD before intTPA, but these lines add @varTPA first. Callers
            // must follow the signature order, not the order here.
            parameter[++index] = new SqlParameter("@varTPA", intTPA);
            parameter[++index] = new SqlParameter("@varTPD", intTPD);

            // Every row goes through funMake with the same sentence, so all rows in one list have
            // the same set of filled fields.
            using (SqlDataReader reader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, parameter))
                while (reader.Read())
                    lista.Add(funMake(reader, sentencia));
            return lista;
        }

        /// <summary>
        /// Counts documents for a closing. It sends only the sentence, company and closing ids, and
        /// maps each row to an object whose only set field is Cantidad, read from DOCUMENTOS.
        /// </summary>
        public static List<clsReporteCaja> funSelectConteoFacDis(int intCierreId, int intEmpId, string sentencia)
        {
            List<clsReporteCaja> lista = new List<clsReporteCaja>();

            SqlParameter[] parameter = new SqlParameter[5];
            int index = -1;

            parameter[++index] = new SqlParameter("@varSentencia", sentencia);
            parameter[++index] = new SqlParameter("@intEmpId", intEmpId);
            parameter[++index] = new SqlParameter("@intCierreId", intCierreId);

            using (SqlDataReader reader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, parameter))
                while (reader.Read())
                    lista.Add(funMakeConteoFacDis(reader));
            return lista;
        }

        /// <summary>
        /// permite consultar
        /// </summary>
        public static List<clsReporteCaja> funSelectCierreDis(int intCierreId, int intEmpId, string sentencia, string intTPD, string intTPA)
        {
            // Sends the same five parameters as funSelectCierre but maps rows with funMakeDis,
            // which does not read the sentence. The resulting list carries the CCJ_ fields and
            // TPA_NOMBRE instead of TPA, TPD and Monto.
            List<clsReporteCaja> lista = new List<clsReporteCaja>();

            SqlParameter[] parameter = new SqlParameter[5];
            int index = -1;

            parameter[++index] = new SqlParameter("@varSentencia", sentencia);
            parameter[++index] = new SqlParameter("@intEmpId", intEmpId);
            parameter[++index] = new SqlParameter("@intCierreId", intCierreId);
            parameter[++index] = new SqlParameter("@varTPA", intTPA);
            parameter[++index] = new SqlParameter("@varTPD", intTPD);

            using (SqlDataReader reader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, parameter))
                while (reader.Read())
                    lista.Add(funMakeDis(reader, sentencia));
            return lista;
        }


        /// <summary>
        /// Consulta la cabecera del cierre de caja
        /// </summary>
        public static clsCierreCaja funSelectCierreCabecera(int intCierreId, int intEmpId)
        {
            // Starts from an empty clsCierreCaja, so a closing with no rows still returns an
            // object with default values instead of null.
            clsCierreCaja datos = new clsCierreCaja();

            SqlParameter[] parameter = new SqlParameter[3];
            int index = -1;

            parameter[++index] = new SqlParameter("@varSentencia", "SELECT CABECERA");
            parameter[++index] = new SqlParameter("@intEmpId", intEmpId);
            parameter[++index] = new SqlParameter("@intCierreId", intCierreId);
            // The loop replaces datos on each row, so if the procedure returns several rows only
            // the last one is kept.
            using (var reader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, parameter))
                while (reader.Read())
                    datos = funMakeCabecera(reader);
            return datos;
        }

        /// <summary>
        /// Consulta los usuarios de los cierres de caja, con la opción TODOS al inicio
        /// </summary>
        public static List<clsUsuario> funSelectUsuariosCaja(int? intEmpId, string strUsuario)
        {
            List<clsUsuario> datos = new List<clsUsuario>();
            datos.Add(new clsUsuario { valor = "0", texto = "TODOS" });
            SqlParameter[] parameter = new SqlParameter[3];
            int index = -1;

            parameter[++index] = new SqlParameter("@varSentencia", "SELECT USUARIOS");
            parameter[++index] = new SqlParameter("@intEmpId", intEmpId);
            using (var reader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, parameter))
                while (reader.Read())
                {
                    // A null CCH_USUARIO_CREA becomes an empty string, and that empty string is
                    // still added as an entry. Repeated names are added as returned, with no
                    // de-duplication here.
                    var usuario = reader["CCH_USUARIO_CREA"] != DBNull.Value ? Convert.ToString(reader["CCH_USUARIO_CREA"]) : "";
                    datos.Add(new clsUsuario { valor = usuario, texto = usuario });
                }
            return datos;
        }


        /// <summary>
        /// permite consultar
        /// </summary>
        public static List<clsReporteCaja> funSelectDetalleDocumento(int? intCierreId, int? intEmpId, string intTPD, string intTPA, int? intCajaId, string varUsuario, DateTime? datFecha, DateTime? datFechaHasta)
        {
            List<clsReporteCaja> lista = new List<clsReporteCaja>();

            SqlParameter[] parameter = new SqlParameter[9];
            int index = -1;

            // Every filter is forwarded under its own name, and nullable ones keep their null
            // value.
            parameter[++index] = new SqlParameter("@varSentencia", "DETALLE DOCUMENTOS");
            parameter[++index] = new SqlParameter("@intEmpId", intEmpId);
            parameter[++index] = new SqlParameter("@intCierreId", intCierreId);
            parameter[++index] = new SqlParameter("@varTPA", intTPA);
            parameter[++index] = new SqlParameter("@varTPD", intTPD);
            parameter[++index] = new SqlParameter("@intCajId", intCajaId);
            parameter[++index] = new SqlParameter("@varUsuario", varUsuario);
            // datFecha?.Date drops the time of day from the start date, so a start at 15:30 on a
            // day is sent as midnight of that day. A null start stays null, and datFechaHasta is
            // sent with its time unchanged.
            parameter[++index] = new SqlParameter("@datFecha", datFecha?.Date);
            parameter[++index] = new SqlParameter("@datFechaHasta", datFechaHasta);

            using (SqlDataReader reader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, parameter))
                while (reader.Read())
                {
                    // funMakeDetalleDocumento maps each row, renaming columns such as EMP_NOMBRE
                    // and TER_IDEN to report properties.
                    lista.Add(funMakeDetalleDocumento(reader));
                }
            return lista;
        }

        /// <summary>
        /// permite consultar
        /// </summary>
        public static List<clsReporteCaja> funSelectResumen(int? intEmpId, int? intCajaId, string varUsuario, string varTipoCuadre, DateTime datFecha, DateTime datFechaHasta)
        {
            List<clsReporteCaja> lista = new List<clsReporteCaja>();

            SqlParameter[] parameter = new SqlParameter[7];
            int index = -1;

            // Unlike funSelectResumenDis, this adds every filter even when it is null, and
            // varTipoCuadre goes through whole as one string parameter.
            parameter[++index] = new SqlParameter("@varSentencia", "RESUMEN CIERRES");
            parameter[++index] = new SqlParameter("@intEmpId", intEmpId);
            parameter[++index] = new SqlParameter("@intCajId", intCajaId);
            parameter[++index] = new SqlParameter("@varUsuario", varUsuario);
            parameter[++index] = new SqlParameter("@varTipoCuadre", varTipoCuadre);
            // Both dates are non-nullable here and are sent with their time parts.
            parameter[++index] = new SqlParameter("@datFecha", datFecha);
            parameter[++index] = new SqlParameter("@datFechaHasta", datFechaHasta);
            using (SqlDataReader reader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, parameter))
                while (reader.Read())
                    lista.Add(funMakeResumen(reader));
            return lista;
        }

        /// <summary>
        /// permite consultar
        /// </summary>
        public static List<clsReporteCaja> funSelectResumenDis(int? intEmpId, int? intCajaId, string varUsuario, string varTipoCuadre, DateTime datFecha, DateTime datFechaHasta)
        {
            List<clsReporteCaja> lista = new List<clsReporteCaja>();

            // Ten slots fit the largest case: the sentence, three optional filters, three status
            // flags and two dates add up to nine, so index never runs past the array.
            SqlParameter[] parameter = new SqlParameter[10];
            int index = -1;

            parameter[++index] = new SqlParameter("@varSentencia", "RESUMEN CIERRES DIS");
            // Each optional filter is added only when it has a value, so index advances only for
            // those and the procedure receives only the parameters that apply.
            if (intEmpId != null)
            {
                parameter[++index] = new SqlParameter("@intEmpId", intEmpId);
            }
            if (intCajaId != null)
            {
                parameter[++index] = new SqlParameter("@intCajId", intCajaId);
            }
            if (varUsuario != null)
            {
                parameter[++index] = new SqlParameter("@varUsuario", varUsuario);
            }
            // varTipoCuadre is searched for the characters 2, 1 and 0, and each one found adds its
            // own parameter. For example, "0,2" adds @idEstadoCierreC = 2 and @idEstadoCierreS = 0
            // but no @idEstadoCierreF. varTipoCuadre must not be null, since Contains is called on
            // it.
            if (varTipoCuadre.Contains("2"))
            {
                var estado = 2;
                parameter[++index] = new SqlParameter("@idEstadoCierreC", estado);
            }
            if (varTipoCuadre.Contains("1"))
            {
                var estado = 1;
                parameter[++index] = new SqlParameter("@idEstadoCierreF", estado);
            }
            if (varTipoCuadre.Contains("0"))
            {
                var estado = 0;
                parameter[++index] = new SqlParameter("@idEstadoCierreS", estado);
            }

            // The two dates are always added last, after whatever optional parameters were placed.
            parameter[++index] = new SqlParameter("@datFecha", datFecha);
            parameter[++index] = new SqlParameter("@datFechaHasta", datFechaHasta);
            using (SqlDataReader reader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, parameter))
                while (reader.Read())
                    lista.Add(funMakeResumenDis(reader));
            return lista;
        }

        /// <summary>
        /// permite consultar
        /// </summary>
        public static List<clsReporteCaja> funSelectResumenAgrDis(int? intEmpId, int? intCajaId, string varUsuario, string varTipoCuadre, DateTime datFecha, DateTime datFechaHasta)
        {
            List<clsReporteCaja> lista = new List<clsReporteCaja>();

            SqlParameter[] parameter = new SqlParameter[10];
            int index = -1;

            // Builds the same optional parameter set as funSelectResumenDis, including the
            // character test on varTipoCuadre. It differs only in the sentence and in mapping rows
            // with funMakeResumenAgrDis, which fills only Usuario, Monto and Tipo.
            parameter[++index] = new SqlParameter("@varSentencia", "RESUMEN CIERRES AGR DIS");
            if (intEmpId != null)
            {
                parameter[++index] = new SqlParameter("@intEmpId", intEmpId);
            }
            if (intCajaId != null)
            {
                parameter[++index] = new SqlParameter("@intCajId", intCajaId);
            }
            if (varUsuario != null)
            {
                parameter[++index] = new SqlParameter("@varUsuario", varUsuario);
            }
            if (varTipoCuadre.Contains("2"))
            {
                var estado = 2;
                parameter[++index] = new SqlParameter("@idEstadoCierreC", estado);
            }
            if (varTipoCuadre.Contains("1"))
            {
                var estado = 1;
                parameter[++index] = new SqlParameter("@idEstadoCierreF", estado);
            }
            if (varTipoCuadre.Contains("0"))
            {
                var estado = 0;
                parameter[++index] = new SqlParameter("@idEstadoCierreS", estado);
            }

            parameter[++index] = new SqlParameter("@datFecha", datFecha);
            parameter[++index] = new SqlParameter("@datFechaHasta", datFechaHasta);
            using (SqlDataReader reader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, parameter))
                while (reader.Read())
                    lista.Add(funMakeResumenAgrDis(reader));
            return lista;
        }


        /// <summary>
        /// permite consultar
        /// </summary>
        public static List<clsReporteCaja> funSelectDetalleMovimiento(int? intEmpId, int? intCajaId, string varUsuario, DateTime datFecha, DateTime datFechaHasta, string strTipoMov)
        {
            List<clsReporteCaja> lista = new List<clsReporteCaja>();

            SqlParameter[] parameter = new SqlParameter[7];
            int index = -1;

            parameter[++index] = new SqlParameter("@varSentencia", "DETALLE MOVIMIENTOS");
            parameter[++index] = new SqlParameter("@intEmpId", intEmpId);
            parameter[++index] = new SqlParameter("@intCajId", intCajaId);
            parameter[++index] = new SqlParameter("@varUsuario", varUsuario);
            parameter[++index] = new SqlParameter("@datFecha", datFecha);
            parameter[++index] = new SqlParameter("@datFechaHasta", datFechaHasta);
            // strTipoMov goes to @varTipoMov after the dates. Every filter here is sent even when
            // null.
            parameter[++index] = new SqlParameter("@varTipoMov", strTipoMov);

            using (SqlDataReader reader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, parameter))
                while (reader.Read())
                    lista.Add(funMakeDetalleMovimiento(reader));
            return lista;
        }

        /// <summary>
        /// Reads the pre-closing detail for a register, sending only the sentence, company and
        /// register ids. Each row keeps TPA, TPD and Monto through funMakePreCierre.
        /// </summary>
        public static List<clsReporteCaja> funSelectPreCierre(int intCajaId, int intEmpId)
        {
            List<clsReporteCaja> lista = new List<clsReporteCaja>();

            SqlParameter[] parameter = new SqlParameter[6];
            int index = -1;

            parameter[++index] = new SqlParameter("@varSentencia", "DETALLE PRECIERRE");
            parameter[++index] = new SqlParameter("@intEmpId", intEmpId);
            parameter[++index] = new SqlParameter("@intCajId", intCajaId);

            using (SqlDataReader reader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, parameter))
                while (reader.Read())
                    lista.Add(funMakePreCierre(reader));
            return lista;
        }

        public static List<clsReporteCaja> funSelectPreCierreDetallado(int intCajaId, int intBanco,
                                                                        string strTarjeta, string strTipoPago, DateTime datFecha)
        {
            List<clsReporteCaja> lista = new List<clsReporteCaja>();

            SqlParameter[] parameter = new SqlParameter[6];
            int index = -1;

            parameter[++index] = new SqlParameter("@varSentencia", "REPORTE_PRECIERRE");
            parameter[++index] = new SqlParameter("@intCierreId", intBanco);
            parameter[++index] = new SqlParameter("@intCajId", intCajaId);
            parameter[++index] = new SqlParameter("@varTPD", strTarjeta);
            parameter[++index] = new SqlParameter("@varTPA", strTipoPago);
            // datFecha is sent with its time part, unlike the start date in
            // funSelectDetalleDocumento, which is truncated to midnight.
            parameter[++index] = new SqlParameter("@datFecha", datFecha);

            using (SqlDataReader reader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, parameter))
                while (reader.Read())
                    lista.Add(funMakePrecierreDet(reader));
            return lista;
        }

        /// <summary>
        /// Retorna un objeto de tipo clsCierreCaja, creado con los datos del SqlDataReader
        /// </summary>
        public static clsCierreCaja funMakeCombo(SqlDataReader sdrReader)
        {
            clsCierreCaja obj = new clsCierreCaja();
            // CCH_ID is converted without a DBNull check, so each row must carry a value. The
            // date, by contrast, falls back to today when null.
            obj.CCH_ID = Convert.ToInt32(sdrReader["CCH_ID"]);
            obj.CCH_FECHA = sdrReader["CCH_FECHA"] != DBNull.Value ? Convert.ToDateTime(sdrReader["CCH_FECHA"]) : DateTime.Today;
            return obj;
        }

        /// <summary>
        /// Retorna un objeto de tipo clsReporteCaja, creado con los datos del SqlDataReader
        /// </summary>
        public static clsReporteCaja funMake(SqlDataReader sdrReader, string sentencia)
        {
            clsReporteCaja obj = new clsReporteCaja();
            // TPA, TPD and MONTO are read for every sentence, so the procedure must return these
            // columns whatever the sentence.
            obj.TPA = sdrReader["TPA"] != DBNull.Value ? Convert.ToString(sdrReader["TPA"]) : "";
            obj.TPD = sdrReader["TPD"] != DBNull.Value ? Convert.ToString(sdrReader["TPD"]) : "";
            obj.Monto = sdrReader["MONTO"] != DBNull.Value ? Convert.ToDecimal(sdrReader["MONTO"]) : 0;
            // The exact sentence RECIBO_OTROS_PAGOS also reads CCL_CANTIDAD. Because it contains
            // RECIBO, it also gets TIPO from the next check.
            if (sentencia.Equals("RECIBO_OTROS_PAGOS"))
            {
                obj.Cantidad = sdrReader["CCL_CANTIDAD"] != DBNull.Value ? Convert.ToInt32(sdrReader["CCL_CANTIDAD"]) : 0;
            }
            // TIPO is read for the exact sentence DETALLE or any sentence containing RECIBO, with
            // a case-sensitive match. For other sentences Tipo stays null and the column is not
            // touched; sentencia must not be null.
            if (sentencia.Equals("DETALLE") || sentencia.Contains("RECIBO"))
            {
                obj.Tipo = sdrReader["TIPO"] != DBNull.Value ? Convert.ToString(sdrReader["TIPO"]) : "";
            }
            return obj;
        }

        /// <summary>
        /// Retorna un objeto de tipo clsReporteCaja, creado con los datos del SqlDataReader
        /// </summary>
        public static clsReporteCaja funMakeDis(SqlDataReader sdrReader, string sentencia)
        {
            // Null numeric columns become 0 and a null TPA_NOMBRE becomes an empty string.
            clsReporteCaja obj = new clsReporteCaja();
            obj.CCJ_ID = sdrReader["CCJ_ID"] != DBNull.Value ? Convert.ToInt64(sdrReader["CCJ_ID"]) : 0;
            obj.CCJ_TPA_ID = sdrReader["CCJ_TPA_ID"] != DBNull.Value ? Convert.ToInt32(sdrReader["CCJ_TPA_ID"]) : 0;
            obj.TPA_NOMBRE = sdrReader["TPA_NOMBRE"] != DBNull.Value ? Convert.ToString(sdrReader["TPA_NOMBRE"]) : "";
            obj.CCJ_MONTO = sdrReader["CCJ_MONTO"] != DBNull.Value ? Convert.ToDecimal(sdrReader["CCJ_MONTO"]) : 0;
            obj.CCJ_TIPO_CUADRE = sdrReader["CCJ_TIPO_CUADRE"] != DBNull.Value ? Convert.ToInt32(sdrReader["CCJ_TIPO_CUADRE"]) : 0;
            obj.CCJ_CUADRE_VALOR = sdrReader["CCJ_CUADRE_VALOR"] != DBNull.Value ? Convert.ToDecimal(sdrReader["CCJ_CUADRE_VALOR"]) : 0;

            return obj;
        }

        /// <summary>
        /// Maps the header row of a closing into a clsCierreCaja and creates a new clsAperturaCaja
        /// to hold the opening date. Null dates fall back to today, null text to empty strings and
        /// null numbers to 0.
        /// </summary>
        public static clsCierreCaja funMakeCabecera(SqlDataReader sdrReader)
        {
            clsCierreCaja obj = new clsCierreCaja();
            obj.CCH_FECHA = sdrReader["CCH_FECHA"] != DBNull.Value ? Convert.ToDateTime(sdrReader["CCH_FECHA"]) : DateTime.Today;
            obj.CCH_USUARIO_CREA = sdrReader["CCH_USUARIO_CREA"] != DBNull.Value ? Convert.ToString(sdrReader["CCH_USUARIO_CREA"]) : "";
            obj.objAperturaCaja = new clsAperturaCaja();
            obj.objAperturaCaja.ACJ_FECHA_CREA = sdrReader["ACJ_FECHA_CREA"] != DBNull.Value ? Convert.ToDateTime(sdrReader["ACJ_FECHA_CREA"]) : DateTime.Today;
            obj.CCH_MOTIVO = sdrReader["CCH_MOTIVO"] != DBNull.Value ? Convert.ToString(sdrReader["CCH_MOTIVO"]) : "";
            obj.CCH_USUARIO = sdrReader["CCH_USUARIO"] != DBNull.Value ? Convert.ToString(sdrReader["CCH_USUARIO"]) : "";
            obj.CCH_SECUENCIA = sdrReader["CCH_SECUENCIA"] != DBNull.Value ? Convert.ToInt32(sdrReader["CCH_SECUENCIA"]) : 0;
            obj.CCH_MONTO = sdrReader["CCH_MONTO"] != DBNull.Value ? Convert.ToDecimal(sdrReader["CCH_MONTO"]) : 0;
            // The balance type is read from the CCH_CUADRE column. Unlike the other numeric
            // fields, it defaults to 2 when null rather than 0.
            obj.CCH_TIPO_CUADRE = sdrReader["CCH_CUADRE"] != DBNull.Value ? Convert.ToInt32(sdrReader["CCH_CUADRE"]) : 2;

            return obj;
        }

        /// <summary>
        /// Retorna un objeto de tipo clsReporteCaja, creado con los datos del SqlDataReader
        /// </summary>
        public static clsReporteCaja funMakeDetalleDocumento(SqlDataReader sdrReader)
        {
            // Column names differ from property names: EMP_NOMBRE fills Sucursal, CUADRE fills
            // Tipo, REF fills Referencia, and TER_IDEN and TER_NOMBRE fill the client fields. Each
            // null becomes an empty string or 0.
            clsReporteCaja obj = new clsReporteCaja();
            obj.Sucursal = sdrReader["EMP_NOMBRE"] != DBNull.Value ? Convert.ToString(sdrReader["EMP_NOMBRE"]) : "";
            obj.TPD = sdrReader["TPD_NOMBRE"] != DBNull.Value ? Convert.ToString(sdrReader["TPD_NOMBRE"]) : "";
            obj.TPA = sdrReader["TPA_NOMBRE"] != DBNull.Value ? Convert.ToString(sdrReader["TPA_NOMBRE"]) : "";
            obj.Caja = sdrReader["CAJ_NOMBRE"] != DBNull.Value ? Convert.ToString(sdrReader["CAJ_NOMBRE"]) : "";
            obj.Usuario = sdrReader["USU_NOMBRE"] != DBNull.Value ? Convert.ToString(sdrReader["USU_NOMBRE"]) : "";
            // DOC_FECHA is converted straight to text, so its format depends on the column's type
            // and the current culture.
            obj.Fecha = sdrReader["DOC_FECHA"] != DBNull.Value ? Convert.ToString(sdrReader["DOC_FECHA"]) : "";
            obj.Secuencia = sdrReader["CCH_SECUENCIA"] != DBNull.Value ? Convert.ToInt32(sdrReader["CCH_SECUENCIA"]) : 0;
            obj.Referencia = sdrReader["REF"] != DBNull.Value ? Convert.ToString(sdrReader["REF"]) : "";
            obj.IdCliente = sdrReader["TER_IDEN"] != DBNull.Value ? Convert.ToString(sdrReader["TER_IDEN"]) : "";
            obj.NombreCliente = sdrReader["TER_NOMBRE"] != DBNull.Value ? Convert.ToString(sdrReader["TER_NOMBRE"]) : "";
            obj.Monto = sdrReader["MONTO"] != DBNull.Value ? Convert.ToDecimal(sdrReader["MONTO"]) : 0;
            obj.Tipo = sdrReader["CUADRE"] != DBNull.Value ? Convert.ToString(sdrReader["CUADRE"]) : "";
            obj.NombreBanco = sdrReader["BCO_NOMBRE"] != DBNull.Value ? Convert.ToString(sdrReader["BCO_NOMBRE"]) : "";
            obj.NroDocumento = sdrReader["NRO_DOC"] != DBNull.Value ? Convert.ToString(sdrReader["NRO_DOC"]) : "";
            return obj;
        }

        /// <summary>
        /// Retorna un objeto de tipo clsReporteCaja, creado con los datos del SqlDataReader
        /// </summary>
        public static clsReporteCaja funMakeResumen(SqlDataReader sdrReader)
        {
            clsReporteCaja obj = new clsReporteCaja();
            obj.Sucursal = sdrReader["EMP_NOMBRE"] != DBNull.Value ? Convert.ToString(sdrReader["EMP_NOMBRE"]) : "";
            obj.Caja = sdrReader["CAJ_NOMBRE"] != DBNull.Value ? Convert.ToString(sdrReader["CAJ_NOMBRE"]) : "";
            obj.Usuario = sdrReader["USU_NOMBRE"] != DBNull.Value ? Convert.ToString(sdrReader["USU_NOMBRE"]) : "";
            obj.Autorizado = sdrReader["CCH_USUARIO"] != DBNull.Value ? Convert.ToString(sdrReader["CCH_USUARIO"]) : "";
            // Fecha and Hora are two views of the same CCH_FECHA, using the current culture's
            // short date and short time patterns. When the column is null both fall back to
            // DateTime.Today, so Hora shows midnight.
            obj.Fecha = sdrReader["CCH_FECHA"] != DBNull.Value ? Convert.ToDateTime(sdrReader["CCH_FECHA"]).ToShortDateString() : DateTime.Today.ToShortDateString();
            obj.Hora = sdrReader["CCH_FECHA"] != DBNull.Value ? Convert.ToDateTime(sdrReader["CCH_FECHA"]).ToShortTimeString() : DateTime.Today.ToShortTimeString();
            obj.Secuencia = sdrReader["NROCIERRE"] != DBNull.Value ? Convert.ToInt32(sdrReader["NROCIERRE"]) : 0;
            obj.Monto = sdrReader["CCH_MONTO"] != DBNull.Value ? Convert.ToDecimal(sdrReader["CCH_MONTO"]) : 0;
            obj.Diferencia = sdrReader["DIF"] != DBNull.Value ? Convert.ToDecimal(sdrReader["DIF"]) : 0;
            obj.EfectivoCajero = sdrReader["CCJ_MONTO"] != DBNull.Value ? Convert.ToDecimal(sdrReader["CCJ_MONTO"]) : 0;
            obj.EfectivoFacturado = sdrReader["CCL_MONTO"] != DBNull.Value ? Convert.ToDecimal(sdrReader["CCL_MONTO"]) : 0;
            obj.Motivo = sdrReader["CCH_MOTIVO"] != DBNull.Value ? Convert.ToString(sdrReader["CCH_MOTIVO"]) : "";
            obj.Tipo = sdrReader["TIPO"] != DBNull.Value ? Convert.ToString(sdrReader["TIPO"]) : "";
            return obj;
        }

        /// <summary>
        /// Retorna un objeto de tipo clsReporteCaja, creado con los datos del SqlDataReader
        /// </summary>
        public static clsReporteCaja funMakeResumenDis(SqlDataReader sdrReader)
        {
            // Compared with funMakeResumen, this reads FORMAPAGO into TPA and NOVEDAD into Tipo,
            // and reads no DIF column, so Diferencia stays 0.
            clsReporteCaja obj = new clsReporteCaja();
            obj.Sucursal = sdrReader["EMP_NOMBRE"] != DBNull.Value ? Convert.ToString(sdrReader["EMP_NOMBRE"]) : "";
            obj.Secuencia = sdrReader["NROCIERRE"] != DBNull.Value ? Convert.ToInt32(sdrReader["NROCIERRE"]) : 0;
            obj.Fecha = sdrReader["CCH_FECHA"] != DBNull.Value ? Convert.ToDateTime(sdrReader["CCH_FECHA"]).ToShortDateString() : DateTime.Today.ToShortDateString();
            obj.Hora = sdrReader["CCH_FECHA"] != DBNull.Value ? Convert.ToDateTime(sdrReader["CCH_FECHA"]).ToShortTimeString() : DateTime.Today.ToShortTimeString();
            obj.Caja = sdrReader["CAJ_NOMBRE"] != DBNull.Value ? Convert.ToString(sdrReader["CAJ_NOMBRE"]) : "";
            obj.Usuario = sdrReader["USU_NOMBRE"] != DBNull.Value ? Convert.ToString(sdrReader["USU_NOMBRE"]) : "";
            obj.TPA = sdrReader["FORMAPAGO"] != DBNull.Value ? Convert.ToString(sdrReader["FORMAPAGO"]) : "";
            obj.Tipo = sdrReader["NOVEDAD"] != DBNull.Value ? Convert.ToString(sdrReader["NOVEDAD"]) : "";
            obj.Monto = sdrReader["CCH_MONTO"] != DBNull.Value ? Convert.ToDecimal(sdrReader["CCH_MONTO"]) : 0;
            obj.Autorizado = sdrReader["CCH_USUARIO"] != DBNull.Value ? Convert.ToString(sdrReader["CCH_USUARIO"]) : "";
            obj.Motivo = sdrReader["CCH_MOTIVO"] != DBNull.Value ? Convert.ToString(sdrReader["CCH_MOTIVO"]) : "";
            obj.EfectivoCajero = sdrReader["CCJ_MONTO"] != DBNull.Value ? Convert.ToDecimal(sdrReader["CCJ_MONTO"]) : 0;
            obj.EfectivoFacturado = sdrReader["CCL_MONTO"] != DBNull.Value ? Convert.ToDecimal(sdrReader["CCL_MONTO"]) : 0;
            return obj;
        }

        /// <summary>
        /// Retorna un objeto de tipo clsReporteCaja, creado con los datos del SqlDataReader
        /// </summary>
        public static clsReporteCaja funMakeDetalleMovimiento(SqlDataReader sdrReader)
        {
            clsReporteCaja obj = new clsReporteCaja();
            obj.Sucursal = sdrReader["EMP_NOMBRE"] != DBNull.Value ? Convert.ToString(sdrReader["EMP_NOMBRE"]) : "";
            obj.IDMOV = sdrReader["IDMOV"] != DBNull.Value ? Convert.ToInt32(sdrReader["IDMOV"]) : 0;
            obj.Secuencia = sdrReader["SECUENCIA"] != DBNull.Value ? Convert.ToInt32(sdrReader["SECUENCIA"]) : 0;
            obj.Tipo = sdrReader["TIPO"] != DBNull.Value ? Convert.ToString(sdrReader["TIPO"]) : "";
            // A present FECHA keeps both date and time through DateTime.ToString, but a null one
            // falls back to today's short date only, so the two cases differ in format.
            obj.Fecha = sdrReader["FECHA"] != DBNull.Value ? Convert.ToDateTime(sdrReader["FECHA"]).ToString() : DateTime.Today.ToShortDateString();
            obj.Caja = sdrReader["CAJA"] != DBNull.Value ? Convert.ToString(sdrReader["CAJA"]) : "";
            obj.Usuario = sdrReader["USU_NOMBRE"] != DBNull.Value ? Convert.ToString(sdrReader["USU_NOMBRE"]) : "";
            // CMV_DESCRIPCION goes to Motivo and CMV_MONTO to Monto.
            obj.Motivo = sdrReader["CMV_DESCRIPCION"] != DBNull.Value ? Convert.ToString(sdrReader["CMV_DESCRIPCION"]) : "";
            obj.Monto = sdrReader["CMV_MONTO"] != DBNull.Value ? Convert.ToDecimal(sdrReader["CMV_MONTO"]) : 0;
            return obj;
        }

        /// <summary>
        /// Maps a detailed pre-closing row whose columns share the property names, such as Caja,
        /// Usuario and Referencia. Fecha is taken as the column's text and falls back to today's
        /// short date when null.
        /// </summary>
        public static clsReporteCaja funMakePrecierreDet(SqlDataReader sdrReader)
        {
            clsReporteCaja obj = new clsReporteCaja();
            obj.Caja = sdrReader["Caja"] != DBNull.Value ? Convert.ToString(sdrReader["Caja"]) : "";
            obj.Usuario = sdrReader["Usuario"] != DBNull.Value ? Convert.ToString(sdrReader["Usuario"]) : "";
            obj.Fecha = sdrReader["Fecha"] != DBNull.Value ? Convert.ToString(sdrReader["Fecha"]) : DateTime.Today.ToShortDateString();
            obj.TPD = sdrReader["TPD"] != DBNull.Value ? Convert.ToString(sdrReader["TPD"]) : "";
            obj.TPA = sdrReader["TPA"] != DBNull.Value ? Convert.ToString(sdrReader["TPA"]) : "";
            obj.IdCliente = sdrReader["IdCliente"] != DBNull.Value ? Convert.ToString(sdrReader["IdCliente"]) : "";
            obj.NombreCliente = sdrReader["NombreCliente"] != DBNull.Value ? Convert.ToString(sdrReader["NombreCliente"]) : "";
            obj.NombreBanco = sdrReader["NombreBanco"] != DBNull.Value ? Convert.ToString(sdrReader["NombreBanco"]) : "";
            obj.Referencia = sdrReader["Referencia"] != DBNull.Value ? Convert.ToString(sdrReader["Referencia"]) : "";
            obj.NroDocumento = sdrReader["NroDocumento"] != DBNull.Value ? Convert.ToString(sdrReader["NroDocumento"]) : "";
            obj.Monto = sdrReader["Monto"] != DBNull.Value ? Convert.ToDecimal(sdrReader["Monto"]) : 0;
            return obj;
        }


        /// <summary>
        /// Keeps only TPA, TPD and Monto, the same three fields funMake reads for every sentence,
        /// with no sentence-dependent columns.
        /// </summary>
        public static clsReporteCaja funMakePreCierre(SqlDataReader sdrReader)
        {
            clsReporteCaja obj = new clsReporteCaja();
            obj.TPA = sdrReader["TPA"] != DBNull.Value ? Convert.ToString(sdrReader["TPA"]) : "";
            obj.TPD = sdrReader["TPD"] != DBNull.Value ? Convert.ToString(sdrReader["TPD"]) : "";
            obj.Monto = sdrReader["MONTO"] != DBNull.Value ? Convert.ToDecimal(sdrReader["MONTO"]) : 0;
            return obj;
        }

        /// <summary>
        /// Reads only DOCUMENTOS into Cantidad, 0 when null; all other fields stay at their
        /// defaults.
        /// </summary>
        public static clsReporteCaja funMakeConteoFacDis(SqlDataReader sdrReader)
        {
            clsReporteCaja obj = new clsReporteCaja();
            obj.Cantidad = sdrReader["DOCUMENTOS"] != DBNull.Value ? Convert.ToInt32(sdrReader["DOCUMENTOS"]) : 0;
            return obj;
        }

        /// <summary>
        /// Maps an aggregated summary row: USU_NOMBRE to Usuario, VALOR to Monto and NOVEDAD to
        /// Tipo, with an empty string or 0 for nulls.
        /// </summary>
        public static clsReporteCaja funMakeResumenAgrDis(SqlDataReader sdrReader)
        {
            clsReporteCaja obj = new clsReporteCaja();
            obj.Usuario = sdrReader["USU_NOMBRE"] != DBNull.Value ? Convert.ToString(sdrReader["USU_NOMBRE"]) : "";
            obj.Monto = sdrReader["VALOR"] != DBNull.Value ? Convert.ToDecimal(sdrReader["VALOR"]) : 0;
            obj.Tipo = sdrReader["NOVEDAD"] != DBNull.Value ? Convert.ToString(sdrReader["NOVEDAD"]) : "";
            return obj;
        }
    }
}

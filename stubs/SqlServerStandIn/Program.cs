// Stand-in for SQL Server: listens on 127.0.0.1 for System.Data.SqlClient, takes its stored
// procedure calls over TDS and runs each as a CALL of the MariaDB procedure of the same name.
// Settings: STANDIN_PUERTO (the port, 14330 by default) and STANDIN_MARIADB (the MariaDB
// connection string). It knows nothing of the procedures it runs.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using MySqlConnector;

namespace SqlServerStandIn
{
    public static class Program
    {
        private static string strMariaDb;
        private static readonly ConcurrentDictionary<string, string[]> dicParametros = new ConcurrentDictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);

        public static void Main()
        {
            MySqlConnectionStringBuilder objCadena = new MySqlConnectionStringBuilder(Environment.GetEnvironmentVariable("STANDIN_MARIADB") ?? "");
            objCadena.TreatTinyAsBoolean = false;
            objCadena.GuidFormat = MySqlGuidFormat.None;
            strMariaDb = objCadena.ConnectionString;
            int intPuerto = int.Parse(Environment.GetEnvironmentVariable("STANDIN_PUERTO") ?? "14330");
            TcpListener objEscucha = new TcpListener(IPAddress.Loopback, intPuerto);
            objEscucha.Start();
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + intPuerto);
            while (true)
            {
                TcpClient objCliente = objEscucha.AcceptTcpClient();
                new Thread(() => funAtender(objCliente)) { IsBackground = true }.Start();
            }
        }

        #region connection
        /// <summary>
        /// Serves one client connection until it closes.
        /// </summary>
        private static void funAtender(TcpClient objCliente)
        {
            using (objCliente)
            using (NetworkStream objStream = objCliente.GetStream())
            {
                try
                {
                    byte bytTipo;
                    for (byte[] arrMensaje = clsTds.funLeerMensaje(objStream, out bytTipo); arrMensaje != null; arrMensaje = clsTds.funLeerMensaje(objStream, out bytTipo))
                    {
                        switch (bytTipo)
                        {
                            // The PRELOGIN reply always refuses encryption. SQL Server can
                            // negotiate TLS, so a client that requires encryption cannot connect
                            // here.
                            case 0x12: clsTds.funEnviar(objStream, clsTds.funPrelogin()); break;
                            // The login is accepted without checking credentials. SQL Server would
                            // reject a wrong user or password.
                            case 0x10: clsTds.funEnviar(objStream, clsTds.funLoginAck()); break;
                            case 0x03: clsTds.funEnviar(objStream, funEjecutar(arrMensaje)); break;
                            // An attention (cancel) is only read after the reply to the running
                            // call has been sent. It is acknowledged but cancels nothing, whereas
                            // SQL Server stops the running request.
                            case 0x06:
                                BinaryWriter objW = new BinaryWriter(new MemoryStream());
                                clsTds.funDone(objW, 0xFD, 0x20, 0, 0);
                                clsTds.funEnviar(objStream, ((MemoryStream)objW.BaseStream).ToArray());
                                break;
                            // A SQL batch lands here and gets error 40000. SQL Server would run
                            // its T-SQL.
                            default:
                                BinaryWriter objE = new BinaryWriter(new MemoryStream());
                                clsTds.funError(objE, 40000, "The SQL Server stand-in takes only stored procedure calls.", "");
                                clsTds.funDone(objE, 0xFD, 0x02, 0, 0);
                                clsTds.funEnviar(objStream, ((MemoryStream)objE.BaseStream).ToArray());
                                break;
                        }
                    }
                }
                catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException)
                {
                }
            }
        }
        #endregion

        #region call
        /// <summary>
        /// Runs one RPC request on MariaDB and builds the reply: every result set, the affected
        /// rows, the return status and DONEPROC; or the error.
        /// </summary>
        private static byte[] funEjecutar(byte[] arrMensaje)
        {
            MemoryStream objMs = new MemoryStream();
            BinaryWriter objW = new BinaryWriter(objMs);
            string strProcedimiento = "";
            try
            {
                List<clsParametroRpc> lstEnviados = new List<clsParametroRpc>();
                strProcedimiento = funNombre(clsTds.funLeerRpc(arrMensaje, lstEnviados));
                using (MySqlConnection objConexion = new MySqlConnection(strMariaDb))
                {
                    objConexion.Open();
                    string[] arrNombres = funParametrosDe(objConexion, strProcedimiento);
                    MySqlCommand objComando = new MySqlCommand("", objConexion);
                    object[] arrValores = Enumerable.Repeat<object>(DBNull.Value, arrNombres.Length).ToArray();
                    foreach (clsParametroRpc objParametro in lstEnviados)
                    {
                        int intIndice = Array.FindIndex(arrNombres, n => string.Equals(n, objParametro.strNombre.TrimStart('@'), StringComparison.OrdinalIgnoreCase));
                        if (intIndice < 0)
                        {
                            throw new clsErrorSql(8145, objParametro.strNombre + " is not a parameter for procedure " + strProcedimiento + ".");
                        }
                        // A parameter flagged as default, or one that is not sent, stays NULL. SQL
                        // Server would use the default declared by the procedure.
                        if (objParametro.blnEnviado) arrValores[intIndice] = objParametro.objValor ?? DBNull.Value;
                    }
                    for (int i = 0; i < arrNombres.Length; i++) objComando.Parameters.AddWithValue("@p" + i, arrValores[i]);
                    objComando.CommandText = "CALL `" + strProcedimiento.Replace("`", "``") + "`(" + string.Join(",", arrNombres.Select((n, i) => "@p" + i)) + ")";
                    using (MySqlDataReader objLector = objComando.ExecuteReader())
                    {
                        do
                        {
                            if (objLector.FieldCount == 0) continue;
                            int intColumnas = objLector.FieldCount;
                            string[] arrColumnas = Enumerable.Range(0, intColumnas).Select(objLector.GetName).ToArray();
                            Type[] arrTipos = Enumerable.Range(0, intColumnas).Select(objLector.GetFieldType).ToArray();
                            int[] arrEscalas = objLector.GetColumnSchema().Select(c => Math.Min(18, c.NumericScale ?? 0)).ToArray();
                            clsTds.funColumnas(objW, arrColumnas, arrTipos, arrEscalas);
                            long intFilas = 0;
                            object[] arrFila = new object[intColumnas];
                            while (objLector.Read())
                            {
                                objLector.GetValues(arrFila);
                                clsTds.funFila(objW, arrFila, arrTipos, arrEscalas);
                                intFilas++;
                            }
                            clsTds.funDone(objW, 0xFF, 0x11, 0xC1, intFilas);
                        } while (objLector.NextResult());
                        if (objLector.RecordsAffected >= 0) clsTds.funDone(objW, 0xFF, 0x11, 0xC5, objLector.RecordsAffected);
                    }
                }
                // The return status is always 0 and no output parameter values are sent back. SQL
                // Server returns the procedure's RETURN value and its output parameters.
                objW.Write((byte)0x79); objW.Write(0);
                clsTds.funDone(objW, 0xFE, 0, 0xE0, 0);
            }
            catch (Exception ex)
            {
                objMs.SetLength(0);
                // MariaDB errors keep MariaDB's own numbers, which are not the numbers SQL Server
                // gives for the same fault. Any other exception gets 50000.
                clsTds.funError(objW, ex is MySqlException exMaria ? exMaria.Number : ex is clsErrorSql exSql ? exSql.intNumero : 50000, ex.Message, strProcedimiento);
                clsTds.funDone(objW, 0xFE, 0x02, 0xE0, 0);
            }
            objW.Flush();
            return objMs.ToArray();
        }

        /// <summary>
        /// The procedure name without schema or brackets: [dbo].[prc] gives prc.
        /// </summary>
        private static string funNombre(string strNombre)
        {
            return strNombre.Split('.').Last().Trim('[', ']');
        }

        /// <summary>
        /// The MariaDB procedure's parameter names in order, read once from information_schema.
        /// </summary>
        private static string[] funParametrosDe(MySqlConnection objConexion, string strProcedimiento)
        {
            string[] arrNombres;
            if (dicParametros.TryGetValue(strProcedimiento, out arrNombres)) return arrNombres;
            MySqlCommand objExiste = new MySqlCommand("SELECT COUNT(*) FROM information_schema.ROUTINES WHERE ROUTINE_SCHEMA = DATABASE() AND ROUTINE_TYPE = 'PROCEDURE' AND ROUTINE_NAME = @nombre", objConexion);
            objExiste.Parameters.AddWithValue("@nombre", strProcedimiento);
            if (Convert.ToInt64(objExiste.ExecuteScalar()) == 0)
            {
                throw new clsErrorSql(2812, "Could not find stored procedure '" + strProcedimiento + "'.");
            }
            MySqlCommand objLista = new MySqlCommand("SELECT PARAMETER_NAME FROM information_schema.PARAMETERS WHERE SPECIFIC_SCHEMA = DATABASE() AND ROUTINE_TYPE = 'PROCEDURE' AND SPECIFIC_NAME = @nombre ORDER BY ORDINAL_POSITION", objConexion);
            objLista.Parameters.AddWithValue("@nombre", strProcedimiento);
            List<string> lstNombres = new List<string>();
            using (MySqlDataReader objLector = objLista.ExecuteReader())
            {
                while (objLector.Read()) lstNombres.Add(objLector.GetString(0));
            }
            arrNombres = lstNombres.ToArray();
            dicParametros[strProcedimiento] = arrNombres;
            return arrNombres;
        }
        #endregion
    }

    /// <summary>
    /// An error the stand-in raises itself, with SQL Server's number for it.
    /// </summary>
    public class clsErrorSql : Exception
    {
        public int intNumero { get; }

        public clsErrorSql(int intNumero, string strMensaje) : base(strMensaje)
        {
            this.intNumero = intNumero;
        }
    }
}

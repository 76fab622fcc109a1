// Stand-in for SQL Server: the part of the TDS wire protocol that System.Data.SqlClient needs to
// log in and call stored procedures. It is not SQL Server and speaks no T-SQL.
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.IO;
using System.Text;

namespace SqlServerStandIn
{
    /// <summary>
    /// A parameter of an RPC request: its name, whether it was sent and its value.
    /// </summary>
    public class clsParametroRpc
    {
        public string strNombre { get; set; }
        public bool blnEnviado { get; set; }
        public object objValor { get; set; }
    }

    /// <summary>
    /// Reads TDS messages and builds the server's replies.
    /// </summary>
    public static class clsTds
    {
        #region packets
        /// <summary>
        /// Reads one message, joining packets until the end-of-message bit. Null when the client
        /// closed the connection.
        /// </summary>
        public static byte[] funLeerMensaje(Stream objStream, out byte bytTipo)
        {
            bytTipo = 0;
            MemoryStream objMensaje = new MemoryStream();
            byte[] arrCabecera = new byte[8];
            while (true)
            {
                if (!funLeerExacto(objStream, arrCabecera)) return null;
                bytTipo = arrCabecera[0];
                byte[] arrDatos = new byte[((arrCabecera[2] << 8) | arrCabecera[3]) - 8];
                if (!funLeerExacto(objStream, arrDatos)) return null;
                objMensaje.Write(arrDatos, 0, arrDatos.Length);
                if ((arrCabecera[1] & 0x01) != 0) return objMensaje.ToArray();
            }
        }

        private static bool funLeerExacto(Stream objStream, byte[] arrBuffer)
        {
            int intLeidos = 0;
            while (intLeidos < arrBuffer.Length)
            {
                int intN = objStream.Read(arrBuffer, intLeidos, arrBuffer.Length - intLeidos);
                if (intN <= 0) return false;
                intLeidos += intN;
            }
            return true;
        }

        /// <summary>
        /// Sends a reply as packets of type 0x04 of at most 4096 bytes.
        /// </summary>
        public static void funEnviar(Stream objStream, byte[] arrDatos)
        {
            int intPos = 0;
            byte bytPaquete = 1;
            do
            {
                // Replies are always cut into 4096-byte packets, whatever packet size the client
                // asked for in LOGIN7. SQL Server uses the negotiated size.
                int intN = Math.Min(4088, arrDatos.Length - intPos);
                int intLargo = intN + 8;
                byte[] arrCabecera = { 0x04, (byte)(intPos + intN == arrDatos.Length ? 1 : 0), (byte)(intLargo >> 8), (byte)intLargo, 0, 0, bytPaquete++, 0 };
                objStream.Write(arrCabecera, 0, 8);
                objStream.Write(arrDatos, intPos, intN);
                intPos += intN;
            } while (intPos < arrDatos.Length);
            objStream.Flush();
        }
        #endregion

        #region login
        /// <summary>
        /// PRELOGIN reply: version, encryption not supported, instance, thread id, no MARS.
        /// </summary>
        public static byte[] funPrelogin()
        {
            byte[][] arrOpciones = { new byte[] { 16, 0, 0, 0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[4], new byte[] { 0 } };
            MemoryStream objMs = new MemoryStream();
            int intOffset = arrOpciones.Length * 5 + 1;
            for (int i = 0; i < arrOpciones.Length; i++)
            {
                objMs.Write(new byte[] { (byte)i, (byte)(intOffset >> 8), (byte)intOffset, 0, (byte)arrOpciones[i].Length });
                intOffset += arrOpciones[i].Length;
            }
            objMs.WriteByte(0xFF);
            foreach (byte[] arrOpcion in arrOpciones) objMs.Write(arrOpcion);
            return objMs.ToArray();
        }

        /// <summary>
        /// LOGIN7 reply: the collation, LOGINACK and DONE. Any login is taken.
        /// </summary>
        public static byte[] funLoginAck()
        {
            BinaryWriter objW = new BinaryWriter(new MemoryStream());
            // Only the collation change is sent. SQL Server also reports the database, the
            // language and the packet size in its login reply.
            objW.Write((byte)0xE3); objW.Write((ushort)8); objW.Write((byte)7);
            objW.Write(new byte[] { 5, 0x09, 0x04, 0xD0, 0x00, 0x34, 0 });
            string strPrograma = "SqlServerStandIn";
            objW.Write((byte)0xAD); objW.Write((ushort)(1 + 4 + 1 + strPrograma.Length * 2 + 4));
            objW.Write(new byte[] { 1, 0x74, 0, 0, 0x04 });
            funBVarchar(objW, strPrograma);
            objW.Write(new byte[] { 16, 0, 0, 0 });
            funDone(objW, 0xFD, 0, 0, 0);
            return ((MemoryStream)objW.BaseStream).ToArray();
        }
        #endregion

        #region rpc
        /// <summary>
        /// Reads the procedure name and the parameters of an RPC request.
        /// </summary>
        public static string funLeerRpc(byte[] arrDatos, List<clsParametroRpc> lstParametros)
        {
            BinaryReader objR = new BinaryReader(new MemoryStream(arrDatos));
            objR.BaseStream.Position = objR.ReadUInt32();
            ushort intLargoNombre = objR.ReadUInt16();
            // A call by procedure number turns into that number as text, which names no MariaDB
            // procedure. SqlClient makes such calls for parameterized text commands, which SQL
            // Server runs.
            string strProcedimiento = intLargoNombre == 0xFFFF ? objR.ReadUInt16().ToString() : Encoding.Unicode.GetString(objR.ReadBytes(intLargoNombre * 2));
            objR.ReadUInt16();
            while (objR.BaseStream.Position < arrDatos.Length)
            {
                clsParametroRpc objParametro = new clsParametroRpc();
                objParametro.strNombre = Encoding.Unicode.GetString(objR.ReadBytes(objR.ReadByte() * 2));
                objParametro.blnEnviado = (objR.ReadByte() & 0x02) == 0;
                objParametro.objValor = funLeerValor(objR);
                lstParametros.Add(objParametro);
            }
            return strProcedimiento;
        }

        /// <summary>
        /// Reads a TYPE_INFO and its value: the types SqlClient sends for strings, integers,
        /// decimals and dates. Null for a NULL value.
        /// </summary>
        private static object funLeerValor(BinaryReader objR)
        {
            // Only integers, datetime, decimal and nvarchar are read. Any other parameter type,
            // such as bit, float, binary or datetime2, throws, and the call fails with error
            // 50000, where SQL Server accepts it.
            byte bytTipo = objR.ReadByte();
            switch (bytTipo)
            {
                case 0x26: // INTN
                case 0x6F: // DATETIMN
                    {
                        objR.ReadByte();
                        byte bytLargo = objR.ReadByte();
                        if (bytLargo == 0) return null;
                        if (bytTipo == 0x6F)
                        {
                            return new DateTime(1900, 1, 1).AddDays(objR.ReadInt32()).AddMilliseconds(Math.Round(objR.ReadUInt32() / 0.3));
                        }
                        return bytLargo == 8 ? objR.ReadInt64() : bytLargo == 4 ? objR.ReadInt32() : bytLargo == 2 ? objR.ReadInt16() : (object)objR.ReadByte();
                    }
                case 0x6A: // DECIMALN
                case 0x6C: // NUMERICN
                    {
                        objR.ReadByte();
                        byte bytPrecision = objR.ReadByte();
                        byte bytEscala = objR.ReadByte();
                        byte bytLargo = objR.ReadByte();
                        if (bytLargo == 0) return null;
                        bool blnPositivo = objR.ReadByte() == 1;
                        int[] arrEntero = new int[4];
                        for (int i = 0; i < (bytLargo - 1) / 4; i++) arrEntero[i] = objR.ReadInt32();
                        return new SqlDecimal(bytPrecision, bytEscala, blnPositivo, arrEntero).Value;
                    }
                case 0xE7: // NVARCHAR
                    {
                        ushort intMaximo = objR.ReadUInt16();
                        objR.ReadBytes(5);
                        if (intMaximo != 0xFFFF)
                        {
                            ushort intLargo = objR.ReadUInt16();
                            return intLargo == 0xFFFF ? null : Encoding.Unicode.GetString(objR.ReadBytes(intLargo));
                        }
                        if (objR.ReadUInt64() == ulong.MaxValue) return null;
                        MemoryStream objTexto = new MemoryStream();
                        for (uint intTrozo = objR.ReadUInt32(); intTrozo != 0; intTrozo = objR.ReadUInt32())
                        {
                            objTexto.Write(objR.ReadBytes((int)intTrozo));
                        }
                        return Encoding.Unicode.GetString(objTexto.ToArray());
                    }
                default:
                    throw new NotSupportedException("TDS type 0x" + bytTipo.ToString("X2") + " is not supported by the stand-in.");
            }
        }
        #endregion

        #region tokens
        /// <summary>
        /// COLMETADATA for columns of the given .NET types, with the decimal scales.
        /// </summary>
        public static void funColumnas(BinaryWriter objW, string[] arrNombres, Type[] arrTipos, int[] arrEscalas)
        {
            objW.Write((byte)0x81); objW.Write((ushort)arrNombres.Length);
            for (int i = 0; i < arrNombres.Length; i++)
            {
                objW.Write(0u); objW.Write((ushort)0x0001);
                switch (funClase(arrTipos[i]))
                {
                    // Booleans and small integers all go out as int. SQL Server would send bit,
                    // tinyint or smallint, so here the client reads Int32 for them.
                    case 'I': objW.Write(new byte[] { 0x26, 4 }); break;
                    case 'L': objW.Write(new byte[] { 0x26, 8 }); break;
                    case 'M': objW.Write(new byte[] { 0x6A, 17, 38, (byte)arrEscalas[i] }); break;
                    case 'F': objW.Write(new byte[] { 0x6D, 8 }); break;
                    case 'D': objW.Write(new byte[] { 0x6F, 8 }); break;
                    // Every other type, binary included, goes out as nvarchar(max), and the row
                    // writer decodes byte arrays as UTF-8. SQL Server would send varbinary, so the
                    // client gets a string instead of bytes.
                    default: objW.Write(new byte[] { 0xE7, 0xFF, 0xFF, 0x09, 0x04, 0xD0, 0x00, 0x34 }); break;
                }
                funBVarchar(objW, arrNombres[i]);
            }
        }

        /// <summary>
        /// One ROW token with the values of a row, DBNull as NULL.
        /// </summary>
        public static void funFila(BinaryWriter objW, object[] arrValores, Type[] arrTipos, int[] arrEscalas)
        {
            objW.Write((byte)0xD1);
            for (int i = 0; i < arrValores.Length; i++)
            {
                object objValor = arrValores[i];
                char chrClase = funClase(arrTipos[i]);
                if (objValor == null || objValor == DBNull.Value)
                {
                    if (chrClase == 'S') objW.Write(ulong.MaxValue); else objW.Write((byte)0);
                    continue;
                }
                switch (chrClase)
                {
                    case 'I': objW.Write((byte)4); objW.Write(Convert.ToInt32(objValor)); break;
                    case 'L': objW.Write((byte)8); objW.Write(Convert.ToInt64(objValor)); break;
                    case 'M':
                        SqlDecimal decValor = SqlDecimal.ConvertToPrecScale(new SqlDecimal(Convert.ToDecimal(objValor)), 38, arrEscalas[i]);
                        objW.Write((byte)17); objW.Write((byte)(decValor.IsPositive ? 1 : 0));
                        foreach (int intParte in decValor.Data) objW.Write(intParte);
                        break;
                    case 'F': objW.Write((byte)8); objW.Write(Convert.ToDouble(objValor)); break;
                    case 'D':
                        DateTime datValor = (DateTime)objValor;
                        objW.Write((byte)8);
                        objW.Write((datValor.Date - new DateTime(1900, 1, 1)).Days);
                        // The time is rounded to 1/300 s but capped at the last tick of the day,
                        // so 23:59:59.999 stays on the same date. SQL Server's datetime would
                        // round it to midnight of the next day.
                        objW.Write((uint)Math.Min(25919999, Math.Round(datValor.TimeOfDay.TotalMilliseconds * 0.3)));
                        break;
                    default:
                        string strTexto = objValor is byte[] arrBytes ? Encoding.UTF8.GetString(arrBytes) : Convert.ToString(objValor, System.Globalization.CultureInfo.InvariantCulture);
                        byte[] arrTexto = Encoding.Unicode.GetBytes(strTexto);
                        objW.Write((ulong)arrTexto.Length);
                        if (arrTexto.Length > 0) { objW.Write((uint)arrTexto.Length); objW.Write(arrTexto); }
                        objW.Write(0u);
                        break;
                }
            }
        }

        /// <summary>
        /// A DONE-family token: DONE (FD), DONEPROC (FE) or DONEINPROC (FF).
        /// </summary>
        public static void funDone(BinaryWriter objW, byte bytToken, ushort intEstado, ushort intComando, long intFilas)
        {
            objW.Write(bytToken); objW.Write(intEstado); objW.Write(intComando); objW.Write(intFilas);
        }

        /// <summary>
        /// An ERROR token of class 16.
        /// </summary>
        public static void funError(BinaryWriter objW, int intNumero, string strMensaje, string strProcedimiento)
        {
            strMensaje = strMensaje ?? "";
            strProcedimiento = strProcedimiento ?? "";
            if (strProcedimiento.Length > 255) strProcedimiento = strProcedimiento.Substring(0, 255);
            string strServidor = "SqlServerStandIn";
            objW.Write((byte)0xAA);
            objW.Write((ushort)(4 + 1 + 1 + 2 + strMensaje.Length * 2 + 1 + strServidor.Length * 2 + 1 + strProcedimiento.Length * 2 + 4));
            objW.Write(intNumero); objW.Write((byte)1); objW.Write((byte)16);
            objW.Write((ushort)strMensaje.Length); objW.Write(Encoding.Unicode.GetBytes(strMensaje));
            funBVarchar(objW, strServidor);
            funBVarchar(objW, strProcedimiento);
            objW.Write(0);
        }

        /// <summary>
        /// The TDS type class of a .NET column type: I int, L bigint, M decimal, F float, D
        /// datetime, S nvarchar(max).
        /// </summary>
        private static char funClase(Type objTipo)
        {
            if (objTipo == typeof(int) || objTipo == typeof(short) || objTipo == typeof(ushort) || objTipo == typeof(sbyte) || objTipo == typeof(byte) || objTipo == typeof(bool)) return 'I';
            if (objTipo == typeof(long) || objTipo == typeof(uint) || objTipo == typeof(ulong)) return 'L';
            if (objTipo == typeof(decimal)) return 'M';
            if (objTipo == typeof(double) || objTipo == typeof(float)) return 'F';
            if (objTipo == typeof(DateTime)) return 'D';
            return 'S';
        }

        private static void funBVarchar(BinaryWriter objW, string strTexto)
        {
            objW.Write((byte)strTexto.Length); objW.Write(Encoding.Unicode.GetBytes(strTexto));
        }
        #endregion
    }
}

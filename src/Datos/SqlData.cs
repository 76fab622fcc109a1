using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace Datos
{
    /// <summary>
    /// Ejecuta los procedimientos almacenados de una base. Cada llamada abre su propia conexión.
    /// </summary>
    public static class SqlData
    {
        #region methods
        /// <summary>
        /// Devuelve un lector abierto; al liberarlo se cierra su conexión.
        /// </summary>
        public static SqlDataReader Reader(string strBdd, string strSP, SqlParameter[] arrParam)
        {
            SqlCommand objComando = funComando(strBdd, strSP, arrParam);
            try
            {
                objComando.Connection.Open();
                return objComando.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                objComando.Connection.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Devuelve la primera columna de la primera fila, o null sin resultado.
        /// </summary>
        public static object Scalar(string strBdd, string strSP, SqlParameter[] arrParam)
        {
            SqlCommand objComando = funComando(strBdd, strSP, arrParam);
            using (objComando.Connection)
            {
                objComando.Connection.Open();
                return objComando.ExecuteScalar();
            }
        }

        /// <summary>
        /// Devuelve el número de filas afectadas.
        /// </summary>
        public static int NonQuery(string strBdd, string strSP, SqlParameter[] arrParam)
        {
            SqlCommand objComando = funComando(strBdd, strSP, arrParam);
            using (objComando.Connection)
            {
                objComando.Connection.Open();
                return objComando.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Devuelve el primer resultado en una tabla. Recibe el procedimiento antes que la base.
        /// </summary>
        public static DataTable GetData(string strSP, string strBdd, SqlParameter[] arrParam)
        {
            DataTable dt = new DataTable();
            SqlCommand objComando = funComando(strBdd, strSP, arrParam);
            using (objComando.Connection)
            using (SqlDataAdapter objAdaptador = new SqlDataAdapter(objComando))
            {
                objAdaptador.Fill(dt);
            }
            return dt;
        }
        #endregion

        #region auxMethods
        /// <summary>
        /// Arma el comando del procedimiento sobre una conexión nueva, sin los huecos nulos que
        /// dejan los arreglos de parámetros.
        /// </summary>
        private static SqlCommand funComando(string strBdd, string strSP, SqlParameter[] arrParam)
        {
            string strConexion = Environment.GetEnvironmentVariable(strBdd);
            if (string.IsNullOrEmpty(strConexion))
            {
                throw new InvalidOperationException("Falta la cadena de conexión: la variable de entorno " + strBdd + " no está definida.");
            }
            SqlCommand objComando = new SqlCommand(strSP, new SqlConnection(strConexion));
            objComando.CommandType = CommandType.StoredProcedure;
            objComando.Parameters.AddRange(arrParam.Where(p => p != null).ToArray());
            return objComando;
        }
        #endregion
    }
}

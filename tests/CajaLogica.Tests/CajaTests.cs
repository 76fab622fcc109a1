/*
 * Exercises the register calls against the database: creating and editing registers, reading them
 * back, listing them for the selector, binding a register's host to a user, and how an unknown
 * statement name surfaces. Each test makes its own register through Ayuda, so the tests do not
 * depend on each other's rows.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using CajaLogica;
using Xunit;

namespace CajaLogica.Tests
{
    public class CajaTests
    {
        [Fact]
        public void MantenimientoDeCaja()
        {
            clsCaja objCaja = Ayuda.funCajaNueva();
            Assert.True(objCaja.CAJ_ID > 0);
            // A register with no opening reads as "CERRADA".
            Assert.Equal("CERRADA", clsCaja.funSelectEstadoCaja(objCaja));

            // The new description and "SUPERVISOR" are passed; the asserts below show that the
            // creator is kept and SUPERVISOR is stored as the modifier.
            clsCaja objEditada = new clsCaja(objCaja.CAJ_ID, Ayuda.EMP, "CAJA EDITADA", 1, "SUPERVISOR", "", DateTime.Today, DateTime.Today, objCaja.CAJ_HOST);
            Assert.Equal(1, clsCaja.funUpdate(objEditada));

            clsCaja objLeida = clsCaja.funSelectDetalleCaja(objCaja.CAJ_ID, Ayuda.EMP);
            Assert.Equal("CAJA EDITADA", objLeida.CAJ_DESCRIPCION);
            Assert.Equal(objCaja.CAJ_USUARIO_CREA, objLeida.CAJ_USUARIO_CREA);
            Assert.Equal("SUPERVISOR", objLeida.CAJ_USUARIO_MODIFICA);
            Assert.Equal(objCaja.CAJ_HOST, objLeida.CAJ_HOST);

            Assert.Contains(clsCaja.funSelectDetalleCajas(Ayuda.EMP), c => c.CAJ_ID == objCaja.CAJ_ID && c.EMP_ID == Ayuda.EMP);
            var lstCombo = clsCaja.funSelectCajaCombo(Ayuda.EMP, null, "SELECT COMBO");
            Assert.Equal("TODOS", lstCombo[0].CAJ_DESCRIPCION);
            Assert.Contains(lstCombo, c => c.CAJ_ID == objCaja.CAJ_ID);
        }

        [Fact]
        public void CajaNoEncontradaDaObjetoVacio()
        {
            // An unknown id yields an empty object with CAJ_ID 0 rather than null, and an update
            // of it changes 0 rows.
            Assert.Equal(0, clsCaja.funSelectDetalleCaja(-5, Ayuda.EMP).CAJ_ID);
            Assert.Equal(0, clsCaja.funUpdate(new clsCaja { CAJ_ID = -5, EMP_ID = Ayuda.EMP, CAJ_DESCRIPCION = "X" }));
        }

        [Fact]
        public void CajaLigadaAHostYUsuario()
        {
            string strUsuario = "U" + Guid.NewGuid().ToString("N").Substring(0, 10);
            string strOtro = strUsuario + "B";
            clsCaja objCaja = Ayuda.funCajaNueva();
            clsCaja objLibre = Ayuda.funCajaNueva();
            // Binds the register's host to the new user.
            Assert.True(clsCaja.funInsertCajaUsuario(new clsCaja { CAJ_ID = objCaja.CAJ_ID, CAJ_HOST = objCaja.CAJ_HOST, CAJ_USUARIO_CREA = strUsuario }) > 0);

            // the user's list holds only the register bound to it; a null user (sent as NULL) holds all
            Assert.Equal(new[] { 0, objCaja.CAJ_ID }, clsCaja.funSelectCajaCombo(Ayuda.EMP, strUsuario, "SELECT COMBO").Select(c => c.CAJ_ID));
            Assert.Contains(clsCaja.funSelectCajaCombo(Ayuda.EMP, null, "SELECT COMBO"), c => c.CAJ_ID == objLibre.CAJ_ID);

            Assert.Equal(1, clsCaja.funUpdateCajaUsuario(new clsCaja { CAJ_HOST = objCaja.CAJ_HOST, CAJ_USUARIO_MODIFICA = strOtro }));
            Assert.Single(clsCaja.funSelectCajaCombo(Ayuda.EMP, strUsuario, "SELECT COMBO"));
            Assert.Equal(objCaja.CAJ_ID, clsCaja.funSelectCajaCombo(Ayuda.EMP, strOtro, "SELECT COMBO")[1].CAJ_ID);
        }

        [Fact]
        public void ErrorDelProcedimientoLlegaComoSqlException()
        {
            // An unknown statement name makes the call throw SqlException carrying the statement's
            // error text.
            SqlException ex = Assert.Throws<SqlException>(() => clsCaja.funSelectCajaCombo(Ayuda.EMP, null, "NO EXISTE"));
            Assert.Contains("sentencia desconocida", ex.Message);
        }
    }
}

using System;
using CajaLogica;

namespace CajaLogica.Tests
{
    /// <summary>
    /// Helpers of the tests: a new register of company 1 with a host of its own.
    /// </summary>
    public static class Ayuda
    {
        public const int EMP = 1;

        public static clsCaja funCajaNueva(string strUsuario = "CAJERO1")
        {
            clsCaja objCaja = new clsCaja { EMP_ID = EMP, CAJ_DESCRIPCION = "CAJA PRUEBA", CAJ_ESTADO = 1, CAJ_USUARIO_CREA = strUsuario, CAJ_HOST = "HOST-" + Guid.NewGuid().ToString("N") };
            objCaja.CAJ_ID = clsCaja.funInsert(objCaja);
            return objCaja;
        }
    }
}

namespace Datos
{
    public static class Constantes
    {
        /// <summary>
        /// Nombre de la base de punto de venta. Su cadena de conexión se lee de la variable de
        /// entorno que lleva este mismo nombre.
        /// </summary>
        public const string BDD_PUNTO_VENTA = "BDD_PUNTO_VENTA";
    }
}

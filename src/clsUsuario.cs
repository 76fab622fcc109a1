namespace CajaLogica
{
    /// <summary>
    /// Un usuario en las listas de selección: su valor y el texto que se muestra.
    /// </summary>
    public class clsUsuario
    {
        #region properties
        public string valor { get; set; }
        public string texto { get; set; }
        #endregion properties
    }
}

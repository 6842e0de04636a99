/*
 * Holds a web-service reply as plain values: code, message, status, cancelability and returned
 * XML.
 */
namespace OBMEDOR.CFDI
{
    public class Respuesta
    {
        public int Codigo { get; set; }
        public string Mensaje { get; set; }
        public string Estado { get; set; }
        public string EsCancelable { get; set; }
        public string StatusCancelar { get; set; }
        public string Xml { get; set; }
    }
}

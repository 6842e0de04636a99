/*
 * SOAP client for the test stamping endpoint. It stamps a base64-encoded XML document and
 * retrieves a stamped XML by UUID. Each reply is mapped to a class with public string fields.
 */
using System.Configuration;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace OBMEDOR.CFDI.com.dfacture.testcfdi
{
    [WebServiceBinding(Name = "WSTimbradoSOAP", Namespace = "urn:WSTimbrado")]
    public partial class WSTimbradoSOAP : SoapHttpClientProtocol
    {
        public WSTimbradoSOAP()
        {
            // The endpoint address comes from the WSTimbradoSOAPPrueba app setting. If that key is
            // absent, Url is left null.
            this.Url = ConfigurationManager.AppSettings["WSTimbradoSOAPPrueba"];
        }

        [SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public RespuestaTFD40 TimbrarCFDI40(string usuario, string contrasena, string xmlBase64)
        {
            // Invoke returns the reply values as an array, and index 0 holds the method's return
            // value.
            return (RespuestaTFD40)this.Invoke("TimbrarCFDI40", new object[] { usuario, contrasena, xmlBase64 })[0];
        }

        [SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public RespuestaRecuperarXML RecuperarXML(string usuario, string contrasena, string uuid)
        {
            return (RespuestaRecuperarXML)this.Invoke("RecuperarXML", new object[] { usuario, contrasena, uuid })[0];
        }
    }

    [XmlType(Namespace = "urn:WSTimbrado")]
    public partial class RespuestaTFD40
    {
        public string codigo;
        public string mensaje;
        public string xml;
        public string uuid;
    }

    [XmlType(Namespace = "urn:WSTimbrado")]
    public partial class RespuestaRecuperarXML
    {
        public string codigo;
        public string mensaje;
        public string xml;
    }
}

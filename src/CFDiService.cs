/*
 * Typed SOAP client for the stamping and cancellation service. Each method packs its arguments in
 * order, calls Invoke with the operation name and casts the first returned value. The endpoint URL
 * is read from the "CFDiService" application setting each time a client is constructed.
 */
using System.Configuration;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace OBMEDOR.CFDI
{
    [WebServiceBinding(Name = "CFDiServiceSoapBinding", Namespace = "urn:CFDiService")]
    public partial class CFDiService : SoapHttpClientProtocol
    {
        public CFDiService()
        {
            // A missing setting key yields null here, leaving the client without a URL.
            this.Url = ConfigurationManager.AppSettings["CFDiService"];
        }

        [SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public byte[] getCfdi(string user, string password, byte[] file)
        {
            // Sends the credentials and the file bytes and returns the bytes the service answers
            // with.
            return (byte[])this.Invoke("getCfdi", new object[] { user, password, file })[0];
        }

        [SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public byte[] getCfdiTest(string user, string password, byte[] file)
        {
            // Same request shape, sent to the test operation.
            return (byte[])this.Invoke("getCfdiTest", new object[] { user, password, file })[0];
        }

        [SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public CancelaResponse cancelaCFDi(string user, string password, string rfc, string[] uuids, byte[] pfx, string pfxPassword)
        {
            // Cancels a batch of UUIDs for one RFC in a single call, passing a PFX and its
            // password. The answer holds an acknowledgement text and an array of per-UUID status
            // entries.
            return (CancelaResponse)this.Invoke("cancelaCFDi", new object[] { user, password, rfc, uuids, pfx, pfxPassword })[0];
        }
    }

    [XmlType(Namespace = "urn:CFDiService")]
    public partial class CancelaResponse
    {
        public string ack;
        public UUIDEstatus[] estatus;
    }

    [XmlType(Namespace = "urn:CFDiService")]
    public partial class UUIDEstatus
    {
        public string uuid;
        public string codigo;
        public string mensaje;
    }
}

/*
 * WCF client for a stamping web service in the urn:WSTimbrado namespace. The interface declares
 * three operations: cancellation, status query and XML retrieval. The client passes each call
 * unchanged to the channel that ClientBase builds from the endpoint configured for this contract.
 * Every argument travels as a string, including the total, and each reply is deserialized into a
 * response class with public string fields.
 */
using System.ServiceModel;
using System.Xml.Serialization;

namespace OBMEDOR.CFDI.Timbrar
{
    /// <summary>
    /// This ConfigurationName has to match the contract named by an endpoint in the application
    /// configuration.
    /// </summary>
    [ServiceContract(ConfigurationName = "Timbrar.WSTimbradoSOAP", Namespace = "urn:WSTimbrado")]
    public interface WSTimbradoSOAP
    {
        /// <summary>
        /// XmlSerializerFormat makes WCF read replies with XmlSerializer, so the public fields map
        /// to reply elements by name. ReplyAction "*" accepts a reply with any action.
        /// </summary>
        [OperationContract(ReplyAction = "*"), XmlSerializerFormat]
        RespuestaCancelacionCFDI CancelarCFDI(string usuario, string contrasena, string rfcEmisor, string rfcReceptor, string uuid, string total, string certificadoBase64, string llaveBase64, string contrasenaLlave, string motivo, string uuidRelacionado);

        [OperationContract(ReplyAction = "*"), XmlSerializerFormat]
        RespuestaConsultarEstatusCFDI ConsultarEstatusCFDI(string usuario, string contrasena, string rfcEmisor, string rfcReceptor, string total, string uuid);

        [OperationContract(ReplyAction = "*"), XmlSerializerFormat]
        RespuestaRecuperarXML RecuperarXML(string usuario, string contrasena, string uuid);
    }

    public partial class WSTimbradoSOAPClient : ClientBase<WSTimbradoSOAP>, WSTimbradoSOAP
    {
        public RespuestaCancelacionCFDI CancelarCFDI(string usuario, string contrasena, string rfcEmisor, string rfcReceptor, string uuid, string total, string certificadoBase64, string llaveBase64, string contrasenaLlave, string motivo, string uuidRelacionado)
        {
            return base.Channel.CancelarCFDI(usuario, contrasena, rfcEmisor, rfcReceptor, uuid, total, certificadoBase64, llaveBase64, contrasenaLlave, motivo, uuidRelacionado);
        }

        public RespuestaConsultarEstatusCFDI ConsultarEstatusCFDI(string usuario, string contrasena, string rfcEmisor, string rfcReceptor, string total, string uuid)
        {
            // Arguments are passed in the interface's order. Here total comes before uuid, while
            // in CancelarCFDI it comes after uuid.
            return base.Channel.ConsultarEstatusCFDI(usuario, contrasena, rfcEmisor, rfcReceptor, total, uuid);
        }

        public RespuestaRecuperarXML RecuperarXML(string usuario, string contrasena, string uuid)
        {
            return base.Channel.RecuperarXML(usuario, contrasena, uuid);
        }
    }

    [XmlType(Namespace = "urn:WSTimbrado")]
    public partial class RespuestaCancelacionCFDI
    {
        /// <summary>
        /// The names must match the reply's element names exactly, including case, or the fields
        /// stay null.
        /// </summary>
        public string codigo;
        public string mensaje;
        public string estado;
        public string EsCancelable;
        public string EstatusCancelacion;
    }

    [XmlType(Namespace = "urn:WSTimbrado")]
    public partial class RespuestaConsultarEstatusCFDI
    {
        public string codigo;
        public string mensaje;
        public string estado;
        public string EsCancelable;
        public string EstatusCancelacion;
    }

    [XmlType(Namespace = "urn:WSTimbrado")]
    public partial class RespuestaRecuperarXML
    {
        public string codigo;
        public string mensaje;
        public string xml;
    }
}

/*
 * XmlSerializer model of a CFDI 4.0 voucher. The Comprobante root holds child elements for global
 * information, related CFDIs, issuer, receiver, line items, taxes and complement, and keeps its
 * scalar data as attributes. Every type is tied to the CFDI namespace, so all these elements
 * serialize in it. Optional value-type attributes follow the XmlSerializer pairing rule: a
 * property X is written only while its XSpecified flag is true, and those flags start false.
 * Value-type attributes without such a flag, such as SubTotal, Total, Cantidad or Importe, are
 * always written, even when 0.
 */
using System;
using System.Globalization;
using System.Xml;
using System.Xml.Serialization;

namespace OBMEDOR.CFDI
{
    [XmlType(AnonymousType = true, Namespace = NsCfdi)]
    [XmlRoot(Namespace = NsCfdi, IsNullable = false)]
    public class Comprobante
    {
        /// <summary>
        /// Also referenced by every catalog enum, so changing it moves all of them.
        /// </summary>
        public const string NsCfdi = "http://www.sat.gob.mx/cfd/4";

        [XmlElement("InformacionGlobal")]
        public ComprobanteInformacionGlobal InformacionGlobal { get; set; }
        [XmlElement("CfdiRelacionados")]
        public ComprobanteCfdiRelacionados[] CfdiRelacionados { get; set; }
        public ComprobanteEmisor Emisor { get; set; }
        public ComprobanteReceptor Receptor { get; set; }
        /// <summary>
        /// XmlArrayItem produces a Conceptos wrapper with one Concepto child per item.
        /// </summary>
        [XmlArrayItem("Concepto", IsNullable = false)]
        public ComprobanteConcepto[] Conceptos { get; set; }
        public ComprobanteImpuestos Impuestos { get; set; }
        /// <summary>
        /// Left null, the Complemento element is omitted.
        /// </summary>
        public ComprobanteComplemento Complemento { get; set; }

        /// <summary>
        /// Initialized so a new object already carries the version; deserializing overwrites it
        /// from the XML.
        /// </summary>
        [XmlAttribute] public string Version { get; set; } = "4.0";
        [XmlAttribute] public string Serie { get; set; }
        [XmlAttribute] public string Folio { get; set; }
        /// <summary>
        /// Kept out of the XML; FechaTexto carries the text instead.
        /// </summary>
        [XmlIgnore] public DateTime Fecha { get; set; }
        // Anexo 20 pide la fecha sin zona horaria, sea cual sea el Kind del DateTime.
        [XmlAttribute("Fecha")]
        public string FechaTexto
        {
            // The format has no fractional seconds and no offset, so milliseconds are lost on a
            // round trip and a UTC or local value is written as its clock time unchanged.
            get { return Fecha.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture); }
            // Parsed with the invariant culture; text that does carry an offset is converted to
            // local time by DateTime.Parse.
            set { Fecha = DateTime.Parse(value, CultureInfo.InvariantCulture); }
        }
        [XmlAttribute] public string Sello { get; set; }
        /// <summary>
        /// Absent from the XML unless FormaPagoSpecified is set, even though the enum always holds
        /// a value (Item01 by default).
        /// </summary>
        [XmlAttribute] public c_FormaPago FormaPago { get; set; }
        [XmlIgnore] public bool FormaPagoSpecified { get; set; }
        [XmlAttribute] public string NoCertificado { get; set; }
        [XmlAttribute] public string Certificado { get; set; }
        /// <summary>
        /// Decimals keep their own scale when written, so 1250m appears as "1250" and 1250.00m as
        /// "1250.00".
        /// </summary>
        [XmlAttribute] public decimal SubTotal { get; set; }
        /// <summary>
        /// Written only when DescuentoSpecified is true.
        /// </summary>
        [XmlAttribute] public decimal Descuento { get; set; }
        [XmlIgnore] public bool DescuentoSpecified { get; set; }
        [XmlAttribute] public c_Moneda Moneda { get; set; }
        /// <summary>
        /// Written only when TipoCambioSpecified is true.
        /// </summary>
        [XmlAttribute] public decimal TipoCambio { get; set; }
        [XmlIgnore] public bool TipoCambioSpecified { get; set; }
        [XmlAttribute] public decimal Total { get; set; }
        /// <summary>
        /// Has no Specified flag, so it is always written; the default is I.
        /// </summary>
        [XmlAttribute] public c_TipoDeComprobante TipoDeComprobante { get; set; }
        [XmlAttribute] public string Exportacion { get; set; }
        /// <summary>
        /// Written only when MetodoPagoSpecified is true.
        /// </summary>
        [XmlAttribute] public c_MetodoPago MetodoPago { get; set; }
        [XmlIgnore] public bool MetodoPagoSpecified { get; set; }
        [XmlAttribute] public string LugarExpedicion { get; set; }
        /// <summary>
        /// Qualified with the XML Schema instance namespace, so it serializes as an xsi attribute
        /// pairing the CFDI namespace with its XSD.
        /// </summary>
        [XmlAttribute("schemaLocation", Namespace = "http://www.w3.org/2001/XMLSchema-instance")]
        public string schemaLocation { get; set; } = "http://www.sat.gob.mx/cfd/4 http://www.sat.gob.mx/sitio_internet/cfd/4/cfdv40.xsd";
    }

    [XmlType(AnonymousType = true, Namespace = Comprobante.NsCfdi)]
    public class ComprobanteInformacionGlobal
    {
        [XmlAttribute] public string Periodicidad { get; set; }
        [XmlAttribute] public string Meses { get; set; }
        /// <summary>
        /// Written under this exact name, Año, as an attribute.
        /// </summary>
        [XmlAttribute] public short Año { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = Comprobante.NsCfdi)]
    public class ComprobanteCfdiRelacionados
    {
        [XmlElement("CfdiRelacionado")]
        public ComprobanteCfdiRelacionadosCfdiRelacionado[] CfdiRelacionado { get; set; }
        [XmlAttribute] public c_TipoRelacion TipoRelacion { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = Comprobante.NsCfdi)]
    public class ComprobanteCfdiRelacionadosCfdiRelacionado
    {
        [XmlAttribute] public string UUID { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = Comprobante.NsCfdi)]
    public class ComprobanteEmisor
    {
        [XmlAttribute] public string Rfc { get; set; }
        [XmlAttribute] public string Nombre { get; set; }
        /// <summary>
        /// Written as the catalog code, e.g. Item601 as "601".
        /// </summary>
        [XmlAttribute] public c_RegimenFiscal RegimenFiscal { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = Comprobante.NsCfdi)]
    public class ComprobanteReceptor
    {
        [XmlAttribute] public string Rfc { get; set; }
        [XmlAttribute] public string Nombre { get; set; }
        [XmlAttribute] public string DomicilioFiscalReceptor { get; set; }
        [XmlAttribute] public c_RegimenFiscal RegimenFiscalReceptor { get; set; }
        [XmlAttribute] public c_UsoCFDI UsoCFDI { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = Comprobante.NsCfdi)]
    public class ComprobanteConcepto
    {
        /// <summary>
        /// Item-level taxes; null leaves the Impuestos element out of this Concepto.
        /// </summary>
        public ComprobanteConceptoImpuestos Impuestos { get; set; }
        [XmlElement("InformacionAduanera")]
        public ComprobanteConceptoInformacionAduanera[] InformacionAduanera { get; set; }
        [XmlAttribute] public string ClaveProdServ { get; set; }
        [XmlAttribute] public string NoIdentificacion { get; set; }
        [XmlAttribute] public decimal Cantidad { get; set; }
        [XmlAttribute] public c_ClaveUnidad ClaveUnidad { get; set; }
        [XmlAttribute] public string Unidad { get; set; }
        [XmlAttribute] public string Descripcion { get; set; }
        [XmlAttribute] public decimal ValorUnitario { get; set; }
        [XmlAttribute] public decimal Importe { get; set; }
        /// <summary>
        /// Like the document-level discount, written only with its Specified flag.
        /// </summary>
        [XmlAttribute] public decimal Descuento { get; set; }
        [XmlIgnore] public bool DescuentoSpecified { get; set; }
        [XmlAttribute] public string ObjetoImp { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = Comprobante.NsCfdi)]
    public class ComprobanteConceptoImpuestos
    {
        [XmlArrayItem("Traslado", IsNullable = false)]
        public ComprobanteConceptoImpuestosTraslado[] Traslados { get; set; }
        [XmlArrayItem("Retencion", IsNullable = false)]
        public ComprobanteConceptoImpuestosRetencion[] Retenciones { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = Comprobante.NsCfdi)]
    public class ComprobanteConceptoImpuestosTraslado
    {
        [XmlAttribute] public decimal Base { get; set; }
        [XmlAttribute] public c_Impuesto Impuesto { get; set; }
        [XmlAttribute] public c_TipoFactor TipoFactor { get; set; }
        [XmlAttribute] public decimal TasaOCuota { get; set; }
        /// <summary>
        /// Rate and amount depend on their flags; leaving both false yields a transfer with only
        /// Base, Impuesto and TipoFactor.
        /// </summary>
        [XmlIgnore] public bool TasaOCuotaSpecified { get; set; }
        [XmlAttribute] public decimal Importe { get; set; }
        [XmlIgnore] public bool ImporteSpecified { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = Comprobante.NsCfdi)]
    public class ComprobanteConceptoImpuestosRetencion
    {
        /// <summary>
        /// No Specified flags here: all five attributes are always written.
        /// </summary>
        [XmlAttribute] public decimal Base { get; set; }
        [XmlAttribute] public c_Impuesto Impuesto { get; set; }
        [XmlAttribute] public c_TipoFactor TipoFactor { get; set; }
        [XmlAttribute] public decimal TasaOCuota { get; set; }
        [XmlAttribute] public decimal Importe { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = Comprobante.NsCfdi)]
    public class ComprobanteConceptoInformacionAduanera
    {
        [XmlAttribute] public string NumeroPedimento { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = Comprobante.NsCfdi)]
    public class ComprobanteImpuestos
    {
        /// <summary>
        /// Document-level groups follow the same wrapper rule as the item taxes.
        /// </summary>
        [XmlArrayItem("Retencion", IsNullable = false)]
        public ComprobanteImpuestosRetencion[] Retenciones { get; set; }
        [XmlArrayItem("Traslado", IsNullable = false)]
        public ComprobanteImpuestosTraslado[] Traslados { get; set; }
        [XmlAttribute] public decimal TotalImpuestosRetenidos { get; set; }
        /// <summary>
        /// Each total is written only when its flag is set.
        /// </summary>
        [XmlIgnore] public bool TotalImpuestosRetenidosSpecified { get; set; }
        [XmlAttribute] public decimal TotalImpuestosTrasladados { get; set; }
        [XmlIgnore] public bool TotalImpuestosTrasladadosSpecified { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = Comprobante.NsCfdi)]
    public class ComprobanteImpuestosRetencion
    {
        /// <summary>
        /// Holds only the tax and its amount, with no base or rate.
        /// </summary>
        [XmlAttribute] public c_Impuesto Impuesto { get; set; }
        [XmlAttribute] public decimal Importe { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = Comprobante.NsCfdi)]
    public class ComprobanteImpuestosTraslado
    {
        [XmlAttribute] public decimal Base { get; set; }
        [XmlAttribute] public c_Impuesto Impuesto { get; set; }
        [XmlAttribute] public c_TipoFactor TipoFactor { get; set; }
        [XmlAttribute] public decimal TasaOCuota { get; set; }
        [XmlIgnore] public bool TasaOCuotaSpecified { get; set; }
        [XmlAttribute] public decimal Importe { get; set; }
        [XmlIgnore] public bool ImporteSpecified { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = Comprobante.NsCfdi)]
    public class ComprobanteComplemento
    {
        /// <summary>
        /// Collects any child elements as raw XmlElement nodes, so complements such as the stamp
        /// are read and rewritten without a typed class.
        /// </summary>
        [XmlAnyElement]
        public XmlElement[] Any { get; set; }
    }
}

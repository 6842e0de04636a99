/*
 * Models the pago20 payments complement for XmlSerializer and turns a filled Pagos object into an
 * XmlElement. A Pagos holds the totals and the payments, and each PagosPago holds the documents it
 * settles. Serialize writes the tree to a StringWriter, reloads the text into a new XmlDocument
 * and returns its root. That node belongs to the new document, so it must be imported before it is
 * appended to another one.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace OBMEDOR.CFDI
{
    [XmlType(AnonymousType = true, Namespace = NsPagos)]
    [XmlRoot(Namespace = NsPagos, IsNullable = false)]
    public class Pagos
    {
        public const string NsPagos = "http://www.sat.gob.mx/Pagos20";

        public PagosTotales Totales { get; set; }
        [XmlElement("Pago")]
        public PagosPago[] Pago { get; set; }
        [XmlAttribute] public string Version { get; set; } = "2.0";

        // Devuelve el nodo pago20:Pagos que AgregarPago pone en el Complemento del comprobante.
        public XmlElement Serialize()
        {
            XmlSerializerNamespaces xsn = new XmlSerializerNamespaces();
            // The pago20 prefix makes elements come out as pago20:Pagos and so on. Passing an
            // explicit namespace list also keeps XmlSerializer from adding its default xsi and xsd
            // declarations.
            xsn.Add("pago20", NsPagos);
            StringWriter sw = new StringWriter();
            new XmlSerializer(typeof(Pagos)).Serialize(sw, this, xsn);
            XmlDocument oDocumento = new XmlDocument();
            oDocumento.LoadXml(sw.ToString());
            return oDocumento.DocumentElement;
        }
    }

    [XmlType(AnonymousType = true, Namespace = Pagos.NsPagos)]
    public class PagosTotales
    {
        [XmlAttribute] public decimal MontoTotalPagos { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = Pagos.NsPagos)]
    public class PagosPago
    {
        [XmlElement("DoctoRelacionado")]
        public PagosPagoDoctoRelacionado[] DoctoRelacionado { get; set; }
        [XmlIgnore] public DateTime FechaPago { get; set; }
        /// <summary>
        /// The date is written as text to the second, with no time zone. The setter parses with the
        /// invariant culture, and text it cannot parse throws during deserialization.
        /// </summary>
        [XmlAttribute("FechaPago")]
        public string FechaPagoTexto
        {
            get { return FechaPago.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture); }
            set { FechaPago = DateTime.Parse(value, CultureInfo.InvariantCulture); }
        }
        [XmlAttribute] public c_FormaPago FormaDePagoP { get; set; }
        [XmlAttribute] public c_Moneda MonedaP { get; set; }
        [XmlAttribute] public decimal TipoCambioP { get; set; }
        /// <summary>
        /// XmlSerializer writes TipoCambioP only when this flag is true. The flag starts false, so
        /// the attribute is left out unless a caller sets it.
        /// </summary>
        [XmlIgnore] public bool TipoCambioPSpecified { get; set; }
        [XmlAttribute] public decimal Monto { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = Pagos.NsPagos)]
    public class PagosPagoDoctoRelacionado
    {
        [XmlAttribute] public string IdDocumento { get; set; }
        [XmlAttribute] public string Serie { get; set; }
        [XmlAttribute] public string Folio { get; set; }
        [XmlAttribute] public c_Moneda MonedaDR { get; set; }
        [XmlAttribute] public decimal EquivalenciaDR { get; set; }
        /// <summary>
        /// The same rule applies here: EquivalenciaDR is written only when this flag is true.
        /// </summary>
        [XmlIgnore] public bool EquivalenciaDRSpecified { get; set; }
        [XmlAttribute] public string NumParcialidad { get; set; }
        [XmlAttribute] public decimal ImpSaldoAnt { get; set; }
        [XmlAttribute] public decimal ImpPagado { get; set; }
        [XmlAttribute] public decimal ImpSaldoInsoluto { get; set; }
        [XmlAttribute] public string ObjetoImpDR { get; set; }
    }
}

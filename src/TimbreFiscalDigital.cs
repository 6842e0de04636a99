/*
 * Maps the digital stamp element to an object for XmlSerializer, with every value carried as an
 * attribute.
 */
using System;
using System.Globalization;
using System.Xml.Serialization;

namespace OBMEDOR.CFDI
{
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/TimbreFiscalDigital")]
    [XmlRoot(Namespace = "http://www.sat.gob.mx/TimbreFiscalDigital", IsNullable = false)]
    public class TimbreFiscalDigital
    {
        [XmlAttribute] public string version { get; set; }
        [XmlAttribute] public string UUID { get; set; }
        [XmlIgnore] public DateTime FechaTimbrado { get; set; }
        /// <summary>
        /// The stamp date travels as text, written to the second with no time zone. It is parsed
        /// with the invariant culture, and unparsable text throws during deserialization.
        /// </summary>
        [XmlAttribute("FechaTimbrado")]
        public string FechaTimbradoTexto
        {
            get { return FechaTimbrado.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture); }
            set { FechaTimbrado = DateTime.Parse(value, CultureInfo.InvariantCulture); }
        }
        [XmlAttribute] public string selloCFD { get; set; }
        [XmlAttribute] public string noCertificadoSAT { get; set; }
        [XmlAttribute] public string selloSAT { get; set; }
    }
}

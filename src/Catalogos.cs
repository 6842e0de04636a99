/*
 * SAT catalog keys as enums for XmlSerializer. Each type is placed in the CFDI namespace. The text
 * written to an attribute is the XmlEnum string when one is given, otherwise the member name
 * itself. So c_Impuesto.IVA is written as "002", c_FormaPago.Item03 as "03" and c_MetodoPago.PUE
 * as "PUE". Reading an XML value with no matching member makes deserialization fail, so a key
 * absent from these lists cannot be read back.
 */
using System.Xml.Serialization;

namespace OBMEDOR.CFDI
{
    // Catálogos del SAT (Anexo 20, CFDI 4.0). c_Moneda, c_Pais y c_ClaveUnidad solo traen las claves que se usan.
    [XmlType(Namespace = Comprobante.NsCfdi)]
    public enum c_TipoDeComprobante
    {
        /// <summary>
        /// The first member is the value 0, so a c_TipoDeComprobante property never assigned is
        /// written as I.
        /// </summary>
        I,
        E,
        T,
        N,
        P,
    }

    [XmlType(Namespace = Comprobante.NsCfdi)]
    public enum c_TipoFactor
    {
        Tasa,
        Cuota,
        Exento,
    }

    [XmlType(Namespace = Comprobante.NsCfdi)]
    public enum c_Impuesto
    {
        /// <summary>
        /// These code strings are what reaches the XML; editing them changes the output, while the
        /// member names only matter to code.
        /// </summary>
        [XmlEnum("001")] ISR,
        [XmlEnum("002")] IVA,
        [XmlEnum("003")] IEPS,
    }

    [XmlType(Namespace = Comprobante.NsCfdi)]
    public enum c_MetodoPago
    {
        PUE,
        PPD,
    }

    [XmlType(Namespace = Comprobante.NsCfdi)]
    public enum c_FormaPago
    {
        /// <summary>
        /// C# identifiers cannot start with a digit, hence the Item prefix; the XmlEnum text
        /// carries the real code. The list jumps from 17 to 99.
        /// </summary>
        [XmlEnum("01")] Item01,
        [XmlEnum("02")] Item02,
        [XmlEnum("03")] Item03,
        [XmlEnum("04")] Item04,
        [XmlEnum("05")] Item05,
        [XmlEnum("06")] Item06,
        [XmlEnum("07")] Item07,
        [XmlEnum("08")] Item08,
        [XmlEnum("09")] Item09,
        [XmlEnum("10")] Item10,
        [XmlEnum("11")] Item11,
        [XmlEnum("12")] Item12,
        [XmlEnum("13")] Item13,
        [XmlEnum("14")] Item14,
        [XmlEnum("15")] Item15,
        [XmlEnum("16")] Item16,
        [XmlEnum("17")] Item17,
        [XmlEnum("99")] Item99,
    }

    [XmlType(Namespace = Comprobante.NsCfdi)]
    public enum c_TipoRelacion
    {
        [XmlEnum("01")] Item01,
        [XmlEnum("02")] Item02,
        [XmlEnum("03")] Item03,
        [XmlEnum("04")] Item04,
        [XmlEnum("05")] Item05,
        [XmlEnum("06")] Item06,
        [XmlEnum("07")] Item07,
    }

    [XmlType(Namespace = Comprobante.NsCfdi)]
    public enum c_UsoCFDI
    {
        G01,
        G02,
        G03,
        I01,
        I02,
        I03,
        I04,
        I05,
        I06,
        I07,
        I08,
        D01,
        D02,
        D03,
        D04,
        D05,
        D06,
        D07,
        D08,
        D09,
        D10,
        S01,
        CP01,
        CN01,
    }

    [XmlType(Namespace = Comprobante.NsCfdi)]
    public enum c_RegimenFiscal
    {
        /// <summary>
        /// Same Item-prefix scheme; the codes are not consecutive, so a missing number is simply
        /// not representable.
        /// </summary>
        [XmlEnum("601")] Item601,
        [XmlEnum("603")] Item603,
        [XmlEnum("605")] Item605,
        [XmlEnum("606")] Item606,
        [XmlEnum("607")] Item607,
        [XmlEnum("608")] Item608,
        [XmlEnum("610")] Item610,
        [XmlEnum("611")] Item611,
        [XmlEnum("612")] Item612,
        [XmlEnum("614")] Item614,
        [XmlEnum("615")] Item615,
        [XmlEnum("616")] Item616,
        [XmlEnum("620")] Item620,
        [XmlEnum("621")] Item621,
        [XmlEnum("622")] Item622,
        [XmlEnum("623")] Item623,
        [XmlEnum("624")] Item624,
        [XmlEnum("625")] Item625,
        [XmlEnum("626")] Item626,
    }

    [XmlType(Namespace = Comprobante.NsCfdi)]
    public enum c_Moneda
    {
        /// <summary>
        /// Default member: a currency property left unset is written as MXN.
        /// </summary>
        MXN,
        USD,
        EUR,
        XXX,
    }

    [XmlType(Namespace = Comprobante.NsCfdi)]
    public enum c_Pais
    {
        MEX,
        USA,
        CAN,
    }

    [XmlType(Namespace = Comprobante.NsCfdi)]
    public enum c_ClaveUnidad
    {
        /// <summary>
        /// Unit keys carry no XmlEnum, so they are written by name, e.g. E48 as "E48".
        /// </summary>
        H87,
        E48,
        ACT,
        KGM,
        LTR,
    }
}

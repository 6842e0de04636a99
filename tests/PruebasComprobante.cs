/*
 * Checks the CFDI 4.0 XML that FacturaElectronica writes when sealed without a PAC. It covers
 * namespace, version and certificate number, rounding to four decimals, exempt and withheld tax
 * totals, related CFDIs and global information. It also covers the zero-amount payment comprobante
 * with the Pagos 2.0 complement, a wrong key password and the amount-in-words conversion. Each
 * sealed case rebuilds the cadena original from the written XML and verifies the Sello against the
 * embedded certificate, so any change to the XML after signing fails the test.
 */
using System;
using System.Xml;
using OBMEDOR.CFDI;
using OBMEDOR.CFDI.Utilerias;
using Xunit;

namespace Pruebas
{
    public class PruebasComprobante
    {
        /// <summary>
        /// XPath needs every namespace bound to a prefix, even the document's own, so cfdi and
        /// pago20 are mapped here for the SelectSingleNode calls.
        /// </summary>
        private static XmlNamespaceManager Espacios(XmlDocument oDocumento)
        {
            XmlNamespaceManager oEspacios = new XmlNamespaceManager(oDocumento.NameTable);
            oEspacios.AddNamespace("cfdi", "http://www.sat.gob.mx/cfd/4");
            oEspacios.AddNamespace("pago20", "http://www.sat.gob.mx/Pagos20");
            return oEspacios;
        }

        [Fact]
        public void ComprobanteSelladoEsCfdi40ConSelloQueVerificaContraSuCertificado()
        {
            Resultado oResultado;
            XmlDocument oDocumento = Comun.Sellar(Comun.NuevaFactura(), out oResultado);
            XmlElement oComprobante = oDocumento.DocumentElement;

            Assert.Equal("http://www.sat.gob.mx/cfd/4", oComprobante.NamespaceURI);
            Assert.Equal("cfdi", oComprobante.Prefix);
            Assert.Equal("4.0", oComprobante.GetAttribute("Version"));
            Assert.Equal("30001000000400002434", oComprobante.GetAttribute("NoCertificado"));
            Assert.Matches(@"^\d{4}-\d\d-\d\dT\d\d:\d\d:\d\d$", oComprobante.GetAttribute("Fecha"));
            Assert.Equal("1432.02", oComprobante.GetAttribute("Total"));
            // The cadena reported in Resultado must equal the one rebuilt from the saved file,
            // which shows the XML was not altered between signing and writing.
            Assert.Equal(oResultado.CadenaOriginal, Comun.CadenaOriginal(oDocumento));
            // The cadena starts with version 4.0, then Serie "A" and Folio "7" from NuevaFactura.
            Assert.StartsWith("||4.0|A|7|", oResultado.CadenaOriginal);
            Assert.True(Comun.SelloValido(oDocumento));
        }

        [Fact]
        public void DecimalesTipoPagoExentoAduanaRelacionEInformacionGlobal()
        {
            FacturaElectronica oFactura = Comun.NuevaFactura(c_TipoDeComprobante.I, "4");
            oFactura.AgregaConcepto("01010101", null, 3, c_ClaveUnidad.H87, null, "Libro", 10.12346m, 0, 0, "23  47  3807  3001234", new ComprobanteConceptoImpuestosTraslado[0], new ComprobanteConceptoImpuestosRetencion[0], "I", "01");
            oFactura.AgregaImpuestoTraslado(c_Impuesto.IVA, 0, 0, c_TipoFactor.Exento, 30.37m);
            oFactura.AgregaImpuestoRetenidos(c_Impuesto.ISR, 12.34567m);
            oFactura.AgregarFolioRelacion("5FB2822E-396D-4725-8521-CDC4BDD20CCF", c_TipoRelacion.Item04);
            oFactura.AgregarInfoGeneral(2026, "12", "04");
            Resultado oResultado;
            XmlDocument oDocumento = Comun.Sellar(oFactura, out oResultado);
            XmlNamespaceManager oEspacios = Espacios(oDocumento);

            XmlElement oLibro = (XmlElement)oDocumento.SelectSingleNode("//cfdi:Concepto[@Descripcion='Libro']", oEspacios);
            // ValorUnitario 10.12346 rounds to 10.1235. Importe is 3 × 10.12346 = 30.37038, which
            // rounds to 30.3704, so it is computed from the unrounded price (3 × 10.1235 would
            // give 30.3705).
            Assert.Equal("10.1235", oLibro.GetAttribute("ValorUnitario"));
            Assert.Equal("30.3704", oLibro.GetAttribute("Importe"));
            // The pedimento keeps its doubled spaces exactly as passed.
            Assert.Equal("23  47  3807  3001234", oLibro.SelectSingleNode("cfdi:InformacionAduanera/@NumeroPedimento", oEspacios).Value);
            // Empty traslado and retención arrays leave the concept with no Impuestos node.
            Assert.Null(oLibro.SelectSingleNode("cfdi:Impuestos", oEspacios));
            // Total stays the 1432.02 set by NuevaFactura, only padded to four decimals, so adding
            // the book concept does not recompute it.
            Assert.Equal("1432.0200", oDocumento.DocumentElement.GetAttribute("Total"));

            XmlElement oExento = (XmlElement)oDocumento.SelectSingleNode("cfdi:Comprobante/cfdi:Impuestos/cfdi:Traslados/cfdi:Traslado[@TipoFactor='Exento']", oEspacios);
            // An exempt traslado carries only Base (30.37 as 30.3700), without TasaOCuota or
            // Importe.
            Assert.Equal("30.3700", oExento.GetAttribute("Base"));
            Assert.False(oExento.HasAttribute("TasaOCuota"));
            Assert.False(oExento.HasAttribute("Importe"));
            // The exempt line has no Importe, so transferred taxes still total 197.52, while the
            // withheld 12.34567 rounds to 12.3457.
            Assert.Equal("197.52", oDocumento.DocumentElement.SelectSingleNode("cfdi:Impuestos/@TotalImpuestosTrasladados", oEspacios).Value);
            Assert.Equal("12.3457", oDocumento.DocumentElement.SelectSingleNode("cfdi:Impuestos/@TotalImpuestosRetenidos", oEspacios).Value);

            Assert.Equal("04", oDocumento.SelectSingleNode("//cfdi:CfdiRelacionados/@TipoRelacion", oEspacios).Value);
            Assert.Equal("5FB2822E-396D-4725-8521-CDC4BDD20CCF", oDocumento.SelectSingleNode("//cfdi:CfdiRelacionado/@UUID", oEspacios).Value);
            XmlElement oGlobal = (XmlElement)oDocumento.SelectSingleNode("//cfdi:InformacionGlobal", oEspacios);
            // AgregarInfoGeneral takes year, months and periodicity in that order; joined as
            // Periodicidad|Meses|Año they read 04|12|2026.
            Assert.Equal("04|12|2026", oGlobal.GetAttribute("Periodicidad") + "|" + oGlobal.GetAttribute("Meses") + "|" + oGlobal.GetAttribute("Año"));
            Assert.True(Comun.SelloValido(oDocumento));
        }

        [Fact]
        public void ComprobanteDePagoEnCerosConComplementoPagos20()
        {
            FacturaElectronica oFactura = Comun.NuevaFactura(c_TipoDeComprobante.P);
            oFactura.AgregarPago(new Pagos
            {
                Totales = new PagosTotales { MontoTotalPagos = 1432.02m },
                Pago = new[] { new PagosPago { FechaPago = new DateTime(2026, 12, 1, 12, 0, 0), FormaDePagoP = c_FormaPago.Item03, MonedaP = c_Moneda.MXN, Monto = 1432.02m,
                    DoctoRelacionado = new[] { new PagosPagoDoctoRelacionado { IdDocumento = "5FB2822E-396D-4725-8521-CDC4BDD20CCF", MonedaDR = c_Moneda.MXN, NumParcialidad = "1", ImpSaldoAnt = 1432.02m, ImpPagado = 1432.02m, ImpSaldoInsoluto = 0, ObjetoImpDR = "01" } } } }
            });
            Resultado oResultado;
            XmlDocument oDocumento = Comun.Sellar(oFactura, out oResultado);
            XmlElement oComprobante = oDocumento.DocumentElement;

            // NuevaFactura still set a 1234.5 subtotal and concept, but a type P comprobante is
            // written with SubTotal, Total and concept Importe all at 0.
            Assert.Equal("0", oComprobante.GetAttribute("SubTotal"));
            Assert.Equal("0", oComprobante.GetAttribute("Total"));
            Assert.Equal("0", oComprobante.SelectSingleNode("cfdi:Conceptos/cfdi:Concepto/@Importe", Espacios(oDocumento)).Value);
            Assert.EndsWith("http://www.sat.gob.mx/Pagos20 http://www.sat.gob.mx/sitio_internet/cfd/Pagos/Pagos20.xsd", oComprobante.GetAttribute("schemaLocation", "http://www.w3.org/2001/XMLSchema-instance"));
            XmlElement oPago = (XmlElement)oComprobante.SelectSingleNode("cfdi:Complemento/pago20:Pagos/pago20:Pago", Espacios(oDocumento));
            Assert.Equal("2026-12-01T12:00:00", oPago.GetAttribute("FechaPago"));
            Assert.Equal("1432.02", oPago.SelectSingleNode("pago20:DoctoRelacionado/@ImpPagado", Espacios(oDocumento)).Value);
            // In the cadena, the complement's version 2.0 and MontoTotalPagos 1432.02 are followed
            // by FechaPago and FormaDePagoP 03.
            Assert.Contains("|2.0|1432.02|2026-12-01T12:00:00|03|", oResultado.CadenaOriginal);
            Assert.True(Comun.SelloValido(oDocumento));
        }

        [Fact]
        public void ContrasenaEquivocadaDeLaLlaveTerminaEnError()
        {
            // A wrong key password must end in EjecucionCorrecta false with a message and no
            // XmlTimbrado, rather than throwing.
            FacturaElectronica oFactura = Comun.NuevaFactura(contrasena: "otra");
            oFactura.ProveedorCFDI = "DIMBRAR";
            Resultado oResultado = oFactura.GenerarCFDIEdicom(Comun.NuevaCarpeta(), true);

            Assert.False(oResultado.EjecucionCorrecta);
            Assert.NotEqual("", oResultado.Error);
            Assert.Null(oResultado.XmlTimbrado);
        }

        /// <summary>
        /// Edge cases: 1 still reads "UN PESOS"; 579.999 rounds up to 580 with 00 cents; 21021 uses
        /// the short form VEINTIUN; 3200000.07 keeps its 07 cents.
        /// </summary>
        [Theory]
        [InlineData(1234.5, "PESOS", "M.N", "MIL DOSCIENTOS TREINTA Y CUATRO PESOS 50/100 M.N")]
        [InlineData(1, "PESOS", "M.N", "UN PESOS 00/100 M.N")]
        [InlineData(116, "PESOS", "M.N", "CIENTO DIECISEIS PESOS 00/100 M.N")]
        [InlineData(100, "DOLARES", "USD", "CIEN DOLARES 00/100 USD")]
        [InlineData(21021, "PESOS", "M.N", "VEINTIUN MIL VEINTIUN PESOS 00/100 M.N")]
        [InlineData(579.999, "PESOS", "M.N", "QUINIENTOS OCHENTA PESOS 00/100 M.N")]
        [InlineData(700900, "PESOS", "M.N", "SETECIENTOS MIL NOVECIENTOS PESOS 00/100 M.N")]
        [InlineData(1000001, "PESOS", "M.N", "UN MILLON UN PESOS 00/100 M.N")]
        [InlineData(3200000.07, "PESOS", "M.N", "TRES MILLONES DOSCIENTOS MIL PESOS 07/100 M.N")]
        public void ImporteEnLetras(double importe, string moneda, string sufijo, string esperado)
        {
            Assert.Equal(esperado, Letras.ConvertirDobleAMontoEnLetras(importe, moneda, sufijo));
        }
    }
}

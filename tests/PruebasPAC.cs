/*
 * Runs FacturaElectronica against the local PAC server for both providers chosen through
 * ProveedorCFDI. Stamping tests read the TimbreFiscalDigital back from the written file and
 * compare its selloCFD and UUID with the Resultado. Cancel, status and download tests depend on
 * the server remembering each UUID it stamped in the same process, so each first stamps and then
 * works on that UUID. The last test covers errors raised before any request and rejections the
 * server returns for a seal made with a mismatched key.
 */
using System;
using System.IO;
using System.Xml;
using OBMEDOR.CFDI;
using Xunit;

namespace Pruebas
{
    public class PruebasPAC
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before every test, but
        /// IniciarPAC starts the server only once.
        /// </summary>
        public PruebasPAC()
        {
            Comun.IniciarPAC();
        }

        private static Resultado Timbrar(string proveedor, FacturaElectronica oFactura = null)
        {
            oFactura = oFactura ?? Comun.NuevaFactura();
            oFactura.ProveedorCFDI = proveedor;
            // Unlike Comun.Sellar this passes false, and the returned CFDI then carries a
            // TimbreFiscalDigital, which only the server adds.
            return oFactura.GenerarCFDIEdicom(Comun.NuevaCarpeta(), false);
        }

        private static XmlElement Timbre(string strArchivo)
        {
            XmlDocument oDocumento = Comun.LeerXml(File.ReadAllBytes(strArchivo));
            // Looks the timbre up by namespace, so whatever prefix the writer used still matches.
            return (XmlElement)oDocumento.GetElementsByTagName("TimbreFiscalDigital", "http://www.sat.gob.mx/TimbreFiscalDigital")[0];
        }

        [Fact]
        public void EdicomTimbraPorGenerarCFDIEdicomYGenerarCFDIABC()
        {
            Resultado oResultado = Timbrar("EDICOM");
            // Uses the default provider; its output file is expected to be named prueba.xml.
            Resultado oResultadoABC = Comun.NuevaFactura().GenerarCFDIABC(Comun.NuevaCarpeta(), false);

            Assert.True(oResultado.EjecucionCorrecta, oResultado.Error);
            Assert.True(File.Exists(oResultado.ArchivoCFDIZip));
            XmlElement oTimbre = Timbre(oResultado.ArchivoCFDI);
            Assert.Equal(oResultado.Sello, oTimbre.GetAttribute("selloCFD"));
            // The server uppercases Guid.NewGuid(), so the UUID is 36 characters of uppercase hex
            // digits and dashes.
            Assert.Matches("^[0-9A-F-]{36}$", oTimbre.GetAttribute("UUID"));
            // The Sello still verifies after stamping, so appending the Complemento leaves the
            // cadena original unchanged.
            Assert.True(Comun.SelloValido(oTimbre.OwnerDocument));
            Assert.True(oResultadoABC.EjecucionCorrecta, oResultadoABC.Error);
            Assert.Equal("prueba.xml", Path.GetFileName(oResultadoABC.ArchivoCFDI));
            Assert.Equal(oResultadoABC.Sello, Timbre(oResultadoABC.ArchivoCFDI).GetAttribute("selloCFD"));
        }

        [Fact]
        public void DimbrarTimbraConElServicioDePruebas()
        {
            Resultado oResultado = Timbrar("DIMBRAR");

            Assert.True(oResultado.EjecucionCorrecta, oResultado.Error);
            // For this provider the file is named after the UUID returned as FolioFiscal.
            Assert.Equal(oResultado.FolioFiscal + ".xml", Path.GetFileName(oResultado.ArchivoCFDI));
            Assert.Equal(oResultado.FolioFiscal, Timbre(oResultado.ArchivoCFDI).GetAttribute("UUID"));
            Assert.Contains(oResultado.FolioFiscal, System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(oResultado.XmlTimbrado)));
        }

        [Fact]
        public void EdicomCancelaUnaVezYDespuesLoDaPorCancelado()
        {
            Resultado oResultado = Timbrar("EDICOM");
            string strUUID = Timbre(oResultado.ArchivoCFDI).GetAttribute("UUID");
            FacturaElectronica oFactura = Comun.NuevaFactura();

            CancelaResponse oPrimera = oFactura.cancelarCFDi(oResultado.ArchivoCFDI);
            // The server marks the record Cancelado on the first call, so the same file gives 201
            // first and 202 after.
            CancelaResponse oSegunda = oFactura.cancelarCFDi(oResultado.ArchivoCFDI);

            Assert.Equal(strUUID, oPrimera.estatus[0].uuid);
            Assert.Equal("201", oPrimera.estatus[0].codigo);
            Assert.Contains(strUUID, oPrimera.ack);
            Assert.Equal("202", oSegunda.estatus[0].codigo);
        }

        [Fact]
        public void DimbrarCancelaYElEstatusCambiaDeVigenteACancelado()
        {
            string strUUID = Timbrar("DIMBRAR").FolioFiscal;
            FacturaElectronica oFactura = Comun.NuevaFactura();

            Assert.Equal("Vigente", oFactura.StatusCFDI_DIMBAR(strUUID, "1432.02", "AAA010101AAA", "XAXX010101000").Estado);
            // The rejected attempts come first and leave the record Vigente. Motivo 01 without a
            // related UUID gives 313 before any lookup; total 1.00 does not match 1432.02, giving
            // 205; otra.key's modulus differs from the certificate's, giving 311.
            Assert.Equal(313, oFactura.CancelarCFDI_DIMBAR(strUUID, "1432.02", "AAA010101AAA", "XAXX010101000", true, "01", "").Codigo);
            Assert.Equal(205, oFactura.CancelarCFDI_DIMBAR(strUUID, "1.00", "AAA010101AAA", "XAXX010101000", true, "02", "").Codigo);
            Assert.Equal(311, Comun.NuevaFactura(llave: "otra.key").CancelarCFDI_DIMBAR(strUUID, "1432.02", "AAA010101AAA", "XAXX010101000", true, "02", "").Codigo);
            Respuesta oCancelacion = oFactura.CancelarCFDI_DIMBAR(strUUID, "1432.02", "AAA010101AAA", "XAXX010101000", true, "02", "");
            Assert.Equal(201, oCancelacion.Codigo);
            Assert.Equal("Cancelado", oCancelacion.Estado);
            Assert.Equal("Cancelado", oFactura.StatusCFDI_DIMBAR(strUUID, "1432.02", "AAA010101AAA", "XAXX010101000").Estado);
            Assert.Equal(202, oFactura.CancelarCFDI_DIMBAR(strUUID, "1432.02", "AAA010101AAA", "XAXX010101000", true, "02", "").Codigo);
        }

        [Fact]
        public void AmbasDescargasDevuelvenElCfdiTimbrado()
        {
            Resultado oResultado = Timbrar("DIMBRAR");
            FacturaElectronica oFactura = Comun.NuevaFactura();

            Respuesta oDescarga = oFactura.DownloadXML(oResultado.FolioFiscal);
            string[] aDescargaPrueba = oFactura.DownloadXML_TEST(oResultado.FolioFiscal);

            Assert.Equal(100, oDescarga.Codigo);
            Assert.Equal(File.ReadAllText(oResultado.ArchivoCFDI).Trim(), oDescarga.Xml.Trim());
            Assert.Equal("100", aDescargaPrueba[0]);
            // DownloadXML_TEST returns an array with the code at index 0 and the XML at index 2.
            Assert.Equal(oDescarga.Xml, aDescargaPrueba[2]);
            // A fresh GUID was never stamped, so the lookup finds nothing and reports 205.
            Assert.Equal(205, oFactura.DownloadXML(Guid.NewGuid().ToString()).Codigo);
        }

        [Fact]
        public void ErroresAntesYDespuesDelPAC()
        {
            // The subfolder does not exist, so the error is raised before any request.
            Resultado oSinCarpeta = Comun.NuevaFactura().GenerarCFDIEdicom(Path.Combine(Comun.NuevaCarpeta(), "no-existe"), false);
            FacturaElectronica oOtroRfc = Comun.NuevaFactura();
            oOtroRfc.AgregaDatosEmisor("BBB010101BBB", "OTRA EMPRESA", c_RegimenFiscal.Item601);
            FacturaElectronica oVencida = Comun.NuevaFactura();
            // A 2050 date falls after the certificate's validity, giving the expired-certificate
            // error.
            oVencida.Fecha = new DateTime(2050, 1, 1);

            Assert.Equal("La carpeta especificada no existe", oSinCarpeta.Error);
            Assert.Equal("El RFC del comprobante no concuerda con el certificado.", Timbrar("EDICOM", oOtroRfc).Error);
            Assert.Equal("Certificado no válido. El certificado ya expiró.", Timbrar("EDICOM", oVencida).Error);

            // Both seals fail the server's check with Falla 301. The TimbrarCFDI40 operation
            // returns that code in its fields, so the error starts with "301 ". The getCfdi
            // operation has no catch, so the client sees a SOAP fault and reports a SoapException.
            Resultado oRechazoEdicom = Timbrar("EDICOM", Comun.NuevaFactura(llave: "otra.key"));
            Resultado oRechazoDimbrar = Timbrar("DIMBRAR", Comun.NuevaFactura(llave: "otra.key"));
            Assert.False(oRechazoEdicom.EjecucionCorrecta);
            Assert.Contains("SoapException: El sello del comprobante no corresponde", oRechazoEdicom.Error);
            Assert.False(oRechazoDimbrar.EjecucionCorrecta);
            Assert.StartsWith("301 ", oRechazoDimbrar.Error);
        }
    }
}

/*
 * Supplies the tests with fixture paths under datos, a fresh temp folder per call, a single start
 * of the in-process PAC server, and a ready-made invoice whose amounts add up. It also reads a
 * written CFDI back, rebuilds its cadena original with the SAT XSLT and verifies its Sello against
 * the certificate it carries.
 */
using System;
using System.Configuration;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using System.Xml.Xsl;
using OBMEDOR.CFDI;
using Xunit;

namespace Pruebas
{
    static class Comun
    {
        /// <summary>
        /// Set after the first start so later test-class instances reuse the running listener;
        /// calling Iniciar again on the same prefix would make HttpListener.Start fail.
        /// </summary>
        private static bool bPACIniciado;

        public static string Datos(string archivo)
        {
            return Path.Combine(Environment.CurrentDirectory, "datos", archivo);
        }

        public static string NuevaCarpeta()
        {
            // The "N" format gives 32 hex digits without dashes, so each call yields a new empty
            // folder; nothing here deletes it afterwards.
            string strCarpeta = Path.Combine(Path.GetTempPath(), "cfdi-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(strCarpeta);
            return strCarpeta;
        }

        // Arranca una sola vez el reemplazo del PAC en el puerto que el App.config de las pruebas da a los clientes.
        public static void IniciarPAC()
        {
            if (!bPACIniciado)
            {
                ServidorPAC.Servidor.Iniciar(new Uri(ConfigurationManager.AppSettings["CFDiService"]).Port);
                bPACIniciado = true;
            }
        }

        public static FacturaElectronica NuevaFactura(c_TipoDeComprobante tipo = c_TipoDeComprobante.I, string decimales = "2", string llave = "AAA010101AAA.key", string contrasena = "12345678a")
        {
            FacturaElectronica oFactura = new FacturaElectronica(Datos("AAA010101AAA.cer"), Datos(llave), contrasena);
            oFactura.TipoDeComprobante = tipo;
            oFactura.decimales = decimales;
            oFactura.Fecha = DateTime.Now.AddMinutes(-1);
            oFactura.Serie = "A";
            oFactura.Folio = "7";
            oFactura.FormaPago = c_FormaPago.Item03;
            oFactura.MetodoPago = c_MetodoPago.PUE;
            oFactura.Moneda = c_Moneda.MXN;
            oFactura.LugarExpedicion = "06000";
            oFactura.exportacion = "01";
            oFactura.AgregaDatosEmisor("AAA010101AAA", "EMPRESA DE PRUEBA SA DE CV", c_RegimenFiscal.Item601);
            oFactura.AgregaDatosReceptor("XAXX010101000", "PUBLICO EN GENERAL", "", "06000", c_RegimenFiscal.Item616, c_Pais.MEX, c_UsoCFDI.S01);
            // Worked amounts: 1234.5 × 0.16 = 197.52 of IVA, and 1234.5 + 197.52 = 1432.02. That
            // total is what the tests expect in Total and in the cancel and status calls.
            ComprobanteConceptoImpuestosTraslado oTraslado = new ComprobanteConceptoImpuestosTraslado { Base = 1234.5m, Impuesto = c_Impuesto.IVA, TipoFactor = c_TipoFactor.Tasa, TasaOCuota = 0.16m, TasaOCuotaSpecified = true, Importe = 197.52m, ImporteSpecified = true };
            oFactura.AgregaConcepto("81111500", "SRV-1", 1, c_ClaveUnidad.E48, "Servicio", "Mantenimiento anual", 1234.5m, 0, 0, "", new[] { oTraslado }, new ComprobanteConceptoImpuestosRetencion[0], "I", "02");
            oFactura.AgregaImpuestoTraslado(c_Impuesto.IVA, 0.16m, 197.52m, c_TipoFactor.Tasa, 1234.5m);
            oFactura.SubTotal = 1234.5m;
            oFactura.total = 1432.02m;
            return oFactura;
        }

        public static XmlDocument LeerXml(byte[] bytes)
        {
            XmlDocument oDocumento = new XmlDocument();
            oDocumento.Load(new MemoryStream(bytes));
            return oDocumento;
        }

        // Sella sin PAC (DIMBRAR con timbrado real deja el XML en XmlTimbrado) y devuelve el comprobante escrito.
        public static XmlDocument Sellar(FacturaElectronica oFactura, out Resultado oResultado)
        {
            oFactura.ProveedorCFDI = "DIMBRAR";
            oResultado = oFactura.GenerarCFDIEdicom(NuevaCarpeta(), true);
            Assert.True(oResultado.EjecucionCorrecta, oResultado.Error);
            return LeerXml(Convert.FromBase64String(oResultado.XmlTimbrado));
        }

        public static string CadenaOriginal(XmlDocument oDocumento)
        {
            XslCompiledTransform oTransformacion = new XslCompiledTransform();
            oTransformacion.Load(Path.Combine(Environment.CurrentDirectory, "SAT", "XSLT", "cadenaoriginal.xslt"));
            StringWriter sw = new StringWriter();
            oTransformacion.Transform(oDocumento, null, sw);
            return sw.ToString();
        }

        public static bool SelloValido(XmlDocument oDocumento)
        {
            XmlElement oComprobante = oDocumento.DocumentElement;
            X509Certificate2 oCertificado = new X509Certificate2(Convert.FromBase64String(oComprobante.GetAttribute("Certificado")));
            // Verifies a SHA-256, PKCS#1 v1.5 signature over the UTF-8 cadena original, the same
            // check the server's Timbrar makes before stamping.
            RSACryptoServiceProvider oRsa = (RSACryptoServiceProvider)oCertificado.PublicKey.Key;
            return oRsa.VerifyData(Encoding.UTF8.GetBytes(CadenaOriginal(oDocumento)), "SHA256", Convert.FromBase64String(oComprobante.GetAttribute("Sello")));
        }

        public static string TextoPDF(string ruta)
        {
            return TextoPDF(File.ReadAllBytes(ruta));
        }

        public static string TextoPDF(byte[] bytes)
        {
            // Code page 28591 (ISO-8859-1) maps every byte to exactly one character, so any PDF
            // bytes decode without loss and tests can search them for plain text.
            return Encoding.GetEncoding(28591).GetString(bytes);
        }
    }
}

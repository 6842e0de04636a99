/*
 * Builds a CFDI 4.0 invoice in memory, seals it with the issuer's certificate and private key,
 * sends it to a stamping web service, and renders stamped XML as DevExpress reports. The
 * constructor fetches the SAT stylesheets when they are missing. Callers then set the header
 * properties and add emisor, receptor, conceptos and taxes, all of which go into the one
 * Comprobante held in oComprobante. GenerarCFDIEdicom or GenerarCFDIABC checks the certificate,
 * builds the cadena original with the local XSLT, signs it, serializes the XML with the shared
 * namespace map, zips it and hands it to the chosen service. Amount setters round according to
 * Cantdec and zero out payment receipts, so TipoDeComprobante and decimales should be set before
 * any amounts. The other members cancel, query or download stamped documents and show, export or
 * print reports from a stamped XML file or stream.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Net;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Web;
using System.Web.Services;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml.Xsl;
using System.Xml.XPath;
using System.Text.RegularExpressions;
using DevExpress.XtraReports.UI;
using OBMEDOR.CFDI.Compresor;
using OBMEDOR.CFDI.Licencias;
using OBMEDOR.CFDI.Timbrar;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;


namespace OBMEDOR.CFDI
{
    /// <summary>
    /// Each instance builds up one Comprobante, and no member clears it, so conceptos and taxes
    /// added for one invoice are still there if the object is reused for another. The license
    /// string is the only state shared between instances.
    /// </summary>
    public class FacturaElectronica
    {

        #region Atributos Privados

        

        /// <summary>
        /// Static, so the value passed to SetLic applies to every instance in the process. It is
        /// read only by ValidarLicencia.
        /// </summary>
        private static String strLic;

        /// <summary>
        /// Path to the certificate file. ValidarCertificado, ValidarLicencia and cancelarCFDi load
        /// it from disk again on every call, and CancelarCFDI_DIMBAR reads it as raw bytes.
        /// </summary>
        private string archivoCertificado;
        /// <summary>
        /// Path to the encrypted private key. It is opened with contrasenaLlavePrivada when signing
        /// the cadena original and when building the PKCS#12 bundle for cancellation.
        /// </summary>
        private string archivoLlavePrivada;
        private string contrasenaLlavePrivada;
        /// <summary>
        /// The invoice under construction: every setter and Agrega method writes into it, and the
        /// generation methods serialize it both for the cadena original and for the output file.
        /// </summary>
        private Comprobante oComprobante;
        /// <summary>
        /// Prefix map passed to every serialization of oComprobante, so the text fed to the XSLT
        /// and the saved file carry the same prefixes. AgregarPago adds the pago20 prefix to it.
        /// </summary>
        private XmlSerializerNamespaces oxmlSerializeNameSpace;
        /// <summary>
        /// Holds the NumeroPedimento from the most recent AgregaConcepto call that passed one;
        /// later conceptos overwrite it. It is not written into the Comprobante.
        /// </summary>
        private string datoaduanal;
        #endregion

        #region Metodos Privados
        /// <summary>
        /// Runs from the constructor before anything can serialize, mapping the cfdi prefix to the
        /// CFDI 4.0 namespace and xsi to the XML Schema instance namespace.
        /// </summary>
        private void SetXmlSerializerNamespaces()
        {
            oxmlSerializeNameSpace = new XmlSerializerNamespaces();
            oxmlSerializeNameSpace.Add("cfdi", "http://www.sat.gob.mx/cfd/4");
            oxmlSerializeNameSpace.Add("xsi", "http://www.w3.org/2001/XMLSchema-instance");
        }

        /// <summary>
        /// Writes the static field, so one call covers every instance and must come before
        /// ValidarLicencia runs on any of them.
        /// </summary>
        public static void SetLic(String Lic)
        {
            strLic = Lic;
        }

        /// <Summary>
        /// Valida que el certificado tenga licencia para usar el producto.
        /// </Summary>
        private void ValidarLicencia()
        {
            try
            {
                ValidaLicencia valLic = new ValidaLicencia();
                // A null, empty or whitespace-only license is rejected before any decryption is
                // attempted.
                if (strLic == null || strLic.Trim() == String.Empty)
                {
                    throw new ApplicationException("No se especificó licencia.");
                }
                // The decrypted value must match the certificate's full subject distinguished name
                // character for character, since string.Equals here is an ordinal, case-sensitive
                // comparison.
                string rfcLic = valLic.Decrypt(strLic);
                X509Certificate2 cert = new X509Certificate2(archivoCertificado);

                if (!cert.SubjectName.Name.Equals(rfcLic))
                {
                    throw new ApplicationException("El RFC del certificado no tiene licencia para este producto.");
                }
            }
            catch (ApplicationException aex)
            {
                throw aex;
            }
        }

        #endregion
        /// <summary>
        /// Rounding mode for every amount: the exact string "2" selects two decimals, and any other
        /// value, including this empty default, selects four.
        /// </summary>
        private string cantdec = "";

        /// <summary>
        /// Recibe una cadena:
        /// EDICOM
        /// DIMBRAR
        /// </summary>
        private string proveedorCFDI = "EDICOM";
        private bool facturaPG = false;

        #region Metodos Publicos
        
        /// <summary>
        /// The order of steps matters. The namespaces are set before anything can serialize, and
        /// the empty Comprobante exists before any setter touches it. ActualizarArchivos runs last,
        /// so a failed download makes the constructor throw an ApplicationException and no instance
        /// is returned.
        /// </summary>
        public FacturaElectronica(string strRutaCertificado, string strRutaLlavePrivada, string strContrasenaLlavePrivada)
        {
            SetXmlSerializerNamespaces();
            archivoCertificado = strRutaCertificado;
            archivoLlavePrivada = strRutaLlavePrivada;
            contrasenaLlavePrivada = strContrasenaLlavePrivada;
            oComprobante = new Comprobante();
            ActualizarArchivos();
        }

        /// <summary>
        /// Descarga de la pagina del SAT los archivos xslt que no existan localmente.
        /// </summary>
        private void ActualizarArchivos()
        {
            try
            {
                WebClient webClient = new WebClient();

                // Every path hangs off Environment.CurrentDirectory, so the SAT\XSLT folder moves
                // if the process changes its working directory. CadenaOriginalCFDI and
                // CadenaOriginalTimbre load their stylesheets from the same place.
                if (!Directory.Exists(Environment.CurrentDirectory + "\\SAT\\XSLT"))
                {
                    Directory.CreateDirectory(Environment.CurrentDirectory + "\\SAT\\XSLT");
                }
                // Downloads happen only when the main stylesheet is absent. If it exists, neither
                // it nor its includes are fetched again, so deleting the file or folder is what
                // forces a refresh.
                if (!File.Exists(Environment.CurrentDirectory + "\\SAT\\XSLT\\cadenaoriginal.xslt"))
                {
                    webClient.DownloadFile("http://www.sat.gob.mx/sitio_internet/cfd/3/cadenaoriginal_3_3/cadenaoriginal_3_3.xslt", Environment.CurrentDirectory + "\\SAT\\XSLT\\cadenaoriginal.xslt");

                    // This writes to the same local name as the previous download, so the file
                    // kept on disk is the CFDI 4.0 stylesheet.
                    webClient.DownloadFile("http://www.sat.gob.mx/sitio_internet/cfd/4/cadenaoriginal_4_0/cadenaoriginal_4_0.xslt", Environment.CurrentDirectory + "\\SAT\\XSLT\\cadenaoriginal.xslt");
                    // The stylesheet is loaded as XML into a DataSet only to collect its include
                    // elements, which become rows of the include table with an href column. If
                    // that table is absent, the lookup below throws and the catch wraps the error.
                    System.Data.DataSet odsXslt =  new System.Data.DataSet();
                    odsXslt.ReadXml(Environment.CurrentDirectory + "\\SAT\\XSLT\\cadenaoriginal.xslt");
                    // The raw text is read separately so that the include hrefs can be rewritten
                    // in it and the result saved back.
                    StreamReader srl = new StreamReader(Environment.CurrentDirectory + "\\SAT\\XSLT\\cadenaoriginal.xslt");
                    string strTemporal = srl.ReadToEnd();
                    srl.Close();
                    foreach(System.Data.DataRow odr in odsXslt.Tables["include"].Rows){
                        Uri urlxslt = new Uri((string)odr["href"]);
                        // name is the last segment of the href's path, for example a path ending
                        // in /x/y/z.xslt gives z.xslt, and the included file is saved under that
                        // name.
                        String name = Path.GetFileName(urlxslt.LocalPath);
                        String nameXsd = Path.GetFileNameWithoutExtension(urlxslt.LocalPath) + ".xsd";
                        //Descargar el archivo y re-escribir la referencia del archivo en el xslt
                        webClient.DownloadFile((string)odr["href"], Environment.CurrentDirectory + "\\SAT\\XSLT\\" + name);
                        // Each absolute href in the text is replaced by the bare file name, so
                        // XslCompiledTransform resolves the includes next to cadenaoriginal.xslt
                        // on disk instead of fetching them when the transform loads.
                        strTemporal = Regex.Replace(strTemporal, (string)odr["href"], name);
                    }
                    
                    // The rewritten text replaces the downloaded file (append is false) and is
                    // saved as UTF-8.
                    StreamWriter swXslt = new StreamWriter(Environment.CurrentDirectory + "\\SAT\\XSLT\\cadenaoriginal.xslt", false, UTF8Encoding.UTF8);
                    swXslt.Write(strTemporal);
                    swXslt.Close();
                }
                // The timbre stylesheet is checked on its own, so it is fetched even when the main
                // one already exists. CadenaOriginalTimbre is the method that loads it.
                if (!File.Exists(Environment.CurrentDirectory + "\\SAT\\XSLT\\cadenaoriginal_TFD_1_0.xslt"))
                {
                    webClient.DownloadFile("ftp://ftp2.sat.gob.mx/asistencia_servicio_ftp/publicaciones/solcedi/cadenaoriginal_TFD_1_0.xslt", Environment.CurrentDirectory + "\\SAT\\XSLT\\cadenaoriginal_TFD_1_0.xslt");
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a network or file error, is rethrown as an
                // ApplicationException whose message is the whole original exception text.
                throw new ApplicationException(ex.ToString());
            }
        }

        /// <summary>
        /// Attaches a Pagos 2.0 complement. It registers the pago20 prefix and takes out the older
        /// Pagos schema pair from schemaLocation before appending the Pagos20 pair. Complemento is
        /// replaced with a single element from pPagos.Serialize(), so any complement set earlier is
        /// dropped. The method returns true unless one of these calls throws.
        /// </summary>
        public bool AgregarPago(Pagos pPagos)
        {
            oxmlSerializeNameSpace.Add("pago20", "http://www.sat.gob.mx/Pagos20");
            // Trim removes the gap left by the removal, and the new pair is then appended with its
            // own leading space.
            oComprobante.schemaLocation = oComprobante.schemaLocation.Replace("http://www.sat.gob.mx/Pagos http://www.sat.gob.mx/sitio_internet/cfd/Pagos/Pagos20.xsd", "").Trim();
            oComprobante.schemaLocation += " http://www.sat.gob.mx/Pagos20 http://www.sat.gob.mx/sitio_internet/cfd/Pagos/Pagos20.xsd";
            ComprobanteComplemento complementoPago = new ComprobanteComplemento();
            complementoPago.Any = new XmlElement[] { pPagos.Serialize() };
            this.oComprobante.Complemento = complementoPago;

            return true;
        }
	
        /// <summary>
        /// Replaces any earlier relation set. The result holds one CfdiRelacionados with one UUID,
        /// so calling again with another folio keeps only the last one.
        /// </summary>
        public bool AgregarFolioRelacion(string folioFiscal, c_TipoRelacion tipoRelacion){
            oComprobante.CfdiRelacionados = new ComprobanteCfdiRelacionados[] { new ComprobanteCfdiRelacionados() };
            oComprobante.CfdiRelacionados[0].TipoRelacion = tipoRelacion;
            oComprobante.CfdiRelacionados[0].CfdiRelacionado = new  ComprobanteCfdiRelacionadosCfdiRelacionado[1];
            oComprobante.CfdiRelacionados[0].CfdiRelacionado[0] = new ComprobanteCfdiRelacionadosCfdiRelacionado();
            oComprobante.CfdiRelacionados[0].CfdiRelacionado[0].UUID =  folioFiscal;

            return true;
        }

        /// <summary>
        /// Besides the invoice date, this value drives the expiry check in ValidarCertificado and
        /// the ddMMyyHHmmss stamp in the generated file names.
        /// </summary>
        public DateTime Fecha
        {
            set { oComprobante.Fecha = value; }
        }

        public string exportacion
        {
            set { oComprobante.Exportacion = value; }
        }

        /// <summary>
        /// The value makes a format-and-parse round trip. With Cantdec "2", 1234.5678 becomes the
        /// text 1234.57 and parses back to 1234.57, and otherwise it stays 1234.5678. Parsing the
        /// formatted text also fixes the decimal scale, so 100 is stored as 100.00 and serialized
        /// with its trailing zeros. Formatting and parsing both use the current culture, so the
        /// round trip is consistent.
        /// </summary>
        public decimal SubTotal
        {
            set
            {
                if (Cantdec == "2")
                {
                    oComprobante.SubTotal = decimal.Parse(String.Format("{0:0.00}", value));
                }
                else
                {
                    oComprobante.SubTotal = decimal.Parse(String.Format("{0:0.0000}", value));
                }
                // TipoDeComprobante is read at set time, so it must already be P when SubTotal is
                // assigned for the zero to apply. Setting the type afterwards leaves the rounded
                // amount in place.
                if (oComprobante.TipoDeComprobante == c_TipoDeComprobante.P)
                {
                    oComprobante.SubTotal = 0;   // pagos            
                }

            }
        }

        /// <summary>
        /// Write-only alias for Cantdec: pass "2" for two decimals, and anything else gives four.
        /// </summary>
        public string decimales
        {
            set
            {
                Cantdec = value;
            }
        }

        /// <summary>
        /// Rounds like SubTotal. For example, 99.99999 becomes 100.00 with Cantdec "2" and 100.0000
        /// otherwise. It is forced to 0 only if TipoDeComprobante was already P at the moment of
        /// assignment.
        /// </summary>
        public decimal total
        {
            set
            {
                if (Cantdec == "2")
                {
                    oComprobante.Total = decimal.Parse(String.Format("{0:0.00}", value));
                }
                else
                {
                    oComprobante.Total = decimal.Parse(String.Format("{0:0.0000}", value));
                }
                if (oComprobante.TipoDeComprobante == c_TipoDeComprobante.P)
                {
                    oComprobante.Total = 0;  // pagos
                }

            }
        }

        /// <summary>
        /// Stored without rounding. It reaches the XML only when TipoCambioSpecified is also set to
        /// true.
        /// </summary>
        public decimal TipoCambio
        {
            set
            {
                this.oComprobante.TipoCambio = value;
            }
        }

        public bool TipoCambioSpecified
        {
            set
            {
                this.oComprobante.TipoCambioSpecified = value;
            }
        }

        public c_Moneda Moneda
        {
            set
            {
                this.oComprobante.Moneda = value;
            }
        }
        /// <summary>
        /// 01: Efectivo.<br />
        /// 02: Cheque nominativo.<br />
        /// 03: Transferencia.<br />
        /// 04: Tarjeta de crédito.<br />
        /// 05: Monedero electronico.<br />
        /// 06: Dinero electronico.<br />
        /// 07: Tarjeta de débito.<br />
        /// 08: Vales de despensa.<br />
        /// 09: Dación en pago.<br />
        /// 10: Pago por subrogación.<br />
        /// 11: Pago por consignación.<br />
        /// 12: Condonación.<br />
        /// 13: Compensación.<br />
        /// 14: Novación.<br />
        /// 15: Confusión.<br />
        /// 16: Remisión de deuda.<br />
        /// 17: Prescripción o caducidad.<br />
        /// 99: Por definir.<br />
        /// </summary>
        public c_FormaPago FormaPago
        {
            // Assigning a value also marks it as present in the XML. No member turns the flag back
            // off, so once assigned, FormaPago is serialized for the rest of this instance's life.
            set
            {
                oComprobante.FormaPago = value;
                oComprobante.FormaPagoSpecified = true;
            }
        }
        /// <summary>
        /// PUEDE SER:<br />
        /// PUE: Pago en una sola exhibicion.<br />
        /// PPD: Pago en parcialidades o diferido.<br />
        /// </summary>
        public c_MetodoPago MetodoPago
        {
            // Works like FormaPago: assignment turns MetodoPagoSpecified on, and nothing turns it
            // off again.
            set
            {
                oComprobante.MetodoPago = value;
                oComprobante.MetodoPagoSpecified = true;
            }
        }

        public string LugarExpedicion
        {
            set { oComprobante.LugarExpedicion = value; }
        }

        /// <summary>
        /// Stored as given, without the Cantdec rounding applied to the other amounts, and marked
        /// for output even when it is zero.
        /// </summary>
        public void AsignarDescuento(decimal decDescuento)
        {
            oComprobante.Descuento = decDescuento;
            oComprobante.DescuentoSpecified = true;
        }

        /// <summary>
        /// Set this before SubTotal, total and AgregaConcepto, because those read it when they run
        /// and zero their amounts when it is P.
        /// </summary>
        public c_TipoDeComprobante TipoDeComprobante
        {
            set { this.oComprobante.TipoDeComprobante = value; }
        }
        
        public string Serie{
            get{return this.oComprobante.Serie;}
            // Empty strings become null through replaceEspecial, so XmlSerializer leaves the
            // attribute out instead of writing an empty value.
            set { oComprobante.Serie = replaceEspecial(value); }
        }

        public string Folio{
            get{return this.oComprobante.Folio;}
            // Same mapping as Serie: an empty Folio is stored as null and omitted from the XML.
            set{oComprobante.Folio = replaceEspecial(value); }
        }

        public string Datoaduanal {
            get { return datoaduanal; }
            set { datoaduanal = value; }
        }

        public string Cantdec {
            get { return cantdec; }
            set { cantdec = value; }
        }
        /// <summary>
        /// Recibe una cadena EDICOM o DIMBRAR, según cual sea el proveedor seleccionado;
        /// </summary>
        public string ProveedorCFDI {
            get { return proveedorCFDI; }
            set { proveedorCFDI = value; }
        }

        public bool FacturaPG {
            get { return facturaPG; }
            set { facturaPG = value; }
        }
        /// <summary>
        /// Nodo Opcional para precisar la información sobre el monto total de las operaciones realizadas con el público en general, cuando el comprobante ampare este tipo de operaciones.
        /// </summary>
        /// <param name="pAnio">Año.</param>
        /// <param name="pMes">Meses.</param>
        /// <param name="pPeriodicidad">Periodicidad.</param>
        public bool AgregarInfoGeneral(short pAnio, string pMes, string pPeriodicidad)
        {
            // Replaces any earlier global information node. The year, months and periodicity are
            // stored exactly as passed, with no checks here.
            this.oComprobante.InformacionGlobal = new ComprobanteInformacionGlobal()
            {
                Año = pAnio,
                Meses = pMes,
                Periodicidad = pPeriodicidad
            };
            return true;
        }

        public bool AgregaDatosEmisor(string pRfc, string pNombre, c_RegimenFiscal pRegimenFiscal)
        {
            // Replaces any earlier emisor. Its Rfc later serves as a regex pattern in
            // ValidarCertificado and as part of every generated file name, so this must be called
            // before either generation method.
            this.oComprobante.Emisor = new ComprobanteEmisor()
            {
                Rfc = replaceEspecial(pRfc),
                Nombre = replaceEspecial(pNombre),
                RegimenFiscal = pRegimenFiscal
            };
            return true;
        }

        /// <summary>
        /// Maps only null or empty to null; whitespace and every other character pass through
        /// unchanged, so " " stays " ".
        /// </summary>
        private string replaceEspecial(string value)
        {
            if (String.IsNullOrEmpty(value))
            {
                value = null;
            }
            return value;
        }

        public bool AgregaDatosReceptor(string pRfc, string pNombre, string pNumRegIdTrib, string pDomicilio, c_RegimenFiscal pRegimenFiscal, c_Pais pResidenciaFiscal, c_UsoCFDI pUsoCFDI)
        {
            // Replaces any earlier receptor. Empty text fields become null and are therefore left
            // out of the XML.
            this.oComprobante.Receptor = new ComprobanteReceptor()
            {
                Rfc = replaceEspecial(pRfc),
                Nombre = replaceEspecial(pNombre),
                DomicilioFiscalReceptor = replaceEspecial(pDomicilio),
                RegimenFiscalReceptor = pRegimenFiscal,
                UsoCFDI = pUsoCFDI,
            };
            return true;
        }

        public bool AgregaConcepto(string pClaveProdServ, string pNoIdentificacion, decimal pCantidad,
                                   c_ClaveUnidad pClaveUnidad, string pUnidad, string pDescripcion,
                                   decimal pValorUnitario, decimal pImporte, decimal pDescuento, string pNumeroPedimento, ComprobanteConceptoImpuestosTraslado[] ptTraslados, ComprobanteConceptoImpuestosRetencion[] ptRetenciones, string tipoDoc, string pObjImpu)
        {
            // Appends one concepto. Array.Resize copies the existing entries into an array one
            // longer, and the new array is assigned back to the Comprobante at the end of the
            // method.
            ComprobanteConcepto[] oaConceptos = oComprobante.Conceptos;
            int iLength;
            if (oaConceptos == null)
            {
                iLength = 0;
            }
            else
            {
                iLength = oaConceptos.Length;
            }

            // Array.Resize on a null array creates a new one of the requested length, so the first
            // concepto needs no special case beyond iLength being 0.
            Array.Resize(ref oaConceptos, iLength + 1);
            oaConceptos[iLength] = new ComprobanteConcepto()
            {
                ClaveProdServ = pClaveProdServ,
                NoIdentificacion = replaceEspecial(pNoIdentificacion),
                Cantidad = pCantidad,
                Unidad = replaceEspecial(pUnidad),
                Descripcion = replaceEspecial(pDescripcion),
                ClaveUnidad = pClaveUnidad,
                ObjetoImp = pObjImpu
               
            };
            // Descuento is written only when positive, so zero or negative discounts leave the
            // attribute out. It is stored without rounding.
            if (pDescuento > 0)
            {
                oaConceptos[iLength].Descuento = pDescuento;
                oaConceptos[iLength].DescuentoSpecified = true;
            }
            // ValorUnitario is rounded by Cantdec, so 1.2345 becomes 1.23 with two decimals and
            // stays 1.2345 with four.
            if (Cantdec == "2")
            {
                oaConceptos[iLength].ValorUnitario = decimal.Parse(String.Format("{0:0.00}", pValorUnitario));
            }
            else
            {
                oaConceptos[iLength].ValorUnitario = decimal.Parse(String.Format("{0:0.0000}", pValorUnitario));  
            }
            if (oComprobante.TipoDeComprobante == c_TipoDeComprobante.P) {
                oaConceptos[iLength].ValorUnitario = 0;  // pagos
            }
            // When pImporte is 0, the importe is computed from the unrounded unit price. For
            // example, 3 × 1.2345 = 3.7035 gives 3.70 with two decimals, whereas 3 × the stored
            // 1.23 would be 3.69. A non-zero pImporte is used as given, only rounded.
            if (pImporte == 0)
            {
                if (Cantdec == "2")
                {
                    oaConceptos[iLength].Importe = decimal.Parse(String.Format("{0:0.00}", (pCantidad * pValorUnitario)));
                }
                else
                {
                    oaConceptos[iLength].Importe = decimal.Parse(String.Format("{0:0.0000}", (pCantidad * pValorUnitario)));
                }
            }
            else
            {
                if (Cantdec == "2")
                {
                    oaConceptos[iLength].Importe = decimal.Parse(String.Format("{0:0.00}", pImporte));
                }
                else
                {
                    oaConceptos[iLength].Importe = decimal.Parse(String.Format("{0:0.0000}", pImporte));
                }
            }
            if (oComprobante.TipoDeComprobante == c_TipoDeComprobante.P)
            {
                oaConceptos[iLength].ValorUnitario = 0;  // pagos
            }
            if (pImporte == 0)
            {
                if (Cantdec == "2") {
                    oaConceptos[iLength].Importe = decimal.Parse(String.Format("{0:0.00}", (pCantidad * pValorUnitario)));
                }
                else
                {
                    oaConceptos[iLength].Importe = decimal.Parse(String.Format("{0:0.0000}", (pCantidad * pValorUnitario)));
                }
            }
            else
            {
                if (Cantdec == "2")
                {
                    oaConceptos[iLength].Importe = decimal.Parse(String.Format("{0:0.00}", pImporte));
                }
                else
                {
                    oaConceptos[iLength].Importe = decimal.Parse(String.Format("{0:0.0000}", pImporte));
                }
            }
            // This runs after every Importe assignment above, so for type P the importe ends up 0
            // whatever pImporte or the computed product was.
            if (oComprobante.TipoDeComprobante == c_TipoDeComprobante.P)
            {
                oaConceptos[iLength].Importe = 0;  // pagos
            }
            // A non-empty pedimento creates one InformacionAduanera entry and is also copied to
            // Datoaduanal, replacing the value left by any earlier concepto.
            if (pNumeroPedimento != "") {
                oaConceptos[iLength].InformacionAduanera = new ComprobanteConceptoInformacionAduanera[1];
                oaConceptos[iLength].InformacionAduanera[0] = new ComprobanteConceptoInformacionAduanera();
                oaConceptos[iLength].InformacionAduanera[0].NumeroPedimento = pNumeroPedimento;
                Datoaduanal = pNumeroPedimento;
            }
            // With tipoDoc "T", no taxes are attached to the concepto even if arrays were passed.
            // Otherwise both arrays are read for Length, so callers pass empty arrays, not null,
            // when there are no taxes.
            if (tipoDoc != "T")
            {
                if (ptTraslados.Length > 0)
                {
                    oaConceptos[iLength].Impuestos = new ComprobanteConceptoImpuestos();
                    oaConceptos[iLength].Impuestos.Traslados = ptTraslados;
                }


                // Retenciones reuse the Impuestos object created for traslados when there is one,
                // so both lists end up on the same node.
                if (ptRetenciones.Length > 0)
                {
                    if (oaConceptos[iLength].Impuestos==null)
                        oaConceptos[iLength].Impuestos = new ComprobanteConceptoImpuestos();
                    oaConceptos[iLength].Impuestos.Retenciones = ptRetenciones;
                }
            }

            oComprobante.Conceptos = oaConceptos;
            return true;
        }

        /// <summary>
        /// Appends a document-level traslado and keeps TotalImpuestosTrasladados as a running sum,
        /// so each tax should be added exactly once. Taxes attached to conceptos through
        /// AgregaConcepto are not counted here.
        /// </summary>
        public bool AgregaImpuestoTraslado(c_Impuesto pImpuesto, decimal pTasa, decimal pImporte, c_TipoFactor pTipoFactor, decimal pBase)
        {
            ComprobanteImpuestosTraslado[] oaTraslados;
            int iLength;
            // Both branches leave oaTraslados null when no list exists yet, and Array.Resize below
            // then creates it.
            if (oComprobante.Impuestos == null)
            {
                oComprobante.Impuestos = new ComprobanteImpuestos();
                iLength = 0;
                oaTraslados = oComprobante.Impuestos.Traslados;
            }
            else
            {
                oaTraslados = oComprobante.Impuestos.Traslados;
                if (oaTraslados == null)
                {
                    iLength = 0;
                }
                else
                {
                    iLength = oaTraslados.Length;
                }
            }

            Array.Resize(ref oaTraslados, iLength + 1);
            oaTraslados[iLength] = new ComprobanteImpuestosTraslado();
            oaTraslados[iLength].TipoFactor = pTipoFactor;
            oaTraslados[iLength].Impuesto = pImpuesto;

            // Base is always written, rounded by Cantdec. Importe is set only for non-exempt
            // factors.
            if (Cantdec == "2")
            {
                if (pTipoFactor != c_TipoFactor.Exento)    // valor diferente a exento para que se imprima el importe
                {
                    oaTraslados[iLength].Importe = decimal.Parse(String.Format("{0:0.00}", pImporte));
                }
                oaTraslados[iLength].Base = decimal.Parse(String.Format("{0:0.00}", pBase));
            } else {
                if (pTipoFactor != c_TipoFactor.Exento)    // valor diferente a exento para que se imprima el importe
                {
                    oaTraslados[iLength].Importe = decimal.Parse(String.Format("{0:0.0000}", pImporte));
                }
                oaTraslados[iLength].Base = decimal.Parse(String.Format("{0:0.0000}", pBase));
            }
            // For an exempt factor, neither ImporteSpecified nor TasaOCuotaSpecified is set, so
            // only Base, Impuesto and TipoFactor reach the XML. The rate is fixed at six decimals,
            // so 0.16 is stored as 0.160000.
            if (pTipoFactor != c_TipoFactor.Exento) // valor diferente a exento para que se imprima la tasa
            {
                oaTraslados[iLength].ImporteSpecified = true;
                oaTraslados[iLength].TasaOCuota = decimal.Parse(String.Format("{0:0.000000}", pTasa));
                oaTraslados[iLength].TasaOCuotaSpecified = true;
            }

            oComprobante.Impuestos.Traslados = oaTraslados;
            // Each addition to the total is rounded to two decimals, whatever Cantdec is. For
            // importes 10.126 and 5.116, the total becomes 10.13 + 5.12 = 15.25, even though with
            // four decimals the stored importes 10.1260 and 5.1160 sum to 15.2420.
            if (pTipoFactor != c_TipoFactor.Exento)    // valor diferente a exento para que se sume el importe
            {
                oComprobante.Impuestos.TotalImpuestosTrasladados += decimal.Parse(String.Format("{0:0.00}", pImporte));
                oComprobante.Impuestos.TotalImpuestosTrasladadosSpecified = true;
            }
            return true;
        }

        /// <summary>
        /// Appends a document-level retention. Unlike traslados, the total adds the Importe already
        /// rounded by Cantdec, so with four decimals 1.23456 adds 1.2346. No base, rate or factor
        /// is recorded.
        /// </summary>
        public bool AgregaImpuestoRetenidos(c_Impuesto impuesto, decimal importe)
        {
            ComprobanteImpuestosRetencion[] oaRetenidos;
            int iLength;
            if (oComprobante.Impuestos == null)
            {
                oComprobante.Impuestos = new ComprobanteImpuestos();
                iLength = 0;
                oaRetenidos = oComprobante.Impuestos.Retenciones;
            }
            else
            {
                oaRetenidos = oComprobante.Impuestos.Retenciones;
                if (oaRetenidos == null)
                {
                    iLength = 0;
                }
                else
                {
                    iLength = oaRetenidos.Length;
                }
            }

            Array.Resize(ref oaRetenidos, iLength + 1);
            oaRetenidos[iLength] = new ComprobanteImpuestosRetencion();
            if (Cantdec == "2")
            {
                oaRetenidos[iLength].Importe = decimal.Parse(String.Format("{0:0.00}", importe));
            }
            else
            {
                oaRetenidos[iLength].Importe = decimal.Parse(String.Format("{0:0.0000}", importe));
            }

            oaRetenidos[iLength].Impuesto = impuesto;

            oComprobante.Impuestos.Retenciones = oaRetenidos;
            oComprobante.Impuestos.TotalImpuestosRetenidos += oaRetenidos[iLength].Importe;
            oComprobante.Impuestos.TotalImpuestosRetenidosSpecified = true;
            return true;
        }
                
        /// <summary>
        /// Follows the same pipeline as GenerarCFDIEdicom, but always stamps through getCfdiEdicom
        /// and always writes the XML as prueba.xml in the target folder, so each run overwrites the
        /// previous file. Exceptions inside the try are reported through oResultado.Error with
        /// EjecucionCorrecta false.
        /// </summary>
        public Resultado GenerarCFDIABC(string strRutaComprobante, bool timbradoReal)
        {

            Resultado oResultado = new Resultado();

            try
            {
                // A missing folder is reported in the result; it is not created.
                if (Directory.Exists(strRutaComprobante))
                {
                    string strRutaXml = Path.Combine(strRutaComprobante, "prueba.xml");
                    string strRutaZip = strRutaComprobante;

                    string strRutaZipRespuesta = strRutaComprobante;

                    // Zip names combine the emisor RFC with Fecha as ddMMyyHHmmss. Two invoices
                    // from the same emisor with the same Fecha to the second therefore share
                    // names, and the later run overwrites the earlier files. Reading Emisor.Rfc
                    // throws if AgregaDatosEmisor was never called, and the catch reports that
                    // exception.
                    strRutaZip = System.IO.Path.Combine(strRutaZip, "Envio_" + this.oComprobante.Emisor.Rfc + "_" + string.Format("{0:ddMMyyHHmmss}", this.oComprobante.Fecha) + ".zip");
                    strRutaZipRespuesta = System.IO.Path.Combine(strRutaZipRespuesta, "Respuesta_" + this.oComprobante.Emisor.Rfc + "_" + string.Format("{0:ddMMyyHHmmss}", this.oComprobante.Fecha)+".zip");

                    // Must run before sealing, because it fills Certificado and NoCertificado,
                    // which are part of the serialized Comprobante the cadena original is built
                    // from.
                    oResultado.Error = ValidarCertificado();

                    if (!oResultado.Error.Equals(string.Empty))
                    {
                        oResultado.EjecucionCorrecta = false;
                    }
                    else
                    {
                        SellarComprobante(oResultado);
                        if (oResultado.EjecucionCorrecta)  //si todo salio bien
                        {
                            // The sello is computed from the Comprobante before Sello is set and
                            // is placed on it here, so the file written next contains the
                            // signature.
                            oComprobante.Sello = oResultado.Sello;

                            XmlSerializer serializer = new XmlSerializer(oComprobante.GetType());
                            using (StreamWriter writer = new StreamWriter(strRutaXml, false, UTF8Encoding.UTF8))
                            {
                                serializer.Serialize(writer, oComprobante, oxmlSerializeNameSpace);
                            }
                            // The zip is read back whole into memory and becomes the payload sent
                            // to the service.
                            CompresionArchivos.ComprimirArchivo(strRutaXml, strRutaZip);
                            byte[] file = null;
                            using (System.IO.FileStream fs = new FileStream(strRutaZip, FileMode.Open, FileAccess.Read))
                            {
                                using (System.IO.BinaryReader br = new BinaryReader(fs))
                                {
                                    long numBytes = new FileInfo(strRutaZip).Length;
                                    file = br.ReadBytes((int)numBytes);
                                }
                            }

                            // getCfdiEdicom throws ApplicationException on any failure, and the
                            // outer catch turns that into Error. Reaching the next line therefore
                            // means the response zip was written and unpacked.
                            getCfdiEdicom("<EDICOM_USUARIO>", "<EDICOM_CONTRASENA>", file, strRutaZipRespuesta, oResultado, timbradoReal);
                            oResultado.EjecucionCorrecta = true;
                        }
                    }
                }
                else
                {
                    oResultado.Error = "La carpeta especificada no existe";
                    oResultado.EjecucionCorrecta = false;
                }
                return oResultado;
            }
            catch (Exception ex)
            {
                oResultado.Error = ex.ToString();
                oResultado.EjecucionCorrecta = false;
                return oResultado;
            }
        }
      
        /// <summary>
        /// Main stamping entry point. It runs ValidarCertificado and SellarComprobante, serializes
        /// to RFC_ddMMyyHHmmss.xml in the folder, zips that file and then branches on
        /// ProveedorCFDI. Exceptions inside the try are reported in the returned Resultado rather
        /// than thrown.
        /// </summary>
        public Resultado GenerarCFDIEdicom(string strRutaComprobante, bool timbradoReal)
        {
            Resultado oResultado = new Resultado();
            try
            {
                if (Directory.Exists(strRutaComprobante))
                {
                    string strRutaXml = Path.Combine(strRutaComprobante, this.oComprobante.Emisor.Rfc + "_" + string.Format("{0:ddMMyyHHmmss}", this.oComprobante.Fecha) + ".xml");
                    string strRutaZip = strRutaComprobante;
                    string strRutaZipRespuesta = strRutaComprobante;

                    strRutaZip = System.IO.Path.Combine(strRutaZip, "Envio_" + this.oComprobante.Emisor.Rfc + "_" + string.Format("{0:ddMMyyHHmmss}", this.oComprobante.Fecha) + ".zip");
                    strRutaZipRespuesta = System.IO.Path.Combine(strRutaZipRespuesta, "Respuesta_" + this.oComprobante.Emisor.Rfc + "_" + string.Format("{0:ddMMyyHHmmss}", this.oComprobante.Fecha)+".zip");

                    oResultado.Error = ValidarCertificado();

                    if (!oResultado.Error.Equals(string.Empty))
                    {
                        oResultado.EjecucionCorrecta = false;
                    }
                    else
                    {
                        SellarComprobante(oResultado);
                        if (oResultado.EjecucionCorrecta)  //si todo salio bien
                        {
                            oComprobante.Sello = oResultado.Sello;

                            XmlSerializer serializer = new XmlSerializer(oComprobante.GetType());
                            using (StreamWriter writer = new StreamWriter(strRutaXml, false, UTF8Encoding.UTF8))
                            {
                                serializer.Serialize(writer, oComprobante, oxmlSerializeNameSpace);
                            }
                            CompresionArchivos.ComprimirArchivo(strRutaXml, strRutaZip);
                            byte[] file = null;
                            using (System.IO.FileStream fs = new FileStream(strRutaZip, FileMode.Open, FileAccess.Read))
                            {
                                using (System.IO.BinaryReader br = new BinaryReader(fs))
                                {
                                    long numBytes = new FileInfo(strRutaZip).Length;
                                    file = br.ReadBytes((int)numBytes);
                                }
                            }
                            // For the DIMBRAR value, the zip built above is not used and the plain
                            // XML path is passed instead. timbradoReal selects GenerarCFDI_DIMBAR
                            // or the test-service variant, and the boolean each returns becomes
                            // EjecucionCorrecta.
                            if (ProveedorCFDI == "DIMBRAR")
                            {
                                if (timbradoReal)
                                {
                                    oResultado.EjecucionCorrecta = GenerarCFDI_DIMBAR(strRutaComprobante, strRutaXml, oResultado);
                                }
                                else
                                {
                                    oResultado.EjecucionCorrecta = GenerarCFDI_DIMBAR_TEST(strRutaComprobante, strRutaXml, oResultado);
                                }
                            }
                            else
                            {
                                // Any other provider value sends the zip bytes to CFDiService, and
                                // getCfdiEdicom chooses the real or test operation from
                                // timbradoReal.
                                getCfdiEdicom("<EDICOM_USUARIO>", "<EDICOM_CONTRASENA>", file, strRutaZipRespuesta, oResultado, timbradoReal);
                                oResultado.EjecucionCorrecta = true;
                            }
                        }
                    }
                }
                else
                {
                    oResultado.Error = "La carpeta especificada no existe";
                    oResultado.EjecucionCorrecta = false;
                }
                return oResultado;
            }
            catch (Exception ex)
            {
                oResultado.Error = ex.ToString();
                oResultado.EjecucionCorrecta = false;
                return oResultado;
            }
        }

        /// <summary>
        /// Returns an empty string when the certificate fits the invoice and a message otherwise.
        /// Only the success path writes Certificado and NoCertificado into the Comprobante.
        /// </summary>
        private string ValidarCertificado()
        {
            string strExept= "";

            X509Certificate2 cert = new X509Certificate2(archivoCertificado);

            // The emisor RFC is used as a regex pattern and only has to occur somewhere in the
            // subject name, ignoring case. IgnorePatternWhitespace also drops any spaces inside
            // the pattern. A null Rfc makes the Regex constructor throw, and the caller's catch
            // reports that.
            Regex objRegEx = new Regex(this.oComprobante.Emisor.Rfc, RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);
            if (!objRegEx.Match(cert.SubjectName.Name).Success)
            {
                strExept = "El RFC del comprobante no concuerda con el certificado.";
            }
            else if (oComprobante.Fecha.CompareTo(cert.NotAfter) >= 1)
            {
                // Fails only when Fecha is later than NotAfter, where CompareTo returns 1. A Fecha
                // exactly equal to NotAfter passes.
                strExept = "Certificado no válido. El certificado ya expiró.";
            }
            else
            {
                // Certificado receives the certificate's raw bytes as base64. NoCertificado
                // receives the serial string reduced by FormatearSerieCert.
                oComprobante.Certificado = Convert.ToBase64String(cert.GetRawCertData());
                //---------------Nuestro numero de serie
                oComprobante.NoCertificado = FormatearSerieCert(cert.GetSerialNumberString());
            }
            return strExept;
        }

        /// <summary>
        /// Si todo salio bien, oResultado.CadenaOriginal contiene la cadena original y Sello contiene el sello
        /// Si hubo un error oResultado.Error contiene la descripción del mismo.
        /// Primero se obtiene la cadena original, la cual implementa este método de manera sub-interna
        /// Luego se firma para sacar el sello con SelloDigitalABC
        /// </summary>
        /// <param name="oResultado">Objeto de tipo Resultado</param>
        private void SellarComprobante(Resultado oResultado)
        {
            try
            {
                // Signing is attempted only if the cadena original succeeded. Otherwise the Error
                // set by CadenaOriginalCFDI is left for the caller.
                CadenaOriginalCFDI(oResultado);
                if (oResultado.EjecucionCorrecta)
                {
                    // The flag is reset before signing, so an exception from the signer leaves
                    // EjecucionCorrecta false with the exception text in Error.
                    oResultado.EjecucionCorrecta = false;

                    SHA256CryptoServiceProvider cryp = new SHA256CryptoServiceProvider();
                    // SelloDigitalABC receives the cadena original, the key file path and
                    // password, and a SHA-256 provider, and the text it returns becomes the Sello.
                    oResultado.Sello = SelloDigitalABC.FirmarCadenaOriginal(oResultado.CadenaOriginal, archivoLlavePrivada, contrasenaLlavePrivada, cryp);
                    oResultado.EjecucionCorrecta = true;
                }
            }
            catch (Exception ex)
            {
                oResultado.Error = ex.ToString();
                oResultado.EjecucionCorrecta = false;
            }
        }


        private void CadenaOriginalCFDI(Resultado oResultado)
        {
            try
            {
                // Serializes the current Comprobante with the shared prefixes into memory, loads
                // it into an XmlDocument and applies the local cadenaoriginal.xslt. The
                // transform's text output is the cadena original.
                StringWriter sw = new StringWriter();
                XmlSerializer serializer = new XmlSerializer(this.oComprobante.GetType());
                XslCompiledTransform transform = new XslCompiledTransform();
            
                MemoryStream memoryStream = new MemoryStream();
                StreamWriter swriter = new StreamWriter(memoryStream, UTF8Encoding.UTF8);
                
                serializer.Serialize(swriter, oComprobante, oxmlSerializeNameSpace);
                // Rewinds the stream so XmlDocument.Load reads the serialized bytes from the
                // start.
                memoryStream.Position = 0;
                
                XmlDocument document = new XmlDocument();
                document.Load(memoryStream);
                XPathNavigator navigator = document.CreateNavigator();
                // The stylesheet and its rewritten includes must already be in SAT\XSLT under the
                // current directory, where ActualizarArchivos downloads them when missing.
                transform.Load(Environment.CurrentDirectory + "\\SAT\\XSLT\\cadenaoriginal.xslt");
                transform.Transform(navigator, null, sw);
                oResultado.CadenaOriginal = sw.ToString();
                oResultado.EjecucionCorrecta = true;
            }
            catch (Exception ex)
            {
                oResultado.Error = ex.ToString();
                oResultado.EjecucionCorrecta = false;
            }
        }

        private string FormatearSerieCert(string strSerie)
        {
            string strFormateada = "";
            // Keeps every second character, starting at index 1: i runs 2, 4, 6 and so on, and
            // takes position i-1. "A1B2C3" yields "123", and with an odd length the last character
            // is dropped, so "ABCDE" gives "BD".
            for (int i = 2; i <= strSerie.Length; i = i + 2)
            {
                strFormateada += strSerie.Substring(i - 1, 1);
            }
            return strFormateada;
        }

        /// <summary>
        /// Genera la cadena original del timbre fiscal digital, toma como parámetro un objeto 
        /// 
        /// </summary>
        /// <param name="oTimbreFiscalDigital">objeto tipo TimbreFiscalDigital</param>
        /// <returns>Regresa una cadena original</returns>
        internal static string CadenaOriginalTimbre(TimbreFiscalDigital oTimbreFiscalDigital)
        {
            // Works like CadenaOriginalCFDI but for a TimbreFiscalDigital, using tfd and xsi
            // prefixes and the timbre stylesheet. Unlike that method, it lets exceptions reach its
            // caller and returns the text directly.
            StringWriter sw = new StringWriter();
            XmlSerializer serializer = new XmlSerializer(oTimbreFiscalDigital.GetType());
            XslCompiledTransform transform = new XslCompiledTransform();

            MemoryStream memoryStream = new MemoryStream();
            StreamWriter swriter = new StreamWriter(memoryStream,System.Text.Encoding.UTF8);
            XmlSerializerNamespaces xsn = new XmlSerializerNamespaces();
            xsn.Add("tfd", "http://www.sat.gob.mx/TimbreFiscalDigital");
            xsn.Add("xsi", "http://www.w3.org/2001/XMLSchema-instance");

            serializer.Serialize(swriter, oTimbreFiscalDigital, xsn);
            memoryStream.Position = 0;

            XmlDocument document = new XmlDocument();
            document.Load(memoryStream);
            XPathNavigator navigator = document.CreateNavigator();
            transform.Load(Environment.CurrentDirectory + "\\SAT\\XSLT\\cadenaoriginal_TFD_1_0.xslt");
            transform.Transform(navigator, null, sw);

            return sw.ToString();
        }

        /// <summary>
        /// Sends the zipped CFDI bytes to CFDiService, using the real or test operation according
        /// to timbradoReal. The returned bytes are written as the response zip, replacing any
        /// existing file, and that path is recorded in ArchivoCFDIZip. The zip is then unpacked
        /// into the same folder, with DesComprimirArchivo also given oResultado. SOAP and other
        /// errors are rethrown as ApplicationException with the full text.
        /// </summary>
        internal void getCfdiEdicom(string user, string pass, byte[] file, string strRutaZipRespuesta, Resultado oResultado, bool timbradoReal)
        {
            try
            {
                CFDiService conn = new CFDiService();
                byte[] arrayCfdi;
                if (timbradoReal)
                    arrayCfdi = conn.getCfdi(user, pass, file);
                else
                    arrayCfdi = conn.getCfdiTest(user, pass, file);



                using (FileStream fs = new FileStream(strRutaZipRespuesta, FileMode.Create, FileAccess.Write))
                {
                    fs.Write(arrayCfdi, 0, arrayCfdi.Length);
                }
                oResultado.ArchivoCFDIZip = strRutaZipRespuesta;
                CompresionArchivos.DesComprimirArchivo(strRutaZipRespuesta, Path.GetDirectoryName(strRutaZipRespuesta), oResultado);

            }
            catch (System.Web.Services.Protocols.SoapException soapEx)
            {
                throw new ApplicationException(soapEx.ToString());
            }
            catch (Exception ex)
            {
                throw new ApplicationException(ex.ToString());
            }
        }

        public CancelaResponse cancelarCFDi(string rutaXMLCFDI)
        {
            try
            {
                CancelaResponse resultado;
                X509Certificate2 cert = new X509Certificate2(archivoCertificado);
                System.Data.DataSet dsXml = new System.Data.DataSet();

                // Reads the stamped XML back through a DataSet. The first TimbreFiscalDigital row
                // supplies the UUID and the first Emisor row the rfc, so the file must contain
                // both elements.
                dsXml.ReadXml(rutaXMLCFDI);
                string[] uuid = new string[] { (string)dsXml.Tables["TimbreFiscalDigital"].Rows[0]["UUID"] };
                string rfc = dsXml.Tables["Emisor"].Rows[0]["rfc"].ToString();
                byte[] file = null;
                using (System.IO.MemoryStream ms = new MemoryStream())
                {
                    // Builds a PKCS#12 bundle in memory from the certificate and the decrypted
                    // private key under the alias rfc. The password given to Save is the same
                    // literal passed to cancelaCFDi, and the two must stay identical for the
                    // bundle to be read with it.
                    Pkcs12Store oPfx = new Pkcs12StoreBuilder().Build();
                    X509CertificateEntry[] oCadena = new X509CertificateEntry[] { new X509CertificateEntry(DotNetUtilities.FromX509Certificate(cert)) };
                    // PrivateKeyFactory.DecryptKey opens the encrypted key file with
                    // contrasenaLlavePrivada. A wrong password throws here, and the error surfaces
                    // as ApplicationException.
                    oPfx.SetKeyEntry(rfc, new AsymmetricKeyEntry(PrivateKeyFactory.DecryptKey(contrasenaLlavePrivada.ToCharArray(), File.ReadAllBytes(archivoLlavePrivada))), oCadena);
                    oPfx.Save(ms, "<PFX_CONTRASENA>".ToCharArray(), new SecureRandom());
                    file = ms.ToArray();
                }
                CFDiService conn = new CFDiService();
                resultado = conn.cancelaCFDi("<EDICOM_USUARIO>", "<EDICOM_CONTRASENA>", rfc, uuid, file, "<PFX_CONTRASENA>");

                return resultado;
            }
            catch (System.IO.FileNotFoundException xmlEx)
            {
                throw new ApplicationException(xmlEx.ToString());
            }
            catch (System.Web.Services.Protocols.SoapException soapEx)
            {
                throw new ApplicationException(soapEx.ToString());
            }
            catch (Exception ex)
            {
                throw new ApplicationException(ex.ToString());
            }

        }

        /// <summary>
        /// Muestra el diseñador del reporte FacturaDev.
        /// </summary>
        public void ShowPDFDialog()
        {
           // Opens the FacturaDev report designer without data. Any error is rethrown as
           // ApplicationException carrying the full exception text.
           try {
               FacturaDev oDail = new FacturaDev();
               oDail.ShowDesignerDialog();
           }
            catch(Exception ex){
               throw new ApplicationException(ex.ToString());
            }
           
        }
        /// <summary>
        /// Muestra el diseñador del reporte abono.
        /// </summary>
        public void ShowPDFEspecial()
        {
            try
            {
                // Opens the designer for the abono report without data, with the same error
                // wrapping as ShowPDFDialog.
                abono oDail = new abono();
                oDail.ShowDesignerDialog();
            }
            catch (Exception ex)
            {
                throw new ApplicationException(ex.ToString());
            }

        }
        /// <summary>
        /// 
        /// </summary>
        public void ShowPDFNomina2()
        {
            try
            {
                // Opens the designer for the Nomina2 payroll layout without data.
                Formatos_Impresion_CFDI.Nomina2 oDial = new Formatos_Impresion_CFDI.Nomina2();
                oDial.ShowDesignerDialog();
            }
            catch (Exception ex)
            {
                throw new ApplicationException(ex.ToString());
            }
        }
        /// <summary>
        /// 
        /// </summary>
        public void ShowDesignerTicket()
        {
            try
            {
                // Opens the designer for the xrTicket layout without data.
                xrTicket oDail = new xrTicket();
                oDail.ShowDesignerDialog();
            }
            catch (Exception ex)
            {
                throw new ApplicationException(ex.ToString());
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="strRutaXMLCFDI"></param>
        /// <param name="logo"></param>
        /// <param name="tipo_mon"></param>
        /// <param name="Comment"></param>
        /// <returns>bool</returns>
        public bool ShowPDFDialog(string strRutaXMLCFDI, System.Drawing.Bitmap logo, int tipo_mon, string Comment)
        {
            try
            {
                // Loads the whole stamped XML file into a DataSet and passes its tables to
                // FacturaDev together with the logo, tipo_mon and Comment, then opens a modal
                // preview. Errors are wrapped with an empty message and the original as
                // InnerException, so callers must read InnerException for details.
                System.Data.DataSet oXML = new System.Data.DataSet();
                oXML.ReadXml(strRutaXMLCFDI);
                FacturaDev oReport = new FacturaDev(oXML, logo, tipo_mon, Comment);
                oReport.ShowPreviewDialog();
            }
            catch (Exception ex)
            {
                throw new System.ApplicationException("", ex);
            }
            return true;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="strRutaXMLCFDI"></param>
        /// <param name="logo"></param>
        /// <param name="tipo_mon"></param>
        /// <param name="Comment"></param>
        /// <returns>bool</returns>
        public bool ShowPDFEspecial(string strRutaXMLCFDI, System.Drawing.Bitmap logo, int tipo_mon, string Comment,string vendedor,int pagare,string propina,string decimales,int desglose,string d_tasa)
        {
            try
            {
                // Despite the method name, this path-based overload builds the abono report, while
                // the stream-based overloads of ShowPDFEspecial build Especial.
                System.Data.DataSet oXML = new System.Data.DataSet();
                oXML.ReadXml(strRutaXMLCFDI);
                abono oReport = new abono(oXML, logo, tipo_mon, Comment,vendedor,pagare,propina,decimales,desglose,d_tasa);
                oReport.ShowPreviewDialog();
            }
            catch (Exception ex)
            {
                throw new System.ApplicationException("", ex);
            }
            return true;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="oXML"></param>
        /// <param name="logo"></param>
        /// <param name="tipo_mon"></param>
        /// <param name="Comment"></param>
        /// <returns>bool</returns>
        public bool ShowPDFDialog(System.IO.MemoryStream oXML, System.Drawing.Bitmap logo, int tipo_mon, string Comment)
        {
            try
            {
                // DataSet.ReadXml reads from the stream's current position, so a stream that was
                // just written must be rewound before it is passed in.
                System.Data.DataSet oData = new System.Data.DataSet();
                oData.ReadXml(oXML);
                FacturaDev oReport = new FacturaDev(oData,logo, tipo_mon, Comment);
                oReport.ShowPreviewDialog();
            }
            catch (Exception ex)
            {
                throw new System.ApplicationException("", ex);
            }
            return true;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="oXML"></param>
        /// <param name="logo"></param>
        /// <param name="tipo_mon"></param>
        /// <param name="Comment"></param>
        /// <returns>bool</returns>
        public bool ShowPDFEspecial(System.IO.MemoryStream oXML, System.Drawing.Bitmap logo, int tipo_mon, string Comment, string vendedor, int pagare, string propina, string decimales, int desglose, string d_tasa)
        {
            try
            {
                System.Data.DataSet oData = new System.Data.DataSet();
                oData.ReadXml(oXML);
                // Same as the path version of ShowPDFEspecial except for the report type: the
                // stream is read into a DataSet and shown with the Especial report.
                Especial oReport = new Especial(oData, logo, tipo_mon, Comment,vendedor,pagare,propina,decimales,desglose,d_tasa);
                oReport.ShowPreviewDialog();
            }
            catch (Exception ex)
            {
                throw new System.ApplicationException("", ex);
            }
            return true;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="strRutaXMLCFDI"></param>
        /// <param name="logo"></param>
        /// <param name="fileREPX"></param>
        /// <param name="tipo_mon"></param>
        /// <param name="Comment"></param>
        /// <returns>bool</returns>
        public bool ShowPDFDialog(string strRutaXMLCFDI, System.Drawing.Bitmap logo, string fileREPX,int tipo_mon, string Comment)
        {
            try
            {
                // The fileREPX overloads also pass a layout file to the report. Unlike the
                // overloads without it, errors are wrapped with the full exception text as the
                // message.
                System.Data.DataSet oXML = new System.Data.DataSet();
                oXML.ReadXml(strRutaXMLCFDI);
                FacturaDev oReport = new FacturaDev(oXML, logo, fileREPX,tipo_mon,Comment);
                oReport.ShowPreviewDialog();
            }
            catch (Exception ex)
            {
                throw new ApplicationException(ex.ToString());
            }
            return true;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="strRutaXMLCFDI"></param>
        /// <param name="logo"></param>
        /// <param name="fileREPX"></param>
        /// <param name="tipo_mon"></param>
        /// <param name="Comment"></param>
        /// <returns>bool</returns>
        public bool ShowPDFEspecial(string strRutaXMLCFDI, System.Drawing.Bitmap logo, string fileREPX, int tipo_mon, string Comment, string vendedor, int pagare, string propina, string decimales, int desglose, string d_tasa)
        {
            try
            {
                System.Data.DataSet oXML = new System.Data.DataSet();
                oXML.ReadXml(strRutaXMLCFDI);
                // Path-based Especial preview with a layout file, taking the same vendor,
                // promissory-note, tip, decimals, breakdown and rate arguments as the other
                // Especial overloads.
                Especial oReport = new Especial(oXML, logo, fileREPX, tipo_mon, Comment,vendedor,pagare,propina,decimales,desglose,d_tasa);
                oReport.ShowPreviewDialog();
            }
            catch (Exception ex)
            {
                throw new ApplicationException(ex.ToString());
            }
            return true;
        }
        public bool ShowPDFAbono(string strRutaXMLCFDI, System.Drawing.Bitmap logo, string fileREPX, int tipo_mon, string Comment, string vendedor, int pagare, string propina, string decimales, int desglose, string d_tasa)
        {
            try
            {
                System.Data.DataSet oXML = new System.Data.DataSet();
                oXML.ReadXml(strRutaXMLCFDI);
                // Shows the abono report from a file path with a layout file. It matches the
                // Especial variant apart from the report type.
                abono oReport = new abono(oXML, logo, fileREPX, tipo_mon, Comment, vendedor, pagare, propina, decimales, desglose, d_tasa);
                oReport.ShowPreviewDialog();
            }
            catch (Exception ex)
            {
                throw new ApplicationException(ex.ToString());
            }
            return true;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="strRutaXMLCFDI"></param>
        /// <param name="logo"></param>
        /// <param name="fileREPX"></param>
        /// <returns></returns>
        public bool ShowPDFNomina(string strRutaXMLCFDI, System.Drawing.Bitmap logo, string fileREPX)
        {
            try
            {
                System.Data.DataSet oXML = new System.Data.DataSet();
                oXML.ReadXml(strRutaXMLCFDI);
                // Builds the Nomina2 report from the file's DataSet and layout, and clears
                // XmlDataPath before previewing.
                Formatos_Impresion_CFDI.Nomina2 oReport = new Formatos_Impresion_CFDI.Nomina2(oXML, logo, fileREPX);
                oReport.XmlDataPath = "";
                oReport.ShowPreviewDialog();
            }
            catch (Exception ex)
            {
                throw new ApplicationException(ex.ToString());
            }
            return true;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="oXML"></param>
        /// <param name="logo"></param>
        /// <param name="fileREPX"></param>
        /// <param name="tipo_mon"></param>
        /// <param name="Comment"></param>
        /// <returns>bool</returns>
        public bool ShowPDFDialog(System.IO.MemoryStream oXML, System.Drawing.Bitmap logo, string fileREPX, int tipo_mon, string Comment)
        {
            try
            {
                // Stream-based FacturaDev preview with a layout file; the stream must be
                // positioned at the start of the XML.
                System.Data.DataSet oData = new System.Data.DataSet();
                oData.ReadXml(oXML);
                FacturaDev oReport = new FacturaDev(oData, logo, fileREPX, tipo_mon, Comment);
                oReport.ShowPreviewDialog();
            }
            catch (Exception ex)
            {
                throw new ApplicationException(ex.ToString());
            }
            return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="oXML"></param>
        /// <param name="logo"></param>
        /// <param name="fileREPX"></param>
        /// <param name="tipo_mon"></param>
        /// <param name="Comment"></param>
        /// <returns>bool</returns>
        public bool ShowPDFEspecial(System.IO.MemoryStream oXML, System.Drawing.Bitmap logo, string fileREPX, int tipo_mon, string Comment,string vendedor, int pagare, string propina, string decimales, int desglose, string d_tasa)
        {
            try
            {
                // Stream-based Especial preview with a layout file.
                System.Data.DataSet oData = new System.Data.DataSet();
                oData.ReadXml(oXML);
                Especial oReport = new Especial(oData, logo, fileREPX, tipo_mon, Comment,vendedor,pagare,propina,decimales,desglose,d_tasa);
                oReport.ShowPreviewDialog();
            }
            catch (Exception ex)
            {
                throw new ApplicationException(ex.ToString());
            }
            return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="strRutaXMLCFDI"></param>
        /// <param name="logo"></param>
        /// <param name="fileREPX"></param>
        /// <param name="tipo_mon"></param>
        /// <param name="Comment"></param>
        /// <param name="vendedor"></param>
        /// <param name="pagare"></param>
        /// <param name="propina"></param>
        /// <returns>System.IO.MemoryStream</returns>
        public System.IO.MemoryStream GenerarPDF(string strRutaXMLCFDI, System.Drawing.Bitmap logo, string fileREPX, int tipo_mon, string Comment, string vendedor, int pagare, string propina)
        {
            // The PDF is exported into a new MemoryStream, which is handed to the caller to use
            // and dispose. Any error is rethrown as it is, not wrapped.
            System.IO.MemoryStream oResultado = new System.IO.MemoryStream();
            try
            {
                System.Data.DataSet oXML = new System.Data.DataSet();
                oXML.ReadXml(strRutaXMLCFDI);
                FacturaDev oReport = new FacturaDev(oXML, logo, fileREPX, tipo_mon, Comment);
                oReport.ExportToPdf(oResultado);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return oResultado;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="oXML"></param>
        /// <param name="logo"></param>
        /// <param name="fileREPX"></param>
        /// <param name="tipo_mon"></param>
        /// <param name="Comment"></param>
        /// <returns>System.IO.MemoryStream</returns>
        public System.IO.MemoryStream GenerarPDF(System.IO.MemoryStream oXML, System.Drawing.Bitmap logo, string fileREPX, int tipo_mon, string Comment)
        {
            // Stream-based variant: the XML stream is read from its current position and the PDF
            // goes into a new MemoryStream that is returned.
            System.IO.MemoryStream oResultado = new System.IO.MemoryStream();
            try
            {
                System.Data.DataSet oData = new System.Data.DataSet();
                oData.ReadXml(oXML);
                FacturaDev oReport = new FacturaDev(oData, logo, fileREPX, tipo_mon, Comment);
                oReport.ExportToPdf(oResultado);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return oResultado;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="strRutaXMLCFDI"></param>
        /// <param name="strRuta"></param>
        /// <param name="logo"></param>
        /// <param name="fileREPX"></param>
        /// <param name="tipo_mon"></param>
        /// <param name="Comment"></param>
        /// <returns>bool</returns>
        public bool GenerarPDF(string strRutaXMLCFDI, string strRuta, System.Drawing.Bitmap logo, string fileREPX, int tipo_mon, string Comment)
        {
            try
            {
                // Writes the PDF straight to the file path strRuta through ExportToPdf and returns
                // true once the export finishes.
                System.Data.DataSet oXML = new System.Data.DataSet();
                oXML.ReadXml(strRutaXMLCFDI);
                FacturaDev oReport = new FacturaDev(oXML, logo, fileREPX, tipo_mon, Comment);
                oReport.ExportToPdf(strRuta);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="oXML"></param>
        /// <param name="strRuta"></param>
        /// <param name="logo"></param>
        /// <param name="fileREPX"></param>
        /// <param name="tipo_mon"></param>
        /// <param name="Comment"></param>
        /// <returns>bool</returns>
        public bool GenerarPDF(System.IO.MemoryStream oXML, string strRuta, System.Drawing.Bitmap logo, string fileREPX, int tipo_mon, string Comment)
        {
            try
            {
                // Same as the path-to-file export above, but the XML comes from a stream read from
                // its current position.
                System.Data.DataSet oData = new System.Data.DataSet();
                oData.ReadXml(oXML);
                FacturaDev oReport = new FacturaDev(oData, logo, fileREPX, tipo_mon, Comment);
                oReport.ExportToPdf(strRuta);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="oXML"></param>
        /// <param name="strRuta"></param>
        /// <param name="logo"></param>
        /// <param name="fileREPX"></param>
        /// <param name="tipo_mon"></param>
        /// <param name="Comment"></param>
        /// <param name="vendedor"></param>
        /// <param name="pagare"></param>
        /// <param name="propina"></param>
        /// <returns>bool</returns>
        public bool GenerarPDFEspecial(string oXML, string strRuta, System.Drawing.Bitmap logo, string fileREPX, int tipo_mon, string Comment, string vendedor, int pagare, string propina, string decimales, int desglose, string d_tasa)
        {
            try
            {
                // Here oXML is a file path, read by DataSet.ReadXml(string), and the Especial
                // report is exported to strRuta.
                System.Data.DataSet oData = new System.Data.DataSet();
                oData.ReadXml(oXML);
                
                Especial oReport = new Especial(oData, logo, fileREPX, tipo_mon, Comment, vendedor, pagare, propina,decimales,desglose,d_tasa);
                oReport.ExportToPdf(strRuta);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }
        public bool GenerarPDFabono(System.IO.MemoryStream oXML, string strRuta, System.Drawing.Bitmap logo, string fileREPX, int tipo_mon, string Comment, string vendedor, int pagare, string propina, string decimales, int desglose, string d_tasa)
        {
            try
            {
                // Exports the abono report to strRuta from an XML stream, with the same extra
                // arguments as the Especial export.
                System.Data.DataSet oData = new System.Data.DataSet();
                oData.ReadXml(oXML);

                abono oReport = new abono(oData, logo, fileREPX, tipo_mon, Comment, vendedor, pagare, propina, decimales, desglose, d_tasa);
                oReport.ExportToPdf(strRuta);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="oXML"></param>
        /// <param name="strRuta"></param>
        /// <param name="logo"></param>
        /// <param name="fileREPX"></param>
        /// <returns></returns>
        public bool GenerarPDFNomina(System.IO.MemoryStream oXML, string strRuta, System.Drawing.Bitmap logo, string fileREPX)
        {
            try
            {
                // Exports the Nomina2 payroll layout to strRuta from an XML stream.
                System.Data.DataSet oData = new System.Data.DataSet();
                oData.ReadXml(oXML);
                Formatos_Impresion_CFDI.Nomina2 oReport = new Formatos_Impresion_CFDI.Nomina2(oData, logo, fileREPX);
                oReport.ExportToPdf(strRuta);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="oXML"></param>
        /// <param name="logo"></param>
        /// <param name="fileREPX"></param>
        /// <param name="propina"></param>
        /// <returns></returns>
        public bool GenerarTicket(System.IO.MemoryStream oXML, System.Drawing.Bitmap logo, string fileREPX, string propina)
        {
            try
            {
                // Prints the ticket straight to the printer through Print, with no preview, using
                // the stream's XML, the layout file and the tip text.
                System.Data.DataSet oData = new System.Data.DataSet();
                oData.ReadXml(oXML);
                xrTicket oReport = new xrTicket(oData, fileREPX, propina);
                oReport.Print();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="strRutaXMLCFDI"></param>
        /// <param name="fileREPX"></param>
        /// <param name="propina"></param>
        /// <returns></returns>
        public bool ImprimirTicket(string strRutaXMLCFDI, string fileREPX, string propina)
        {
            try
            {
                // Same as GenerarTicket but reads the XML from a file path.
                System.Data.DataSet oXML = new System.Data.DataSet();
                oXML.ReadXml(strRutaXMLCFDI);
                xrTicket oReport = new xrTicket(oXML,  fileREPX,  propina);
                oReport.Print();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        /// <summary>
        /// Lee el comprobante generado y deja su contenido en base 64 en oResultado.XmlTimbrado.
        /// </summary>
        /// <param name="strRutaComprobante">Ruta donde se generaran los archivos</param>
        /// <param name="urlXML">Ruta completa con el nombre del archivo: C:/CFDI/Factura.xml</param>
        /// <param name="oResultado"></param>
        /// <returns></returns>
        public bool GenerarCFDI_DIMBAR(string strRutaComprobante, string urlXML, Resultado oResultado)
        {
            try
            {
                // No service is contacted here: the sealed XML file is only base64-encoded into
                // XmlTimbrado, and the method returns true. FolioFiscal and ArchivoCFDI stay as
                // they were.
                byte[] bytes = System.IO.File.ReadAllBytes(urlXML);
                string strComprobanteBase64 = Convert.ToBase64String(bytes);
                oResultado.XmlTimbrado = strComprobanteBase64;

                return true;
                
            }
            catch (Exception ex)
            {
                oResultado.Error = ex.ToString();
                return false;
            }
        }


        public bool GenerarCFDI_DIMBAR_TEST(string strRutaComprobante, string urlXML, Resultado oResultado)
        {
            try
            {
                
                    // Sends the sealed XML as base64 to the test stamping operation TimbrarCFDI40
                    // with fixed test credentials.
                    byte[] bytes = System.IO.File.ReadAllBytes(urlXML);
                    string strComprobanteBase64 = Convert.ToBase64String(bytes);
                    //Parametros de acceso definidos por el pac:  
                    string usuario = "<DIMBRE_TEST_USUARIO>";
                    string contrasena = "<DIMBRE_TEST_CONTRASENA>";

                    com.dfacture.testcfdi.WSTimbradoSOAP service = new com.dfacture.testcfdi.WSTimbradoSOAP();

                    // Timbrado de comprobantes
                    com.dfacture.testcfdi.RespuestaTFD40 res = service.TimbrarCFDI40(usuario, contrasena, strComprobanteBase64);
                    // Code "100" is the only success value checked. Any other code puts codigo and
                    // mensaje into Error and returns false.
                    if (res.codigo == "100") {

                        // The returned xml is base64; it is decoded as UTF-8 text and saved as
                        // uuid.xml in the output folder, replacing any file with the same UUID.
                        // XmlTimbrado keeps the base64 form exactly as received.
                        byte[] data = Convert.FromBase64String(res.xml);
                        string stringBaseContent = Encoding.UTF8.GetString(data);
                        StreamWriter sw = new StreamWriter(Path.Combine(strRutaComprobante, res.uuid + ".xml"));
                        sw.WriteLine(stringBaseContent);
                        sw.Close();
                        oResultado.ArchivoCFDI = Path.Combine(strRutaComprobante, res.uuid + ".xml");

                        oResultado.FolioFiscal = res.uuid;
                        oResultado.XmlTimbrado = res.xml;
                    }
                    else {
                        oResultado.Error = res.codigo.ToString() + " " + res.mensaje;
                        return false;
                    }
                

                return true;

            }
            catch (Exception ex)
            {
                oResultado.Error = ex.ToString();
                return false;
            }
        }


        public Respuesta CancelarCFDI_DIMBAR(string folio_fiscal, string total, string rfcEmisor, string rfcReceptor,bool cancelacionReal,string motivo,string uuidRelacionado)
        {
            Respuesta oRespuesta = new Respuesta();
            try
            {
                // The certificate and key files are read and base64-encoded even when
                // cancelacionReal is false. In that case no call is made and a default Respuesta
                // comes back.
                byte[] bytes = System.IO.File.ReadAllBytes(archivoCertificado);
                string strCertificadoBase64 = Convert.ToBase64String(bytes);

                byte[] bytesKey = System.IO.File.ReadAllBytes(archivoLlavePrivada);
                string strKeyBase64 = Convert.ToBase64String(bytesKey);

                if (cancelacionReal)
                {
                    //Parametros de acceso definidos por el pac:  
                    string usuario = "<DIMBRE_USUARIO>";
                    string contrasena = "<DIMBRE_CONTRASENA>";
                    WSTimbradoSOAPClient service = new WSTimbradoSOAPClient();

                    RespuestaCancelacionCFDI response = service.CancelarCFDI(usuario, contrasena, rfcEmisor, rfcReceptor, folio_fiscal, total, strCertificadoBase64, strKeyBase64, contrasenaLlavePrivada,motivo,uuidRelacionado);
                    // int.Parse on the service code means a non-numeric codigo throws, and the
                    // catch then reports Codigo 9999 with the exception text.
                    oRespuesta.Codigo = int.Parse(response.codigo);
                    oRespuesta.Mensaje = response.mensaje;
                    oRespuesta.Estado = response.estado;
                    oRespuesta.EsCancelable = response.EsCancelable;
                    oRespuesta.StatusCancelar = response.EstatusCancelacion;
                }
               
                return oRespuesta;
            }
            catch (Exception ex)
            {
                oRespuesta.Codigo = 9999;
                oRespuesta.Mensaje = ex.ToString();
                return oRespuesta;
            }
        }


        public Respuesta StatusCFDI_DIMBAR(string folio_fiscal, string total, string rfcEmisor, string rfcReceptor)
        {
            Respuesta oRespuesta = new Respuesta();
            try
            {
                //Parametros de acceso definidos por el pac:  
                string usuario = "<DIMBRE_USUARIO>";
                string contrasena = "<DIMBRE_CONTRASENA>";
                WSTimbradoSOAPClient service = new WSTimbradoSOAPClient();

                // The service takes total before folio_fiscal, the reverse of this method's
                // parameter order, so keep the arguments in this order if the signature changes.
                RespuestaConsultarEstatusCFDI response = service.ConsultarEstatusCFDI(usuario, contrasena, rfcEmisor, rfcReceptor, total, folio_fiscal);
                oRespuesta.Codigo = int.Parse(response.codigo);
                oRespuesta.Mensaje = response.mensaje;
                oRespuesta.Estado = response.estado;
                oRespuesta.EsCancelable = response.EsCancelable;
                oRespuesta.StatusCancelar = response.EstatusCancelacion;
                return oRespuesta;
            }
            catch (Exception ex)
            {
                oRespuesta.Codigo = 9999;
                oRespuesta.Mensaje = ex.ToString();
                return oRespuesta;
            }
        }

        public string[] DownloadXML_TEST(string folio_fiscal)
        {
            // Returns three strings: the code, the message and the decoded XML text. On any error,
            // including a response without xml, it returns 9999, the error text and a fixed
            // not-available text instead of throwing.
            string[] resultado;
            try
            {
                //Parametros de acceso definidos por el pac:  
                string usuario = "<DIMBRE_TEST_USUARIO>";
                string contrasena = "<DIMBRE_TEST_CONTRASENA>";

                com.dfacture.testcfdi.WSTimbradoSOAP service = new com.dfacture.testcfdi.WSTimbradoSOAP();

                // Recuperar comprobantes
                com.dfacture.testcfdi.RespuestaRecuperarXML response = service.RecuperarXML(usuario, contrasena, folio_fiscal);

                byte[] data = Convert.FromBase64String(response.xml);
                string stringBaseContent = Encoding.UTF8.GetString(data);

                resultado = new string[] { response.codigo.ToString(),response.mensaje, stringBaseContent };

                return resultado;
            }
            catch (Exception ex)
            {

                resultado = new string[] { "9999", "Error," + ex.ToString(), "No disponible"};
                return resultado;
            }
        }

        public Respuesta DownloadXML(string folio_fiscal)
        {
            // Production variant that returns a Respuesta whose Xml holds the UTF-8 text decoded
            // from the base64 response. A failure sets Codigo 9999, the exception text and a fixed
            // not-available Xml.
            Respuesta oRespuesta = new Respuesta();
            try
            {
               //Parametros de acceso definidos por el pac:  
                string usuario = "<DIMBRE_USUARIO>";
                string contrasena = "<DIMBRE_CONTRASENA>";

                WSTimbradoSOAPClient service = new WSTimbradoSOAPClient();

                // Recuperar comprobantes
                RespuestaRecuperarXML respuestaXML = service.RecuperarXML(usuario, contrasena, folio_fiscal);
                byte[] data = Convert.FromBase64String(respuestaXML.xml);
                string stringBaseContent = Encoding.UTF8.GetString(data);
                oRespuesta.Codigo = int.Parse(respuestaXML.codigo);
                oRespuesta.Mensaje = respuestaXML.mensaje;
                oRespuesta.Xml = stringBaseContent;
                return oRespuesta;
            }
            catch (Exception ex)
            {
               oRespuesta.Codigo = 9999;
               oRespuesta.Mensaje = ex.ToString();
               oRespuesta.Xml = "No Disponible";
               return oRespuesta;
            }
        }
        #endregion

    }
}

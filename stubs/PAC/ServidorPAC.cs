// Stand-in (replacement) for the PAC web services: EDICOM's CFDi service and DIMBRAR's test and WCF services.
// One SOAP 1.1 server on 127.0.0.1 that stamps, cancels, answers status and hands back what it stamped (kept in memory).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Xsl;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;

namespace ServidorPAC
{
    public static class Servidor
    {
        class Registro
        {
            public byte[] Xml;
            public string Emisor, Receptor;
            public decimal Total;
            public bool Cancelado;
        }

        class Falla : Exception
        {
            public string Codigo;
            public Falla(string strCodigo, string strMensaje) : base(strMensaje) { Codigo = strCodigo; }
        }

        const string NsSoap = "http://schemas.xmlsoap.org/soap/envelope/";
        const string NsTfd = "http://www.sat.gob.mx/TimbreFiscalDigital";
        const string NoCertificadoSAT = "00001000000000000001";
        /// <summary>
        /// The selloSAT is signed with this RSA key, which is generated anew at each start and
        /// paired with a fixed certificate number, so unlike a real SAT timbre it verifies against
        /// no published SAT certificate.
        /// </summary>
        static readonly RSACryptoServiceProvider oLlaveSAT = new RSACryptoServiceProvider(2048);
        /// <summary>
        /// Stamped CFDIs live only in this dictionary for the life of the process, so a UUID
        /// stamped before a restart is reported as not found (205).
        /// </summary>
        static readonly Dictionary<string, Registro> oTimbrados = new Dictionary<string, Registro>(StringComparer.OrdinalIgnoreCase);

        static void Main(string[] args)
        {
            Iniciar(int.Parse(args[0]));
            Console.WriteLine("ServidorPAC escuchando en http://127.0.0.1:" + args[0] + "/");
            Thread.Sleep(Timeout.Infinite);
        }

        public static HttpListener Iniciar(int puerto)
        {
            HttpListener oListener = new HttpListener();
            oListener.Prefixes.Add("http://127.0.0.1:" + puerto + "/");
            oListener.Start();
            new Thread(() =>
            {
                while (oListener.IsListening)
                {
                    HttpListenerContext oContexto;
                    try { oContexto = oListener.GetContext(); }
                    catch (Exception) { return; }
                    ThreadPool.QueueUserWorkItem(o => Atender(oContexto));
                }
            }) { IsBackground = true }.Start();
            return oListener;
        }

        static void Atender(HttpListenerContext oContexto)
        {
            string strCuerpo;
            try
            {
                XmlDocument oSobre = new XmlDocument();
                oSobre.Load(oContexto.Request.InputStream);
                XmlElement op = (XmlElement)oSobre.GetElementsByTagName("Body", NsSoap)[0].SelectSingleNode("*");
                strCuerpo = "<" + op.LocalName + "Response xmlns=\"" + op.NamespaceURI + "\"><" + op.LocalName + "Result>" + Responder(op)
                    + "</" + op.LocalName + "Result></" + op.LocalName + "Response>";
            }
            catch (Exception ex)
            {
                oContexto.Response.StatusCode = 500;
                strCuerpo = "<soap:Fault><faultcode>soap:Server</faultcode><faultstring>" + SecurityElement.Escape(ex.Message) + "</faultstring><detail/></soap:Fault>";
            }
            byte[] aRespuesta = Encoding.UTF8.GetBytes(Sobre(strCuerpo));
            oContexto.Response.ContentType = "text/xml; charset=utf-8";
            oContexto.Response.OutputStream.Write(aRespuesta, 0, aRespuesta.Length);
            oContexto.Response.Close();
        }

        static string Sobre(string cuerpo)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"" + NsSoap + "\"><soap:Body>" + cuerpo + "</soap:Body></soap:Envelope>";
        }

        static string Responder(XmlElement op)
        {
            string strUuid;
            byte[] aTimbrado;
            Registro oRegistro;
            switch (op.LocalName)
            {
                case "getCfdi":
                case "getCfdiTest":
                    using (ZipArchive oZip = new ZipArchive(new MemoryStream(Convert.FromBase64String(Valor(op, "file")))))
                    {
                        MemoryStream msXml = new MemoryStream();
                        using (Stream s = oZip.Entries[0].Open())
                        {
                            s.CopyTo(msXml);
                        }
                        Timbrar(msXml.ToArray(), out aTimbrado);
                        MemoryStream msZip = new MemoryStream();
                        using (ZipArchive oRespuesta = new ZipArchive(msZip, ZipArchiveMode.Create, true))
                        using (Stream s = oRespuesta.CreateEntry(oZip.Entries[0].FullName).Open())
                        {
                            s.Write(aTimbrado, 0, aTimbrado.Length);
                        }
                        return Convert.ToBase64String(msZip.ToArray());
                    }
                case "TimbrarCFDI40":
                    try
                    {
                        strUuid = Timbrar(Convert.FromBase64String(Valor(op, "xmlBase64")), out aTimbrado);
                        return Campos("codigo", "100", "mensaje", "Comprobante timbrado.", "xml", Convert.ToBase64String(aTimbrado), "uuid", strUuid);
                    }
                    catch (Falla f)
                    {
                        return Campos("codigo", f.Codigo, "mensaje", f.Message);
                    }
                case "RecuperarXML":
                    oRegistro = Buscar(Valor(op, "uuid"), null, null, null);
                    return oRegistro == null ? Campos("codigo", "205", "mensaje", Mensaje("205"), "xml", "")
                        : Campos("codigo", "100", "mensaje", Mensaje("100"), "xml", Convert.ToBase64String(oRegistro.Xml));
                case "cancelaCFDi":
                    X509Certificate2 oPfx;
                    try
                    {
                        oPfx = new X509Certificate2(Convert.FromBase64String(Valor(op, "pfx")), Valor(op, "pfxPassword"), X509KeyStorageFlags.Exportable);
                    }
                    catch (CryptographicException)
                    {
                        throw new Falla("", "El PFX no abre con su contraseña.");
                    }
                    string strRfc = Valor(op, "rfc");
                    if (oPfx.Subject.IndexOf(strRfc, StringComparison.OrdinalIgnoreCase) < 0)
                    {
                        throw new Falla("", "El certificado del PFX no es del RFC " + strRfc + ".");
                    }
                    StringBuilder sbAcuse = new StringBuilder(), sbEstatus = new StringBuilder();
                    foreach (XmlNode oUuid in Hijo(op, "uuids").ChildNodes)
                    {
                        string strCodigo = Cancelar(Buscar(oUuid.InnerText, strRfc, null, null));
                        sbAcuse.Append("<Folios UUID=\"" + SecurityElement.Escape(oUuid.InnerText) + "\" EstatusUUID=\"" + strCodigo + "\"/>");
                        sbEstatus.Append("<UUIDEstatus>" + Campos("uuid", oUuid.InnerText, "codigo", strCodigo, "mensaje", Mensaje(strCodigo)) + "</UUIDEstatus>");
                    }
                    return Campos("ack", "<Acuse Fecha=\"" + Ahora() + "\" RfcEmisor=\"" + SecurityElement.Escape(strRfc) + "\">" + sbAcuse + "</Acuse>")
                        + "<estatus>" + sbEstatus + "</estatus>";
                case "CancelarCFDI":
                    try
                    {
                        RsaKeyParameters oLlave;
                        try
                        {
                            oLlave = (RsaKeyParameters)PrivateKeyFactory.DecryptKey(Valor(op, "contrasenaLlave").ToCharArray(), Convert.FromBase64String(Valor(op, "llaveBase64")));
                        }
                        catch (Exception)
                        {
                            throw new Falla("310", "La llave privada no abre con su contraseña.");
                        }
                        X509Certificate2 oCert = new X509Certificate2(Convert.FromBase64String(Valor(op, "certificadoBase64")));
                        if (!oLlave.Modulus.Equals(((RsaKeyParameters)DotNetUtilities.FromX509Certificate(oCert).GetPublicKey()).Modulus))
                        {
                            throw new Falla("311", "La llave privada no corresponde al certificado.");
                        }
                        if (Valor(op, "motivo") == "01" && string.IsNullOrEmpty(Valor(op, "uuidRelacionado")))
                        {
                            throw new Falla("313", "El motivo 01 requiere el UUID relacionado.");
                        }
                        oRegistro = Buscar(Valor(op, "uuid"), Valor(op, "rfcEmisor"), Valor(op, "rfcReceptor"), Valor(op, "total"));
                        return Estatus(Cancelar(oRegistro), oRegistro);
                    }
                    catch (Falla f)
                    {
                        return Campos("codigo", f.Codigo, "mensaje", f.Message);
                    }
                case "ConsultarEstatusCFDI":
                    oRegistro = Buscar(Valor(op, "uuid"), Valor(op, "rfcEmisor"), Valor(op, "rfcReceptor"), Valor(op, "total"));
                    return Estatus(oRegistro == null ? "205" : "100", oRegistro);
            }
            throw new ApplicationException("Operación desconocida: " + op.LocalName);
        }

        static string Timbrar(byte[] aXml, out byte[] aTimbrado)
        {
            XmlDocument oDoc = new XmlDocument();
            oDoc.Load(new MemoryStream(aXml));
            XmlElement oComprobante = oDoc.DocumentElement;
            X509Certificate2 oCert = new X509Certificate2(Convert.FromBase64String(oComprobante.GetAttribute("Certificado")));
            if (!oCert.GetRSAPublicKey().VerifyData(Encoding.UTF8.GetBytes(Cadena(oDoc, "cadenaoriginal.xslt")),
                Convert.FromBase64String(oComprobante.GetAttribute("Sello")), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1))
            {
                throw new Falla("301", "El sello del comprobante no corresponde a su certificado y cadena original.");
            }
            XmlElement oComplemento = oComprobante["Complemento", oComprobante.NamespaceURI]
                ?? (XmlElement)oComprobante.AppendChild(oDoc.CreateElement(oComprobante.Prefix, "Complemento", oComprobante.NamespaceURI));
            string strUuid = Guid.NewGuid().ToString().ToUpper();
            XmlElement oTfd = oDoc.CreateElement("tfd", "TimbreFiscalDigital", NsTfd);
            oTfd.SetAttribute("version", "1.0");
            oTfd.SetAttribute("UUID", strUuid);
            oTfd.SetAttribute("FechaTimbrado", Ahora());
            oTfd.SetAttribute("selloCFD", oComprobante.GetAttribute("Sello"));
            oTfd.SetAttribute("noCertificadoSAT", NoCertificadoSAT);
            oComplemento.AppendChild(oTfd);
            oTfd.SetAttribute("selloSAT", Convert.ToBase64String(oLlaveSAT.SignData(Encoding.UTF8.GetBytes(Cadena(oDoc, "cadenaoriginal_TFD_1_0.xslt")),
                HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)));
            MemoryStream ms = new MemoryStream();
            using (XmlWriter w = XmlWriter.Create(ms, new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true }))
            {
                oDoc.Save(w);
            }
            aTimbrado = ms.ToArray();
            lock (oTimbrados)
            {
                oTimbrados[strUuid] = new Registro
                {
                    Xml = aTimbrado,
                    Emisor = Hijo(oComprobante, "Emisor").GetAttribute("Rfc"),
                    Receptor = Hijo(oComprobante, "Receptor").GetAttribute("Rfc"),
                    Total = decimal.Parse(oComprobante.GetAttribute("Total"), CultureInfo.InvariantCulture)
                };
            }
            return strUuid;
        }

        static string Cadena(XmlDocument oDoc, string strXslt)
        {
            XslCompiledTransform oTransform = new XslCompiledTransform();
            oTransform.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SAT", "XSLT", strXslt));
            StringWriter sw = new StringWriter();
            oTransform.Transform(oDoc, null, sw);
            return sw.ToString();
        }

        static Registro Buscar(string strUuid, string strEmisor, string strReceptor, string strTotal)
        {
            Registro r;
            lock (oTimbrados)
            {
                oTimbrados.TryGetValue(strUuid ?? "", out r);
            }
            if (r == null || strEmisor != null && !r.Emisor.Equals(strEmisor, StringComparison.OrdinalIgnoreCase)
                || strReceptor != null && !r.Receptor.Equals(strReceptor, StringComparison.OrdinalIgnoreCase)
                || strTotal != null && r.Total != decimal.Parse(strTotal, CultureInfo.InvariantCulture))
            {
                return null;
            }
            return r;
        }

        static string Cancelar(Registro r)
        {
            lock (oTimbrados)
            {
                if (r == null)
                {
                    return "205";
                }
                if (r.Cancelado)
                {
                    return "202";
                }
                r.Cancelado = true;
                return "201";
            }
        }

        /// <summary>
        /// EsCancelable is always "cancellable without acceptance" and a cancellation takes effect
        /// at once, whereas the real SAT status service can also answer that the receiver must
        /// accept or that the CFDI cannot be cancelled.
        /// </summary>
        static string Estatus(string strCodigo, Registro r)
        {
            return Campos("codigo", strCodigo, "mensaje", Mensaje(strCodigo),
                "estado", r == null ? "No Encontrado" : r.Cancelado ? "Cancelado" : "Vigente",
                "EsCancelable", r == null ? "" : "Cancelable sin aceptación",
                "EstatusCancelacion", r != null && r.Cancelado ? "Cancelado sin aceptación" : "");
        }

        static string Mensaje(string strCodigo)
        {
            switch (strCodigo)
            {
                case "201": return "UUID cancelado.";
                case "202": return "UUID previamente cancelado.";
                case "205": return "UUID no encontrado.";
                default: return "Correcto.";
            }
        }

        static string Ahora()
        {
            return DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
        }

        static XmlElement Hijo(XmlElement op, string nombre)
        {
            foreach (XmlNode n in op.ChildNodes)
            {
                if (n.LocalName == nombre)
                {
                    return (XmlElement)n;
                }
            }
            return null;
        }

        static string Valor(XmlElement op, string nombre)
        {
            return Hijo(op, nombre)?.InnerText;
        }

        static string Campos(params string[] aCampos)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < aCampos.Length; i += 2)
            {
                sb.Append("<" + aCampos[i] + ">" + SecurityElement.Escape(aCampos[i + 1]) + "</" + aCampos[i] + ">");
            }
            return sb.ToString();
        }
    }
}

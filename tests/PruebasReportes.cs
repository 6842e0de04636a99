/*
 * xUnit tests that turn one stamped invoice into PDF reports, a console ticket and preview or
 * designer windows, then check the text pulled from each result. Timbrada stamps the invoice once
 * and caches its path and UUID in static fields that every test reuses. Stream overloads get fresh
 * copies of that file through Flujo. Ventana runs a window-opening call while a timer reads every
 * open form through Textos and closes it, so the call can return.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using OBMEDOR.CFDI;
using Xunit;

namespace Pruebas
{
    public class PruebasReportes
    {
        /// <summary>
        /// Path.GetTempFileName creates the file, so every generator gets an existing design path;
        /// only the "no-existe.repx" call below hits FileNotFoundException.
        /// </summary>
        private static readonly string strDiseno = Path.GetTempFileName();
        /// <summary>
        /// Null until a stamp succeeds; strUUID is filled in the same step, so read it only after
        /// calling Timbrada.
        /// </summary>
        private static string strTimbrada;
        private static string strUUID;

        // Timbra una sola vez una factura con el reemplazo del PAC; los reportes la leen.
        private static string Timbrada()
        {
            // Only the first caller stamps; later calls return the cached path without contacting
            // the PAC again.
            if (strTimbrada == null)
            {
                Comun.IniciarPAC();
                Resultado oResultado = Comun.NuevaFactura().GenerarCFDIEdicom(Comun.NuevaCarpeta(), false);
                // On failure the PAC error becomes the assertion message, and strTimbrada stays
                // null so the next call tries again.
                Assert.True(oResultado.EjecucionCorrecta, oResultado.Error);
                XmlDocument oDocumento = new XmlDocument();
                oDocumento.Load(oResultado.ArchivoCFDI);
                // The UUID is read from the first element with the prefixed tag name, and the
                // tests look for it inside each output.
                strUUID = oDocumento.GetElementsByTagName("tfd:TimbreFiscalDigital")[0].Attributes["UUID"].Value;
                strTimbrada = oResultado.ArchivoCFDI;
            }
            return strTimbrada;
        }

        private static MemoryStream Flujo(string strRuta)
        {
            // The whole file is copied into a new stream starting at position zero, so each stream
            // overload reads from the beginning.
            return new MemoryStream(File.ReadAllBytes(strRuta));
        }

        [Fact]
        public void FacturaEnPDFConImporteEnLetrasQRYCadenaDelTimbre()
        {
            string strPDF = Path.Combine(Comun.NuevaCarpeta(), "factura.pdf");
            // With 1 the total 1432.02 is spelled in pesos ending in "02/100 M.N"; the 120x60
            // bitmap is expected to appear as the logo placeholder.
            Comun.NuevaFactura().GenerarPDF(Timbrada(), strPDF, new Bitmap(120, 60), strDiseno, 1, "Gracias por su compra");
            string strTexto = Comun.TextoPDF(strPDF);

            Assert.StartsWith("%PDF-1.4", strTexto);
            Assert.Contains("[xrPBLogo 120x60]", strTexto);
            Assert.Contains("EMPRESA DE PRUEBA SA DE CV | AAA010101AAA", strTexto);
            Assert.Contains("PUBLICO EN GENERAL | XAXX010101000", strTexto);
            Assert.Contains("Mantenimiento anual", strTexto);
            Assert.Contains("Total: 1432.02", strTexto);
            Assert.Contains("MIL CUATROCIENTOS TREINTA Y DOS PESOS 02/100 M.N", strTexto);
            Assert.Contains("[xrPBQRCode", strTexto);
            Assert.Contains("||1.0|" + strUUID + "|", strTexto);
            Assert.Contains("Gracias por su compra", strTexto);

            // The stream overload returns the PDF in memory, and option 2 ends the amount in words
            // with "02/100 USD" instead.
            MemoryStream oPDF = Comun.NuevaFactura().GenerarPDF(Flujo(Timbrada()), new Bitmap(1, 1), strDiseno, 2, "");
            Assert.Contains("02/100 USD", Comun.TextoPDF(oPDF.ToArray()));
            // A design path that does not exist makes the generator throw FileNotFoundException.
            Assert.Throws<FileNotFoundException>(() => Comun.NuevaFactura().GenerarPDF(Timbrada(), strPDF, new Bitmap(1, 1), "no-existe.repx", 1, ""));
        }

        [Fact]
        public void EspecialConDecimalesDesgloseYPagareSoloCuandoSePiden()
        {
            string strCon = Path.Combine(Comun.NuevaCarpeta(), "con.pdf");
            string strSin = Path.Combine(Comun.NuevaCarpeta(), "sin.pdf");
            // The two calls differ only in the first integer flag, the decimals string and the
            // second integer flag: 1, "4", 1 against 0, "2", 0.
            Comun.NuevaFactura().GenerarPDFEspecial(Timbrada(), strCon, new Bitmap(1, 1), strDiseno, 1, "", "LUIS", 1, "50.00", "4", 1, "16");
            Comun.NuevaFactura().GenerarPDFEspecial(Timbrada(), strSin, new Bitmap(1, 1), strDiseno, 1, "", "LUIS", 0, "50.00", "2", 0, "16");
            string strTextoCon = Comun.TextoPDF(strCon);
            string strTextoSin = Comun.TextoPDF(strSin);

            // The 1, "4", 1 call prints four decimals, so 1432.02 becomes 1432.0200. The IVA
            // checks out: 1234.50 × 16% = 197.52, and 1234.50 + 197.52 = 1432.02.
            Assert.Contains("Total: 1432.0200", strTextoCon);
            Assert.Contains("IVA 16%: 197.5200", strTextoCon);
            Assert.Contains("incondicionalmente a la orden de EMPRESA DE PRUEBA SA DE CV la cantidad de 1432.0200", strTextoCon);
            Assert.Contains("Vendedor: LUIS", strTextoSin);
            Assert.Contains("Propina: 50.00", strTextoSin);
            Assert.Contains("Total: 1432.02", strTextoSin);
            // The 0, "2", 0 call prints neither the IVA breakdown nor the promissory note text,
            // but seller and tip still appear.
            Assert.DoesNotContain("IVA 16%", strTextoSin);
            Assert.DoesNotContain("incondicionalmente", strTextoSin);
        }

        [Fact]
        public void NotaDeCreditoEnPDF()
        {
            string strPDF = Path.Combine(Comun.NuevaCarpeta(), "abono.pdf");
            // With 0, "2", 1 the credit note prints the IVA line with two decimals.
            Comun.NuevaFactura().GenerarPDFabono(Flujo(Timbrada()), strPDF, new Bitmap(1, 1), strDiseno, 1, "", "LUIS", 0, "0.00", "2", 1, "16");
            string strTexto = Comun.TextoPDF(strPDF);

            Assert.Contains("NOTA DE CR", strTexto);
            Assert.Contains("IVA 16%: 197.52", strTexto);
            Assert.Contains("||1.0|" + strUUID + "|", strTexto);
        }

        [Fact]
        public void ReciboDeNominaEnPDF()
        {
            string strPDF = Path.Combine(Comun.NuevaCarpeta(), "nomina.pdf");
            // The payroll receipt reads the nomina.xml test data file, not the stamped invoice, so
            // its stamp string uses that file's own UUID.
            Comun.NuevaFactura().GenerarPDFNomina(Flujo(Comun.Datos("nomina.xml")), strPDF, new Bitmap(1, 1), strDiseno);
            string strTexto = Comun.TextoPDF(strPDF);

            Assert.Contains("AV REFORMA 100", strTexto);
            Assert.Contains("JUAN PEREZ PEREZ", strTexto);
            Assert.Contains("001 | P001 | Sueldo | 5000.00 | 0.00", strTexto);
            Assert.Contains("002 | D002 | ISR | 450.00 | 0.00", strTexto);
            Assert.Contains("CINCO MIL CINCUENTA PESOS 00/100 M.N", strTexto);
            Assert.Contains("||1.0|AD1C2B0A-5B4E-4F7C-9D2A-1F2E3D4C5B6A|2016-06-15T10:01:00|c2VsbG9DRkQ=|00001000000300000001||", strTexto);
        }

        [Fact]
        public void TicketALaImpresora()
        {
            StringWriter oSalida = new StringWriter();
            TextWriter oConsola = Console.Out;
            // Console output is captured to read the ticket. The finally block restores the
            // original writer even if printing throws.
            Console.SetOut(oSalida);
            try
            {
                Comun.NuevaFactura().ImprimirTicket(Timbrada(), strDiseno, "20.00");
            }
            finally
            {
                Console.SetOut(oConsola);
            }

            Assert.Contains("Mantenimiento anual", oSalida.ToString());
            Assert.Contains("Total: 1432.02", oSalida.ToString());
            Assert.Contains("Propina: 20.00", oSalida.ToString());
            Assert.Contains(strUUID, oSalida.ToString());
        }

        [Fact]
        public void VistaPreviaYDisenadoresEnVentana()
        {
            FacturaElectronica oFactura = Comun.NuevaFactura();
            string strArchivo = Timbrada();
            Assert.Contains(strUUID, Ventana(() => oFactura.ShowPDFDialog(strArchivo, new Bitmap(1, 1), 1, "")));
            // The method-group calls use the parameterless overloads; their windows are expected
            // to list field names such as Comprobante.total.
            Assert.Contains("Comprobante.total", Ventana(oFactura.ShowPDFNomina2));
            Assert.Contains("Concepto.Descripcion", Ventana(oFactura.ShowPDFDialog));
            Assert.Contains("Concepto.Descripcion", Ventana(oFactura.ShowPDFEspecial));
            Assert.Contains("TimbreFiscalDigital.UUID", Ventana(oFactura.ShowDesignerTicket));
        }

        // Muestra la ventana, lee sus textos y la cierra.
        private static string Ventana(Action mostrar)
        {
            string strTextos = "";
            // A Windows Forms timer ticks on the UI message loop, so it fires while mostrar is
            // running a loop for its window.
            using (Timer oReloj = new Timer { Interval = 200 })
            {
                oReloj.Tick += (s, e) =>
                {
                    // ToArray takes a snapshot because closing a form removes it from
                    // Application.OpenForms during the loop. Each tick collects the texts of every
                    // open form and closes it.
                    foreach (Form oForma in Application.OpenForms.Cast<Form>().ToArray())
                    {
                        strTextos += Textos(oForma);
                        oForma.Close();
                    }
                };
                oReloj.Start();
                // Returns once its windows are closed; disposing the timer afterward stops further
                // ticks.
                mostrar();
            }
            return strTextos;
        }

        private static string Textos(Control oControl)
        {
            ListBox oLista = oControl as ListBox;
            // ListBox items are added separately because the control's Text does not include them.
            // Child controls are then walked depth first.
            string strTextos = oControl.Text + "\n" + (oLista == null ? "" : string.Join("\n", oLista.Items.Cast<object>()));
            foreach (Control oHijo in oControl.Controls)
            {
                strTextos += Textos(oHijo);
            }
            return strTextos;
        }
    }
}

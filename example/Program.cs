/*
 * Builds one sample income invoice from start to finish. A FacturaElectronica is created from a
 * certificate, a key and a password in the "datos" folder. It is filled with header fields, the
 * issuer, the receiver, two taxed line items and the document-level tax, and is then stamped into
 * the "salida" folder. Only when the result reports success is the returned XML rendered to a PDF
 * beside it. The hand-set amounts must agree with the items: 2 × 500 + 1 × 250 = 1250 subtotal,
 * IVA 160 + 40 = 200, total 1450.
 */
using System;
using System.Drawing;
using System.IO;
using OBMEDOR.CFDI;

namespace Ejemplo
{
    // El programa anfitrión: compone una factura, la timbra con el PAC (EDICOM, pruebas) y escribe su PDF.
    class Program
    {
        static void Main(string[] args)
        {
            string strDatos = Path.Combine(Environment.CurrentDirectory, "datos");
            string strSalida = Path.Combine(Environment.CurrentDirectory, "salida");
            // Creates the output folder when absent and leaves an existing one as it is.
            Directory.CreateDirectory(strSalida);

            FacturaElectronica oFactura = new FacturaElectronica(Path.Combine(strDatos, "AAA010101AAA.cer"), Path.Combine(strDatos, "AAA010101AAA.key"), "12345678a");
            oFactura.ProveedorCFDI = "EDICOM";
            oFactura.decimales = "2";
            oFactura.TipoDeComprobante = c_TipoDeComprobante.I;
            // The issue time is set one minute before the current clock reading.
            oFactura.Fecha = DateTime.Now.AddMinutes(-1);
            oFactura.Serie = "A";
            oFactura.Folio = "1";
            oFactura.FormaPago = c_FormaPago.Item03;
            oFactura.MetodoPago = c_MetodoPago.PUE;
            oFactura.Moneda = c_Moneda.MXN;
            oFactura.LugarExpedicion = "06000";
            oFactura.exportacion = "01";
            oFactura.AgregaDatosEmisor("AAA010101AAA", "EMPRESA DE PRUEBA SA DE CV", c_RegimenFiscal.Item601);
            oFactura.AgregaDatosReceptor("XAXX010101000", "PUBLICO EN GENERAL", "", "06000", c_RegimenFiscal.Item616, c_Pais.MEX, c_UsoCFDI.S01);
            AgregaConceptoConIva(oFactura, "Servicio de mantenimiento", 2, 500m);
            AgregaConceptoConIva(oFactura, "Refacciones", 1, 250m);
            // Document-level IVA: base 1250 is the sum of both items' bases and 200 is the sum of
            // their IVA amounts. Changing an item without updating this line and the two totals
            // below leaves them out of step.
            oFactura.AgregaImpuestoTraslado(c_Impuesto.IVA, 0.16m, 200m, c_TipoFactor.Tasa, 1250m);
            oFactura.SubTotal = 1250m;
            oFactura.total = 1450m;

            // The result carries a success flag, an error text and the CFDI path, all printed
            // below.
            Resultado oResultado = oFactura.GenerarCFDIEdicom(strSalida, false);
            Console.WriteLine("EjecucionCorrecta: " + oResultado.EjecucionCorrecta);
            Console.WriteLine("Error: " + oResultado.Error);
            Console.WriteLine("ArchivoCFDI: " + oResultado.ArchivoCFDI);
            if (oResultado.EjecucionCorrecta)
            {
                // Only the extension is swapped, so the PDF lands in the same folder under the
                // same name as the stamped file.
                string strRutaPDF = Path.ChangeExtension(oResultado.ArchivoCFDI, ".pdf");
                // An empty 120×60 bitmap is passed as the logo.
                oFactura.GenerarPDF(oResultado.ArchivoCFDI, strRutaPDF, new Bitmap(120, 60), "FacturaDev.repx", 1, "Gracias por su compra");
                Console.WriteLine("PDF: " + strRutaPDF);
            }
        }

        static void AgregaConceptoConIva(FacturaElectronica oFactura, string strDescripcion, decimal decCantidad, decimal decValorUnitario)
        {
            // Worked: 2 × 500 = 1000 and 1 × 250 = 250; decimal arithmetic, so nothing is rounded
            // here.
            decimal decImporte = decCantidad * decValorUnitario;
            // One 16% IVA transfer per item. Setting both Specified flags makes the rate and
            // amount attributes appear in the XML, and 0.160000m keeps its six decimal places when
            // written. For a base of 1000 the amount is 160.00.
            ComprobanteConceptoImpuestosTraslado oTraslado = new ComprobanteConceptoImpuestosTraslado()
            {
                Base = decImporte,
                Impuesto = c_Impuesto.IVA,
                TipoFactor = c_TipoFactor.Tasa,
                TasaOCuota = 0.160000m,
                TasaOCuotaSpecified = true,
                Importe = decImporte * 0.16m,
                ImporteSpecified = true
            };
            oFactura.AgregaConcepto("81111500", null, decCantidad, c_ClaveUnidad.E48, "Servicio", strDescripcion, decValorUnitario, 0, 0, "",
                new ComprobanteConceptoImpuestosTraslado[] { oTraslado }, new ComprobanteConceptoImpuestosRetencion[0], "I", "02");
        }
    }
}

namespace OBMEDOR.CFDI
{
    using DevExpress.XtraReports.UI;
    using System.Drawing.Printing;

    public partial class FacturaDev
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ReportHeader = new ReportHeaderBand();
            xrPBLogo = new XRPictureBox();
            xrlTitulo = new XRLabel();
            xrtDatos = new XRTable();
            xrrEmisor = new XRTableRow();
            xrcEmisor = new XRTableCell();
            xrcEmisorRfc = new XRTableCell();
            xrrReceptor = new XRTableRow();
            xrcReceptor = new XRTableCell();
            xrcReceptorRfc = new XRTableCell();
            xrrComprobante = new XRTableRow();
            xrcSerie = new XRTableCell();
            xrcFolio = new XRTableCell();
            xrcFecha = new XRTableCell();
            Detail = new DetailBand();
            xrtConcepto = new XRTable();
            xrrConcepto = new XRTableRow();
            xrcCantidad = new XRTableCell();
            xrcUnidad = new XRTableCell();
            xrcDescripcion = new XRTableCell();
            xrcValorUnitario = new XRTableCell();
            xrcImporte = new XRTableCell();
            ReportFooter = new ReportFooterBand();
            xrlSubTotal = new XRLabel();
            xrlTotal = new XRLabel();
            xrlImporteLetra = new XRLabel();
            xrPBQRCode = new XRPictureBox();
            xrlCadenaOriginal = new XRLabel();
            xrlComentario = new XRLabel();
            ReportHeader.Name = "ReportHeader";
            ReportHeader.Controls.AddRange(new XRControl[] { xrPBLogo, xrlTitulo, xrtDatos });
            xrPBLogo.Name = "xrPBLogo";
            xrlTitulo.Name = "xrlTitulo";
            xrlTitulo.Text = "FACTURA";
            xrtDatos.Name = "xrtDatos";
            xrtDatos.Rows.AddRange(new XRTableRow[] { xrrEmisor, xrrReceptor, xrrComprobante });
            xrrEmisor.Name = "xrrEmisor";
            xrrEmisor.Cells.AddRange(new XRTableCell[] { xrcEmisor, xrcEmisorRfc });
            xrcEmisor.Name = "xrcEmisor";
            xrcEmisor.DataBindings.AddRange(new XRBinding[] { new XRBinding("Text", null, "Emisor.Nombre") });
            xrcEmisorRfc.Name = "xrcEmisorRfc";
            xrcEmisorRfc.DataBindings.AddRange(new XRBinding[] { new XRBinding("Text", null, "Emisor.Rfc") });
            xrrReceptor.Name = "xrrReceptor";
            xrrReceptor.Cells.AddRange(new XRTableCell[] { xrcReceptor, xrcReceptorRfc });
            xrcReceptor.Name = "xrcReceptor";
            xrcReceptor.DataBindings.AddRange(new XRBinding[] { new XRBinding("Text", null, "Receptor.Nombre") });
            xrcReceptorRfc.Name = "xrcReceptorRfc";
            xrcReceptorRfc.DataBindings.AddRange(new XRBinding[] { new XRBinding("Text", null, "Receptor.Rfc") });
            xrrComprobante.Name = "xrrComprobante";
            xrrComprobante.Cells.AddRange(new XRTableCell[] { xrcSerie, xrcFolio, xrcFecha });
            xrcSerie.Name = "xrcSerie";
            xrcSerie.DataBindings.AddRange(new XRBinding[] { new XRBinding("Text", null, "Comprobante.Serie") });
            xrcFolio.Name = "xrcFolio";
            xrcFolio.DataBindings.AddRange(new XRBinding[] { new XRBinding("Text", null, "Comprobante.Folio") });
            xrcFecha.Name = "xrcFecha";
            xrcFecha.DataBindings.AddRange(new XRBinding[] { new XRBinding("Text", null, "Comprobante.Fecha") });
            Detail.Name = "Detail";
            Detail.Controls.AddRange(new XRControl[] { xrtConcepto });
            xrtConcepto.Name = "xrtConcepto";
            xrtConcepto.Rows.AddRange(new XRTableRow[] { xrrConcepto });
            xrrConcepto.Name = "xrrConcepto";
            xrrConcepto.Cells.AddRange(new XRTableCell[] { xrcCantidad, xrcUnidad, xrcDescripcion, xrcValorUnitario, xrcImporte });
            xrcCantidad.Name = "xrcCantidad";
            xrcCantidad.DataBindings.AddRange(new XRBinding[] { new XRBinding("Text", null, "Concepto.Cantidad") });
            xrcUnidad.Name = "xrcUnidad";
            xrcUnidad.DataBindings.AddRange(new XRBinding[] { new XRBinding("Text", null, "Concepto.ClaveUnidad") });
            xrcDescripcion.Name = "xrcDescripcion";
            xrcDescripcion.DataBindings.AddRange(new XRBinding[] { new XRBinding("Text", null, "Concepto.Descripcion") });
            xrcValorUnitario.Name = "xrcValorUnitario";
            xrcValorUnitario.DataBindings.AddRange(new XRBinding[] { new XRBinding("Text", null, "Concepto.ValorUnitario") });
            xrcValorUnitario.BeforePrint += new PrintEventHandler(xrMonto_BeforePrint);
            xrcImporte.Name = "xrcImporte";
            xrcImporte.DataBindings.AddRange(new XRBinding[] { new XRBinding("Text", null, "Concepto.Importe") });
            xrcImporte.BeforePrint += new PrintEventHandler(xrMonto_BeforePrint);
            ReportFooter.Name = "ReportFooter";
            ReportFooter.Controls.AddRange(new XRControl[] { xrlSubTotal, xrlTotal, xrlImporteLetra, xrPBQRCode, xrlCadenaOriginal, xrlComentario });
            xrlSubTotal.Name = "xrlSubTotal";
            xrlTotal.Name = "xrlTotal";
            xrlImporteLetra.Name = "xrlImporteLetra";
            xrPBQRCode.Name = "xrPBQRCode";
            xrlCadenaOriginal.Name = "xrlCadenaOriginal";
            xrlComentario.Name = "xrlComentario";
            Bands.AddRange(new Band[] { ReportHeader, Detail, ReportFooter });
            DataMember = "Concepto";
        }

        private ReportHeaderBand ReportHeader;
        private DetailBand Detail;
        protected ReportFooterBand ReportFooter;
        private XRPictureBox xrPBLogo, xrPBQRCode;
        protected XRLabel xrlTitulo;
        private XRLabel xrlSubTotal, xrlTotal, xrlImporteLetra, xrlCadenaOriginal, xrlComentario;
        private XRTable xrtDatos, xrtConcepto;
        private XRTableRow xrrEmisor, xrrReceptor, xrrComprobante, xrrConcepto;
        private XRTableCell xrcEmisor, xrcEmisorRfc, xrcReceptor, xrcReceptorRfc, xrcSerie, xrcFolio, xrcFecha;
        private XRTableCell xrcCantidad, xrcUnidad, xrcDescripcion, xrcValorUnitario, xrcImporte;
    }
}

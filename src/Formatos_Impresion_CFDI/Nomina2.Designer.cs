namespace OBMEDOR.CFDI.Formatos_Impresion_CFDI
{
    using DevExpress.XtraReports.UI;
    using System.Drawing.Printing;

    public partial class Nomina2
    {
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
            xrtEmisor = new XRTable();
            xrrEmisor = new XRTableRow();
            xrCellEmisorNombre = new XRTableCell();
            xrCellEmisorRfc = new XRTableCell();
            xrrDireccion = new XRTableRow();
            xrCellDireccionEmisor = new XRTableCell();
            xrrReceptor = new XRTableRow();
            xrCellReceptorNombre = new XRTableCell();
            xrCellReceptorRfc = new XRTableCell();
            Detail = new DetailBand();
            xrsPercepciones = new XRSubreport();
            xrsDeducciones = new XRSubreport();
            ReportFooter = new ReportFooterBand();
            xrtTimbre = new XRTable();
            xrrTotal = new XRTableRow();
            xrCellTotal = new XRTableCell();
            xrtcImporteLetra = new XRTableCell();
            xrrUUID = new XRTableRow();
            xrCellUUID = new XRTableCell();
            xrCellCadenaOriginalTimbre = new XRTableCell();
            xrPBQRCode = new XRPictureBox();
            ReportHeader.Name = "ReportHeader";
            ReportHeader.Controls.AddRange(new XRControl[] { xrPBLogo, xrtEmisor });
            xrPBLogo.Name = "xrPBLogo";
            xrtEmisor.Name = "xrtEmisor";
            xrtEmisor.Rows.AddRange(new XRTableRow[] { xrrEmisor, xrrDireccion, xrrReceptor });
            xrrEmisor.Name = "xrrEmisor";
            xrrEmisor.Cells.AddRange(new XRTableCell[] { xrCellEmisorNombre, xrCellEmisorRfc });
            xrCellEmisorNombre.Name = "xrCellEmisorNombre";
            xrCellEmisorNombre.DataBindings.AddRange(new XRBinding[] { new XRBinding("Text", null, "Emisor.nombre") });
            xrCellEmisorRfc.Name = "xrCellEmisorRfc";
            xrCellEmisorRfc.DataBindings.AddRange(new XRBinding[] { new XRBinding("Text", null, "Emisor.rfc") });
            xrrDireccion.Name = "xrrDireccion";
            xrrDireccion.Cells.AddRange(new XRTableCell[] { xrCellDireccionEmisor });
            xrCellDireccionEmisor.Name = "xrCellDireccionEmisor";
            xrrReceptor.Name = "xrrReceptor";
            xrrReceptor.Cells.AddRange(new XRTableCell[] { xrCellReceptorNombre, xrCellReceptorRfc });
            xrCellReceptorNombre.Name = "xrCellReceptorNombre";
            xrCellReceptorNombre.DataBindings.AddRange(new XRBinding[] { new XRBinding("Text", null, "Receptor.nombre") });
            xrCellReceptorRfc.Name = "xrCellReceptorRfc";
            xrCellReceptorRfc.DataBindings.AddRange(new XRBinding[] { new XRBinding("Text", null, "Receptor.rfc") });
            Detail.Name = "Detail";
            Detail.Controls.AddRange(new XRControl[] { xrsPercepciones, xrsDeducciones });
            xrsPercepciones.Name = "xrsPercepciones";
            xrsDeducciones.Name = "xrsDeducciones";
            ReportFooter.Name = "ReportFooter";
            ReportFooter.Controls.AddRange(new XRControl[] { xrtTimbre, xrPBQRCode });
            xrtTimbre.Name = "xrtTimbre";
            xrtTimbre.Rows.AddRange(new XRTableRow[] { xrrTotal, xrrUUID });
            xrrTotal.Name = "xrrTotal";
            xrrTotal.Cells.AddRange(new XRTableCell[] { xrCellTotal, xrtcImporteLetra });
            xrCellTotal.Name = "xrCellTotal";
            xrCellTotal.DataBindings.AddRange(new XRBinding[] { new XRBinding("Text", null, "Comprobante.total") });
            xrtcImporteLetra.Name = "xrtcImporteLetra";
            xrtcImporteLetra.DataBindings.AddRange(new XRBinding[] { new XRBinding("Text", null, "Comprobante.total") });
            xrtcImporteLetra.BeforePrint += new PrintEventHandler(xrtcImporteLetra_BeforePrint);
            xrrUUID.Name = "xrrUUID";
            xrrUUID.Cells.AddRange(new XRTableCell[] { xrCellUUID, xrCellCadenaOriginalTimbre });
            xrCellUUID.Name = "xrCellUUID";
            xrCellUUID.DataBindings.AddRange(new XRBinding[] { new XRBinding("Text", null, "TimbreFiscalDigital.UUID") });
            xrCellCadenaOriginalTimbre.Name = "xrCellCadenaOriginalTimbre";
            xrPBQRCode.Name = "xrPBQRCode";
            Bands.AddRange(new Band[] { ReportHeader, Detail, ReportFooter });
        }

        private ReportHeaderBand ReportHeader;
        private DetailBand Detail;
        private ReportFooterBand ReportFooter;
        private XRPictureBox xrPBLogo, xrPBQRCode;
        private XRSubreport xrsPercepciones, xrsDeducciones;
        private XRTable xrtEmisor, xrtTimbre;
        private XRTableRow xrrEmisor, xrrDireccion, xrrReceptor, xrrTotal, xrrUUID;
        private XRTableCell xrCellEmisorNombre, xrCellEmisorRfc, xrCellDireccionEmisor, xrCellReceptorNombre, xrCellReceptorRfc;
        private XRTableCell xrCellTotal, xrtcImporteLetra, xrCellUUID, xrCellCadenaOriginalTimbre;
        private TimbreFiscalDigital timbreFiscal;
    }
}

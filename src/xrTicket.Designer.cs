namespace OBMEDOR.CFDI
{
    using DevExpress.XtraReports.UI;

    public partial class xrTicket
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
            Detail = new DetailBand();
            xrtConcepto = new XRTable();
            xrrConcepto = new XRTableRow();
            xrcCantidad = new XRTableCell();
            xrcDescripcion = new XRTableCell();
            xrcImporte = new XRTableCell();
            ReportFooter = new ReportFooterBand();
            xrlTotal = new XRLabel();
            xrlPropina = new XRLabel();
            xrlUUID = new XRLabel();
            Detail.Name = "Detail";
            Detail.Controls.AddRange(new XRControl[] { xrtConcepto });
            xrtConcepto.Name = "xrtConcepto";
            xrtConcepto.Rows.AddRange(new XRTableRow[] { xrrConcepto });
            xrrConcepto.Name = "xrrConcepto";
            xrrConcepto.Cells.AddRange(new XRTableCell[] { xrcCantidad, xrcDescripcion, xrcImporte });
            xrcCantidad.Name = "xrcCantidad";
            xrcCantidad.DataBindings.AddRange(new XRBinding[] { new XRBinding("Text", null, "Concepto.Cantidad") });
            xrcDescripcion.Name = "xrcDescripcion";
            xrcDescripcion.DataBindings.AddRange(new XRBinding[] { new XRBinding("Text", null, "Concepto.Descripcion") });
            xrcImporte.Name = "xrcImporte";
            xrcImporte.DataBindings.AddRange(new XRBinding[] { new XRBinding("Text", null, "Concepto.Importe") });
            ReportFooter.Name = "ReportFooter";
            ReportFooter.Controls.AddRange(new XRControl[] { xrlTotal, xrlPropina, xrlUUID });
            xrlTotal.Name = "xrlTotal";
            xrlPropina.Name = "xrlPropina";
            xrlUUID.Name = "xrlUUID";
            xrlUUID.DataBindings.AddRange(new XRBinding[] { new XRBinding("Text", null, "TimbreFiscalDigital.UUID") });
            Bands.AddRange(new Band[] { Detail, ReportFooter });
            DataMember = "Concepto";
        }

        private DetailBand Detail;
        private ReportFooterBand ReportFooter;
        private XRTable xrtConcepto;
        private XRTableRow xrrConcepto;
        private XRTableCell xrcCantidad, xrcDescripcion, xrcImporte;
        private XRLabel xrlTotal, xrlPropina, xrlUUID;
    }
}

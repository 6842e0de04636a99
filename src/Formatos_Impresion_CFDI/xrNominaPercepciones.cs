/*
 * Lists payroll rows in a DevExpress report. A header band shows a title, and a detail band holds
 * one table row whose five cells bind to columns of a named table. The protected constructor takes
 * the title and the table name, so the same layout serves another table.
 */
namespace OBMEDOR.CFDI.Formatos_Impresion_CFDI
{
    using DevExpress.XtraReports.UI;

    public class xrNominaPercepciones : XtraReport
    {
        private System.ComponentModel.IContainer components = null;

        public xrNominaPercepciones() : this("PERCEPCIONES", "Percepcion")
        {
        }

        // xrNominaDeducciones lista la tabla Deduccion con el mismo diseño.
        protected xrNominaPercepciones(string strTitulo, string strTabla)
        {
            InitializeComponent(strTitulo, strTabla);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The Tipo cell binds the table name twice, so it reads Percepcion.TipoPercepcion or
        /// Deduccion.TipoDeduccion. The other four columns keep the same names in both tables.
        /// </summary>
        private void InitializeComponent(string strTitulo, string strTabla)
        {
            ReportHeader = new ReportHeaderBand();
            xrlTitulo = new XRLabel();
            Detail = new DetailBand();
            xrtRenglon = new XRTable();
            xrrRenglon = new XRTableRow();
            xrcTipo = new XRTableCell();
            xrcClave = new XRTableCell();
            xrcConcepto = new XRTableCell();
            xrcGravado = new XRTableCell();
            xrcExento = new XRTableCell();
            ReportHeader.Name = "ReportHeader";
            ReportHeader.Controls.AddRange(new XRControl[] { xrlTitulo });
            xrlTitulo.Name = "xrlTitulo";
            xrlTitulo.Text = strTitulo;
            Detail.Name = "Detail";
            Detail.Controls.AddRange(new XRControl[] { xrtRenglon });
            xrtRenglon.Name = "xrtRenglon";
            xrtRenglon.Rows.AddRange(new XRTableRow[] { xrrRenglon });
            xrrRenglon.Name = "xrrRenglon";
            xrrRenglon.Cells.AddRange(new XRTableCell[] { xrcTipo, xrcClave, xrcConcepto, xrcGravado, xrcExento });
            xrcTipo.Name = "xrcTipo";
            xrcTipo.DataBindings.AddRange(new XRBinding[] { new XRBinding("Text", null, strTabla + ".Tipo" + strTabla) });
            xrcClave.Name = "xrcClave";
            xrcClave.DataBindings.AddRange(new XRBinding[] { new XRBinding("Text", null, strTabla + ".Clave") });
            xrcConcepto.Name = "xrcConcepto";
            xrcConcepto.DataBindings.AddRange(new XRBinding[] { new XRBinding("Text", null, strTabla + ".Concepto") });
            xrcGravado.Name = "xrcGravado";
            xrcGravado.DataBindings.AddRange(new XRBinding[] { new XRBinding("Text", null, strTabla + ".ImporteGravado") });
            xrcExento.Name = "xrcExento";
            xrcExento.DataBindings.AddRange(new XRBinding[] { new XRBinding("Text", null, strTabla + ".ImporteExento") });
            Bands.AddRange(new Band[] { ReportHeader, Detail });
        }

        private ReportHeaderBand ReportHeader;
        private DetailBand Detail;
        private XRLabel xrlTitulo;
        private XRTable xrtRenglon;
        private XRTableRow xrrRenglon;
        private XRTableCell xrcTipo, xrcClave, xrcConcepto, xrcGravado, xrcExento;
    }
}

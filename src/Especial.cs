/*
 * Extends the base invoice report with footer labels for seller, tip, IVA breakdown and a
 * promissory note. Each constructor builds the base design, adds the extra labels to its footer,
 * optionally applies a layout file, and then fills the data.
 */
namespace OBMEDOR.CFDI
{
    using System.Data;
    using System.Drawing;

    public partial class Especial : FacturaDev
    {
        public Especial()
        {
            // Runs after the base constructor, so the ReportFooter band receiving the labels
            // already exists.
            this.InitializeComponent();
        }

        public Especial(DataSet oDsCFDI, Bitmap logo, int tipo_mon, string Comment, string vendedor, int pagare, string propina, string decimales, int desglose, string d_tasa)
        {
            this.InitializeComponent();
            this.Llenar(oDsCFDI, logo, tipo_mon, Comment, vendedor, pagare, propina, decimales, desglose, d_tasa);
        }

        public Especial(DataSet oDsCFDI, Bitmap logo, string fileREPX, int tipo_mon, string Comment, string vendedor, int pagare, string propina, string decimales, int desglose, string d_tasa)
        {
            this.InitializeComponent();
            // Applied after both InitializeComponent calls, so the file acts on the controls they
            // create.
            base.LoadLayout(fileREPX);
            this.Llenar(oDsCFDI, logo, tipo_mon, Comment, vendedor, pagare, propina, decimales, desglose, d_tasa);
        }

        private void Llenar(DataSet oDsCFDI, Bitmap logo, int tipo_mon, string Comment, string vendedor, int pagare, string propina, string decimales, int desglose, string d_tasa)
        {
            // Must come before base.Llenar, which formats subtotal and total with it: "2" gives
            // "F2", "4" gives "F4".
            this.strFormato = "F" + decimales;
            base.Llenar(oDsCFDI, logo, tipo_mon, Comment);
            this.xrlVendedor.Text = "Vendedor: " + vendedor;
            this.xrlPropina.Text = "Propina: " + propina;
            if (desglose == 1)
            {
                // Las filas de Impuestos de los conceptos no traen Comprobante_Id.
                DataRow oImpuestos = oDsCFDI.Tables["Impuestos"].Select("Comprobante_Id IS NOT NULL")[0];
                // Select returns an array; with no matching row, the [0] index throws.
                this.xrlIVA.Text = "IVA " + d_tasa + "%: " + this.Monto(oImpuestos["TotalImpuestosTrasladados"]);
            }
            // strLetras, the total in words, is set only inside base.Llenar, so this text depends
            // on the call above.
            if (pagare == 1)
            {
                this.xrlPagare.Text = string.Format("Debo(emos) y pagaré(mos) incondicionalmente a la orden de {0} la cantidad de {1} ({2}).", oDsCFDI.Tables["Emisor"].Rows[0]["Nombre"], this.Monto(oDsCFDI.Tables["Comprobante"].Rows[0]["Total"]), this.strLetras);
            }
        }
    }
}

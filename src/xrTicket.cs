/*
 * Ticket report over the CFDI DataSet. The data constructor builds the designer layout, loads the
 * layout file, binds the DataSet and fills the total and tip labels.
 */
namespace OBMEDOR.CFDI
{
    using DevExpress.XtraReports.UI;
    using System.Data;

    public partial class xrTicket : XtraReport
    {
        public xrTicket()
        {
            this.InitializeComponent();
        }

        public xrTicket(DataSet oDsCFDI, string fileREPX, string propina)
        {
            this.InitializeComponent();
            base.LoadLayout(fileREPX);
            base.DataSource = oDsCFDI;
            // This needs a Comprobante table with at least one row, and only the first row's Total
            // is read.
            this.xrlTotal.Text = "Total: " + oDsCFDI.Tables["Comprobante"].Rows[0]["Total"];
            this.xrlPropina.Text = "Propina: " + propina;
        }
    }
}

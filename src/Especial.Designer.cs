namespace OBMEDOR.CFDI
{
    using DevExpress.XtraReports.UI;

    public partial class Especial
    {
        private void InitializeComponent()
        {
            xrlVendedor = new XRLabel();
            xrlPropina = new XRLabel();
            xrlIVA = new XRLabel();
            xrlPagare = new XRLabel();
            xrlVendedor.Name = "xrlVendedor";
            xrlPropina.Name = "xrlPropina";
            xrlIVA.Name = "xrlIVA";
            xrlPagare.Name = "xrlPagare";
            ReportFooter.Controls.AddRange(new XRControl[] { xrlVendedor, xrlPropina, xrlIVA, xrlPagare });
        }

        private XRLabel xrlVendedor, xrlPropina, xrlIVA, xrlPagare;
    }
}

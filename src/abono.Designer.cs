namespace OBMEDOR.CFDI
{
    public partial class abono
    {
        private void InitializeComponent()
        {
            xrlTitulo.Text = "NOTA DE CRÉDITO";
        }
    }
}

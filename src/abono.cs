/*
 * Credit-note form built on the Especial report. Each constructor passes its arguments to the
 * matching base constructor and then runs its own InitializeComponent, which only sets the title
 * label to the credit-note text. Because base construction runs first, this title replaces any
 * text the base gave that label.
 */
namespace OBMEDOR.CFDI
{
    using System.Data;
    using System.Drawing;

    public partial class abono : Especial
    {
        public abono()
        {
            this.InitializeComponent();
        }

        public abono(DataSet oDsCFDI, Bitmap logo, int tipo_mon, string Comment, string vendedor, int pagare, string propina, string decimales, int desglose, string d_tasa)
            : base(oDsCFDI, logo, tipo_mon, Comment, vendedor, pagare, propina, decimales, desglose, d_tasa)
        {
            this.InitializeComponent();
        }

        public abono(DataSet oDsCFDI, Bitmap logo, string fileREPX, int tipo_mon, string Comment, string vendedor, int pagare, string propina, string decimales, int desglose, string d_tasa)
            : base(oDsCFDI, logo, fileREPX, tipo_mon, Comment, vendedor, pagare, propina, decimales, desglose, d_tasa)
        {
            this.InitializeComponent();
        }
    }
}

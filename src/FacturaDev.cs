/*
 * Invoice report bound to a DataSet that holds a stamped CFDI. Llenar binds the set and fills the
 * footer: the formatted subtotal and total, the total in words, a SAT verification QR code, the
 * stamp's original string and a comment. Cells bound to amounts are reformatted at print time with
 * the same format string. Derived reports may change strFormato before calling Llenar and read
 * strLetras after it.
 */
namespace OBMEDOR.CFDI
{
    using DevExpress.XtraReports.UI;
    using System;
    using System.Data;
    using System.Drawing;
    using System.Drawing.Printing;
    using ThoughtWorks.QRCode.Codec;

    public partial class FacturaDev : XtraReport
    {
        // Especial cambia el formato de los importes según sus decimales.
        protected string strFormato = "F2";
        /// <summary>
        /// Total in words, filled by Llenar.
        /// </summary>
        protected string strLetras;

        public FacturaDev()
        {
            this.InitializeComponent();
        }

        public FacturaDev(DataSet oDsCFDI, Bitmap logo, int tipo_mon, string Comment)
        {
            this.InitializeComponent();
            this.Llenar(oDsCFDI, logo, tipo_mon, Comment);
        }

        public FacturaDev(DataSet oDsCFDI, Bitmap logo, string fileREPX, int tipo_mon, string Comment)
        {
            this.InitializeComponent();
            // The layout file is applied after InitializeComponent, so it acts on the controls
            // already created.
            base.LoadLayout(fileREPX);
            this.Llenar(oDsCFDI, logo, tipo_mon, Comment);
        }

        protected void Llenar(DataSet oDsCFDI, Bitmap logo, int tipo_mon, string Comment)
        {
            this.xrPBLogo.Image = logo;
            base.DataSource = oDsCFDI;
            // Only the first Comprobante row is read; an empty table makes this throw.
            DataRow oComprobante = oDsCFDI.Tables["Comprobante"].Rows[0];
            string strTotal = oComprobante["Total"].ToString();
            string strSello = oComprobante["Sello"].ToString();
            this.xrlSubTotal.Text = "Subtotal: " + this.Monto(oComprobante["SubTotal"]);
            this.xrlTotal.Text = "Total: " + this.Monto(strTotal);
            // tipo_mon 2 selects dollars and any other value pesos; double.Parse uses the current
            // culture.
            this.strLetras = Utilerias.Letras.ConvertirDobleAMontoEnLetras(double.Parse(strTotal), tipo_mon == 2 ? "DOLARES" : "PESOS", tipo_mon == 2 ? "USD" : "M.N");
            this.xrlImporteLetra.Text = this.strLetras;
            TimbreFiscalDigital oTimbre = LeerTimbre(oDsCFDI);
            string strURL = "https://verificacfdi.facturaelectronica.sat.gob.mx/default.aspx?id=" + oTimbre.UUID;
            strURL += "&re=" + oDsCFDI.Tables["Emisor"].Rows[0]["Rfc"] + "&rr=" + oDsCFDI.Tables["Receptor"].Rows[0]["Rfc"];
            // fe takes the last 8 characters of the seal, so a seal shorter than 8 makes Substring
            // throw. tt uses the Total text as stored, not the formatted one.
            strURL += "&tt=" + strTotal + "&fe=" + strSello.Substring(strSello.Length - 8);
            // Byte mode with medium error correction.
            this.xrPBQRCode.Image = new QRCodeEncoder().Encode(strURL, QRCodeEncoder.ENCODE_MODE.BYTE, QRCodeEncoder.ERROR_CORRECTION.M);
            this.xrlCadenaOriginal.Text = FacturaElectronica.CadenaOriginalTimbre(oTimbre);
            this.xrlComentario.Text = Comment;
        }

        internal static TimbreFiscalDigital LeerTimbre(DataSet oDsCFDI)
        {
            // Reads only the first TimbreFiscalDigital row; FechaTimbrado is parsed with the
            // current culture.
            DataRow oFila = oDsCFDI.Tables["TimbreFiscalDigital"].Rows[0];
            return new TimbreFiscalDigital {
                version = oFila["version"].ToString(),
                UUID = oFila["UUID"].ToString(),
                FechaTimbrado = DateTime.Parse(oFila["FechaTimbrado"].ToString()),
                selloCFD = oFila["selloCFD"].ToString(),
                noCertificadoSAT = oFila["noCertificadoSAT"].ToString(),
                selloSAT = oFila["selloSAT"].ToString()
            };
        }

        protected string Monto(object oValor)
        {
            // Parses with the current culture, then formats with strFormato: with "F2", 1450
            // becomes "1450.00" when the culture's decimal separator is a point.
            return decimal.Parse(oValor.ToString()).ToString(this.strFormato);
        }

        /// <summary>
        /// Hooked in the designer to the unit-price and amount cells, so their bound text is
        /// replaced by the formatted amount just before each row prints.
        /// </summary>
        private void xrMonto_BeforePrint(object sender, PrintEventArgs e)
        {
            XRLabel oCelda = (XRLabel) sender;
            oCelda.Text = this.Monto(oCelda.Text);
        }
    }
}

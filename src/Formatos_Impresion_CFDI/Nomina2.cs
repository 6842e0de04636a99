/*
 * Builds a printable payroll CFDI report from one DataSet. The data constructor loads a saved
 * layout, then binds the same DataSet to the main report and to two subreports, one for deductions
 * and one for perceptions. From the first row of several tables it builds the issuer address text,
 * a QR code and the timbre's original string. A BeforePrint handler later turns the bound amount
 * cell into words.
 */
namespace OBMEDOR.CFDI.Formatos_Impresion_CFDI
{
    using DevExpress.XtraReports.UI;
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Drawing.Printing;

    public partial class Nomina2 : XtraReport
    {
        private IContainer components = null;

        /// <summary>
        /// Needs the tables DomicilioFiscal, Emisor, Receptor, Comprobante and TimbreFiscalDigital,
        /// each with at least one row, because every lookup reads Rows[0]. The columns calle,
        /// codigoPostal, localidad, municipio, estado and pais are read without checking that they
        /// exist.
        /// </summary>
        public Nomina2(DataSet oDsCFDI, Bitmap logo, string rutaLayout)
        {
            this.InitializeComponent();
            base.LoadLayout(rutaLayout);
            this.xrPBLogo.Image = logo;
            base.DataSource = oDsCFDI;
            // Both subreports share the caller's DataSet and choose their table through
            // DataMember.
            xrNominaDeducciones deducciones = new xrNominaDeducciones();
            deducciones.DataSource = oDsCFDI;
            deducciones.DataMember = "Deduccion";
            this.xrsDeducciones.ReportSource = deducciones;
            xrNominaPercepciones percepciones = new xrNominaPercepciones();
            percepciones.DataSource = oDsCFDI;
            percepciones.DataMember = "Percepcion";
            this.xrsPercepciones.ReportSource = percepciones;
            string direccionEmisor = oDsCFDI.Tables["DomicilioFiscal"].Rows[0]["calle"].ToString();
            // The numbers are appended, each after a space, only when the column exists, since the
            // optional address parts may be absent.
            if (oDsCFDI.Tables["DomicilioFiscal"].Columns.Contains("noExterior"))
            {
                direccionEmisor = direccionEmisor + " " + oDsCFDI.Tables["DomicilioFiscal"].Rows[0]["noExterior"].ToString();
            }
            if (oDsCFDI.Tables["DomicilioFiscal"].Columns.Contains("noInterior"))
            {
                direccionEmisor = direccionEmisor + " " + oDsCFDI.Tables["DomicilioFiscal"].Rows[0]["noInterior"].ToString();
            }
            // For example, calle "Juarez", noExterior "10", colonia "Centro" and codigoPostal
            // "12345" give "Juarez 10\r\n Centro CP 12345". Without colonia, "CP 12345" still
            // starts a new line.
            if (oDsCFDI.Tables["DomicilioFiscal"].Columns.Contains("colonia"))
            {
                direccionEmisor = direccionEmisor + "\r\n " + oDsCFDI.Tables["DomicilioFiscal"].Rows[0]["colonia"].ToString();
                direccionEmisor = direccionEmisor + " CP " + oDsCFDI.Tables["DomicilioFiscal"].Rows[0]["codigoPostal"].ToString();
            }
            else
            {
                direccionEmisor = direccionEmisor + " \r\n CP " + oDsCFDI.Tables["DomicilioFiscal"].Rows[0]["codigoPostal"].ToString();
            }
            // When localidad equals municipio, the locality is left out so the same name is not
            // printed twice. Either way, the last line ends with municipio, estado and pais.
            if (oDsCFDI.Tables["DomicilioFiscal"].Rows[0]["localidad"].ToString() != oDsCFDI.Tables["DomicilioFiscal"].Rows[0]["municipio"].ToString())
            {
                direccionEmisor = direccionEmisor + "\r\n " + oDsCFDI.Tables["DomicilioFiscal"].Rows[0]["localidad"].ToString() + ", ";
                direccionEmisor = direccionEmisor + oDsCFDI.Tables["DomicilioFiscal"].Rows[0]["municipio"].ToString();
                direccionEmisor = direccionEmisor + ", " + oDsCFDI.Tables["DomicilioFiscal"].Rows[0]["estado"].ToString();
                direccionEmisor = direccionEmisor + ", " + oDsCFDI.Tables["DomicilioFiscal"].Rows[0]["pais"].ToString();
            }
            else
            {
                direccionEmisor = direccionEmisor + "\r\n " + oDsCFDI.Tables["DomicilioFiscal"].Rows[0]["municipio"].ToString();
                direccionEmisor = direccionEmisor + ", " + oDsCFDI.Tables["DomicilioFiscal"].Rows[0]["estado"].ToString();
                direccionEmisor = direccionEmisor + ", " + oDsCFDI.Tables["DomicilioFiscal"].Rows[0]["pais"].ToString();
            }
            this.xrCellDireccionEmisor.Text = direccionEmisor;
            ThoughtWorks.QRCode.Codec.QRCodeEncoder encoder = new ThoughtWorks.QRCode.Codec.QRCodeEncoder();
            string cadena = "?re=" + oDsCFDI.Tables["Emisor"].Rows[0]["rfc"].ToString();
            cadena = cadena + "&rr=" + oDsCFDI.Tables["Receptor"].Rows[0]["rfc"].ToString();
            // The total is padded to ten integer digits and two decimals, so 1234.5 becomes
            // "0000001234.50". decimal.Parse uses the current culture and throws on text it cannot
            // read.
            cadena = cadena + "&tt=" + string.Format("{0:0000000000.00}", decimal.Parse(oDsCFDI.Tables["Comprobante"].Rows[0]["total"].ToString()));
            cadena = cadena + "&id=" + oDsCFDI.Tables["TimbreFiscalDigital"].Rows[0]["UUID"].ToString();
            this.xrPBQRCode.Image = encoder.Encode(cadena, ThoughtWorks.QRCode.Codec.QRCodeEncoder.ENCODE_MODE.BYTE, ThoughtWorks.QRCode.Codec.QRCodeEncoder.ERROR_CORRECTION.M);
            // The casts to string throw if a column holds DBNull, and DateTime.Parse also depends
            // on the current culture.
            TimbreFiscalDigital timbre = new TimbreFiscalDigital {
                FechaTimbrado = DateTime.Parse(oDsCFDI.Tables["TimbreFiscalDigital"].Rows[0]["FechaTimbrado"].ToString()),
                noCertificadoSAT = (string) oDsCFDI.Tables["TimbreFiscalDigital"].Rows[0]["noCertificadoSAT"],
                selloCFD = (string) oDsCFDI.Tables["TimbreFiscalDigital"].Rows[0]["selloCFD"],
                selloSAT = (string) oDsCFDI.Tables["TimbreFiscalDigital"].Rows[0]["selloSAT"],
                UUID = (string) oDsCFDI.Tables["TimbreFiscalDigital"].Rows[0]["UUID"],
                version = (string) oDsCFDI.Tables["TimbreFiscalDigital"].Rows[0]["version"]
            };
            this.xrCellCadenaOriginalTimbre.Text = FacturaElectronica.CadenaOriginalTimbre(timbre);
        }

        /// <summary>
        /// Runs before the cell prints. The cell's bound text must parse as a double, or
        /// double.Parse throws. The number is then replaced by the amount in words, with the
        /// currency labels PESOS and M.N.
        /// </summary>
        private void xrtcImporteLetra_BeforePrint(object sender, PrintEventArgs e)
        {
            XRTableCell cell = (XRTableCell) sender;
            cell.Text = Utilerias.Letras.ConvertirDobleAMontoEnLetras(double.Parse(cell.Text), "PESOS", "M.N");
        }

        /// <summary>
        /// Initializes only the designed components. It loads no layout and binds no data, logo or
        /// QR code.
        /// </summary>
        public Nomina2()
        {
            this.InitializeComponent();
        }

        public TimbreFiscalDigital oTimbreFiscal
        {
            get => 
                this.timbreFiscal;
            set => 
                this.timbreFiscal = value;
        }
    }
}

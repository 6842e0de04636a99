// Stand-in for DevExpress XtraReports (reporting engine, preview window, designer, printer): a plain
// stand-in that fills the controls from a DataSet and writes them as text lines and pictures.
namespace DevExpress.XtraReports.UI
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Drawing.Printing;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;
    using Elemento = System.Collections.Generic.KeyValuePair<string, System.Drawing.Image>;

    public class XRControl : Component
    {
        public string Name { get; set; }
        public virtual string Text { get; set; }
        public XRControlCollection Controls { get; } = new XRControlCollection();
        public XRBindingCollection DataBindings { get; } = new XRBindingCollection();
        public event PrintEventHandler BeforePrint;

        internal void Preparar(DataSet oDatos, DataRow oActual)
        {
            foreach (XRBinding oEnlace in DataBindings)
            {
                string[] partes = oEnlace.DataMember.Split(new[] { '.' }, 2);
                DataTable oTabla = oDatos == null || partes.Length < 2 ? null : oDatos.Tables[partes[0]];
                if (oTabla == null || !oTabla.Columns.Contains(partes[1]))
                {
                    continue;
                }
                DataRow oFila = oActual != null && oActual.Table == oTabla ? oActual : oTabla.Rows.Count > 0 ? oTabla.Rows[0] : null;
                if (oFila != null)
                {
                    Text = oFila[partes[1]].ToString();
                }
            }
            BeforePrint?.Invoke(this, new PrintEventArgs());
        }
    }

    public class XRControlCollection : List<XRControl>
    {
        public void AddRange(XRControl[] controles)
        {
            base.AddRange(controles);
        }
    }

    public class XRBinding
    {
        /// <summary>
        /// Only the data member is kept. The property name and data source are ignored, so every
        /// binding fills Text from the named column, whereas DevExpress binds the named property to
        /// the given source.
        /// </summary>
        public XRBinding(string propertyName, object dataSource, string dataMember)
        {
            DataMember = dataMember;
        }

        public string DataMember { get; }
    }

    public class XRBindingCollection : List<XRBinding>
    {
        public void AddRange(XRBinding[] enlaces)
        {
            base.AddRange(enlaces);
        }
    }

    public class XRLabel : XRControl { }

    public class XRTableCell : XRLabel { }

    public class XRTableRow : XRControl
    {
        public XRControlCollection Cells => Controls;
    }

    public class XRTable : XRControl
    {
        public XRControlCollection Rows => Controls;
    }

    public class XRPictureBox : XRControl
    {
        public Image Image { get; set; }
    }

    public class XRSubreport : XRControl
    {
        public XtraReport ReportSource { get; set; }
    }

    public class Band : XRControl { }

    public class DetailBand : Band { }

    public class ReportHeaderBand : Band { }

    public class ReportFooterBand : Band { }

    public class BandCollection : List<Band>
    {
        public void AddRange(Band[] bandas)
        {
            base.AddRange(bandas);
        }
    }

    public class XtraReport : Component
    {
        public BandCollection Bands { get; } = new BandCollection();
        public object DataSource { get; set; }
        public string DataMember { get; set; }
        /// <summary>
        /// The stub stores this value but never reads it, whereas in DevExpress it points the
        /// report at an XML data file.
        /// </summary>
        public string XmlDataPath { get; set; }

        // The layout built by the designer code stays; the file is only required to exist.
        public void LoadLayout(string ruta)
        {
            if (!File.Exists(ruta))
            {
                throw new FileNotFoundException("No existe el archivo de diseño.", ruta);
            }
        }

        /// <summary>
        /// Shows the text lines and pictures from Generar stacked in a scrolling form, instead of
        /// DevExpress's paged print preview.
        /// </summary>
        public void ShowPreviewDialog()
        {
            FlowLayoutPanel oPanel = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true, FlowDirection = FlowDirection.TopDown, WrapContents = false };
            foreach (Elemento oElemento in Generar())
            {
                oPanel.Controls.Add(oElemento.Value == null ? (Control)new Label { Text = oElemento.Key, AutoSize = true, UseMnemonic = false } : new PictureBox { Image = oElemento.Value, SizeMode = PictureBoxSizeMode.AutoSize });
            }
            Mostrar(oPanel);
        }

        /// <summary>
        /// Lists each control's name with its first binding or its text in a list box, instead of
        /// opening the DevExpress report designer.
        /// </summary>
        public void ShowDesignerDialog()
        {
            ListBox oLista = new ListBox { Dock = DockStyle.Fill };
            foreach (Band oBanda in Bands)
            {
                Listar(oBanda, oLista);
            }
            Mostrar(oLista);
        }

        /// <summary>
        /// Writes only the text lines, 60 per Letter-size page in Helvetica, and drops pictures,
        /// whereas DevExpress renders the full laid-out report.
        /// </summary>
        public void ExportToPdf(Stream stream)
        {
            List<Elemento> oElementos = Generar();
            int nPaginas = Math.Max(1, (oElementos.Count + 59) / 60);
            StringBuilder sb = new StringBuilder("%PDF-1.4\n");
            List<int> oPosiciones = new List<int>();
            Action<string> Objeto = cuerpo =>
            {
                oPosiciones.Add(sb.Length);
                sb.Append(oPosiciones.Count + " 0 obj\n" + cuerpo + "\nendobj\n");
            };
            string strHojas = "";
            for (int i = 0; i < nPaginas; i++)
            {
                strHojas += (4 + 2 * i) + " 0 R ";
            }
            Objeto("<< /Type /Catalog /Pages 2 0 R >>");
            Objeto("<< /Type /Pages /Kids [" + strHojas + "] /Count " + nPaginas + " >>");
            Objeto("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>");
            for (int i = 0; i < nPaginas; i++)
            {
                Objeto("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (5 + 2 * i) + " 0 R >>");
                StringBuilder oContenido = new StringBuilder("BT /F1 9 Tf 11 TL 36 760 Td\n");
                foreach (Elemento oElemento in oElementos.GetRange(i * 60, Math.Min(60, oElementos.Count - i * 60)))
                {
                    oContenido.Append("(" + oElemento.Key.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)") + ") '\n");
                }
                oContenido.Append("ET");
                Objeto("<< /Length " + oContenido.Length + " >>\nstream\n" + oContenido + "\nendstream");
            }
            int nXref = sb.Length;
            sb.Append("xref\n0 " + (oPosiciones.Count + 1) + "\n0000000000 65535 f \n");
            foreach (int nPosicion in oPosiciones)
            {
                sb.Append(nPosicion.ToString("D10") + " 00000 n \n");
            }
            sb.Append("trailer\n<< /Size " + (oPosiciones.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + nXref + "\n%%EOF\n");
            // Latin-1 keeps one byte per character, so the string lengths above are the byte offsets.
            byte[] oBytes = Encoding.GetEncoding(28591).GetBytes(sb.ToString());
            stream.Write(oBytes, 0, oBytes.Length);
        }

        public void ExportToPdf(string ruta)
        {
            using (FileStream oArchivo = File.Create(ruta))
            {
                ExportToPdf(oArchivo);
            }
        }

        /// <summary>
        /// Writes the text lines to the console instead of sending the report to a printer.
        /// </summary>
        public void Print()
        {
            foreach (Elemento oElemento in Generar())
            {
                Console.WriteLine(oElemento.Key);
            }
        }

        internal List<Elemento> Generar()
        {
            List<Elemento> oElementos = new List<Elemento>();
            DataSet oDatos = DataSource as DataSet;
            foreach (Band oBanda in Bands)
            {
                DataTable oTabla = oBanda is DetailBand && oDatos != null && !string.IsNullOrEmpty(DataMember) ? oDatos.Tables[DataMember] : null;
                if (oTabla == null)
                {
                    Generar(oBanda, oDatos, null, oElementos);
                    continue;
                }
                foreach (DataRow oFila in oTabla.Rows)
                {
                    Generar(oBanda, oDatos, oFila, oElementos);
                }
            }
            return oElementos;
        }

        private static void Generar(XRControl oControl, DataSet oDatos, DataRow oFila, List<Elemento> oElementos)
        {
            oControl.Preparar(oDatos, oFila);
            XRSubreport oSubreporte = oControl as XRSubreport;
            XRPictureBox oImagen = oControl as XRPictureBox;
            if (oControl is XRTableRow)
            {
                List<string> oTextos = new List<string>();
                foreach (XRControl oCelda in oControl.Controls)
                {
                    oCelda.Preparar(oDatos, oFila);
                    oTextos.Add(oCelda.Text);
                }
                if (oTextos.Exists(t => !string.IsNullOrEmpty(t)))
                {
                    Agregar(string.Join(" | ", oTextos), oElementos);
                }
                return;
            }
            if (oSubreporte != null && oSubreporte.ReportSource != null)
            {
                oElementos.AddRange(oSubreporte.ReportSource.Generar());
            }
            else if (oImagen != null && oImagen.Image != null)
            {
                oElementos.Add(new Elemento("[" + oImagen.Name + " " + oImagen.Image.Width + "x" + oImagen.Image.Height + "]", oImagen.Image));
            }
            else
            {
                Agregar(oControl.Text, oElementos);
            }
            foreach (XRControl oHijo in oControl.Controls)
            {
                Generar(oHijo, oDatos, oFila, oElementos);
            }
        }

        private static void Agregar(string texto, List<Elemento> oElementos)
        {
            if (string.IsNullOrEmpty(texto))
            {
                return;
            }
            foreach (string strLinea in texto.Replace("\r\n", "\n").Split('\n'))
            {
                oElementos.Add(new Elemento(strLinea, null));
            }
        }

        private static void Listar(XRControl oControl, ListBox oLista)
        {
            oLista.Items.Add(oControl.Name + ": " + (oControl.DataBindings.Count > 0 ? oControl.DataBindings[0].DataMember : oControl.Text));
            foreach (XRControl oHijo in oControl.Controls)
            {
                Listar(oHijo, oLista);
            }
        }

        private void Mostrar(Control oControl)
        {
            using (Form oForma = new Form { Text = GetType().Name, Width = 700, Height = 800 })
            {
                oForma.Controls.Add(oControl);
                oForma.ShowDialog();
            }
        }
    }
}

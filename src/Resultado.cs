/*
 * Holds the outcome of building and stamping a document. Error starts as an empty string rather
 * than null.
 */
namespace OBMEDOR.CFDI
{
    public class Resultado
    {
        public bool EjecucionCorrecta { get; set; }
        public string Error { get; set; } = "";
        public string CadenaOriginal { get; set; }
        public string Sello { get; set; }
        public string ArchivoCFDI { get; set; }
        public string ArchivoCFDIZip { get; set; }
        public string FolioFiscal { get; set; }
        public string XmlTimbrado { get; set; }
    }
}

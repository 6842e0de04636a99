/*
 * Zips a single file, and unpacks a received archive flat into a folder, recording the extracted
 * XML path in the caller's Resultado.
 */
using System.IO;
using System.IO.Compression;

namespace OBMEDOR.CFDI.Compresor
{
    public static class CompresionArchivos
    {
        public static void ComprimirArchivo(string archivo, string zip)
        {
            if (File.Exists(zip))
            {
                // ZipArchiveMode.Create cannot open an existing file, so any old archive is
                // deleted first.
                File.Delete(zip);
            }
            using (ZipArchive oZip = ZipFile.Open(zip, ZipArchiveMode.Create))
            {
                // The entry is named with the bare file name, without its folders.
                oZip.CreateEntryFromFile(archivo, Path.GetFileName(archivo));
            }
        }

        public static void DesComprimirArchivo(string zip, string carpeta, Resultado oResultado)
        {
            using (ZipArchive oZip = ZipFile.OpenRead(zip))
            {
                foreach (ZipArchiveEntry oEntrada in oZip.Entries)
                {
                    // Entries with an empty Name are folder entries and carry no data.
                    if (oEntrada.Name == "")
                    {
                        continue;
                    }
                    // Only the entry Name is used, so folder paths inside the archive are dropped
                    // and same-named entries overwrite each other.
                    string strRuta = Path.GetFullPath(Path.Combine(carpeta, oEntrada.Name));
                    oEntrada.ExtractToFile(strRuta, true);
                    if (Path.GetExtension(strRuta).ToLower() == ".xml")
                    {
                        // When several .xml entries exist, the last one extracted is recorded; the
                        // extension check ignores case, so ".XML" also matches.
                        oResultado.ArchivoCFDI = strRuta;
                    }
                }
            }
        }
    }
}

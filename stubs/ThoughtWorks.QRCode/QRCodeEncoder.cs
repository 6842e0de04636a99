// Stand-in for ThoughtWorks.QRCode: the one Encode call Nomina2 makes, handed on to QRCoder.
namespace ThoughtWorks.QRCode.Codec
{
    using QRCoder;
    using System;
    using System.Drawing;

    public class QRCodeEncoder
    {
        public enum ENCODE_MODE { BYTE }

        public enum ERROR_CORRECTION { L, M, Q, H }

        /// <summary>
        /// Ignores modo: QRCoder picks the encoding mode from the content itself, while
        /// ThoughtWorks encodes in the mode it is given.
        /// </summary>
        public Bitmap Encode(string contenido, ENCODE_MODE modo, ERROR_CORRECTION correccion)
        {
            QRCodeGenerator.ECCLevel nivel = (QRCodeGenerator.ECCLevel)Enum.Parse(typeof(QRCodeGenerator.ECCLevel), correccion.ToString());
            using (QRCodeGenerator oGenerador = new QRCodeGenerator())
            using (QRCodeData oDatos = oGenerador.CreateQrCode(contenido, nivel))
            using (QRCode oCodigo = new QRCode(oDatos))
            {
                return oCodigo.GetGraphic(4);
            }
        }
    }
}

// Stand-in del descifrador de licencias del producto: sus llaves no son parte de este proyecto,
// así que rechaza toda licencia.
using System;

namespace OBMEDOR.CFDI.Licencias
{
    public class ValidaLicencia
    {
        public string Decrypt(string strLicencia)
        {
            throw new ApplicationException("No se puede descifrar la licencia: el descifrador no está disponible.");
        }
    }
}

/*
 * Signs a text string with an RSA private key read from a password-protected key file and returns
 * the signature as Base64, using BouncyCastle to decrypt the key and .NET's RSA provider to sign.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;

namespace OBMEDOR.CFDI
{
    public static class SelloDigitalABC
    {
        // La llave del SAT es PKCS#8 cifrado en DER; una contraseña equivocada lanza la excepción de BouncyCastle.
        public static string FirmarCadenaOriginal(string cadena, string rutaLlave, string contrasena, HashAlgorithm hash)
        {
            // The cast throws InvalidCastException if the decrypted key is not an RSA key with CRT
            // parameters.
            RsaPrivateCrtKeyParameters oLlave = (RsaPrivateCrtKeyParameters)PrivateKeyFactory.DecryptKey(contrasena.ToCharArray(), File.ReadAllBytes(rutaLlave));
            using (RSACryptoServiceProvider oRsa = new RSACryptoServiceProvider())
            {
                oRsa.ImportParameters(DotNetUtilities.ToRSAParameters(oLlave));
                // The signature covers the UTF-8 bytes of the string, and the digest comes from
                // the supplied hash.
                return Convert.ToBase64String(oRsa.SignData(Encoding.UTF8.GetBytes(cadena), hash));
            }
        }
    }
}

/*
 * Spells an amount in upper-case Spanish words. The public method rounds the amount to cents and
 * spells the integer part through the recursive Convertir. Convertir splits the number by
 * millions, thousands, hundreds and tens and reads the three tables. The cents are then appended
 * as NN/100, followed by the suffix.
 */
using System;

namespace OBMEDOR.CFDI.Utilerias
{
    public static class Letras
    {
        /// <summary>
        /// The index equals the number for 1 to 29. Index 0 is never read, because Convertir
        /// returns an empty string for 0.
        /// </summary>
        private static readonly string[] Unidades = ("_ UNO DOS TRES CUATRO CINCO SEIS SIETE OCHO NUEVE DIEZ ONCE DOCE TRECE CATORCE QUINCE DIECISEIS DIECISIETE DIECIOCHO DIECINUEVE VEINTE "
            + "VEINTIUNO VEINTIDOS VEINTITRES VEINTICUATRO VEINTICINCO VEINTISEIS VEINTISIETE VEINTIOCHO VEINTINUEVE").Split(' ');
        /// <summary>
        /// Indices 0 to 2 are unused, because every number below 30 comes from Unidades.
        /// </summary>
        private static readonly string[] Decenas = "_ _ _ TREINTA CUARENTA CINCUENTA SESENTA SETENTA OCHENTA NOVENTA".Split(' ');
        private static readonly string[] Centenas = "_ CIENTO DOSCIENTOS TRESCIENTOS CUATROCIENTOS QUINIENTOS SEISCIENTOS SETECIENTOS OCHOCIENTOS NOVECIENTOS".Split(' ');

        public static string ConvertirDobleAMontoEnLetras(double importe, string moneda, string sufijo)
        {
            // Example: 10.005 rounds away from zero to 10.01, not to 10.00.
            decimal decImporte = Math.Round((decimal)importe, 2, MidpointRounding.AwayFromZero);
            long lngEntero = (long)Math.Truncate(decImporte);
            string strLetras = lngEntero == 0 ? "CERO" : Convertir(lngEntero);
            if (moneda != "")
            {
                // The apocope applies only when a currency word follows. With PESOS, 21 becomes
                // VEINTIUN PESOS.
                strLetras = Apocopar(strLetras) + " " + moneda;
            }
            // Example: 1234.5 spells 1234 as MIL DOSCIENTOS TREINTA Y CUATRO, and the cents 0.50 ×
            // 100 format as 50, giving "... 50/100 " plus the suffix.
            return strLetras + " " + ((decImporte - lngEntero) * 100).ToString("00") + "/100 " + sufijo;
        }

        // UNO pierde la O antes de un sustantivo: UN MIL..., VEINTIUN PESOS, TREINTA Y UN MILLONES.
        private static string Apocopar(string strLetras)
        {
            return strLetras.EndsWith("UNO") ? strLetras.Substring(0, strLetras.Length - 1) : strLetras;
        }

        private static string Convertir(long n)
        {
            if (n == 0)
            {
                return "";
            }
            if (n < 30)
            {
                return Unidades[n];
            }
            if (n < 100)
            {
                return Decenas[n / 10] + (n % 10 > 0 ? " Y " + Unidades[n % 10] : "");
            }
            if (n == 100)
            {
                return "CIEN";
            }
            if (n < 1000)
            {
                // Trim drops the trailing space when the remainder is zero, so 200 gives
                // DOSCIENTOS and 101 gives CIENTO UNO.
                return (Centenas[n / 100] + " " + Convertir(n % 100)).Trim();
            }
            if (n < 1000000)
            {
                // Numbers 1000 to 1999 start with a bare MIL. Larger ones apocopate the count, so
                // 21000 gives VEINTIUN MIL.
                return ((n < 2000 ? "" : Apocopar(Convertir(n / 1000)) + " ") + "MIL " + Convertir(n % 1000)).Trim();
            }
            // Numbers 1000000 to 1999999 use UN MILLON. Larger ones spell the count of millions
            // and add MILLONES.
            return ((n < 2000000 ? "UN MILLON" : Apocopar(Convertir(n / 1000000)) + " MILLONES") + " " + Convertir(n % 1000000)).Trim();
        }
    }
}
